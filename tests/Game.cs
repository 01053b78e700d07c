using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the example's scenes under the stand-in's frame loop.
/// </summary>
static class Game {

	public static void Boot(Action extra = null) {
		Load(Scenes.Menu, () => { Scenes.Level(); if (extra != null) extra(); }, Scenes.End);
	}

	public static void Load(params Action[] scenes) {
		Console.SetError(TextWriter.Null);
		GameManager.MUSIC_ON = GameManager.SFX_ON = true;
		Scenes.Load(scenes);
		Engine.Frames(2);
	}

	/// <summary>
	/// Plays from the menu and lets the cat land at the start.
	/// </summary>
	public static CatNew Play(Action extra = null) {
		Boot(extra);
		GUILayout.Click("Play");
		Engine.Frames(30);
		return CatNew.CAT;
	}

	public static string Screen { get { return string.Join("|", GUILayout.Shown); } }

	public static void Place(float x, float y) {
		CatNew.CAT.transform.position = new Vector3(x, y, 0);
		CatNew.CAT.rigidbody.velocity = Vector3.zero;
		Engine.Frames(20);
	}

	public static void Hold(string axis, float value, int frames) {
		Engine.SetAxis(axis, value);
		Engine.Frames(frames);
		Engine.SetAxis(axis, 0);
	}

	/// <summary>
	/// Runs the frames and gives each value read after them, in the order first seen.
	/// </summary>
	public static List<T> Seen<T>(Func<T> read, int frames) {
		List<T> seen = new List<T>();
		for (int i = 0; i < frames; i++) {
			Engine.Frame();
			if (!seen.Contains(read())) {
				seen.Add(read());
			}
		}
		return seen;
	}

	public static float X { get { return CatNew.CAT.transform.position.x; } }
	public static float Y { get { return CatNew.CAT.transform.position.y; } }
}
