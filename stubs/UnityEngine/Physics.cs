// Stand-in for the Unity engine: physics (colliders, rigidbodies, raycasts, trigger events); no bodies move or collide, raycasts hit the triangles of mesh colliders only.
using System.Collections.Generic;
using System.Linq;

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

		/// <summary>The box around the sphere in world space, its radius scaled by the largest axis of the scale.</summary>
		public override Bounds bounds
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				float worldRadius = radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
				return new Bounds(transform.position, Vector3.one * (worldRadius * 2f));
			}
		}
	}

	/// <summary>A collider shaped by a mesh.</summary>
	public class MeshCollider : Collider
	{
		/// <summary>The mesh.</summary>
		public Mesh sharedMesh { get; set; }

		/// <summary>Smooth sphere collisions flag.</summary>
		public bool smoothSphereCollisions { get; set; }

		/// <summary>The box around the mesh's vertices in world space.</summary>
		public override Bounds bounds
		{
			get
			{
				if (sharedMesh == null || sharedMesh.vertices.Length == 0)
				{
					return base.bounds;
				}
				Bounds box = new Bounds(transform.TransformPoint(sharedMesh.vertices[0]), Vector3.zero);
				foreach (Vector3 vertex in sharedMesh.vertices)
				{
					box.Encapsulate(transform.TransformPoint(vertex));
				}
				return box;
			}
		}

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

	/// <summary>Scene queries: rays against the enabled, non-trigger colliders of active objects; and the trigger events.</summary>
	public static class Physics
	{
		private static List<KeyValuePair<Collider, Collider>> _touching = new List<KeyValuePair<Collider, Collider>>();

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
	
		/// <summary>
		/// The trigger events after a physics step: each pair of enabled colliders of active objects, one a trigger and
		/// one under a Rigidbody, sends OnTriggerEnter when their shapes start to overlap and OnTriggerExit when they
		/// part, to both objects (and the Rigidbody's object). A pair whose collider is gone or disabled is dropped
		/// without a message.
		/// </summary>
		internal static void RunTriggers()
		{
			List<Collider> colliders = Scene.FindObjects(typeof(Collider)).Cast<Collider>().Where(c => c.enabled).ToList();
			List<KeyValuePair<Collider, Collider>> touching = new List<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i];
					Collider b = colliders[j];
					if ((a.isTrigger || b.isTrigger) && (Body(a) != null || Body(b) != null) && Overlap(a, b))
					{
						touching.Add(new KeyValuePair<Collider, Collider>(a, b));
					}
				}
			}
			List<KeyValuePair<Collider, Collider>> before = _touching;
			_touching = touching;
			foreach (KeyValuePair<Collider, Collider> pair in touching.Where(p => !Contains(before, p)))
			{
				SendTrigger("OnTriggerEnter", pair);
			}
			foreach (KeyValuePair<Collider, Collider> pair in before.Where(p => !Contains(touching, p) && colliders.Contains(p.Key) && colliders.Contains(p.Value)))
			{
				SendTrigger("OnTriggerExit", pair);
			}
		}

		/// <summary>Forgets the overlapping pairs.</summary>
		internal static void Reset()
		{
			_touching = new List<KeyValuePair<Collider, Collider>>();
		}

		/// <summary>The Rigidbody of the collider's object or of a parent, or null.</summary>
		private static Rigidbody Body(Collider collider)
		{
			for (Transform t = collider.transform; !ReferenceEquals(t, null); t = t.parent)
			{
				Rigidbody body = t.GetComponent<Rigidbody>();
				if (body != null)
				{
					return body;
				}
			}
			return null;
		}

		/// <summary>Whether the world shapes overlap: a sphere by its radius, other shapes by their bounds.</summary>
		private static bool Overlap(Collider a, Collider b)
		{
			SphereCollider sphere = a as SphereCollider ?? b as SphereCollider;
			if (sphere == null)
			{
				Bounds first = a.bounds;
				Bounds second = b.bounds;
				return first.min.x <= second.max.x && second.min.x <= first.max.x && first.min.y <= second.max.y && second.min.y <= first.max.y && first.min.z <= second.max.z && second.min.z <= first.max.z;
			}
			Collider other = ReferenceEquals(sphere, a) ? b : a;
			Bounds box = other.bounds;
			Bounds round = sphere.bounds;
			float radius = round.extents.x;
			if (other is SphereCollider)
			{
				return (box.center - round.center).magnitude <= radius + box.extents.x;
			}
			Vector3 nearest = Vector3.Min(Vector3.Max(round.center, box.min), box.max);
			return (nearest - round.center).magnitude <= radius;
		}

		private static bool Contains(List<KeyValuePair<Collider, Collider>> pairs, KeyValuePair<Collider, Collider> pair)
		{
			return pairs.Any(p => ReferenceEquals(p.Key, pair.Key) && ReferenceEquals(p.Value, pair.Value));
		}

		/// <summary>Sends the message, with the other collider, to each collider's object and its Rigidbody's object.</summary>
		private static void SendTrigger(string message, KeyValuePair<Collider, Collider> pair)
		{
			foreach (Collider[] self in new[] { new[] { pair.Key, pair.Value }, new[] { pair.Value, pair.Key } })
			{
				List<GameObject> receivers = new List<GameObject> { self[0].gameObject };
				Rigidbody body = Body(self[0]);
				if (body != null && !ReferenceEquals(body.gameObject, self[0].gameObject))
				{
					receivers.Add(body.gameObject);
				}
				Scene.SendMessage(receivers, message, self[1], SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
