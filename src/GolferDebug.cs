/*
 * Static editor and debug helpers for the golfer animation scripts. Every public method is marked
 * Conditional, so its calls are compiled in only when one of the listed symbols is defined; for
 * example, SetForward, SetCurState and TestUpdate exist only under UNITY_EDITOR. Log and DrawRay
 * also check at runtime that the SimulationManager instance exists with DebugGolfer set.
 * TestUpdate re-enters a state script every time it is called while that script's debug flag is
 * on, and it uses the forward vector stored by SetForward.
 */
using UnityEngine;
using System.Diagnostics;

/// <summary>
/// GolferDebug.cs
/// - Debug helpers for the golfer character animation.
/// </summary>
public class GolferDebug
{
    private const string TAG = "GOLFER";

	#region Log
    //debug
    static bool IsDebug()
    {
        // The null check lets the debug helpers be called before the SimulationManager instance
        // exists.
        return (null != SimulationManager.Instance && SimulationManager.Instance.DebugGolfer);
    }
	
    [Conditional("DEBUG_GOLFER_ON")]
    [Conditional("UNITY_EDITOR")]
    public static void Log(object message)
    {
        if(!IsDebug())
        {
            return;
        }
    }
	
    [Conditional("DEBUG_GOLFER_ON")]
    [Conditional("DEBUG_WARNING_ENABLED")]
    [Conditional("UNITY_EDITOR")]
    public static void LogWarning(object message)
    {
    }

    [Conditional("DEBUG_WARNING_ENABLED")]
    [Conditional("UNITY_EDITOR")]
    [Conditional("DEBUG_GOLFER_ON")]
    public static void LogWarning(bool condition, object message)
    {
    }
    
    [Conditional("DEBUG_GOLFER_ON")]
    [Conditional("UNITY_EDITOR")]
    public static void DrawRay(Vector3 start, Vector3 dir, Color color)
    {
        if(!IsDebug())
        {
            return;
        }
        
        // A ray is drawn only when the runtime flag is set as well as a compile symbol.
        UnityEngine.Debug.DrawRay(start, dir, color);
    }
#endregion

    #region TestUpdate - only when debugging
    static Vector3 _forward = Vector3.zero;
    
    [Conditional("UNITY_EDITOR")]
    public static void SetForward(Vector3 forward)
    {
        _forward = forward;
    }
    
    /// <summary>
    /// The field is not conditional, so it exists in every build. Only SetCurState is editor-only.
    /// </summary>
    public static Golfer.AnimState CurState = Golfer.AnimState.Idle;
    
    [Conditional("UNITY_EDITOR")]
    public static void SetCurState(Golfer.AnimState state)
    {
        // Idle is ignored, so CurState keeps the last non-Idle state it was given.
        if(state != Golfer.AnimState.Idle)
        {
            CurState = state;
        }
    }
    
    [Conditional("UNITY_EDITOR")]
    public static void TestUpdate(BaseAnimState animState)
    {
        // The exact-type comparison means a subclass of one of these scripts matches no branch.
        if(animState.GetType() == typeof(DriveSetupAnimState))
        {
            DriveSetupAnimState test = animState as DriveSetupAnimState;
            
            if(test.DebugDriveSetup)
            {
                test.OnEnter(Golfer.AnimSubState.None);
            }
        }
        else if(animState.GetType() == typeof(DriveStandAnimState))
        {
            DriveStandAnimState test = animState as DriveStandAnimState;
            
            if(test.DebugDriveStand)
            {
                test.OnEnter(Golfer.AnimSubState.None);
            }
        }
        else if(animState.GetType() == typeof(DriveStandInAnimState))
        {
            DriveStandInAnimState test = animState as DriveStandInAnimState;
            
            if (test.DebugDriveStandIn)
            {
                // Each arrow-key press moves one axis by 0.01. Because the branches are else-if,
                // only the first pressed key in the order left, right, up, down applies in a
                // frame. Left adds to x on both the wood and the iron offsets.
                float offset = 0.01f;
                if (Input.GetKeyDown(KeyCode.LeftArrow))
                {
                    test.WoodOffset.x += offset;
                    test.IronOffset.x += offset;
                }
                else if (Input.GetKeyDown(KeyCode.RightArrow))
                {
                    test.WoodOffset.x -= offset;
                    test.IronOffset.x -= offset;
                }
                else if (Input.GetKeyDown(KeyCode.UpArrow))
                {
                    test.WoodOffset.z += offset;
                    test.IronOffset.z += offset;
                }
                else if (Input.GetKeyDown(KeyCode.DownArrow))
                {
                    test.WoodOffset.z -= offset;
                    test.IronOffset.z -= offset;
                }

                // The script is re-entered on every call with ratio 0, so offset changes show up
                // immediately.
                test.OnEnter(Golfer.AnimSubState.None, 0, _forward);
            }
        }
        else if(animState.GetType() == typeof(PuttSetupAnimState))
        {
            PuttSetupAnimState test = animState as PuttSetupAnimState;
            
            if(test.DebugPuttSetup)
            {
                test.OnEnter(Golfer.AnimSubState.None);
            }
        }
        else if(animState.GetType() == typeof(PuttStandAnimState))
        {
            PuttStandAnimState test = animState as PuttStandAnimState;
            
            if(test.DebugPuttStand)
            {
                test.OnEnter(Golfer.AnimSubState.None);
            }
        }
        else if(animState.GetType() == typeof(PuttInAnimState))
        {
            PuttInAnimState test = animState as PuttInAnimState;
            
            if(test.DebugPuttIn)
            {
                float offset = 0.01f;
                
                if (Input.GetKeyDown(KeyCode.LeftArrow))
                {
                    // The putt offset gets the same 0.01-per-press adjustment as the drive
                    // offsets, on a single vector.
                    test.PuttOffset.x += offset;
                }
                else if (Input.GetKeyDown(KeyCode.RightArrow))
                {
                    test.PuttOffset.x -= offset;
                }
                else if (Input.GetKeyDown(KeyCode.UpArrow))
                {
                    test.PuttOffset.z += offset;
                }
                else if (Input.GetKeyDown(KeyCode.DownArrow))
                {
                    test.PuttOffset.z -= offset;
                }
                
                test.OnEnter(Golfer.AnimSubState.None, 0, _forward);
            }
        }
    }
	#endregion
}
