// The start: plays the Unity engine's part and no more. It creates the object that the bootstrap scene
// holds (ContextSystemObject) and runs the engine stand-in's frames, printing each context the game enters.
// A popup waits for the player's tap: the host answers it with its middle button, as a player taps OK.
using System;
using System.Threading;
using UnityEngine;

/// <summary>
/// Starts the game from its boot object.
/// </summary>
public static class Program
{
    /// <summary>
    /// Runs the given number of frames (default 900, 30 seconds of game time) at 30 frames a second.
    /// </summary>
    public static int Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : 900;
        const float frameTime = 1f / 30f;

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
        }
        return 0;
    }
}
