/*
 * Contract that returns a Unity RuntimePlatform value.
 */
using UnityEngine;

public interface IPlatformConfig 
{
	RuntimePlatform GetPlatform();
}
