using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Playing a hole, through the game's own classes.
	/// </summary>
	[Collection("Engine")]
	public class GameplayTests
	{
		public GameplayTests()
		{
			Engine.Reset();
		}

		[Fact]
		public void FlyThroughCameraPassesItsNodesAndCallsBackAtTheEnd()
		{
			GameObject nodes = new GameObject("spline");
			for (int i = 0; i < 3; i++)
			{
				GameObject node = new GameObject("node" + i);
				node.transform.parent = nodes.transform;
				node.transform.position = new Vector3(0f, 10f, 50f * i);
			}
			GameObject camera = new GameObject("camera");
			SplineInterpolator interpolator = camera.AddComponent<SplineInterpolator>();
			SplineController controller = camera.AddComponent<SplineController>();
			controller.SplineRoot = nodes;
			controller.Duration = 2f;
			controller.OrientationMode = SplineController.OrientationModes.Tangent;
			controller.AutoStart = false;
			controller.HideOnExecute = false;
			bool done = false;
			Engine.Run(1, 0.02f);

			// As the fly-through camera starts it.
			controller.Start();
			interpolator.SetupInterpolator(() => done = true, true);
			interpolator.StartInterpolation(SplineInterpolator.WrapModes.Once);
			Engine.Run(50, 0.02f);

			Assert.True((camera.transform.position - new Vector3(0f, 10f, 50f)).magnitude < 0.01f);
			Assert.True(camera.transform.forward.z > 0.99f);
			Assert.False(done);

			Engine.Run(51, 0.02f);
			Assert.True(done);
			Assert.False(interpolator.IsRunning());
			Assert.True((camera.transform.position - new Vector3(0f, 10f, 100f)).magnitude < 0.01f);
		}
	}
}
