/*
 * Looks up built-in text by id and returns the entry for the current language; the id itself is
 * the fallback.
 */
using System;
using UnityEngine;


public class BuildInLocalization : ConfigPattern<BuildInLocalization, UnityBuildInLocalization>
{
    public string Get(string id)
    {
        if(!IsLoaded()) {
            return id;
        }
        // Linear search; if ids repeat, the first match wins.
        UnityBuildInLocalization.LocalizedText localizedText = Config.BuildInLocalizedTexts.Find(x => x.Id.Equals(id));
        if(localizedText == null) {
            return id;
        }

        return localizedText[Localization.instance.currentLanguage];
    }
}
