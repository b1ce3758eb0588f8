// Stand-in for UnityEngine's Transform and RectTransform: a parent/children tree with local and world placement.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector2 sizeDeltaValue = new Vector2(100f, 100f);
		Transform parentTransform;

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;
		public Transform parent => parentTransform;
		public Transform root => parentTransform == null ? this : parentTransform.root;
		/// <summary>
		/// The children are copied before enumeration, so a foreach over a transform can reparent
		/// or destroy its children without skipping any. Unity's enumerator walks the live child
		/// list by index, so detaching a child during the loop skips the next one.
		/// </summary>
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
		Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

		public Vector3 position
		{
			get => parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * Vector3.Scale(parentTransform.lossyScale, localPosition);
			set => localPosition = parentTransform == null ? value : Vector3.Scale(Inverse(parentTransform.lossyScale), parentTransform.rotation.inverse * (value - parentTransform.position));
		}

		Quaternion rotation
		{
			get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
			set => localRotation = parentTransform == null ? value : parentTransform.rotation.inverse * value;
		}

		static Vector3 Inverse(Vector3 v) => new Vector3(v.x == 0f ? 0f : 1f / v.x, v.y == 0f ? 0f : 1f / v.y, v.z == 0f ? 0f : 1f / v.z);

		public void SetParent(Transform newParent) => SetParent(newParent, true);

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (newParent == parentTransform)
			{
				return;
			}
			Vector3 worldPosition = position, worldScale = lossyScale;
			Quaternion worldRotation = rotation;
			parentTransform?.children.Remove(this);
			parentTransform = newParent;
			newParent?.children.Add(this);
			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				localScale = Vector3.Scale(worldScale, Inverse(newParent == null ? Vector3.one : newParent.lossyScale));
			}
			EngineLoop.Refresh(gameObject);
		}

		/// <summary>A direct child by name.</summary>
		public Transform Find(string name) => children.FirstOrDefault(c => c.name == name);
	}

	/// <summary>Every GameObject of the stand-in carries one, so GetComponent&lt;RectTransform&gt;() always answers.
	/// The anchored position is the local position (anchors and pivot at the centre).</summary>
	public sealed class RectTransform : Transform
	{
		public Vector2 sizeDelta { get => sizeDeltaValue; set => sizeDeltaValue = value; }
		public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
	}
}
