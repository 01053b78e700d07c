// Stand-in for the Unity engine's UnityEngine API, written from this project's calls:
// rigid bodies, box colliders along the world axes, trigger messages, ray casts and layers.
// Joints are kept, not simulated.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public enum ForceMode {
		Force,
		Acceleration,
		Impulse,
		VelocityChange
	}

	[Flags]
	public enum RigidbodyConstraints {
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotation = 112
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		public bool useGravity = true;
		public bool isKinematic;
		public RigidbodyConstraints constraints;
		public float mass = 1;
		Vector3 force;
		Vector3 impulse;
		bool sleeping;

		public Vector3 position {
			get { return transform.position; }
			set { transform.position = value; }
		}

		/// <summary>
		/// Forces act in the next physics step, as in Unity.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode) {
			sleeping = false;
			switch (mode) {
				case ForceMode.Force: this.force += force / mass; break;
				case ForceMode.Acceleration: this.force += force; break;
				case ForceMode.Impulse: impulse += force / mass; break;
				case ForceMode.VelocityChange: impulse += force; break;
			}
		}

		public void AddForce(Vector3 force) {
			AddForce(force, ForceMode.Force);
		}

		public void AddForce(float x, float y, float z) {
			AddForce(new Vector3(x, y, z), ForceMode.Force);
		}

		public void AddForce(float x, float y, float z, ForceMode mode) {
			AddForce(new Vector3(x, y, z), mode);
		}

		public void Sleep() {
			sleeping = true;
			velocity = Vector3.zero;
		}

		internal bool Frozen(int axis) {
			return (constraints & (RigidbodyConstraints)(2 << axis)) != 0;
		}

		/// <summary>
		/// Only the position moves: the body has no angular velocity, so its rotation never changes
		/// here, where Unity's bodies also turn.
		/// </summary>
		internal void Integrate(float dt) {
			if (isKinematic || sleeping) {
				force = impulse = Vector3.zero;
				return;
			}
			if (useGravity) {
				velocity += Physics.gravity * dt;
			}
			velocity += force * dt + impulse;
			force = impulse = Vector3.zero;
			Vector3 move = velocity * dt;
			for (int axis = 0; axis < 3; axis++) {
				if (Frozen(axis)) {
					velocity[axis] = 0;
					move[axis] = 0;
				}
			}
			transform.position += move;
		}
	}

	public class Collider : Component {
		public bool isTrigger;

		internal Rigidbody attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody body = t.gameObject.rigidbody;
					if (body) {
						return body;
					}
				}
				return null;
			}
		}

		internal virtual Bounds WorldBounds() {
			return new Bounds(transform.position, Vector3.zero);
		}
	}

	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override Bounds WorldBounds() {
			Vector3 scale = transform.lossyScale;
			Vector3 world = Vector3.Scale(size, scale);
			return new Bounds(transform.TransformPoint(center), new Vector3(Math.Abs(world.x), Math.Abs(world.y), Math.Abs(world.z)));
		}
	}

	public struct JointLimits {
		public float min;
		public float max;
	}

	public class Joint : Component {
		public Rigidbody connectedBody;
	}

	public class HingeJoint : Joint {
		public JointLimits limits;
	}

	public struct LayerMask {
		static readonly List<string> names = new List<string>();
		public int value;

		public static implicit operator int(LayerMask mask) {
			return mask.value;
		}

		public static implicit operator LayerMask(int value) {
			LayerMask mask;
			mask.value = value;
			return mask;
		}

		/// <summary>
		/// Default is 0; each new name gets the next free index from 8.
		/// </summary>
		public static int NameToLayer(string layerName) {
			// Unity returns -1 for a name with no layer and gives built-in names such as Ignore
			// Raycast their fixed indices. Here any name but Default gets a new index from 8
			// upward, with no check against Unity's highest layer, 31.
			if (layerName == "Default") {
				return 0;
			}
			int index = names.IndexOf(layerName);
			if (index < 0) {
				names.Add(layerName);
				index = names.Count - 1;
			}
			return 8 + index;
		}

		internal static void Reset() {
			names.Clear();
		}
	}

	public static class Physics {
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static readonly HashSet<int> ignored = new HashSet<int>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) {
			int key = Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2);
			if (ignore) {
				ignored.Add(key);
			} else {
				ignored.Remove(key);
			}
		}

		static bool Meet(int layer1, int layer2) {
			return !ignored.Contains(Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2));
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) {
			return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
		}

		/// <summary>
		/// The nearest box in the mask's layers, triggers included, leaving out a box that holds the origin.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) {
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Collider c in Engine.Live<Collider>()) {
				if ((layerMask & (1 << c.gameObject.layer)) == 0) {
					continue;
				}
				Bounds b = c.WorldBounds();
				Vector3 min = b.center - b.extents, max = b.center + b.extents;
				if (Inside(ray.origin, min, max)) {
					continue;
				}
				float enter = 0;
				int enterAxis = -1;
				float exit = distance;
				bool miss = false;
				for (int axis = 0; axis < 3 && !miss; axis++) {
					float o = ray.origin[axis], d = ray.direction[axis];
					if (Math.Abs(d) < 1e-7f) {
						miss = o <= min[axis] || o >= max[axis];
						continue;
					}
					float t1 = (min[axis] - o) / d, t2 = (max[axis] - o) / d;
					if (t1 > t2) {
						float swap = t1;
						t1 = t2;
						t2 = swap;
					}
					if (t1 > enter) {
						enter = t1;
						enterAxis = axis;
					}
					exit = Math.Min(exit, t2);
					miss = enter > exit;
				}
				if (miss || enterAxis < 0 || (found && enter >= hitInfo.distance)) {
					continue;
				}
				found = true;
				Vector3 normal = Vector3.zero;
				normal[enterAxis] = ray.direction[enterAxis] > 0 ? -1 : 1;
				hitInfo.distance = enter;
				hitInfo.point = ray.origin + ray.direction * enter;
				hitInfo.normal = normal;
				hitInfo.collider = c;
			}
			return found;
		}

		static bool Inside(Vector3 p, Vector3 min, Vector3 max) {
			return p.x > min.x && p.x < max.x && p.y > min.y && p.y < max.y && p.z > min.z && p.z < max.z;
		}

		static bool Overlap(Bounds a, Bounds b, out Vector3 depth) {
			depth = Vector3.zero;
			for (int axis = 0; axis < 3; axis++) {
				float d = a.extents[axis] + b.extents[axis] - Math.Abs(a.center[axis] - b.center[axis]);
				if (d <= 0) {
					return false;
				}
				depth[axis] = d;
			}
			return true;
		}

		/// <summary>
		/// One fixed step: moves the bodies, pushes them out of solid colliders, then sends the trigger messages.
		/// </summary>
		internal static void Step(float dt) {
			// Solid contacts only push bodies apart: no OnCollisionEnter, OnCollisionStay or
			// OnCollisionExit is sent, unlike Unity.
			List<Rigidbody> bodies = Engine.Live<Rigidbody>();
			foreach (Rigidbody body in bodies) {
				body.Integrate(dt);
			}
			List<Collider> colliders = Engine.Live<Collider>();
			Dictionary<Collider, Rigidbody> owners = new Dictionary<Collider, Rigidbody>();
			foreach (Collider c in colliders) {
				owners[c] = c.attachedRigidbody;
			}
			foreach (Rigidbody body in bodies) {
				if (!body.isKinematic) {
					PushOut(body, colliders, owners);
				}
			}
			SendTriggers(colliders, owners);
		}

		static void PushOut(Rigidbody body, List<Collider> colliders, Dictionary<Collider, Rigidbody> owners) {
			foreach (Collider own in colliders) {
				if (own.isTrigger || owners[own] != body) {
					continue;
				}
				foreach (Collider other in colliders) {
					if (other.isTrigger || owners[other] == body || !Meet(own.gameObject.layer, other.gameObject.layer)) {
						continue;
					}
					Bounds a = own.WorldBounds(), b = other.WorldBounds();
					Vector3 depth;
					if (!Overlap(a, b, out depth)) {
						continue;
					}
					int axis = depth.x < depth.y ? (depth.x < depth.z ? 0 : 2) : (depth.y < depth.z ? 1 : 2);
					if (body.Frozen(axis)) {
						continue;
					}
					float side = a.center[axis] < b.center[axis] ? -1 : 1;
					Vector3 push = Vector3.zero;
					push[axis] = depth[axis] * side;
					body.transform.position += push;
					Vector3 v = body.velocity;
					if (v[axis] * side < 0) {
						v[axis] = 0;
						body.velocity = v;
					}
				}
			}
		}

		/// <summary>
		/// Enter in the first step two colliders overlap, Stay in each step after, Exit when they part,
		/// where one is a trigger and one has a body, never within one body nor across ignored layers.
		/// </summary>
		static void SendTriggers(List<Collider> colliders, Dictionary<Collider, Rigidbody> owners) {
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			List<Bounds> bounds = colliders.ConvertAll(c => c.WorldBounds());
			for (int i = 0; i < colliders.Count; i++) {
				for (int j = i + 1; j < colliders.Count; j++) {
					Collider a = colliders[i], b = colliders[j];
					Rigidbody ra = owners[a], rb = owners[b];
					if (!(a.isTrigger || b.isTrigger) || (ra == null && rb == null) || ra == rb || !Meet(a.gameObject.layer, b.gameObject.layer)) {
						continue;
					}
					Vector3 depth;
					if (Overlap(bounds[i], bounds[j], out depth)) {
						now.Add((a, b));
					}
				}
			}
			foreach ((Collider a, Collider b) in now) {
				string message = touching.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter";
				Tell(a, b, message);
				Tell(b, a, message);
			}
			foreach ((Collider a, Collider b) in touching) {
				if (!now.Contains((a, b)) && a && b && a.gameObject.active && b.gameObject.active) {
					Tell(a, b, "OnTriggerExit");
					Tell(b, a, "OnTriggerExit");
				}
			}
			touching = now;
		}

		/// <summary>
		/// Trigger messages reach disabled components too, as in Unity.
		/// </summary>
		static void Tell(Collider receiver, Collider other, string message) {
			if (!receiver || !other || !receiver.gameObject.active) {
				return;
			}
			foreach (Component c in receiver.gameObject.components.ToArray()) {
				if (c is MonoBehaviour && !c.destroyed) {
					((MonoBehaviour)c).Send(message, other);
				}
			}
		}

		internal static void Reset() {
			ignored.Clear();
			touching.Clear();
			gravity = new Vector3(0, -9.81f, 0);
		}
	}
}
