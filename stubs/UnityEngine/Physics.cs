// Stand-in for the Unity engine: physics (colliders, rigidbodies, raycasts); no physics runs and raycasts hit nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Base of colliders.</summary>
	public class Collider : Component
	{
		/// <summary>Whether it collides.</summary>
		public bool enabled { get; set; } = true;

		/// <summary>Whether it only reports overlaps.</summary>
		public bool isTrigger { get; set; }

		/// <summary>A box of no size at the object's position.</summary>
		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		/// <summary>Hits nothing: false.</summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default(RaycastHit);
			return false;
		}
	}

	/// <summary>A box collider.</summary>
	public class BoxCollider : Collider
	{
		/// <summary>Size of the box.</summary>
		public Vector3 size { get; set; } = Vector3.one;

		/// <summary>Centre of the box, in local space.</summary>
		public Vector3 center { get; set; }

		/// <summary>The box in world space (scale and position, rotation left out).</summary>
		public override Bounds bounds
		{
			get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); }
		}
	}

	/// <summary>A sphere collider.</summary>
	public class SphereCollider : Collider
	{
		/// <summary>Radius.</summary>
		public float radius { get; set; } = 0.5f;
	}

	/// <summary>A collider shaped by a mesh.</summary>
	public class MeshCollider : Collider
	{
		/// <summary>The mesh.</summary>
		public Mesh sharedMesh { get; set; }

		/// <summary>Smooth sphere collisions flag.</summary>
		public bool smoothSphereCollisions { get; set; }
	}

	/// <summary>A rigid body (no simulation runs).</summary>
	public class Rigidbody : Component
	{
	}

	/// <summary>What OnCollisionEnter receives.</summary>
	public class Collision
	{
		/// <summary>The object hit.</summary>
		public GameObject gameObject { get; set; }
	}

	/// <summary>Layers by name.</summary>
	public struct LayerMask
	{
		private static readonly List<string> _names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

		/// <summary>The mask bits.</summary>
		public int value { get; set; }

		/// <summary>The layer index of the name: the built-in layers 0..5, the game's own layers numbered from 8 as first asked, -1 past 31.</summary>
		public static int NameToLayer(string layerName)
		{
			lock (_names)
			{
				int index = _names.IndexOf(layerName);
				if (index < 0 && _names.Count < 32)
				{
					_names.Add(layerName);
					index = _names.Count - 1;
				}
				return index;
			}
		}

		/// <summary>The mask bits.</summary>
		public static implicit operator int(LayerMask mask)
		{
			return mask.value;
		}

		/// <summary>A mask of the bits.</summary>
		public static implicit operator LayerMask(int value)
		{
			return new LayerMask { value = value };
		}
	}

	/// <summary>Scene queries: there are no colliders to hit.</summary>
	public static class Physics
	{
		/// <summary>Hits nothing: false.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default(RaycastHit);
			return false;
		}

		/// <summary>Hits nothing: false.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default(RaycastHit);
			return false;
		}
	}
}
