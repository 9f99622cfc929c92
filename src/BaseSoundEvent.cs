using UnityEngine;

/// <summary>
/// Downstream from base event.
/// </summary>
public class BaseSoundEvent : MonoBehaviour
{
	/// <summary>
	/// Handles to audio area (MonoBehaviour).
	/// </summary>
	protected AudioSource _audioSource;

    /// <summary>
    /// Handles to SoundScript (Monobehaviour).
    /// </summary>
    protected SoundScript _soundScript;

	/// <summary>
	/// Audios the source handler and retrieves it if needed.
	/// </summary>
	/// <value>The audio source handler.</value>
	protected AudioSource AudioSourceHandler
	{
		get
		{
			// The lookup is cached after the first success; while the component is absent, every
			// access repeats GetComponent and returns null.
			if (_audioSource == null)
			{
				_audioSource = GetComponent<AudioSource>();
			}

			return _audioSource;
		}
	}

    /// <summary>
    /// Sound script handle and retrieves it if needed.
    /// </summary>
    /// <value>The sound script handler.</value>
    protected SoundScript SoundScriptHandler
    {
        get
        {
            if (_soundScript == null)
            {
                _soundScript = GetComponent<SoundScript>();
            }

            return _soundScript;
        }
    }

	/// <summary>
	/// Initialize this instance.
	/// </summary>
	protected virtual void Awake()
    {
        // These reads force both lookups to run in Awake, so the handlers are cached before
        // subclasses use them.
        if (AudioSourceHandler == null)
        {
        }

        if (SoundScriptHandler == null)
        {
        }
	}
}
