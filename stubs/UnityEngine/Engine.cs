// Stand-in for the Unity engine's UnityEngine API, written from this project's calls:
// time, input, scene loading and the frame loop. Engine is the host's side: it holds the
// scene list, runs frames and feeds input by axis and button name.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public static class Time {
		public static float time;
		public static float deltaTime;
		public static float timeScale = 1;
		public static float fixedDeltaTime = 0.02f;
	}

	/// <summary>
	/// Reads the state that the host sets; Down and Up hold for the frame in which the host
	/// pressed or released the button.
	/// </summary>
	public static class Input {
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static readonly HashSet<string> held = new HashSet<string>();
		internal static readonly HashSet<string> pressed = new HashSet<string>();
		internal static readonly HashSet<string> released = new HashSet<string>();

		public static float GetAxis(string axisName) {
			float value;
			return axes.TryGetValue(axisName, out value) ? value : 0;
		}

		public static bool GetButton(string buttonName) {
			return held.Contains(buttonName);
		}

		public static bool GetButtonDown(string buttonName) {
			return pressed.Contains(buttonName);
		}

		public static bool GetButtonUp(string buttonName) {
			return released.Contains(buttonName);
		}

		public static bool anyKey { get { return held.Count > 0; } }
		public static bool anyKeyDown { get { return pressed.Count > 0; } }
	}

	public class AsyncOperation {
		public bool isDone;
		internal int level;
		internal bool additive;
	}

	public static class Application {
		public static int loadedLevel { get; internal set; }
		public static int levelCount { get { return Engine.scenes.Count; } }

		/// <summary>
		/// At the end of the frame every object not kept by DontDestroyOnLoad is destroyed and the
		/// scene's builder runs.
		/// </summary>
		public static void LoadLevel(int index) {
			LoadLevelAsync(index);
		}

		public static AsyncOperation LoadLevelAsync(int index) {
			AsyncOperation load = new AsyncOperation();
			load.level = index;
			Engine.loads.Add(load);
			return load;
		}

		public static AsyncOperation LoadLevelAdditiveAsync(int index) {
			AsyncOperation load = LoadLevelAsync(index);
			load.additive = true;
			return load;
		}

		public static bool CanStreamedLevelBeLoaded(int levelIndex) {
			return levelIndex >= 0 && levelIndex < levelCount;
		}

		public static float GetStreamProgressForLevel(int levelIndex) {
			return CanStreamedLevelBeLoaded(levelIndex) ? 1 : 0;
		}
	}

	public static class Engine {
		/// <summary>
		/// One builder per scene index, as a build's scene list.
		/// </summary>
		public static readonly List<Action> scenes = new List<Action>();
		public static float frameTime = 0.02f;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
		internal static bool loading;
		static readonly List<Component> waking = new List<Component>();
		static float fixedLag;
		static float fixedTime;
		static float frameClock;

		/// <summary>
		/// Clears the world, the clocks, the input and the settings, takes the scene list and loads scene 0.
		/// </summary>
		public static void Start(params Action[] sceneBuilders) {
			foreach (GameObject go in objects.ToArray()) {
				DestroyNow(go);
			}
			objects.Clear();
			destroyQueue.Clear();
			loads.Clear();
			waking.Clear();
			scenes.Clear();
			scenes.AddRange(sceneBuilders);
			Time.time = Time.deltaTime = fixedLag = fixedTime = frameClock = 0;
			Time.timeScale = 1;
			Input.axes.Clear();
			Input.held.Clear();
			Input.pressed.Clear();
			Input.released.Clear();
			LayerMask.Reset();
			Physics.Reset();
			Screen.Reset();
			GUILayout.Reset();
			Application.loadedLevel = 0;
			Application.LoadLevel(0);
			EndOfFrame();
		}

		public static GameObject Find(string name) {
			return objects.Find(go => !go.destroyed && go.name == name);
		}

		public static void Press(string button) {
			Input.held.Add(button);
			Input.pressed.Add(button);
		}

		public static void Release(string button) {
			Input.held.Remove(button);
			Input.released.Add(button);
		}

		public static void SetAxis(string axis, float value) {
			Input.axes[axis] = value;
		}

		/// <summary>
		/// Presses the button for one frame.
		/// </summary>
		public static void Tap(string button) {
			Press(button);
			Frame();
			Release(button);
		}

		public static void Frames(int count) {
			for (int i = 0; i < count; i++) {
				Frame();
			}
		}

		/// <summary>
		/// One frame: the fixed steps that the scaled time owes, Update, LateUpdate, OnGUI, then the
		/// end-of-frame destroys and scene load.
		/// </summary>
		public static void Frame() {
			float scaled = frameTime * Time.timeScale;
			fixedLag += scaled;
			while (fixedLag >= Time.fixedDeltaTime - 1e-6f) {
				fixedLag -= Time.fixedDeltaTime;
				fixedTime += Time.fixedDeltaTime;
				Time.time = fixedTime;
				Time.deltaTime = Time.fixedDeltaTime;
				StartPending();
				Broadcast("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
				foreach (ParticleEmitter emitter in Live<ParticleEmitter>()) {
					emitter.Step(Time.fixedDeltaTime);
				}
			}
			frameClock += scaled;
			Time.time = frameClock;
			Time.deltaTime = scaled;
			StartPending();
			Broadcast("Update");
			Broadcast("LateUpdate");
			GUILayout.BeginPass();
			Broadcast("OnGUI");
			GUILayout.EndPass();
			EndOfFrame();
		}

		static void EndOfFrame() {
			foreach (Object obj in destroyQueue.ToArray()) {
				DestroyNow(obj);
			}
			destroyQueue.Clear();
			foreach (AsyncOperation load in loads.ToArray()) {
				loads.Remove(load);
				Load(load);
			}
			Input.pressed.Clear();
			Input.released.Clear();
		}

		static void Load(AsyncOperation load) {
			if (!load.additive) {
				foreach (GameObject go in objects.ToArray()) {
					if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) {
						DestroyNow(go);
					}
				}
				Application.loadedLevel = load.level;
			}
			int first = objects.Count;
			loading = true;
			try {
				scenes[load.level]();
			} finally {
				loading = false;
			}
			foreach (GameObject go in objects.GetRange(first, objects.Count - first)) {
				if (go.active && !go.destroyed) {
					foreach (Component c in go.components.ToArray()) {
						Wake(c);
					}
				}
			}
			load.isDone = true;
		}

		/// <summary>
		/// Awake once, then OnEnable if the component is enabled.
		/// </summary>
		internal static void Wake(Component c) {
			if (c.awoken || c.destroyed) {
				return;
			}
			c.awoken = true;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) {
				mb.Send("Awake", null);
				if (mb.enabled && !mb.destroyed) {
					mb.Send("OnEnable", null);
				}
			}
		}

		internal static List<T> Live<T>() where T : Component {
			List<T> live = new List<T>();
			foreach (GameObject go in objects.ToArray()) {
				if (go.active && !go.destroyed) {
					foreach (Component c in go.components.ToArray()) {
						T t = c as T;
						if (t != null && !c.destroyed && c.awoken) {
							live.Add(t);
						}
					}
				}
			}
			return live;
		}

		/// <summary>
		/// Start runs once, before the component's first FixedUpdate or Update.
		/// </summary>
		static void StartPending() {
			foreach (MonoBehaviour mb in Live<MonoBehaviour>()) {
				if (!mb.started && mb.enabled && !mb.destroyed && mb.gameObject.active) {
					mb.started = true;
					mb.Send("Start", null);
				}
			}
		}

		static void Broadcast(string message) {
			foreach (MonoBehaviour mb in Live<MonoBehaviour>()) {
				if (mb.started && mb.enabled && !mb.destroyed && mb.gameObject.active && !mb.gameObject.destroyed) {
					mb.Send(message, null);
				}
			}
		}

		internal static void DestroyNow(Object obj) {
			if (!obj) {
				return;
			}
			GameObject go = obj as GameObject;
			if (go != null) {
				foreach (Transform child in go.transform.children.ToArray()) {
					DestroyNow(child.gameObject);
				}
				foreach (Component c in go.components) {
					c.destroyed = true;
				}
				if (go.transform.parent != null) {
					go.transform.parent.children.Remove(go.transform);
				}
				go.destroyed = true;
				objects.Remove(go);
			} else if (!(obj is Transform)) {
				obj.destroyed = true;
				((Component)obj).gameObject.components.Remove((Component)obj);
			}
		}
	}
}
