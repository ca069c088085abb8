/*
 * Stand-in for the engine's Transform: a local pose under an optional parent, with world position,
 * rotation and scale derived from the chain of parents.
 */
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		private Vector3 m_LocalPosition = Vector3.zero;
		private Quaternion m_LocalRotation = Quaternion.identity;
		private Vector3 m_LocalScale = Vector3.one;
		private Transform m_Parent;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return m_LocalRotation; }
			set { m_LocalRotation = value.Normalized(); }
		}

		public Vector3 localScale
		{
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return m_LocalRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			// Parent scales multiply per axis with no regard to rotation, so under a rotated
			// parent with non-uniform scale this can differ from Unity's lossyScale, which is
			// taken from the world matrix.
			get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
		}

		public Vector3 position
		{
			get
			{
				if (m_Parent == null)
					return m_LocalPosition;
				return m_Parent.position + m_Parent.rotation * Vector3.Scale(m_Parent.lossyScale, m_LocalPosition);
			}
			set
			{
				if (m_Parent == null)
					m_LocalPosition = value;
				else
					m_LocalPosition = Vector3.Unscale(Quaternion.Inverse(m_Parent.rotation) * (value - m_Parent.position), m_Parent.lossyScale);
			}
		}

		public Quaternion rotation
		{
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
		}

		// Setting the parent keeps the world pose.
		public Transform parent
		{
			get { return m_Parent; }
			set
			{
				if (value == m_Parent)
					return;
				bool was = gameObject.activeInHierarchy;
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				Vector3 worldScale = lossyScale;
				if (m_Parent != null)
					m_Parent.children.Remove(this);
				m_Parent = value;
				if (value != null)
					value.children.Add(this);
				position = worldPosition;
				rotation = worldRotation;
				m_LocalScale = value == null ? worldScale : Vector3.Unscale(worldScale, value.lossyScale);
				bool now = gameObject.activeInHierarchy;
				if (was != now)
					Engine.ActiveChanged(gameObject, now);
			}
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			Vector3 position = m_LocalPosition;
			Quaternion rotation = m_LocalRotation;
			Vector3 scale = m_LocalScale;
			this.parent = parent;
			if (!worldPositionStays)
			{
				m_LocalPosition = position;
				m_LocalRotation = rotation;
				m_LocalScale = scale;
			}
		}

		public Transform root
		{
			get { return m_Parent == null ? this : m_Parent.root; }
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public Matrix4x4 localToWorldMatrix
		{
			get { return Matrix4x4.TRS(position, rotation, lossyScale); }
		}

		public Matrix4x4 worldToLocalMatrix
		{
			get { return localToWorldMatrix.inverse; }
		}

		// Moves along the transform's own axes.
		public void Translate(Vector3 translation)
		{
			position += rotation * translation;
		}

		// Rotates by euler angles in degrees about the transform's own axes.
		public void Rotate(Vector3 eulers)
		{
			localRotation = m_LocalRotation * Quaternion.Euler(eulers);
		}
	}
}
