/*
 * A paged debug menu that keeps only the pages whose range matches the current scene and shows one
 * page at a time with previous and next buttons. Start filters MenuPageList into
 * _availableMenuPageList, shows the first page, sets the buttons and then deactivates the menu
 * until OnOpen. The close button only sets FlagForClose, and DebugHud acts on that flag.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DebugMenu : SlidingMenu<DebugMenu>
{
  /// <summary>
  /// Where a page may appear: All anywhere, InGame only when a LevelManager exists, MapMenu when a
  /// MapMenu or MainMenu exists.
  /// </summary>
  public enum MenuRange
  {
    All = 0,
    MapMenu,
    InGame
  }

  [Serializable]
  public class MenuPageInfo
  {
    public DebugMenuPageBase MenuPage;
    public MenuRange AvailableRange = MenuRange.All;
    [HideInInspector]
    public int Index = 0;

    public void Show(bool show)
    {
      // Exceptions from activating the page or from its OnOpen are swallowed, so the caller
      // carries on with the remaining pages.
      try
      {
        if (MenuPage != null)
        {
          MenuPage.gameObject.SetActive(show);
          if (show) MenuPage.OnOpen();
        }
      }
      catch (Exception)
      {
      }
    }
  }

  /// <summary>
  /// Set by the close button and read by DebugHud.Update, which closes the menu and clears the
  /// flag.
  /// </summary>
  public bool FlagForClose { get; set; }
  public MenuPageInfo[] MenuPageList;

  public UIButton PrevPageButton;
  public UIButton NextPageButton;

  public UILabel DescriptionLabel;

  private int _curPageIndex = 0;
  private List<MenuPageInfo> _availableMenuPageList = new List<MenuPageInfo>();

  void Start()
  {
    SetupAvailableMenuPageList();

    ShowCurPage(true);
    ShowPageButtons();

    // The menu starts inactive. OnOpen reactivates it and shows the current page again.
    gameObject.SetActive(false);

    DescriptionLabel.text = String.Format("{0}, {1}, {2}", UnityEngine.SystemInfo.graphicsDeviceVersion, WWWCache.Instance == null ? "Unknown" : WWWCache.Instance.StashboardEnv, WWWCache.Instance == null ? "Unknown" : WWWCache.Instance.ServerEnv);
  }

  protected override void OnOpen()
  {
    gameObject.SetActive(true);
    base.OnOpen();
    ShowCurPage(true);
  }

  protected override void OnCompleteClose()
  {
    base.OnCompleteClose();
    gameObject.SetActive(false);
  }

  void SetupAvailableMenuPageList()
  {
    if (MenuPageList == null)
      return;

    for (int i = 0; i < MenuPageList.Length; ++i)
    {
      // Null entries are skipped entirely, so they are never hidden or listed.
      if (MenuPageList[i] == null)
        continue;
      //set up page based on page range
      bool available = true;
      switch (MenuPageList[i].AvailableRange)
      {
        case MenuRange.InGame:
          available = LevelManager.Instance != null;
          break;
        case MenuRange.MapMenu:
          available = MapMenu.Instance != null || MainMenu.Instance != null;
          break;
      }

      if (available)
      {
        MenuPageList[i].Index = i;
        _availableMenuPageList.Add(MenuPageList[i]);
      }

      //turn off all pages at first
      MenuPageList[i].Show(false);
    }
  }

  void ShowPageButtons()
  {
    // With zero or one available page, both navigation buttons are hidden.
    if (_availableMenuPageList == null || _availableMenuPageList.Count <= 1)
    {
      PrevPageButton.gameObject.SetActive(false);
      NextPageButton.gameObject.SetActive(false);
      return;
    }

    if (_curPageIndex > 0)
    {
      PrevPageButton.gameObject.SetActive(true);
    }
    else
    {
      PrevPageButton.gameObject.SetActive(false);
    }

    // With three pages, index 0 shows only Next, index 1 shows both buttons and index 2 shows only
    // Prev.
    if (_curPageIndex < (_availableMenuPageList.Count - 1))
    {
      NextPageButton.gameObject.SetActive(true);
    }
    else
    {
      NextPageButton.gameObject.SetActive(false);
    }
  }

  void ShowPrevPage()
  {
    if (_curPageIndex <= 0)
      return;
    ShowCurPage(false);
    _curPageIndex--;
    ShowCurPage(true);
    ShowPageButtons();
  }

  void ShowNextPage()
  {
    if (_curPageIndex >= (_availableMenuPageList.Count - 1))
      return;
    ShowCurPage(false);
    _curPageIndex++;
    ShowCurPage(true);
    ShowPageButtons();
  }

  void ShowCurPage(bool show)
  {
    // The index refers to the filtered list, not MenuPageList. A false call hides the current page
    // but shows every other page, so callers follow it with a true call that leaves one page
    // visible.
    for (int i = 0; i < _availableMenuPageList.Count; ++i)
    {
      if (_availableMenuPageList[i] == null)
        continue;

      if (i == _curPageIndex)
      {
        _availableMenuPageList[i].Show(show);
      }
      else
      {
        //turn off all pages not current
        _availableMenuPageList[i].Show(!show);
      }
    }
  }

  public void OnCloseClick()
  {
    FlagForClose = true;
  }

  public void OnPrevClick()
  {
    ShowPrevPage();
  }

  public void OnNextClick()
  {
    ShowNextPage();
  }
}
