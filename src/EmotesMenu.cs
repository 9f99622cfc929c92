/*
 * Runs a scaling emote menu with two stages: a set of category items to pick from, then one
 * CurrentEmote item that shows the chosen description. OnOpen fills each category slot from the
 * emote config and shows the slots. A click on a category picks a random description for that
 * category, hides the slots, plays CurrentEmote and stores the description against the current
 * shot count. CurrentEmote counts down its display time and then calls CurrentEmoteCompleted,
 * which hides the menu. The IgnoreInputs flag is locked on the first click and unlocked only by
 * OnOpen, so the menu accepts one choice each time it opens.
 */
using System;
using Holoville.HOTween;
using Holoville.HOTween.Core;

using UnityEngine;
using Analytics.Events;
using Random = UnityEngine.Random;

public class EmotesMenu : ScalingMenu<EmotesMenu>
{
   
    public UIPanel EmotesPanel;
    public EmoteMenuItem [] EmotesMenuItems;
    public EmoteMenuItem CurrentEmote;
    public BoxCollider BackgroundCollider;

     protected override void Awake()
     {        
         base.Awake();
         
         // Clears any emote description stored from an earlier session before the menu is used.
         // The menu then subscribes its own close handler and starts out hidden.
         UnityService<TransientDataManager>.Instance.ResetEmoteDescription();
         
         OnCompleteCloseEvent += OnEmotesMenuClosed;

         gameObject.SetActive(false);
     }

     protected override void OnDestroy()
     {
         EmotesPanel = null;
         for (int i = 0; i < EmotesMenuItems.Length; ++i)
         {
             EmotesMenuItems[i] = null;
         }         
         CurrentEmote = null;

         base.OnDestroy();
     }
     
   
    private void Update()
    {
    }
     
    public void OnEmoteCategorieClicked(EmoteInfo emoteInfo)
    {
        // Repeated clicks are dropped until the next OnOpen resets the flag. Disabling the
        // background collider also blocks closing the menu by tapping outside it.
        if (IgnoreInputs)
            return;
        
        IgnoreInputs = true;
        BackgroundCollider.enabled = false;
        
        string currentEmoteDescription = ConfigPattern<EmoteDataConfig, EmoteConfig>.Instance.GetRandomEmoteDescriptionByCategory(emoteInfo.EmoteCategory);
        DisplayCurrentEmoteDescription(currentEmoteDescription);
        
        // The description is stored under the ShotsForLevel value at the moment of the click, so
        // each shot keeps at most the last emote chosen for it.
        UnityService<TransientDataManager>.Instance.SetEmoteDescriptionOnShotIndex(UnityService<ScoreManager>.Instance.ShotsForLevel, currentEmoteDescription);
    }

    public void DisplayCurrentEmoteDescription(string emoteDescription, bool openMenu = false)
    {
        // With openMenu set, Open runs first and its OnOpen fills and shows the category slots.
        // The loop below then hides them again, so only CurrentEmote stays visible.
        if (openMenu)
        	Open();
        
        for (int i = 0; i < EmotesMenuItems.Length; ++i)
        {
            EmotesMenuItems[i].Activate(false);
        }

        CurrentEmote.SetEmoteText(emoteDescription);       
        CurrentEmote.DisplayWithDelay(true);      
    }

    /// <summary>
    /// Reached from EmoteMenuItem once CurrentEmote's close tween has finished.
    /// </summary>
    public void CurrentEmoteCompleted()
    {      
        gameObject.SetActive(false);
        OnCompleteClose();
    }

	public void HideCurrentEmote()
	{		
	    CurrentEmote.DisplayWithDelay(false);
	}
   
    public void OnBackSelected()
    {
        CloseMenu();
    }

    public void CloseMenu()
    {
        Close();
    }
    
    private void OnEmotesMenuClosed()
    {
        gameObject.SetActive(false);
    }

    protected override void OnOpen()
    {
        // Unlocks input and refills the category slots before base.OnOpen runs. CurrentEmote is
        // hidden so a new open starts at the selection stage.
        IgnoreInputs = false;
        BackgroundCollider.enabled = true;

        SetEmotesCategorieDescription();
        
        CurrentEmote.Activate(false);
        
        gameObject.SetActive(true);
        
        base.OnOpen();
    }
    
    private void SetEmotesCategorieDescription()
    {
        for (int i = 0; i < EmotesMenuItems.Length; ++i)
        {
            // Slot i shows the config entry at display index i, so the config needs at least as
            // many entries as there are slots.
            EmoteInfo currentEmoteInfo = ConfigPattern<EmoteDataConfig, EmoteConfig>.Instance.GetCurrentEmoteInfoByDisplayIndex(i);
            EmotesMenuItems[i].SetEmoteInfo(currentEmoteInfo);
            EmotesMenuItems[i].Activate(true);
        }
    }        
    
    public bool CanAimWithGolfer()
    {
        // Aiming is blocked only while the category slots are on screen. A playing emote does not
        // block it.
        return !IsSelectionMenuOpen();
    }

    public bool IsSelectionMenuOpen()
    {
        // Slot 0 stands in for every slot, since the slots are always shown and hidden together.
        // This check needs at least one slot.
        if(IsOpened && EmotesMenuItems[0].IsActivate())
            return true;
        
        return false;
    }
    
    public bool IsCurrentEmoteOpen()
    {
        // True only from the end of CurrentEmote's open tween until its close begins.
        if (IsOpened && CurrentEmote.IsCompletlyOpen())
        {
            return true;
        }
        
        return false;
    }
}
