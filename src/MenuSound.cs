/*
 * Wires click sounds onto UI objects and offers static shortcuts for menu, HUD and music sounds,
 * plus a lookup from a spawned object's name to its sound group. MenuSound records every object it
 * gives a click handler, and each registration path checks that record first, so this instance
 * never adds a second handler to the same object. The handlers call MenuSoundHelper, which passes
 * fixed group and clip names to SoundController and pauses or resumes InGameSound's theme around
 * menu music. SoundConfig maps clone names to group names from the loaded sound bank.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuSound
{
    #region Members

    /// <summary>
    /// Objects already given a click handler by this instance; the list only grows and is searched
    /// linearly.
    /// </summary>
    private List<GameObject> _registeredGO = new List<GameObject>();

    #endregion

    #region Behaviour methods

    public void RegisterDefaultSound(GameObject go)
    {
        // Wires every UIButtonMessage and UIButton under go, go included, once each: an object
        // with both components is skipped in the second pass.
        if (!IsAlreadyRegistered(go))
        {
            this.RegisterUIComponent<UIButtonMessage>(go);
            this.RegisterUIComponent<UIButton>(go);

            // The root is added once, after both component types have been handled. When a later
            // call checks it, IsAlreadyRegistered makes the whole call do nothing, even for buttons added after it.
            if (!IsAlreadyRegistered(go))
                _registeredGO.Add(go);
        }
    }

    private void RegisterUIComponent<T>(GameObject go) where T : MonoBehaviour
    {
        // Names are compared in lower case, so BackButton or QuitPanel get the back sound and
        // every other name gets accept.
        T[] components = go.GetComponentsInChildren<T>();
        foreach (T component in components)
        {
            if (IsAlreadyRegistered(component.gameObject))
                continue;

            // Register back/acceptation sound
            if (component.name.ToLower().Contains("back") || component.name.ToLower().Contains("quit"))
            {
                UIEventListener.Get(component.gameObject).onClick += OnPlayBackSFX;
            }
            else
            {
                UIEventListener.Get(component.gameObject).onClick += OnPlayAcceptSFX;
            }

            _registeredGO.Add(component.gameObject);
        }
        // The root itself is recorded by RegisterDefaultSound once both component types are handled.
    }


    public void RegisterSound(GameObject go, string goName2Register, UIEventListener.VoidDelegate sfxDelegate)
    {
        // Searches under go's transform first, then the whole scene through GameObject.Find, which
        // only returns active objects. If neither finds a match, or the match is already
        // registered, nothing is added.
        Transform t = go.transform.FindChild(goName2Register);
        if (t == null)
        {
            GameObject goToRegister = GameObject.Find(goName2Register);
            t = goToRegister != null ? goToRegister.transform : null;
        }

        if (t != null && !IsAlreadyRegistered(t.gameObject))
        {
            UIEventListener.Get(t.gameObject).onClick += sfxDelegate;
            _registeredGO.Add(t.gameObject);
        }
    }

    public void RegisterSound(GameObject go2Register, UIEventListener.VoidDelegate sfxDelegate)
    {
        // A second call for the same object is ignored, even with a different delegate.
        if (!IsAlreadyRegistered(go2Register))
        {
            UIEventListener.Get(go2Register).onClick += sfxDelegate;
            _registeredGO.Add(go2Register);
        }
    }

    private bool IsAlreadyRegistered(GameObject go)
    {
        return _registeredGO.Contains(go);
    }

    public void OnPlayAcceptSFX(GameObject go)
    {
        // The GameObject argument is unused; it only matches UIEventListener.VoidDelegate.
        MenuSoundHelper.PlayAcceptSFX();
    }

    public void OnPlayBackSFX(GameObject go)
    {
        MenuSoundHelper.PlayBackSFX();
    }

    #endregion
}

#region Helpers

public class MenuSoundHelper
{
    #region Behaviour methods

    public static void PlayAcceptSFX()
    {
        SoundController.Instance.PlaySound("Menu", "Accept", 1f, false);
    }

    public static void PlayBackSFX()
    {
        SoundController.Instance.PlaySound("Menu", "Back", 1f, false);
    }

    /// <summary>
    /// For player selection in menus
    /// </summary>
    public static void PlaySelectSFX()
    {
        SoundController.Instance.PlaySound("Menu", "Select", 1f, false);
    }

    public static void PlayEquipSFX()
    {
        SoundController.Instance.PlaySound("Menu", "Equip", 1f, false);
    }

    public static void PlaySlideSFX()
    {
    }

    public static void PlayCloseSFX()
    {
    }

    public static void PlayMapSelectSFX()
    {
        SoundController.Instance.PlaySound("Menu", "MapSelect", 1f, false);
    }

    public static void PlayOptionSelectSFX()
    {
        SoundController.Instance.PlaySound("Menu", "OptionSelect", 1f, false);
    }

    public static void PlayEarnCoinSFX()
    {
        SoundController.Instance.PlaySound("Menu2", "EarnCoin", 1f, false);
    }

    public static void PlaySpendCoinSFX()
    {
        SoundController.Instance.PlaySound("Menu2", "SpendCoin", 1f, false);
    }

    public static void PlayCoinEffectSFX()
    {
        SoundController.Instance.PlaySound("Menu", "CoinFX", 1f, false);
    }

    public static void PlayStarSFX(int starIndex, int baseStars)
    {
        // starIndex is zero-based, and only stars past baseStars play. With baseStars 2, indexes 0
        // and 1 are silent, and index 2 gives 3 > 2 and plays.
        if (starIndex + 1 > baseStars)
        {
            SoundController.Instance.PlaySound("Menu", "Star", 1f, false);
        }
    }

    public static void PlayUnlockSFX()
    {
        SoundController.Instance.PlaySound("Menu", "Unlock", 1f, false);
    }

    public static void PlayUpgradeSFX()
    {
        SoundController.Instance.PlaySound("Menu", "Upgrade", 1f, false);
    }

    public static void PlayIapSFX()
    {
        SoundController.Instance.PlaySound("Menu", "IAP", 1f, false);
    }
        
    public static void PlayRankedLevelUpSFX()
    {
        SoundController.Instance.PlaySound("Menu", "RankedLevelUp", 1f, false);
    }

    public static void PlayRankedLevelDownSFX()
    {
        SoundController.Instance.PlaySound("Menu", "RankedLevelDown", 1f, false);
    }

    public static void PlayRankedFirstPlaceSFX()
    {
        SoundController.Instance.PlaySound("Menu", "RankedFirstPlace", 1f, false);
    }

    public static void PlayRankedWinBallSFX()
    {
        SoundController.Instance.PlaySound("Menu", "RankedWinBall", 1f, false);
    }

    public static void PlayRankedLostBallSFX()
    {
        SoundController.Instance.PlaySound("Menu", "RankedLostBall", 1f, false);
    }

    public static void PlayRankedWinMedalSFX()
    {
        SoundController.Instance.PlaySound("Menu", "RankedWinMedal", 1f, false);
    }

    public static void PlayRankedLostMedalSFX()
    {
        SoundController.Instance.PlaySound("Menu", "RankedLostMedal", 1f, false);
    }

    public static void PlayRankedStarsSFX()
    {
        SoundController.Instance.PlaySound("Menu", "RankedStars", 1f, false);
    }

    // Hud aim sounds
    public static void PlayAimCircleSFX()
    {
        SoundController.Instance.PlaySound("HudAim", "AimCircle", 1f, false);
    }

    public static void PlayAimBallSFX()
    {
        SoundController.Instance.PlaySound("HudAim", "AimBall", 1f, false);
    }

    public static void PlayTapOnAimBallSFX()
    {
        SoundController.Instance.PlaySound("HudAim", "TapOnAimBall", 1f, false);
    }

    public static void StopAimSFX()
    {
        SoundController.Instance.StopSound("HudAim");
    }

    // Menu music
    public static void PlayMenuMusic()
    {
        // The theme is paused rather than stopped so StopMenuMusic can resume it; reading
        // InGameSound.Instance creates that object if absent, so this check always passes.
        if (InGameSound.Instance != null)
        {
            InGameSound.Instance.PauseThemeAmbiance();
        }
        if (SoundController.Instance != null)
        {
            SoundController.Instance.ResumeSound("MenuMusic", "Menu");
        }
    }

    public static void StopMenuMusic()
    {
        // Reverse of PlayMenuMusic; the ResumeThemeAmbiance call also stops ending music.
        if (SoundController.Instance != null)
        {
            SoundController.Instance.StopSound("MenuMusic");
        }

        if (InGameSound.Instance != null)
        {
            InGameSound.Instance.ResumeThemeAmbiance();
        }
    }
    
    #endregion
}

#endregion

#region Configs

public class SoundConfig : ConfigPattern<SoundConfig, UnitySoundConfig>
{
    public List<SoundGroup> SoundBank
    {
        // Null while no config is loaded, which makes GetGroupName return null.
        get { return _config != null ? _config.SoundBank : null; }
    }

    public string GetGroupName(string objectName)
    {
        // Removes the (Clone) suffix Unity gives instantiated objects and trims spaces, so a name
        // like Crowd(Clone) becomes Crowd. Returns the name of the first group whose prefab has
        // that name or whose BundleName equals it, or null when there is no match.
        objectName = objectName.Replace("(Clone)", string.Empty);
        objectName = objectName.Trim();

        if (SoundBank != null)
        {
            SoundGroup group = SoundBank.Find((s) => { return (s.Prefab != null && s.Prefab.name == objectName) || s.BundleName.Equals(objectName); });
            return group != null ? group.Name : null;
        }
        else
            return null;
    }
}

#endregion
