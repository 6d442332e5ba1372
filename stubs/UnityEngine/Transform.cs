// Stand-in for the Unity engine: the Transform hierarchy and RectTransform (values only, no layout).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum Space
	{
		World,
		Self
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentValue;
		internal List<Transform> children = new List<Transform>();
		[SerializeField] private Vector3 m_LocalPosition;
		[SerializeField] private Quaternion m_LocalRotation = Quaternion.identity;
		[SerializeField] private Vector3 m_LocalScale = Vector3.one;

		// AddComponent<RectTransform>() on a plain GameObject swaps its Transform for a RectTransform.
		internal void BecomeRect()
		{
			var rect = new RectTransform();
			rect.go = go;
			rect.parentValue = parentValue;
			rect.children = children;
			rect.m_LocalPosition = m_LocalPosition;
			rect.m_LocalRotation = m_LocalRotation;
			rect.m_LocalScale = m_LocalScale;
			foreach (var child in children)
				child.parentValue = rect;
			if (parentValue != null)
				parentValue.children[parentValue.children.IndexOf(this)] = rect;
			go.components[0] = rect;
		}

		public Transform parent
		{
			get { return parentValue; }
			set { SetParent(value); }
		}

		public void SetParent(Transform p)
		{
			SetParent(p, true);
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentValue)
				return;
			var pos = position;
			var rot = rotation;
			parentValue?.children.Remove(this);
			parentValue = p;
			p?.children.Add(this);
			// Only world position and rotation are kept, and the local scale is left as it is.
			// Unity also keeps the world scale as far as it can.
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
			}
			Engine.RefreshHierarchy(gameObject);
		}

		public Transform root
		{
			get
			{
				var t = this;
				while (t.parentValue != null)
					t = t.parentValue;
				return t;
			}
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToList().GetEnumerator();
		}

		public Transform Find(string path)
		{
			var t = this;
			foreach (var part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null)
					return null;
			}
			return t;
		}

		public Transform FindChild(string path)
		{
			return Find(path);
		}

		public bool IsChildOf(Transform p)
		{
			for (var t = this; t != null; t = t.parentValue)
				if (t == p)
					return true;
			return false;
		}

		public int GetSiblingIndex()
		{
			return parentValue == null ? 0 : parentValue.children.IndexOf(this);
		}

		public void SetSiblingIndex(int index)
		{
			if (parentValue == null)
				return;
			parentValue.children.Remove(this);
			parentValue.children.Insert(Mathf.Clamp(index, 0, parentValue.children.Count), this);
		}

		public void SetAsLastSibling()
		{
			SetSiblingIndex(int.MaxValue);
		}

		public void SetAsFirstSibling()
		{
			SetSiblingIndex(0);
		}

		public void DetachChildren()
		{
			foreach (var c in children.ToList())
				c.SetParent(null);
		}

		public Vector3 localPosition
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return m_LocalRotation; }
			set { m_LocalRotation = value; }
		}

		public Vector3 localScale
		{
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return m_LocalRotation.eulerAngles; }
			set { m_LocalRotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get { return parentValue == null ? m_LocalScale : Vector3.Scale(parentValue.lossyScale, m_LocalScale); }
		}

		public Vector3 position
		{
			get { return parentValue == null ? m_LocalPosition : parentValue.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentValue == null ? m_LocalRotation : parentValue.rotation * m_LocalRotation; }
			set { m_LocalRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
		}

		public Matrix4x4 localToWorldMatrix
		{
			// The matrix is built from world position, rotation and lossyScale, not by multiplying
			// the parents' matrices as Unity does. Under a rotated parent with non-uniform scale
			// the result can differ.
			get { return Matrix4x4.TRS(position, rotation, lossyScale, false); }
		}

		public Matrix4x4 worldToLocalMatrix
		{
			get { return Matrix4x4.TRS(position, rotation, lossyScale, true); }
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			return localToWorldMatrix.MultiplyPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			return worldToLocalMatrix.MultiplyPoint(p);
		}

		public Vector3 TransformDirection(Vector3 d)
		{
			return rotation * d;
		}

		public Vector3 InverseTransformDirection(Vector3 d)
		{
			return Quaternion.Inverse(rotation) * d;
		}

		public void Translate(Vector3 translation)
		{
			Translate(translation, Space.Self);
		}

		public void Translate(Vector3 translation, Space relativeTo)
		{
			position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
		}

		public void Rotate(Vector3 eulers)
		{
			Rotate(eulers, Space.Self);
		}

		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			var q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self)
				localRotation = localRotation * q;
			else
				rotation = q * rotation;
		}

		public void Rotate(float x, float y, float z)
		{
			Rotate(new Vector3(x, y, z));
		}

		public void Rotate(Vector3 axis, float angle)
		{
			Rotate(axis, angle, Space.Self);
		}

		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			var q = Quaternion.AngleAxis(angle, axis);
			if (relativeTo == Space.Self)
				localRotation = localRotation * q;
			else
				rotation = q * rotation;
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			var q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void LookAt(Transform target)
		{
			LookAt(target.position);
		}

		public void LookAt(Vector3 worldPosition)
		{
			forward = worldPosition - position;
		}
	}

	// Rect values are kept as set; nothing lays them out. anchoredPosition mirrors localPosition.
	public class RectTransform : Transform
	{
		[SerializeField] private Vector2 m_SizeDelta = new Vector2(100, 100);
		[SerializeField] private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
		[SerializeField] private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
		[SerializeField] private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

		public Vector2 anchoredPosition
		{
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		public Vector2 sizeDelta
		{
			get { return m_SizeDelta; }
			set { m_SizeDelta = value; }
		}

		public Vector2 anchorMin
		{
			get { return m_AnchorMin; }
			set { m_AnchorMin = value; }
		}

		public Vector2 anchorMax
		{
			get { return m_AnchorMax; }
			set { m_AnchorMax = value; }
		}

		public Vector2 pivot
		{
			get { return m_Pivot; }
			set { m_Pivot = value; }
		}

		public Rect rect
		{
			// Size is sizeDelta alone, while Unity adds the anchors' share of the parent's size,
			// so the two agree only when anchorMin equals anchorMax.
			get { return new Rect(-m_Pivot.x * m_SizeDelta.x, -m_Pivot.y * m_SizeDelta.y, m_SizeDelta.x, m_SizeDelta.y); }
		}

		public void SetSizeWithCurrentAnchors(RectTransform.Axis axis, float size)
		{
			// This writes size straight into sizeDelta, which matches Unity only when the anchors
			// on that axis coincide.
			if (axis == Axis.Horizontal)
				m_SizeDelta.x = size;
			else
				m_SizeDelta.y = size;
		}

		public enum Axis
		{
			Horizontal,
			Vertical
		}
	}
}
