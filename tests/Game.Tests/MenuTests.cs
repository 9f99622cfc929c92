/*
 * Drives the game's popups, sliding menus, message and feedback popups, smart tips, texture
 * scroller and main menu hub by stepping the engine with Engine.Run at fixed frame times, then
 * checks events, positions, scales and label texts. The popup and menu timings rely on a 0.3 s
 * transition: two 0.1 s frames leave it running and five end it. MainMenuTests also loads players
 * from a temporary data folder, which Dispose removes. Its main menu reports each context it asks
 * for into a list, which the hub tests compare with the expected contexts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The menu and popup bases as the game's own popups and sliding menus run on them.
	/// </summary>
	[Collection("Engine")]
	public class MenuTests
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so the engine is reset before every test; the
		/// Engine collection keeps these tests from running in parallel with other classes that
		/// share it.
		/// </summary>
		public MenuTests()
		{
			Engine.Reset();
		}

		private static ConfirmationPopup NewConfirmationPopup()
		{
			ConfirmationPopup popup = new GameObject("ConfirmationPopup").AddComponent<ConfirmationPopup>();
			// With 0.1 s frames, 0.3 s means the transition is still running after two frames (0.2
			// s) and has ended by the fifth (0.5 s).
			popup.TransitionTime = 0.3f;
			popup.Init();
			return popup;
		}

		[Fact]
		public void PopupOpensAndClosesThroughItsTransitionAndRaisesEachCompleteEventOnceAtItsEnd()
		{
			ConfirmationPopup popup = NewConfirmationPopup();
			int opened = 0;
			int closed = 0;
			popup.OnCompleteOpenEvent += () => opened++;
			popup.OnCompleteCloseEvent += () => closed++;

			popup.Open();
			Assert.True(popup.IsOpened);
			// 0.2 s into the 0.3 s open, the complete event has not fired yet.
			Engine.Run(2, 0.1f);
			Assert.Equal(0, opened);
			Engine.Run(3, 0.1f);
			Assert.Equal(1, opened);
			// A fully open popup sits at unit scale; a closed one shrinks to zero.
			Assert.Equal(Vector3.one, popup.transform.localScale);

			popup.Close();
			Assert.False(popup.IsOpened);
			// The open count staying at 1 through the close shows that closing does not raise the
			// open event again.
			Engine.Run(5, 0.1f);
			Assert.Equal(1, opened);
			Assert.Equal(1, closed);
			Assert.Equal(Vector3.zero, popup.transform.localScale);
		}

		[Fact]
		public void QuickHideClosesAtOnceWithoutACloseEvent()
		{
			ConfirmationPopup popup = NewConfirmationPopup();
			int closed = 0;
			popup.OnCompleteCloseEvent += () => closed++;
			popup.Open();
			Engine.Run(5, 0.1f);

			popup.QuickHide();
			// Five more frames give any transition time to end; the close event still never fires.
			Engine.Run(5, 0.1f);
			Assert.False(popup.IsOpened);
			Assert.Equal(0, closed);
		}

		[Fact]
		public void SlidingMenuClosedWithANextMenuOpensItOnlyOnceItsOwnSlideHasEnded()
		{
			NewMapMenu first = new GameObject("first").AddComponent<NewMapMenu>();
			NewMapMenu next = new GameObject("next").AddComponent<NewMapMenu>();
			first.TransitionTime = 0.3f;
			next.TransitionTime = 0.3f;
			first.OpenedPosition = new Vector3(0f, 0f, 0f);
			// Each menu gets a distinct closed position, so the end of the first menu's slide can
			// be read from its local position.
			first.ClosedPosition = new Vector3(0f, -800f, 0f);
			next.OpenedPosition = new Vector3(0f, 0f, 0f);
			next.ClosedPosition = new Vector3(1000f, 0f, 0f);
			int nextOpened = 0;
			next.OnCompleteOpenEvent += () => nextOpened++;
			first.Open();
			Engine.Run(5, 0.1f);

			// The next menu is set only after the first has opened, so the hand-off belongs to
			// this Close.
			first.NextMenu = next;
			first.Close();
			// 0.2 s into the first menu's 0.3 s slide, the next menu has not been opened.
			Engine.Run(2, 0.1f);
			Assert.False(next.IsOpened);

			Engine.Run(3, 0.1f);
			Assert.Equal(new Vector3(0f, -800f, 0f), first.transform.localPosition);
			Assert.True(next.IsOpened);
			// The hand-off happens once: NextMenu reads null after the next menu is opened.
			Assert.Null(first.NextMenu);

			// The next menu's own 0.3 s slide ends within these five frames, at its opened
			// position, with exactly one open event.
			Engine.Run(5, 0.1f);
			Assert.Equal(1, nextOpened);
			Assert.Equal(Vector3.zero, next.transform.localPosition);
		}

		[Fact]
		public void MenuInstanceIsTheLatestAwakeAndIsClearedWhenItIsDestroyed()
		{
			NewMapMenu menu = new GameObject("menu").AddComponent<NewMapMenu>();
			Assert.Same(menu, NewMapMenu.Instance);

			UnityEngine.Object.Destroy(menu.gameObject);
			Engine.Run(1, 0.1f);
			// Compared with == rather than Assert.Null, since a destroyed UnityEngine.Object
			// compares equal to null through its overloaded operator.
			Assert.True(NewMapMenu.Instance == null);
		}

		[Fact]
		public void MessagePopupFromItsPrefabShowsAMessageAndAnswersItsButtonThenCloses()
		{
			int clickedIndex = -1;
			string clickedText = null;
			// The callback receives the index and text of the tapped button; the title is passed
			// last.
			MessagePopup.Instance.Show("Hello", "OK", (index, text) =>
			{
				clickedIndex = index;
				clickedText = text;
			}, "Title");
			Engine.Run(5, 0.1f);
			Assert.True(MessagePopup.IsActivated);
			Transform generic = MessagePopup.Instance.transform.Find("GenericPopup");
			Assert.Equal("Hello", generic.Find("MessageLabel").GetComponent<UILabel>().text);
			// The title is shown upper-cased.
			Assert.Equal("TITLE", generic.Find("TitleLabel").GetComponent<UILabel>().text);

			// Sending OnClick to the button object acts as a tap on it.
			generic.Find("Button Middle").gameObject.SendMessage("OnClick");
			Engine.Run(5, 0.1f);
			Assert.Equal(0, clickedIndex);
			Assert.Equal("OK", clickedText);
			Assert.False(MessagePopup.Instance.IsShowing());
		}

		[Fact]
		public void FeedbackPopupFromItsPrefabShowsAnObjectivesRewardAndHidesWhenPressed()
		{
			FeedbackPopup.Instance.Init();
			Engine.Run(1, 0.1f);

			FeedbackPopup.Instance.Show(new FeedbackMessage { Type = FeedbackType.ObjectiveObtained, MessageText = "Objective!", RewardAmount = 12500 });
			Engine.Run(5, 0.1f);
			Assert.True(FeedbackPopup.Instance.IsShowing(FeedbackType.ObjectiveObtained));
			Transform banner = FeedbackPopup.Instance.transform.Find("LargeFeedback");
			Assert.Equal("Objective!", banner.Find("MessageLabel").GetComponent<UILabel>().text);
			// The reward amount is shown with a thousands separator: 12500 becomes "12,500".
			Assert.Equal("12,500", banner.Find("RewardLabel").GetComponent<UILabel>().text);
			// An objective reward shows the cash icon and hides the daily icon.
			Assert.True(banner.Find("CashIcon").gameObject.activeSelf);
			Assert.False(banner.Find("DailyIcon").gameObject.activeSelf);

			banner.gameObject.SendMessage("OnClick");
			Engine.Run(5, 0.1f);
			Assert.False(FeedbackPopup.Instance.IsShowing());
		}

		[Fact]
		public void SmartTipForFewStarsIsABeginnerTipWhoseIllustrationIsReadyAndShownOnceLoaded()
		{
			SmartTipDisplay display = new GameObject("SmartTip").AddComponent<SmartTipDisplay>();
			display.TipLabel = new GameObject("TipLabel").AddComponent<UILabel>();
			display.TipTexture = new GameObject("TipTexture").AddComponent<UITexture>();
			// Before any tip has been chosen, the display reports nothing ready.
			Assert.False(display.IsCurrentSmartTipReady());

			display.SetSmartTipFromLevel(1, true, false, false);
			// One frame lets the tip's illustration load into the texture.
			Engine.Run(1, 0.1f);

			Assert.Equal(Localization.instance.Get("id_smarttip_aim"), display.TipLabel.text);
			Assert.True(display.IsCurrentSmartTipReady());
			Assert.NotNull(display.TipTexture.mainTexture);
			Assert.Equal(new Vector3(256f, 256f, 1f), display.TipTexture.transform.localScale);
		}

		[Fact]
		public void SmartTipForMoreStarsThanAnyRangeShowsNoTip()
		{
			SmartTipDisplay display = new GameObject("SmartTip").AddComponent<SmartTipDisplay>();
			display.TipLabel = new GameObject("TipLabel").AddComponent<UILabel>();
			display.TipTexture = new GameObject("TipTexture").AddComponent<UITexture>();

			// Level 28 with every flag set falls outside every tip range, so the label is emptied
			// and nothing is ready.
			display.SetSmartTipFromLevel(28, true, true, true);
			Engine.Run(1, 0.1f);

			Assert.Equal(string.Empty, display.TipLabel.text);
			Assert.False(display.IsCurrentSmartTipReady());
		}

		[Fact]
		public void TextureScrollerWaitsItsDelayThenSlidesTheOffsetToTheTarget()
		{
			GameObject go = new GameObject("Scroller");
			Renderer renderer = go.AddComponent<MeshRenderer>();
			TextureScroller scroller = go.AddComponent<TextureScroller>();
			scroller.SetTextureUV(0.1f, 0f);

			// The two times are the delay and the slide length; their sum, 0.7 s, ends before the
			// tenth frame, and both exceed the first 0.2 s.
			scroller.SlideTextureCoroutine(new Vector2(0.5f, 0f), 0.4f, 0.3f);
			Engine.Run(2, 0.1f);
			Assert.Equal(new Vector2(0.1f, 0f), renderer.material.mainTextureOffset);

			Engine.Run(3, 0.1f);
			// The range excludes both the start and the target, so the offset must be mid-slide at
			// 0.5 s.
			Assert.InRange(renderer.material.mainTextureOffset.x, 0.15f, 0.45f);

			Engine.Run(5, 0.1f);
			Assert.Equal(new Vector2(0.5f, 0f), renderer.material.mainTextureOffset);
		}
	}

	/// <summary>
	/// The main menu's hub buttons and the game's texts, on a profile of their own.
	/// </summary>
	[Collection("Engine")]
	public class MainMenuTests : IDisposable
	{
		private readonly TestDataFolder _data;
		/// <summary>
		/// Each context the main menu asks for, in order, filled by the InputSelected handler.
		/// </summary>
		private readonly List<GameFlowContextGroup.ContextID> _requested = new List<GameFlowContextGroup.ContextID>();

		public MainMenuTests()
		{
			Engine.Reset();
			_data = new TestDataFolder();
			UnityService<AssetDownloader>.Instance.Reset();
			UnityService<PersistentManager>.Instance.LoadPlayers();
		}

		public void Dispose()
		{
			_data.Dispose();
		}

		/// <summary>
		/// The main menu with the widgets that its scene gives it, reporting the contexts it asks for.
		/// </summary>
		private MainMenu NewMainMenu()
		{
			GameObject go = new GameObject("MainMenu");
			// Components added to an inactive object get Awake only on activation, so the menu
			// wakes with its widgets already assigned.
			go.SetActive(false);
			MainMenu menu = go.AddComponent<MainMenu>();
			menu.StarsRoot = new GameObject("Stars").transform;
			menu.RankRoot = new GameObject("Rank").transform;
			menu.VIPMembershipRoot = new GameObject("VIPMembership").transform;
			menu.BuyVIPRoot = new GameObject("BuyVIP").transform;
			menu.TotalStarsLabel = new GameObject("TotalStars").AddComponent<UILabel>();
			menu.CourseSelectPopup = new GameObject("CourseSelectPopup").AddComponent<CourseSelectPopup>();
			go.SetActive(true);
			menu.CheckWeekCompleted = false;
			menu.InputAvailable = true;
			// Returning true accepts each request after it is recorded.
			menu.InputSelected = (sender, args) =>
			{
				_requested.Add((GameFlowContextGroup.ContextID)args.ContextID);
				return true;
			};
			return menu;
		}

		[Theory]
		[InlineData("OnCourseSelected", GameFlowContextGroup.ContextID.Map)]
		[InlineData("OnMyGolferSelected", GameFlowContextGroup.ContextID.MyGolfer)]
		[InlineData("OnVersusSelected", GameFlowContextGroup.ContextID.VersusBettingMain)]
		[InlineData("OnDailySelected", GameFlowContextGroup.ContextID.DailyMain)]
		public void HubButtonAsksForItsContextOnceTheFadeHasEnded(string button, GameFlowContextGroup.ContextID expected)
		{
			// Completing the daily tutorial stage leaves the hub buttons unlocked; a new profile
			// starts inside the tutorial, where they ask for nothing.
			UnityService<PersistentManager>.Instance.ProfileFtue.UpdateFtueStageState(FtueProgress.FtueStage.CompleteDaily.ToString(), FtueProgress.FtueStageState.Completed);
			MainMenu menu = NewMainMenu();

			menu.SendMessage(button);
			// A second tap during the fade must not add a second request: exactly one context is
			// expected once the fade ends.
			menu.SendMessage(button);
			Assert.Empty(_requested);

			Engine.Run(5, 0.1f);
			Assert.Equal(new[] { expected }, _requested);
		}

		[Fact]
		public void JobsTappedAgainOnTheOpenJobsPopupStillLetsItClose()
		{
			UnityService<PersistentManager>.Instance.ProfileFtue.UpdateFtueStageState(FtueProgress.FtueStage.CompleteDaily.ToString(), FtueProgress.FtueStageState.Completed);
			MainMenu menu = NewMainMenu();
			menu.BonusJobFlashingFX = new GameObject("BonusJobFlashingFX");
			BonusJobsPopup popup = new GameObject("BonusJobsPopup").AddComponent<BonusJobsPopup>();
			popup.TransitionTime = 0.3f;
			popup.Title = new GameObject("Title").AddComponent<UILabel>();
			popup.Description = new GameObject("Description").AddComponent<UILabel>();
			popup.NoJobLabel = new GameObject("NoJob").AddComponent<UILabel>();
			popup.Background = new GameObject("Background").AddComponent<UITexture>();
			popup.BonusJobsDisplay2Jobs = new GameObject("2Jobs");
			popup.BonusJobsDisplay1or3Jobs = new GameObject("1or3Jobs");
			// Two items fill the two-job layout, and the rest, one per job that can be held at
			// once, fill the one-or-three layout.
			for (int i = 0; i < 2 + BonusJobsManager.MaxJobAtTheSameTime; ++i)
			{
				BonusJobDisplayItem item = new GameObject("Job").AddComponent<BonusJobDisplayItem>();
				// One label serves as title, reward, description and progression, and one sprite
				// as ribbon and separation line.
				item.Title = item.gameObject.AddComponent<UILabel>();
				item.Reward = item.Title;
				item.Description = item.Title;
				item.Progression = item.Title;
				item.TitleRibbon = item.gameObject.AddComponent<UISprite>();
				item.SeparationLine = item.TitleRibbon;
				item.RewardIcon = new GameObject("RewardIcon");
				(i < 2 ? popup.BonusJobsDisplay2JobsItemsList : popup.BonusJobsDisplay1or3JobsItemsList).Add(item);
			}
			menu.BonusJobsPopup = popup;

			menu.SendMessage("OnJobsSelected");
			Engine.Run(5, 0.1f);
			Assert.True(popup.IsOpened);
			// A second Jobs tap while the popup is open must not stop CloseMenu from closing and
			// deactivating it.
			menu.SendMessage("OnJobsSelected");
			popup.CloseMenu();
			Engine.Run(5, 0.1f);

			Assert.False(popup.IsOpened);
			Assert.False(popup.gameObject.activeSelf);
		}

		[Fact]
		public void HubButtonLockedByTheTutorialAsksForNothingUntilTheTutorialUnlocksIt()
		{
			MainMenu menu = NewMainMenu();
			Assert.True(NFtueManager.Instance.InFtue);

			menu.SendMessage("OnVersusSelected");
			Engine.Run(5, 0.1f);
			Assert.Empty(_requested);

			// Unlocking button index 1 is enough for the versus button to ask for its context.
			UnityService<PersistentManager>.Instance.ProfileFtue.AllowMainMenuButtons[1] = true;
			menu.SendMessage("OnVersusSelected");
			Engine.Run(5, 0.1f);
			Assert.Equal(new[] { GameFlowContextGroup.ContextID.VersusBettingMain }, _requested);
		}

		[Fact]
		public void TextOfAKeyIsInTheProfilesLanguage()
		{
			Setting setting = UnityService<PersistentManager>.Instance.ProfileSetting;

			setting.SetLanguageSetting(SystemLanguage.French);
			// The static and instance lookups both follow the profile's language.
			Assert.Equal("Oui", Localization.Get("id_common_yes"));
			Assert.Equal("Oui", Localization.instance.Get("id_common_yes"));

			setting.SetLanguageSetting(SystemLanguage.English);
			Assert.Equal("Yes", Localization.instance.Get("id_common_yes"));
		}

		[Fact]
		public void LanguageWithoutTextsReadsEnglishAndAKeyWithoutTextReadsAsItself()
		{
			// Japanese has no texts here, so lookups fall back to English, and an unknown key
			// reads as the key itself.
			UnityService<PersistentManager>.Instance.ProfileSetting.SetLanguageSetting(SystemLanguage.Japanese);

			Assert.Equal("Yes", Localization.Get("id_common_yes"));
			Assert.Equal("id_no_such_text", Localization.Get("id_no_such_text"));
		}
	}
}
