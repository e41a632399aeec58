// Stand-in for the Unity engine's Transform: a position, rotation and scale local to the parent,
// with world position and rotation worked out through the parents, as in Unity.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Transform : Component
	{
		private Vector3 local = Vector3.zero;
		private Quaternion localRotation = Quaternion.identity;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localScale = new Vector3(1, 1, 1);

		public Transform parent { get; private set; }

		/// <summary>For the host: hangs this under parent, keeping its local position, rotation and scale.</summary>
		public void SetParent(Transform parent)
		{
			this.parent?.children.Remove(this);
			this.parent = parent;
			parent?.children.Add(this);
		}

		internal void CopyLocal(Transform from, Transform parent)
		{
			local = from.local;
			localRotation = from.localRotation;
			localScale = from.localScale;
			SetParent(parent);
		}

		public Vector3 localPosition
		{
			get => local;
			set => local = value;
		}

		internal Vector3 lossyScale => parent is null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

		public Vector3 position
		{
			get => parent is null ? local : parent.position + parent.rotation * Vector3.Scale(parent.lossyScale, local);
			set
			{
				if (parent is null)
				{
					local = value;
					return;
				}
				Vector3 s = parent.lossyScale;
				Vector3 p = Quaternion.Inverse(parent.rotation) * (value - parent.position);
				local = new Vector3(p.x / s.x, p.y / s.y, p.z / s.z);
			}
		}

		public Quaternion rotation
		{
			get => parent is null ? localRotation : parent.rotation * localRotation;
			set => localRotation = parent is null ? value : Quaternion.Inverse(parent.rotation) * value;
		}

		public Vector3 forward => rotation * Vector3.forward;

		/// <summary>Rotates by Euler angles about the object's own axes.</summary>
		public void Rotate(Vector3 eulers)
		{
			localRotation = localRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
		}

		/// <summary>Moves along the object's own axes, scale left out.</summary>
		public void Translate(Vector3 translation)
		{
			position = position + rotation * translation;
		}

		public void LookAt(Vector3 worldPosition)
		{
			rotation = Quaternion.LookRotation(worldPosition - position, Vector3.up);
		}
	}
}
