// Stand-in for the Unity engine's UnityEngine API, written from this project's calls:
// renderers, cameras, sound, particles, textures, the screen and the log. This machine has
// no output device: nothing is drawn and no sound is heard; sources keep a record of what
// they played.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public class Texture : Object {
		public int width;
		public int height;

		public Texture(int width, int height) {
			this.width = width;
			this.height = height;
		}
	}

	public class AudioClip : Object {
		public float length = 1;
	}

	public class Renderer : Component {
		public bool enabled = true;

		/// <summary>
		/// A unit box through the transform.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}

	public class Camera : Behaviour {
		public float orthographicSize = 5;

		/// <summary>
		/// The enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main {
			get {
				foreach (GameObject go in Engine.objects) {
					Camera camera = go.active && !go.destroyed && go.CompareTag("MainCamera") ? go.GetComponent<Camera>() : null;
					if (camera && camera.enabled) {
						return camera;
					}
				}
				return null;
			}
		}

		public static Camera mainCamera { get { return main; } }

		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		float PixelsPerUnit { get { return pixelHeight / (2 * orthographicSize); } }

		/// <summary>
		/// An orthographic view around the camera's position; depth runs along z.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 offset = position - transform.position;
			return new Vector3(pixelWidth / 2f + offset.x * PixelsPerUnit, pixelHeight / 2f + offset.y * PixelsPerUnit, offset.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) {
			return transform.position + new Vector3((position.x - pixelWidth / 2f) / PixelsPerUnit, (position.y - pixelHeight / 2f) / PixelsPerUnit, position.z);
		}
	}

	public class AudioSource : Behaviour {
		public float volume = 1;
		public AudioClip clip;
		public bool loop;
		public readonly List<AudioClip> played = new List<AudioClip>();
		float playedAt = float.MinValue;

		public void Play() {
			played.Add(clip);
			playedAt = Time.time;
		}

		public void PlayOneShot(AudioClip clip) {
			played.Add(clip);
		}

		public bool isPlaying { get { return clip != null && (loop || Time.time < playedAt + clip.length); } }
	}

	public struct Particle {
		public Vector3 position;
		public Vector3 velocity;
		public float size;
		public float energy;
	}

	/// <summary>
	/// Moves and ages its particles each fixed step and, while emit is on, spawns new ones at its
	/// position with the velocity, size and energy set on it.
	/// </summary>
	public class ParticleEmitter : Component {
		public bool emit = true;
		public float minEmission = 10;
		public float minSize = 0.1f;
		public float minEnergy = 1;
		public Vector3 worldVelocity;
		List<Particle> live = new List<Particle>();
		float owed;

		public Particle[] particles {
			get { return live.ToArray(); }
			set { live = new List<Particle>(Array.FindAll(value, p => p.energy > 0)); }
		}

		internal override void OnCopied() {
			live = new List<Particle>(live);
		}

		internal void Step(float dt) {
			for (int i = live.Count - 1; i >= 0; i--) {
				Particle p = live[i];
				p.position += p.velocity * dt;
				p.energy -= dt;
				if (p.energy > 0) {
					live[i] = p;
				} else {
					live.RemoveAt(i);
				}
			}
			if (!emit) {
				owed = 0;
				return;
			}
			for (owed += minEmission * dt; owed >= 1; owed--) {
				Particle p = new Particle();
				p.position = transform.position;
				p.velocity = worldVelocity;
				p.size = minSize;
				p.energy = minEnergy;
				live.Add(p);
			}
		}
	}

	public class ParticleAnimator : Component {
		public Color[] colorAnimation = new Color[5];
	}

	public struct Resolution {
		public int width;
		public int height;
		public int refreshRate;
	}

	public static class Screen {
		static readonly Resolution[] modes = { Mode(800, 600), Mode(1024, 768), Mode(1280, 720), Mode(1920, 1080) };
		public static int width;
		public static int height;
		public static bool fullScreen;

		static Resolution Mode(int width, int height) {
			Resolution r = new Resolution();
			r.width = width;
			r.height = height;
			r.refreshRate = 60;
			return r;
		}

		public static Resolution[] resolutions { get { return (Resolution[])modes.Clone(); } }

		public static void SetResolution(int width, int height, bool fullscreen) {
			Screen.width = width;
			Screen.height = height;
			Screen.fullScreen = fullscreen;
		}

		internal static void Reset() {
			SetResolution(1024, 768, false);
		}
	}

	public static class Debug {
		public static bool isDebugBuild { get { return false; } }

		public static void Log(object message) {
			Console.Error.WriteLine(message);
		}

		public static void LogError(object message) {
			Console.Error.WriteLine("Error: " + message);
		}

		public static void DrawRay(Vector3 start, Vector3 dir, Color color) {
		}
	}
}
