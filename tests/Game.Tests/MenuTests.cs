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
		public MenuTests()
		{
			Engine.Reset();
		}

		private static ConfirmationPopup NewConfirmationPopup()
		{
			ConfirmationPopup popup = new GameObject("ConfirmationPopup").AddComponent<ConfirmationPopup>();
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
			Engine.Run(2, 0.1f);
			Assert.Equal(0, opened);
			Engine.Run(3, 0.1f);
			Assert.Equal(1, opened);
			Assert.Equal(Vector3.one, popup.transform.localScale);

			popup.Close();
			Assert.False(popup.IsOpened);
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
			first.ClosedPosition = new Vector3(0f, -800f, 0f);
			next.OpenedPosition = new Vector3(0f, 0f, 0f);
			next.ClosedPosition = new Vector3(1000f, 0f, 0f);
			int nextOpened = 0;
			next.OnCompleteOpenEvent += () => nextOpened++;
			first.Open();
			Engine.Run(5, 0.1f);

			first.NextMenu = next;
			first.Close();
			Engine.Run(2, 0.1f);
			Assert.False(next.IsOpened);

			Engine.Run(3, 0.1f);
			Assert.Equal(new Vector3(0f, -800f, 0f), first.transform.localPosition);
			Assert.True(next.IsOpened);
			Assert.Null(first.NextMenu);

			Engine.Run(5, 0.1f);
			Assert.Equal(1, nextOpened);
			Assert.Equal(Vector3.zero, next.transform.localPosition);
		}

		[Fact]
		public void MenuInstanceIsTheLatestAwakeAndIsClearedWhenItIsDestroyed()
		{
			NewMapMenu menu = new GameObject("menu").AddComponent<NewMapMenu>();
			Assert.Same(menu, NewMapMenu.Instance);

			Object.Destroy(menu.gameObject);
			Engine.Run(1, 0.1f);
			Assert.True(NewMapMenu.Instance == null);
		}

		[Fact]
		public void SmartTipForFewStarsIsABeginnerTipWhoseIllustrationIsReadyAndShownOnceLoaded()
		{
			SmartTipDisplay display = new GameObject("SmartTip").AddComponent<SmartTipDisplay>();
			display.TipLabel = new GameObject("TipLabel").AddComponent<UILabel>();
			display.TipTexture = new GameObject("TipTexture").AddComponent<UITexture>();
			Assert.False(display.IsCurrentSmartTipReady());

			display.SetSmartTipFromLevel(1, true, false, false);
			Engine.Run(1, 0.1f);

			Assert.Equal(Localization.instance.Get("id_smarttip_aim"), display.TipLabel.text);
			Assert.True(display.IsCurrentSmartTipReady());
			Assert.NotNull(display.TipTexture.mainTexture);
			Assert.Equal(new Vector3(256f, 256f, 1f), display.TipTexture.transform.localScale);
		}

		[Fact]
		public void TextureScrollerWaitsItsDelayThenSlidesTheOffsetToTheTarget()
		{
			GameObject go = new GameObject("Scroller");
			Renderer renderer = go.AddComponent<MeshRenderer>();
			TextureScroller scroller = go.AddComponent<TextureScroller>();
			scroller.SetTextureUV(0.1f, 0f);

			scroller.SlideTextureCoroutine(new Vector2(0.5f, 0f), 0.4f, 0.3f);
			Engine.Run(2, 0.1f);
			Assert.Equal(new Vector2(0.1f, 0f), renderer.material.mainTextureOffset);

			Engine.Run(3, 0.1f);
			float midway = renderer.material.mainTextureOffset.x;
			Assert.InRange(midway, 0.15f, 0.45f);

			Engine.Run(5, 0.1f);
			Assert.Equal(new Vector2(0.5f, 0f), renderer.material.mainTextureOffset);
		}
	}
}
