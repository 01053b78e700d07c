using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Plays Unity's part over the stand-in: loads the scenes, feeds a short fixed input by name and
/// runs frames, printing the screen whenever it changes and the cat at a few points.
/// </summary>
public static class Program {

	static string lastScreen = "";

	public static void Main() {
		// The scripts log to standard error every frame the menu is open; that log is left out here.
		Console.SetError(TextWriter.Null);
		Scenes.Boot();
		Run(5);

		Say("Play from the menu");
		GUILayout.Click("Play");
		Run(25);
		Cat("standing at the start");

		Say("walk right");
		Engine.SetAxis("Horizontal", 1);
		Run(25);
		Cat("walking");

		Say("run right, holding Run");
		Engine.Press("Run");
		Run(8);
		Cat("running");
		Engine.Release("Run");
		Engine.SetAxis("Horizontal", 0);
		Run(30);
		Cat("stopped");

		Say("jump up onto the ledge");
		Engine.SetAxis("Horizontal", 1);
		Engine.Tap("Jump");
		for (int i = 0; i < 8; i++) {
			Run(6);
			Cat("in the air");
		}
		Engine.SetAxis("Horizontal", 0);
		Run(30);
		Cat("on the ledge");
	}

	static void Run(int frames) {
		for (int i = 0; i < frames; i++) {
			Engine.Frame();
			string screen = string.Join(" | ", GUILayout.Shown);
			if (screen != lastScreen) {
				Console.WriteLine("screen: " + screen);
				lastScreen = screen;
			}
		}
	}

	static void Say(string what) {
		Console.WriteLine();
		Console.WriteLine("> " + what);
	}

	static void Cat(string when) {
		CatNew cat = CatNew.CAT;
		Console.WriteLine("cat {0}: state {1}, {2}, animation {3}, at {4}", when, cat.CurrentState, cat.CurrentRunningState, cat.anim.current, cat.transform.position);
	}
}
