// Stand-in for the Unity engine (UnityEngine): transform hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		World,
		Self
	}

	public class Transform : Component
	{
		internal Vector3 localPos;
		internal Quaternion localRot = Quaternion.identity;
		internal Vector3 localScl = Vector3.one;
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition
		{
			get { return localPos; }
			set { localPos = value; }
		}

		public Quaternion localRotation
		{
			get { return localRot; }
			set { localRot = value.Normalized(); }
		}

		public Vector3 localScale
		{
			get { return localScl; }
			set { localScl = value; }
		}

		public Vector3 position
		{
			get { return parentT is null ? localPos : parentT.TransformPoint(localPos); }
			set { localPos = parentT is null ? value : parentT.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentT is null ? localRot : parentT.rotation * localRot; }
			set { localRot = (parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value).Normalized(); }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
		}

		public Vector3 lossyScale
		{
			// Multiplies the local scales axis by axis up the parents and leaves out the rotations
			// between levels, which Unity's lossyScale takes into account.
			get { return parentT is null ? localScl : Vector3.Scale(parentT.lossyScale, localScl); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Transform root
		{
			get { return parentT is null ? this : parentT.root; }
		}

		// Setting the parent keeps the world position, rotation and scale, as in Unity.
		public Transform parent
		{
			get { return parentT; }
			set
			{
				if (ReferenceEquals(value, parentT))
				{
					return;
				}
				Vector3 p = position;
				Quaternion r = rotation;
				Vector3 s = lossyScale;
				List<GameObject> all = host.Subtree();
				bool[] before = ActiveStates(all);
				SetParentKeepLocal(value);
				position = p;
				rotation = r;
				Vector3 ps = parentT is null ? Vector3.one : parentT.lossyScale;
				localScl = new Vector3(Divide(s.x, ps.x), Divide(s.y, ps.y), Divide(s.z, ps.z));
				SendActivation(all, before);
			}
		}

		internal void SetParentKeepLocal(Transform value)
		{
			if (parentT is not null)
			{
				parentT.children.Remove(this);
			}
			parentT = value;
			if (value is not null)
			{
				value.children.Add(this);
			}
		}

		internal static bool[] ActiveStates(List<GameObject> all)
		{
			bool[] states = new bool[all.Count];
			for (int i = 0; i < all.Count; i++)
			{
				states[i] = all[i].activeInHierarchy;
			}
			return states;
		}

		// OnEnable / OnDisable (and a first Awake) for the scene objects whose active state changed.
		internal static void SendActivation(List<GameObject> all, bool[] before)
		{
			for (int i = 0; i < all.Count; i++)
			{
				GameObject g = all[i];
				bool now = g.activeInHierarchy;
				if (g.isAsset || g.gone || now == before[i])
				{
					continue;
				}
				foreach (Component c in g.components.ToArray())
				{
					if (now)
					{
						c.Wake();
					}
					else
					{
						c.Sleep();
					}
				}
			}
		}

		static float Divide(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public int GetChildCount()
		{
			return children.Count;
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		// A child by name, or a path "A/B" below this transform; inactive children are found too.
		public Transform Find(string name)
		{
			Transform current = this;
			foreach (string part in name.Split('/'))
			{
				if (part.Length == 0)
				{
					continue;
				}
				Transform next = null;
				foreach (Transform child in current.children)
				{
					if (child.host.objectName == part)
					{
						next = child;
						break;
					}
				}
				if (next is null)
				{
					return null;
				}
				current = next;
			}
			return current;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		public void LookAt(Transform target)
		{
			LookAt(target.position);
		}

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 direction = worldPosition - position;
			if (direction.sqrMagnitude > 1e-12f)
			{
				rotation = Quaternion.LookRotation(direction);
			}
		}

		public void Rotate(Vector3 eulerAngles)
		{
			Rotate(eulerAngles, Space.Self);
		}

		public void Rotate(Vector3 eulerAngles, Space relativeTo)
		{
			Quaternion turn = Quaternion.Euler(eulerAngles.x, eulerAngles.y, eulerAngles.z);
			if (relativeTo == Space.Self)
			{
				localRotation = localRot * turn;
			}
			else
			{
				rotation = turn * rotation;
			}
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self);
		}

		// The old API: the angle is in radians, around an axis of the object's own space.
		public void RotateAroundLocal(Vector3 axis, float angle)
		{
			localRotation = localRot * Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis);
		}

		public void Translate(Vector3 translation)
		{
			Translate(translation, Space.Self);
		}

		public void Translate(Vector3 translation, Space relativeTo)
		{
			position = position + (relativeTo == Space.Self ? TransformDirection(translation) : translation);
		}

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 p = localPos + localRot * Vector3.Scale(localScl, position);
			return parentT is null ? p : parentT.TransformPoint(p);
		}

		/// <summary>
		/// Internal here, while Unity's Transform.InverseTransformPoint is public.
		/// </summary>
		internal Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 p = parentT is null ? position : parentT.InverseTransformPoint(position);
			Vector3 q = Quaternion.Inverse(localRot) * (p - localPos);
			return new Vector3(Divide(q.x, localScl.x), Divide(q.y, localScl.y), Divide(q.z, localScl.z));
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			return rotation * direction;
		}
	}
}
