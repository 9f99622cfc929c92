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
	}
}
