/*
 * Pairs a command attribute with the string arguments queued for it.
 */
using UnityEngine;

namespace CUDLR {
    struct QueuedCommand {
        public CommandAttribute command;
        public string[] args;
    }
}
