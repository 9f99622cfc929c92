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

		[Fact]
		public void TerrainMeshIsCutIntoTilesEachWithItsOwnVertices()
		{
			// Two quads, one in each 10 x 10 tile, sharing the edge at x = 10.
			Mesh mesh = new Mesh();
			mesh.vertices = new Vector3[] { new Vector3(0f, 0f, 0f), new Vector3(10f, 0f, 0f), new Vector3(10f, 0f, 10f), new Vector3(0f, 0f, 10f), new Vector3(20f, 0f, 0f), new Vector3(20f, 0f, 10f) };
			mesh.colors = new Color[] { Color.red, Color.green, Color.blue, Color.white, Color.black, Color.yellow };
			mesh.triangles = new int[] { 0, 2, 1, 0, 3, 2, 1, 5, 4, 1, 2, 5 };

			System.Collections.Generic.List<Mesh> tiles = new SplitMesh(new Vector2(10f, 10f)).Split(mesh, new ProgressBar("Split"));

			Assert.Equal(2, tiles.Count);
			Assert.Equal(4, tiles[1].vertices.Length);
			Assert.Equal(6, tiles[1].triangles.Length);
			Assert.Equal(new Vector3(20f, 0f, 10f), tiles[1].vertices[tiles[1].triangles[1]]);
			Assert.Equal(Color.yellow, tiles[1].colors[tiles[1].triangles[1]]);
		}
	}
}
