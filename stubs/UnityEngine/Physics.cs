// Stand-in for the Unity engine: physics (colliders, rigidbodies, raycasts); no physics runs, raycasts hit the triangles of mesh colliders only.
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

		/// <summary>Casts the ray against this collider alone: only a mesh collider can be hit.</summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			return RaycastShape(ray, out hitInfo, maxDistance);
		}

		/// <summary>The shape's own ray test: other shapes than meshes are never hit.</summary>
		internal virtual bool RaycastShape(Ray ray, out RaycastHit hitInfo, float maxDistance)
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

		/// <summary>The nearest triangle of the mesh (in world space) that the ray crosses within maxDistance, either face.</summary>
		internal override bool RaycastShape(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default(RaycastHit);
			if (sharedMesh == null)
			{
				return false;
			}
			Vector3[] vertices = sharedMesh.vertices;
			int[] triangles = sharedMesh.triangles;
			bool found = false;
			float nearest = maxDistance;
			for (int i = 0; i + 2 < triangles.Length; i += 3)
			{
				Vector3 a = transform.TransformPoint(vertices[triangles[i]]);
				Vector3 b = transform.TransformPoint(vertices[triangles[i + 1]]);
				Vector3 c = transform.TransformPoint(vertices[triangles[i + 2]]);
				// Moller-Trumbore: the distance t along the ray and the barycentric u, v of the crossing.
				Vector3 ab = b - a;
				Vector3 ac = c - a;
				Vector3 p = Vector3.Cross(ray.direction, ac);
				float det = Vector3.Dot(ab, p);
				if (Mathf.Abs(det) < 1e-8f)
				{
					continue;
				}
				Vector3 s = ray.origin - a;
				float u = Vector3.Dot(s, p) / det;
				Vector3 q = Vector3.Cross(s, ab);
				float v = Vector3.Dot(ray.direction, q) / det;
				float t = Vector3.Dot(ac, q) / det;
				if (u < 0f || v < 0f || u + v > 1f || t < 0f || t > nearest)
				{
					continue;
				}
				Vector3 normal = Vector3.Cross(ab, ac).normalized;
				hitInfo = new RaycastHit { point = ray.origin + ray.direction * t, normal = Vector3.Dot(normal, ray.direction) > 0f ? -normal : normal, distance = t, triangleIndex = i / 3, collider = this };
				nearest = t;
				found = true;
			}
			return found;
		}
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

	/// <summary>Scene queries: rays against the enabled, non-trigger colliders of active objects.</summary>
	public static class Physics
	{
		/// <summary>The nearest hit on any layer but Ignore Raycast.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			return Raycast(ray, out hitInfo, maxDistance, ~(1 << 2));
		}

		/// <summary>The nearest hit on a collider whose object's layer is in layerMask.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default(RaycastHit);
			bool found = false;
			foreach (Collider collider in Scene.FindObjects(typeof(Collider)))
			{
				RaycastHit hit;
				if (collider.enabled && !collider.isTrigger && (layerMask & (1 << collider.gameObject.layer)) != 0 && collider.RaycastShape(ray, out hit, found ? hitInfo.distance : maxDistance))
				{
					hitInfo = hit;
					found = true;
				}
			}
			return found;
		}
	}
}
