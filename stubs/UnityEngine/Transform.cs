// Stand-in for the Unity engine: Transform (the tree, sibling order, local and world placement) and
// RectTransform (a Transform with plain layout value holders; no layout pass runs).
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public enum Space { World = 0, Self = 1 }

	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new();
		private Vector3 localPos;
		private Quaternion localRot = Quaternion.identity;
		private Vector3 localScl = Vector3.one;

		internal Transform() { }

		public Transform parent
		{
			get => parentT;
			set => SetParent(value);
		}

		public Transform root => parentT == null ? this : parentT.root;

		public int childCount => children.Count;

		/// <summary>
		/// An out-of-range index throws ArgumentOutOfRangeException from the list; Unity throws a
		/// UnityException saying the child is out of bounds.
		/// </summary>
		public Transform GetChild(int index) => children[index];

		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

		public bool IsChildOf(Transform parent)
		{
			for (Transform t = this; t != null; t = t.parentT)
			{
				if (t == parent) return true;
			}

			return false;
		}

		// Finds a child by name, or by a path of names ("a/b").
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				t = t.children.Find(c => c.gameObject.name == part);
				if (t == null) return null;
			}

			return t;
		}

		private List<GameObject> Siblings => parentT == null ? gameObject.ownScene?.roots : null;

		public int GetSiblingIndex() => parentT != null ? parentT.children.IndexOf(this) : Siblings?.IndexOf(gameObject) ?? 0;

		public void SetSiblingIndex(int index)
		{
			if (parentT != null)
			{
				parentT.children.Remove(this);
				parentT.children.Insert(System.Math.Clamp(index, 0, parentT.children.Count), this);
			}
			else if (Siblings is { } roots)
			{
				roots.Remove(gameObject);
				roots.Insert(System.Math.Clamp(index, 0, roots.Count), gameObject);
			}
		}

		public void SetAsFirstSibling() => SetSiblingIndex(0);

		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

		public void SetParent(Transform p) => SetParent(p, true);

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentT) return;
			if (p != null && p.IsChildOf(this))
			{
				Debug.LogError("Cannot make a Transform a child of itself or of its descendants.");
				return;
			}

			GameObject go = gameObject;
			bool wasActive = go.IsLive && go.activeInHierarchy;
			Vector3 worldPos = position;
			Quaternion worldRot = rotation;
			Vector3 worldScale = lossyScale;
			SceneData oldScene = go.RootScene;

			Detach();
			if (p != null)
			{
				go.ownScene?.roots.Remove(go);
				go.ownScene = null;
				parentT = p;
				p.children.Add(this);
			}
			else
			{
				go.ownScene = oldScene;
				oldScene?.roots.Add(go);
			}

			if (worldPositionStays)
			{
				position = worldPos;
				rotation = worldRot;
				Vector3 parentScale = parentT == null ? Vector3.one : parentT.lossyScale;
				localScl = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
			}

			bool isActive = go.IsLive && go.activeInHierarchy;
			if (wasActive != isActive) go.SendActivation(isActive);
		}

		internal void Detach()
		{
			parentT?.children.Remove(this);
			parentT = null;
		}

		// Swaps this Transform for another (AddComponent<RectTransform> on a plain GameObject).
		internal void ReplaceWith(Transform t)
		{
			t.parentT = parentT;
			t.localPos = localPos;
			t.localRot = localRot;
			t.localScl = localScl;
			if (parentT != null) parentT.children[parentT.children.IndexOf(this)] = t;
			foreach (Transform child in children) child.parentT = t;
			t.children.AddRange(children);
			children.Clear();
			gameObject.SetTransform(t);
			isDestroyed = true;
		}

		private static float Divide(float a, float b) => b == 0f ? 0f : a / b;

		public Vector3 localPosition
		{
			get => localPos;
			set => localPos = value;
		}

		public Quaternion localRotation
		{
			get => localRot;
			set => localRot = value;
		}

		public Vector3 localScale
		{
			get => localScl;
			set => localScl = value;
		}

		public Vector3 localEulerAngles
		{
			get => localRot.eulerAngles;
			set => localRot = Quaternion.Euler(value);
		}

		public Vector3 position
		{
			get => parentT == null ? localPos : parentT.TransformPoint(localPos);
			set => localPos = parentT == null ? value : parentT.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => parentT == null ? localRot : parentT.rotation * localRot;
			set => localRot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
		}

		public Vector3 eulerAngles
		{
			get => rotation.eulerAngles;
			set => rotation = Quaternion.Euler(value);
		}

		public Vector3 lossyScale => parentT == null ? localScl : Vector3.Scale(parentT.lossyScale, localScl);

		public Vector3 forward => rotation * Vector3.forward;

		public Vector3 right => rotation * Vector3.right;

		public Vector3 up => rotation * Vector3.up;

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 inParent = localPos + localRot * Vector3.Scale(localScl, p);
			return parentT == null ? inParent : parentT.TransformPoint(inParent);
		}

		public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 inParent = parentT == null ? p : parentT.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(localRot) * (inParent - localPos);
			return new Vector3(Divide(v.x, localScl.x), Divide(v.y, localScl.y), Divide(v.z, localScl.z));
		}

		public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

		public Vector3 InverseTransformDirection(Vector3 direction) => Quaternion.Inverse(rotation) * direction;

		public void Translate(Vector3 translation, Space relativeTo = Space.Self) =>
			position += relativeTo == Space.Self ? TransformDirection(translation) : translation;

		public void Translate(float x, float y, float z, Space relativeTo = Space.Self) => Translate(new Vector3(x, y, z), relativeTo);

		public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
		{
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) localRot = localRot * q;
			else rotation = q * rotation;
		}

		public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self) => Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);

		public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 direction = worldPosition - position;
			if (direction != Vector3.zero) rotation = Quaternion.LookRotation(direction, worldUp);
		}

		public void LookAt(Transform target) => LookAt(target.position);
	}

	// Layout values are plain holders; anchoredPosition is the local position's x and y.
	public sealed class RectTransform : Transform
	{
		internal RectTransform() { }

		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);

		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);

		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

		public Vector2 anchoredPosition
		{
			// Unity measures anchoredPosition from the anchors' reference point, so there it
			// matches the local x and y only when that point lies at the parent's pivot.
			get => localPosition;
			set => localPosition = new Vector3(value.x, value.y, localPosition.z);
		}

		public Vector2 offsetMin
		{
			get => anchoredPosition - Vector2.Scale(sizeDelta, pivot);
			set
			{
				Vector2 offset = value - offsetMin;
				sizeDelta -= offset;
				anchoredPosition += Vector2.Scale(offset, Vector2.one - pivot);
			}
		}

		public Vector2 offsetMax
		{
			get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot);
			set
			{
				Vector2 offset = value - offsetMax;
				sizeDelta += offset;
				anchoredPosition += Vector2.Scale(offset, pivot);
			}
		}

		// The size is the parent's size between the anchors plus sizeDelta.
		public Rect rect
		{
			get
			{
				Vector2 size = sizeDelta;
				if (parent is RectTransform p) size += Vector2.Scale(p.rect.size, anchorMax - anchorMin);
				return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
			}
		}

		public void GetWorldCorners(Vector3[] fourCornersArray)
		{
			Rect r = rect;
			// A null or too-short array throws here; Unity logs an error and leaves the array
			// untouched.
			fourCornersArray[0] = TransformPoint(new Vector3(r.xMin, r.yMin));
			fourCornersArray[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
			fourCornersArray[2] = TransformPoint(new Vector3(r.xMax, r.yMax));
			fourCornersArray[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
		}

		/// <summary>
		/// Does nothing, as no layout values are cached here; Unity recomputes the RectTransform's
		/// cached layout data.
		/// </summary>
		public void ForceUpdateRectTransforms() { }
	}
}
