/*
 * Controls whether the device screen may dim. DisableScreenSleep sets NeverSleep at once, while
 * EnableScreenSleep only starts a 30 second countdown in Update before returning sleep to the
 * system setting. Unpausing reapplies NeverSleep while sleep is disabled.
 */
using UnityEngine;

public class ScreenSleepManager : UnityService<ScreenSleepManager>
{
	private const float kScreenSleepEnabledDelay = 30f;

	private bool _screenSleepEnabled = false;
	private float _screenSleepEnabledTimer = 0f;
	
	public override void Update()
	{
		if (_screenSleepEnabled && _screenSleepEnabledTimer > 0f)
		{
			// Time.deltaTime is scaled, so a changed time scale stretches or shortens the
			// countdown.
			_screenSleepEnabledTimer -= Time.deltaTime;
			if (_screenSleepEnabledTimer <= 0)
			{
		    	Screen.sleepTimeout = SleepTimeout.SystemSetting;
			}
		}
	}
	
	public override void OnApplicationUnpause()
	{
		if (!_screenSleepEnabled)
		{
			DisableScreenSleep();
		}
	}
	
	public void EnableScreenSleep()
	{
		_screenSleepEnabled = true;
		_screenSleepEnabledTimer = kScreenSleepEnabledDelay;
	}
	
	public void DisableScreenSleep()
	{
		_screenSleepEnabled = false;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
}
