/*
 * Checks the screen fade, an elastic HOTween tween and NGUI's UIButtonMessage, moving time forward
 * with Engine.Run frames. xUnit builds a new instance for each test, so the constructor resets the
 * engine before every test, and the Engine collection keeps these tests from running alongside
 * other engine tests.
 */
using Holoville.HOTween;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The game's screen fade (an NGUI TweenAlpha) and the HOTween and NGUI rules its menus rest on.
	/// </summary>
	[Collection("Engine")]
	public class UiTweenTests
	{
		public UiTweenTests()
		{
			Engine.Reset();
		}

		[Fact]
		public void FadeOutCoversTheScreenAndCallsBackOnlyAfterItsTime()
		{
			bool called = false;
			Fader.FadeOut(0.5f, () => called = true);

			// After 4 × 0.1 s = 0.4 s of the 0.5 s fade, neither the callback nor the faded state
			// has happened yet; two more frames reach 0.6 s, past the end.
			Engine.Run(4, 0.1f);
			Assert.False(called);
			Assert.False(Fader.IsFadedOut());

			Engine.Run(2, 0.1f);
			Assert.True(called);
			Assert.True(Fader.IsFadedOut());
		}

		[Fact]
		public void OvershootingEaseEndsExactlyOnItsEndValueAndThenCompletes()
		{
			Transform moved = new GameObject("moved").transform;
			moved.localPosition = new Vector3(0.3f, -1.1f, 0.7f);
			Vector3 end = new Vector3(0.1f, 0.7f, -3.3f);
			bool completed = false;
			HOTween.To(moved, 0.3f, new TweenParms().Prop("localPosition", end).Ease(EaseType.EaseOutElastic).OnComplete(() => completed = true));

			// At 0.2 s of 0.3 s the tween isn't complete; at 0.4 s it is, and despite the
			// overshooting ease the position equals end exactly.
			Engine.Run(2, 0.1f);
			Assert.False(completed);

			Engine.Run(2, 0.1f);
			Assert.True(completed);
			Assert.Equal(end, moved.localPosition);
		}

		[Fact]
		public void ButtonMessageSendsItsFunctionNameToItsTargetOnClick()
		{
			GameObject button = new GameObject("button");
			UIButtonMessage message = button.AddComponent<UIButtonMessage>();
			Receiver receiver = new GameObject("receiver").AddComponent<Receiver>();
			message.target = receiver.gameObject;
			message.functionName = "OnPowerUpClick";

			button.SendMessage("OnClick");
			// Disabling the component stops the second click, so Clicks is 1, not 2.
			message.enabled = false;
			button.SendMessage("OnClick");

			Assert.Equal(1, receiver.Clicks);
		}

		private class Receiver : MonoBehaviour
		{
			public int Clicks;

			/// <summary>
			/// Private, since SendMessage also reaches non-public methods.
			/// </summary>
			private void OnPowerUpClick()
			{
				Clicks++;
			}
		}
	}
}
