using UnityEngine;

/// <summary>
/// Attach this on elements that should, by default, represent menu sound handler.
/// </summary>
public class AutoRegisterDefaultMenuSound : MonoBehaviour 
{
	/// <summary>
	/// Holds the game objects that hold the menu sound handler.
	/// </summary>
	MenuSound _menuSound = new MenuSound();

	/// <summary>
	/// Register default menu sound.
	/// </summary>
	void Start()
	{
		// Registration runs in Start, after all Awake calls, so other components on this object
		// exist first.
		_menuSound.RegisterDefaultSound(gameObject);
	}
}
