// Stand-in for the Unity engine's UnityEngine API, written from this project's calls:
// the transform hierarchy, where a child follows its parent's position, rotation and scale.
using System.Collections.Generic;

namespace UnityEngine {

	public enum Space {
		World,
		Self
	}

	public class Transform : Component {
		Vector3 localPos;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition {
			get { return localPos; }
			set { localPos = value; }
		}

		public Vector3 localScale {
			get { return localScl; }
			set { localScl = value; }
		}

		public Vector3 position {
			get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
			set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
			set { localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 lossyScale {
			get { return parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); }
		}

		/// <summary>
		/// Setting the parent keeps the world position, rotation and scale.
		/// </summary>
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 pos = position;
				Quaternion rot = rotation;
				Vector3 scale = lossyScale;
				if (parentTransform != null) {
					parentTransform.children.Remove(this);
				}
				parentTransform = value;
				if (value != null) {
					value.children.Add(this);
					Vector3 parentScale = value.lossyScale;
					localScl = new Vector3(scale.x / parentScale.x, scale.y / parentScale.y, scale.z / parentScale.z);
				} else {
					localScl = scale;
				}
				position = pos;
				rotation = rot;
			}
		}

		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

		public int childCount { get { return children.Count; } }

		public int GetChildCount() {
			return children.Count;
		}

		public Transform GetChild(int index) {
			return children[index];
		}

		/// <summary>
		/// Moves along the transform's own axes.
		/// </summary>
		public void Translate(Vector3 translation) {
			position += rotation * translation;
		}

		public void Translate(Vector3 translation, Space relativeTo) {
			position += relativeTo == Space.World ? translation : rotation * translation;
		}

		public void Rotate(float xAngle, float yAngle, float zAngle) {
			localRot = localRot * Quaternion.Euler(xAngle, yAngle, zAngle);
		}

		public void LookAt(Transform target, Vector3 worldUp) {
			Vector3 forward = target.position - position;
			if (forward.magnitude > 1e-5f) {
				rotation = Quaternion.LookRotation(forward, worldUp);
			}
		}

		internal Vector3 TransformPoint(Vector3 point) {
			return position + rotation * Vector3.Scale(point, lossyScale);
		}

		internal Vector3 InverseTransformPoint(Vector3 point) {
			Vector3 local = Quaternion.Inverse(rotation) * (point - position);
			Vector3 scale = lossyScale;
			return new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
		}

		internal void CopyLocal(Transform source, Transform newParent) {
			parentTransform = newParent;
			if (newParent != null) {
				newParent.children.Add(this);
			}
			localPos = source.localPos;
			localRot = source.localRot;
			localScl = source.localScl;
		}
	}
}
