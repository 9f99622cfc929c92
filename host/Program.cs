// The start: plays the Unity engine's part and no more. It creates the object that the bootstrap scene
// holds (ContextSystemObject) and runs the engine stand-in's frames, printing each context the game enters.
// A popup waits for the player's tap: the host answers it with its middle button, as a player taps OK.
// The run ends at the first exception the game throws in a frame: it is printed once, then the context it came in.
using System;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;

/// <summary>
/// Starts the game from its boot object.
/// </summary>
public static class Program
{
    /// <summary>
    /// Runs the given number of frames (default 900, 30 seconds of game time) at 30 frames a second,
    /// or up to the first frame in which the game throws an exception.
    /// </summary>
    public static int Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : 900;
        const float frameTime = 1f / 30f;

        GameLog log = new GameLog(Console.Out);
        Console.SetOut(log);

        GameObject bootstrap = new GameObject("ContextSystemObject");
        bootstrap.AddComponent<ContextSystemObject>();

        uint shownContext = uint.MaxValue;
        bool popupAnswered = false;
        for (int frame = 0; frame < frames; frame++)
        {
            Engine.Run(1, frameTime);
            // The server's answers come over real HTTP, so a frame takes some real time too.
            Thread.Sleep(5);

            // The popup ignores a tap while it is still moving in, so the tap is repeated until it closes.
            if (MessagePopup.IsActivated)
            {
                if (!popupAnswered)
                {
                    Console.WriteLine("[Host] frame " + frame + ": popup answered with its middle button");
                }
                MessagePopup.Instance.OnMiddleButtonClick();
            }
            popupAnswered = MessagePopup.IsActivated;

            uint context = UnityService<GameFlowService>.Instance.GetCurrentContextUid(GameFlowContextGroup.kContextGroupID);
            if (context != shownContext)
            {
                shownContext = context;
                Console.WriteLine("[Host] frame " + frame + ": context " + (GameFlowContextGroup.ContextID)context);
            }

            if (log.ExceptionThrown)
            {
                Console.WriteLine("[Host] frame " + frame + ": the game threw the exception above in context "
                    + (GameFlowContextGroup.ContextID)context + "; the run stops here");
                return 0;
            }
        }
        return 0;
    }

    /// <summary>
    /// The console as the game writes to it: passes each line on, but of the exceptions that the engine logs only the first.
    /// </summary>
    private sealed class GameLog : TextWriter
    {
        private readonly TextWriter _console;

        /// <summary>
        /// Writes to the given console.
        /// </summary>
        public GameLog(TextWriter console)
        {
            _console = console;
        }

        /// <summary>
        /// Whether the engine has logged an exception that the game threw.
        /// </summary>
        public bool ExceptionThrown { get; private set; }

        /// <summary>
        /// The console's encoding.
        /// </summary>
        public override Encoding Encoding
        {
            get { return _console.Encoding; }
        }

        /// <summary>
        /// Writes the character.
        /// </summary>
        public override void Write(char value)
        {
            _console.Write(value);
        }

        /// <summary>
        /// Writes the line, unless it is an exception after the first.
        /// </summary>
        public override void WriteLine(string value)
        {
            if (value != null && value.StartsWith("Exception: ", StringComparison.Ordinal))
            {
                if (ExceptionThrown)
                {
                    return;
                }
                ExceptionThrown = true;
            }
            _console.WriteLine(value);
        }
    }
}
