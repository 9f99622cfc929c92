/*
 * Sets Unity's global Time.timeScale as a multiple of a 1.0 default and tells listeners.
 * ModifyTimeScaleWithNotify passes the modifier to OnTimeScaleChanged and ResetTimeScaleWithNotify
 * raises OnTimeScaleReset. ResetTimeScale restores the default silently, so subscribers such as
 * animators keep their adjusted speed.
 */
using UnityEngine;

public class TimeScaleManager : UnityService<TimeScaleManager>
{
    public delegate void OnTimeScaleChangedHandler(float modifier);
    public event OnTimeScaleChangedHandler OnTimeScaleChanged;

    public delegate void OnTimeScaleResetHandler();
    public event OnTimeScaleResetHandler OnTimeScaleReset;

    private float kDefaultTimeScale = 1f;

    public void ModifyTimeScaleWithNotify(float modifier)
    {
        Time.timeScale = kDefaultTimeScale * modifier;

        if (OnTimeScaleChanged != null)
        {
            OnTimeScaleChanged(modifier);
        }
    }

    public void ResetTimeScaleWithNotify()
    {
        Time.timeScale = kDefaultTimeScale;

        if (OnTimeScaleReset != null)
        {
            OnTimeScaleReset();
        }
    }

    public void ResetTimeScale()
    {
        Time.timeScale = kDefaultTimeScale;
    }
}
