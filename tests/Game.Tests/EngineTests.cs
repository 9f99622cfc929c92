using System.Collections;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The engine stand-in's frames over the game's own behaviours, and the runner's rules they rest on.
	/// </summary>
	[Collection("Engine")]
	public class EngineTests
	{
		/// <summary>
		/// xUnit creates a new instance for each test, so every test starts from a reset engine.
		/// </summary>
		public EngineTests()
		{
			Engine.Reset();
		}

		[Fact]
		public void TransformObserverCopiesPositionOnStartThenFollowsMoves()
		{
			GameObject observed = new GameObject("observed");
			TransformObserver observer = observed.AddComponent<TransformObserver>();
			Transform follower = new GameObject("follower").transform;
			observer.AddToObservers(follower);
			observed.transform.localPosition = new Vector3(1f, 2f, 3f);

			// One frame runs Start, which copies the observed position. The second frame checks
			// that later moves are followed.
			Engine.Run(1, 0.02f);
			Assert.Equal(new Vector3(1f, 2f, 3f), follower.localPosition);

			observed.transform.localPosition = new Vector3(4f, 5f, 6f);
			Engine.Run(1, 0.02f);
			Assert.Equal(new Vector3(4f, 5f, 6f), follower.localPosition);
		}

		[Fact]
		public void CoroutineWaitingForSecondsResumesOnlyAfterThatMuchGameTime()
		{
			Probe probe = new GameObject("probe").AddComponent<Probe>();
			probe.StartCoroutine(probe.WaitThenMark(1f));

			// Three frames of 0.25 add up to 0.75 seconds, short of the 1-second wait. The fourth
			// frame reaches 1.0 and resumes the coroutine.
			Engine.Run(3, 0.25f);
			Assert.False(probe.Marked);

			Engine.Run(1, 0.25f);
			Assert.True(probe.Marked);
		}

		[Fact]
		public void InvokeCallsThePrivateMethodByNameAfterTheDelay()
		{
			Probe probe = new GameObject("probe").AddComponent<Probe>();
			probe.Invoke("Mark", 0.5f);

			Engine.Run(1, 0.25f);
			Assert.False(probe.Marked);

			Engine.Run(1, 0.25f);
			Assert.True(probe.Marked);
			// Once the invoke has fired, it no longer counts as pending.
			Assert.False(probe.IsInvoking("Mark"));
		}

		[Fact]
		public void LoadLevelKeepsOnlyWhatDontDestroyOnLoadMarked()
		{
			GameObject kept = new GameObject("kept");
			Object.DontDestroyOnLoad(kept);
			GameObject child = new GameObject("child");
			child.transform.parent = kept.transform;
			GameObject dropped = new GameObject("dropped");

			Application.LoadLevel("Main");
			Engine.Run(1, 0.02f);

			// These asserts use the engine's object-to-bool conversion, which is false for a
			// destroyed object. The child survives because its root was marked.
			Assert.True(kept);
			Assert.True(child);
			Assert.False(dropped);
			Assert.Equal("Main", Application.loadedLevelName);
		}

		private sealed class Probe : MonoBehaviour
		{
			public bool Marked { get; private set; }

			public IEnumerator WaitThenMark(float seconds)
			{
				yield return new WaitForSeconds(seconds);
				Mark();
			}

			private void Mark()
			{
				Marked = true;
			}
		}
	}
}
