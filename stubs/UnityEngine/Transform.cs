// Stand-in for the Unity engine: Transform, the position, rotation, scale and parent/children of a GameObject.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>Space of a rotation or translation.</summary>
	public enum Space
	{
		/// <summary>The world's axes.</summary>
		World,

		/// <summary>The object's own axes.</summary>
		Self
	}

	/// <summary>
	/// Position, rotation and scale of a GameObject, relative to its parent; holds the children.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> _children = new List<Transform>();
		internal Transform _parent;
		private Vector3 _localPosition;
		private Quaternion _localRotation = Quaternion.identity;
		private Vector3 _localScale = Vector3.one;

		#region Hierarchy

		/// <summary>The parent, or null for a root. Setting it keeps the world position.</summary>
		public Transform parent
		{
			get { return _parent; }
			set { SetParent(value, true); }
		}

		/// <summary>The topmost parent.</summary>
		public Transform root
		{
			get
			{
				Transform t = this;
				while (!ReferenceEquals(t._parent, null))
				{
					t = t._parent;
				}
				return t;
			}
		}

		/// <summary>Number of children.</summary>
		public int childCount
		{
			get { return _children.Count; }
		}

		/// <summary>Changes the parent, keeping the world position, rotation and scale.</summary>
		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		/// <summary>Changes the parent; worldPositionStays keeps the world placement, otherwise the local values stay.</summary>
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (ReferenceEquals(parent, _parent))
			{
				return;
			}
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			List<GameObject> tree = Scene.Subtree(gameObject);
			List<bool> before = tree.Select(go => go.activeInHierarchy).ToList();
			if (!ReferenceEquals(_parent, null))
			{
				_parent._children.Remove(this);
			}
			_parent = parent;
			if (!ReferenceEquals(parent, null))
			{
				parent._children.Add(this);
			}
			if (worldPositionStays)
			{
				_localRotation = ReferenceEquals(parent, null) ? worldRotation : Quaternion.Inverse(parent.rotation) * worldRotation;
				Vector3 parentScale = ReferenceEquals(parent, null) ? Vector3.one : parent.lossyScale;
				_localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
				position = worldPosition;
			}
			Scene.ApplyActivation(tree, before);
		}

		/// <summary>The child at the index.</summary>
		public Transform GetChild(int index)
		{
			return _children[index];
		}

		/// <summary>The child with the name, or at the path "a/b", or null.</summary>
		public Transform Find(string name)
		{
			Transform current = this;
			foreach (string part in name.Split('/'))
			{
				current = current._children.FirstOrDefault(c => c.name == part);
				if (ReferenceEquals(current, null))
				{
					return null;
				}
			}
			return current;
		}

		/// <summary>Same as Find.</summary>
		public Transform FindChild(string name)
		{
			return Find(name);
		}

		/// <summary>True when this is parent or one of its children.</summary>
		public bool IsChildOf(Transform parent)
		{
			for (Transform t = this; !ReferenceEquals(t, null); t = t._parent)
			{
				if (ReferenceEquals(t, parent))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>Enumerates the children.</summary>
		public IEnumerator GetEnumerator()
		{
			return _children.ToList().GetEnumerator();
		}

		#endregion

		#region Placement

		/// <summary>Position relative to the parent.</summary>
		public Vector3 localPosition
		{
			get { return _localPosition; }
			set { _localPosition = value; }
		}

		/// <summary>Rotation relative to the parent.</summary>
		public Quaternion localRotation
		{
			get { return _localRotation; }
			set { _localRotation = value; }
		}

		/// <summary>Scale relative to the parent.</summary>
		public Vector3 localScale
		{
			get { return _localScale; }
			set { _localScale = value; }
		}

		/// <summary>Position in the world.</summary>
		public Vector3 position
		{
			get { return ReferenceEquals(_parent, null) ? _localPosition : _parent.TransformPoint(_localPosition); }
			set { _localPosition = ReferenceEquals(_parent, null) ? value : _parent.InverseTransformPoint(value); }
		}

		/// <summary>Rotation in the world.</summary>
		public Quaternion rotation
		{
			get { return ReferenceEquals(_parent, null) ? _localRotation : _parent.rotation * _localRotation; }
			set { _localRotation = ReferenceEquals(_parent, null) ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		/// <summary>Scale in the world (product of the scales up the hierarchy).</summary>
		public Vector3 lossyScale
		{
			get { return ReferenceEquals(_parent, null) ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
		}

		/// <summary>World rotation as Euler angles in degrees.</summary>
		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		/// <summary>Local rotation as Euler angles in degrees.</summary>
		public Vector3 localEulerAngles
		{
			get { return _localRotation.eulerAngles; }
			set { _localRotation = Quaternion.Euler(value); }
		}

		/// <summary>The blue axis in the world; setting it turns the object to look that way.</summary>
		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		/// <summary>The green axis in the world.</summary>
		public Vector3 up
		{
			get { return rotation * Vector3.up; }
			set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
		}

		/// <summary>The red axis in the world.</summary>
		public Vector3 right
		{
			get { return rotation * Vector3.right; }
			set { rotation = Quaternion.FromToRotation(Vector3.right, value); }
		}

		/// <summary>Matrix from local to world space.</summary>
		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(_localPosition, _localRotation, _localScale);
				return ReferenceEquals(_parent, null) ? local : _parent.localToWorldMatrix * local;
			}
		}

		/// <summary>Matrix from world to local space.</summary>
		public Matrix4x4 worldToLocalMatrix
		{
			get { return localToWorldMatrix.inverse; }
		}

		#endregion

		#region Conversions

		/// <summary>A local point in world space.</summary>
		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = _localPosition + _localRotation * Vector3.Scale(_localScale, point);
			return ReferenceEquals(_parent, null) ? p : _parent.TransformPoint(p);
		}

		/// <summary>A world point in local space.</summary>
		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = ReferenceEquals(_parent, null) ? point : _parent.InverseTransformPoint(point);
			p = Quaternion.Inverse(_localRotation) * (p - _localPosition);
			return new Vector3(Divide(p.x, _localScale.x), Divide(p.y, _localScale.y), Divide(p.z, _localScale.z));
		}

		/// <summary>A local direction in world space (rotation only).</summary>
		public Vector3 TransformDirection(Vector3 direction)
		{
			return rotation * direction;
		}

		/// <summary>A world direction in local space (rotation only).</summary>
		public Vector3 InverseTransformDirection(Vector3 direction)
		{
			return Quaternion.Inverse(rotation) * direction;
		}

		#endregion

		#region Moves

		/// <summary>Turns the object so its forward axis points at the target.</summary>
		public void LookAt(Transform target)
		{
			LookAt(target.position, Vector3.up);
		}

		/// <summary>Turns the object so its forward axis points at the point.</summary>
		public void LookAt(Vector3 worldPosition)
		{
			LookAt(worldPosition, Vector3.up);
		}

		/// <summary>Turns the object so its forward axis points at the point, its up axis towards worldUp.</summary>
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 direction = worldPosition - position;
			if (direction.sqrMagnitude > 0f)
			{
				rotation = Quaternion.LookRotation(direction, worldUp);
			}
		}

		/// <summary>Rotates by Euler angles in the object's own space.</summary>
		public void Rotate(Vector3 eulerAngles, Space relativeTo = Space.Self)
		{
			Quaternion turn = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self)
			{
				_localRotation = _localRotation * turn;
			}
			else
			{
				rotation = turn * rotation;
			}
		}

		/// <summary>Rotates by Euler angles in the object's own space.</summary>
		public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self)
		{
			Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);
		}

		/// <summary>Rotates by angle degrees about the axis, in the object's own space.</summary>
		public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
		{
			Quaternion turn = Quaternion.AngleAxis(angle, axis);
			if (relativeTo == Space.Self)
			{
				_localRotation = _localRotation * turn;
			}
			else
			{
				rotation = turn * rotation;
			}
		}

		/// <summary>Rotates about the world axis through the point by angle degrees, moving the position too.</summary>
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion turn = Quaternion.AngleAxis(angle, axis);
			position = point + turn * (position - point);
			rotation = turn * rotation;
		}

		/// <summary>Moves by the offset in the object's own space.</summary>
		public void Translate(Vector3 translation, Space relativeTo = Space.Self)
		{
			position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
		}

		#endregion

		private static float Divide(float value, float by)
		{
			return by == 0f ? 0f : value / by;
		}
	}
}
