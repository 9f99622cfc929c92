/*
 * Read-only view of a notification: alert text, badge number, action flag, sound name and a user
 * info dictionary.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public interface INotification
{
    string AlertBody { get; }
    int BadgeNumber { get; }
    bool HasAction { get; }
    string SoundName { get; }
    IDictionary UserInfo { get; }
}
