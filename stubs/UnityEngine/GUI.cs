// Stand-in for the Unity engine's UnityEngine API, written from this project's calls:
// the immediate-mode GUI. Nothing is drawn: each frame's OnGUI pass records the labels,
// buttons and toggles in order, for the host to read as the screen, and answers the
// clicks and slider values that the host set for it. A group ended that was never begun
// throws, as the engine's layout does.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public enum ScaleMode {
		ScaleToFit
	}

	public class GUISkin : Object {
	}

	public static class GUI {
		public static GUISkin skin;

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) {
		}
	}

	public static class GUILayout {
		static List<string> drawing = new List<string>();
		static List<string> shown = new List<string>();
		static readonly List<string> clicks = new List<string>();
		static readonly List<string> clicking = new List<string>();
		static readonly Dictionary<int, float> sliders = new Dictionary<int, float>();
		static int sliderIndex;
		static int groups;

		/// <summary>
		/// What the last GUI pass showed: labels as text, buttons in brackets, toggles with their box.
		/// </summary>
		public static IList<string> Shown { get { return shown.AsReadOnly(); } }

		/// <summary>
		/// The button or toggle with this text, cursor marks aside, answers in the next pass.
		/// </summary>
		public static void Click(string text) {
			clicks.Add(text);
		}

		/// <summary>
		/// The slider at this place in the pass returns the value in the next pass.
		/// </summary>
		public static void SetSlider(int index, float value) {
			sliders[index] = value;
		}

		internal static void BeginPass() {
			drawing = new List<string>();
			clicking.Clear();
			clicking.AddRange(clicks);
			clicks.Clear();
			sliderIndex = 0;
			groups = 0;
		}

		internal static void EndPass() {
			shown = drawing;
			sliders.Clear();
		}

		internal static void Reset() {
			drawing = new List<string>();
			shown = new List<string>();
			clicks.Clear();
			sliders.Clear();
		}

		static bool Clicked(string text) {
			string plain = text.Replace("<-", "").Replace("->", "");
			return clicking.Remove(text) || clicking.Remove(plain);
		}

		public static void BeginArea(Rect screenRect) {
			groups++;
		}

		public static void EndArea() {
			EndGroup();
		}

		public static void BeginHorizontal() {
			groups++;
		}

		public static void EndHorizontal() {
			EndGroup();
		}

		public static void BeginVertical() {
			groups++;
		}

		public static void EndVertical() {
			EndGroup();
		}

		static void EndGroup() {
			if (groups-- == 0) {
				throw new InvalidOperationException("EndLayoutGroup: BeginLayoutGroup must be called first.");
			}
		}

		public static void FlexibleSpace() {
		}

		public static void Space(float pixels) {
		}

		public static void Label(string text) {
			drawing.Add(text);
		}

		public static void Label(Texture image) {
			drawing.Add("<" + (image == null ? "" : image.name) + ">");
		}

		public static bool Button(string text) {
			drawing.Add("[" + text + "]");
			return Clicked(text);
		}

		public static bool Toggle(bool value, string text) {
			if (Clicked(text)) {
				value = !value;
			}
			drawing.Add((value ? "[x] " : "[ ] ") + text);
			return value;
		}

		public static float HorizontalSlider(float value, float leftValue, float rightValue) {
			float set;
			if (sliders.TryGetValue(sliderIndex++, out set)) {
				value = Mathf.Clamp(set, leftValue, rightValue);
			}
			drawing.Add("slider " + value.ToString("0.00"));
			return value;
		}
	}
}
