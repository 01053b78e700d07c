// Stand-in for the Unity engine's UnityEngine API, written from this project's calls:
// objects, game objects, components, behaviours and the messages the engine sends them.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		public Type type;

		public RequireComponent(Type type) {
			this.type = type;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute {
	}

	/// <summary>
	/// A destroyed object equals null and is false in a test, as in Unity.
	/// </summary>
	public class Object {
		string objectName = "";
		internal bool destroyed;

		public virtual string name {
			get { return objectName; }
			set { objectName = value; }
		}

		/// <summary>
		/// Destroys the object at the end of the frame.
		/// </summary>
		public static void Destroy(Object obj) {
			if (obj) {
				Engine.destroyQueue.Add(obj);
			}
		}

		public static void DestroyObject(Object obj) {
			Destroy(obj);
		}

		public static void DestroyImmediate(Object obj) {
			Engine.DestroyNow(obj);
		}

		/// <summary>
		/// Copies a game object with its children and components; the fields are copied as they are.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			// Only a game object can be passed here: a component fails on this cast, where Unity
			// copies the component's game object and returns the copied component. A field that
			// points into the copied hierarchy still points at the original here, where Unity
			// redirects it to the copy.
			GameObject copy = ((GameObject)original).Copy(null);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			copy.WakeUp();
			return copy;
		}

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.transform.root.gameObject.keepOnLoad = true;
		}

		internal Object Clone() {
			return (Object)MemberwiseClone();
		}

		public static implicit operator bool(Object obj) {
			return !ReferenceEquals(obj, null) && !obj.destroyed;
		}

		public static bool operator ==(Object a, Object b) {
			if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) {
				return !a && !b;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public override bool Equals(object other) {
			// Equals compares references only, so a destroyed object is not Equals to null here
			// even though == says it is; Unity's Equals follows == in that case.
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}

		public override string ToString() {
			return name;
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool keepOnLoad;
		bool activeSelf = true;
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name) {
			this.name = name;
			Engine.objects.Add(this);
			Attach(new Transform());
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }

		/// <summary>
		/// The object's own flag, as in Unity 3; components wake when it is first switched on.
		/// </summary>
		public bool active {
			get { return activeSelf; }
			set {
				bool wasActive = activeSelf;
				activeSelf = value;
				// Switching the flag off sends no OnDisable to the components, unlike Unity, which
				// sends it to each enabled behaviour on the object.
				if (value && !wasActive && !destroyed) {
					WakeUp();
				}
			}
		}

		public void SetActiveRecursively(bool state) {
			active = state;
			foreach (Transform child in transform.children.ToArray()) {
				child.gameObject.SetActiveRecursively(state);
			}
		}

		public bool CompareTag(string tag) {
			return this.tag == tag;
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType) {
			foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true)) {
				if (GetComponent(required.type) == null) {
					AddComponent(required.type);
				}
			}
			Component component = (Component)Activator.CreateInstance(componentType, true);
			Attach(component);
			if (activeSelf && !Engine.loading) {
				Engine.Wake(component);
			}
			return component;
		}

		void Attach(Component component) {
			component.owner = this;
			components.Add(component);
		}

		internal Component GetComponent(Type type) {
			foreach (Component c in components) {
				if (!c.destroyed && type.IsInstanceOfType(c)) {
					return c;
				}
			}
			return null;
		}

		public T GetComponent<T>() where T : Component {
			return (T)GetComponent(typeof(T));
		}

		public Component[] GetComponents(Type type) {
			return components.FindAll(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component {
			List<T> found = new List<T>();
			CollectInChildren(found, includeInactive);
			return found.ToArray();
		}

		void CollectInChildren<T>(List<T> found, bool includeInactive) where T : Component {
			if (!includeInactive && !activeSelf) {
				return;
			}
			foreach (Component c in components) {
				if (!c.destroyed && c is T) {
					found.Add((T)c);
				}
			}
			foreach (Transform child in transform.children) {
				child.gameObject.CollectInChildren(found, includeInactive);
			}
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

		/// <summary>
		/// Sends Awake to the components that have not had it, then OnEnable, as an object coming alive.
		/// </summary>
		internal void WakeUp() {
			if (!activeSelf || destroyed) {
				return;
			}
			foreach (Component c in components.ToArray()) {
				Engine.Wake(c);
			}
			foreach (Transform child in transform.children.ToArray()) {
				child.gameObject.WakeUp();
			}
		}

		internal GameObject Copy(Transform parent) {
			GameObject copy = new GameObject(name + (parent == null ? "(Clone)" : ""));
			copy.tag = tag;
			copy.layer = layer;
			copy.activeSelf = activeSelf;
			copy.transform.CopyLocal(transform, parent);
			foreach (Component c in components) {
				if (c is Transform || c.destroyed) {
					continue;
				}
				Component clone = (Component)c.Clone();
				clone.awoken = false;
				clone.OnCopied();
				copy.Attach(clone);
			}
			foreach (Transform child in transform.children) {
				child.gameObject.Copy(copy.transform);
			}
			return copy;
		}
	}

	public class Component : Object {
		internal GameObject owner;
		internal bool awoken;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }

		public override string name {
			get { return owner.name; }
			set { owner.name = value; }
		}

		public string tag {
			get { return owner.tag; }
			set { owner.tag = value; }
		}

		public bool CompareTag(string tag) {
			return owner.CompareTag(tag);
		}

		public T GetComponent<T>() where T : Component {
			return owner.GetComponent<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component {
			return owner.GetComponentsInChildren<T>(includeInactive);
		}

		public Rigidbody rigidbody { get { return owner.rigidbody; } }
		public Renderer renderer { get { return owner.renderer; } }
		public Collider collider { get { return owner.collider; } }
		public ParticleEmitter particleEmitter { get { return owner.particleEmitter; } }

		/// <summary>
		/// Lets a copied engine component take its own copies of the lists it holds.
		/// </summary>
		internal virtual void OnCopied() {
		}
	}

	public class Behaviour : Component {
		bool isEnabled = true;

		public bool enabled {
			get { return isEnabled; }
			set {
				bool was = isEnabled;
				isEnabled = value;
				// Switching a behaviour off sends no OnDisable here, unlike Unity, which sends it
				// when an enabled behaviour is turned off.
				if (value && !was && awoken && owner.active && this is MonoBehaviour) {
					((MonoBehaviour)this).Send("OnEnable", null);
				}
			}
		}
	}

	/// <summary>
	/// Messages are found by name, private ones included, and sent as the engine would.
	/// </summary>
	public class MonoBehaviour : Behaviour {
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		internal bool started;

		internal void Send(string message, object argument) {
			MethodInfo method;
			if (!Lookup(GetType()).TryGetValue(message, out method)) {
				return;
			}
			try {
				method.Invoke(this, method.GetParameters().Length == 0 ? null : new object[] { argument });
			} catch (TargetInvocationException e) {
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		static Dictionary<string, MethodInfo> Lookup(Type type) {
			Dictionary<string, MethodInfo> found;
			if (messages.TryGetValue(type, out found)) {
				return found;
			}
			found = new Dictionary<string, MethodInfo>();
			for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (!found.ContainsKey(m.Name) && m.GetParameters().Length <= 1) {
						found[m.Name] = m;
					}
				}
			}
			messages[type] = found;
			return found;
		}
	}
}
