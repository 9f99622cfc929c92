/// <summary>
/// Maps a Unity SystemLanguage to a locale code: French to fr_fr, Spanish to es_es, and any other
/// language to en_us.
/// </summary>
public static class Locales
{
	// Locale code
	public enum Code
	{
		en_us = 0x409,
		fr_ca = 0xc0c,
		fr_fr = 0x40c,
		es_es = 0xc0a
	}

	public static Code FromSystemLanguage(UnityEngine.SystemLanguage systemLanguage)
	{
		switch (systemLanguage)
		{
			case (UnityEngine.SystemLanguage.French):
				return Code.fr_fr;
			case (UnityEngine.SystemLanguage.Spanish):
				return Code.es_es;
			default:
				return Code.en_us;
		}
	}
}
