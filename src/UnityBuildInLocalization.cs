using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texts built into the game, usable before the localization files are loaded.
/// </summary>
public class UnityBuildInLocalization : ScriptableObject
{
	/// <summary>
	/// One text in every language.
	/// </summary>
	[Serializable]
	public class LocalizedText
	{
		/// <summary>
		/// The text in one language.
		/// </summary>
		[Serializable]
		public class Translation
		{
			public string Language;
			public string Text;
		}

		public string Id;
		public List<Translation> Translations = new List<Translation>();

		/// <summary>
		/// The text in this language; the id when it has none.
		/// </summary>
		public string this[string language]
		{
			get
			{
				Translation translation = Translations.Find(x => x.Language == language);
				return translation != null ? translation.Text : Id;
			}
		}
	}

	public List<LocalizedText> BuildInLocalizedTexts = new List<LocalizedText>();
}
