/*
 * Exercises the menu run by GameManager: page changes by click, axis and button, the options and
 * resolution settings, pausing, and the limits of the cursor. The Screen text shows each item in
 * brackets with an arrow on the selected one, and most of the asserts look for that.
 */
using UnityEngine;
using Xunit;

public class GameManagerTests {

	[Fact]
	public void MenuOpensPausedAndItsPagesWork() {
		Game.Boot();
		// The menu opens with time stopped.
		Assert.Equal(0, Time.timeScale);
		Assert.Contains("[Play<-]", Game.Screen);

		GUILayout.Click("Options");
		Engine.Frames(2);
		Assert.Contains("[x] ->Music ON", Game.Screen);
		// Switching sound effects off leaves their volume at 0, while slider 0 sets the music
		// volume to 0.25.
		GUILayout.Click("Sound Effects ON");
		GUILayout.SetSlider(0, 0.25f);
		Engine.Frames(2);
		Assert.Equal(0.25f, GameManager.MUSIC_VOL);
		Assert.Equal(0, GameManager.SFX_VOL);

		GUILayout.Click("Resolutions");
		Engine.Frames(2);
		GUILayout.Click("[ ]800x600 60Hz");
		Engine.Frames(2);
		Assert.Equal(800, Screen.width);
		GUILayout.Click("Fullscreen ON/OFF");
		Engine.Frame();
		Assert.True(Screen.fullScreen);
		GUILayout.Click("Back");
		Engine.Frames(2);
		GUILayout.Click("Back");
		Engine.Frames(2);

		// Three frames of held input move the cursor by only one item.
		Engine.SetAxis("Vertical", -1);
		Engine.Frames(3);
		Engine.SetAxis("Vertical", 0);
		Assert.Contains("[Select a Level<-]", Game.Screen);
		Engine.SetAxis("Vertical", 1);
		Engine.Frames(3);
		Engine.SetAxis("Vertical", 0);
		// Jump on Play loads scene 1 and lets time run again.
		Engine.Tap("Jump");
		Engine.Frames(2);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(1, Application.loadedLevel);

		// Each tap of Pause toggles both the time scale and the pause menu.
		Engine.Tap("Pause");
		Assert.Equal(0, Time.timeScale);
		Assert.Contains("[Continue<-]", Game.Screen);
		Engine.Tap("Pause");
		Assert.Equal(1, Time.timeScale);
		Assert.DoesNotContain("[Continue<-]", Game.Screen);
	}

	[Fact]
	public void CursorStopsAtTheLastItemAndMovesOncePerCooldown() {
		Game.Boot();
		Engine.SetAxis("Vertical", -1);
		// Four held frames move the cursor one step; after 60 more it has reached Credits, the
		// last item, and stays there.
		Engine.Frames(4);
		Assert.Contains("[Select a Level<-]", Game.Screen);
		Engine.Frames(60);
		Engine.SetAxis("Vertical", 0);
		Engine.Frame();
		Assert.Contains("[Credits<-]", Game.Screen);
	}

	[Fact]
	public void StartOrPauseGoesBackOnePageAndAcceptLeavesControlsAndCredits() {
		Game.Boot();
		GUILayout.Click("Options");
		Engine.Frames(2);
		GUILayout.Click("Resolutions");
		Engine.Frames(2);
		// Start and Pause each go back a single page: from Resolutions to Options, then to the
		// main page.
		Engine.Tap("Start");
		Engine.Frame();
		Assert.Contains("Music Volume:", Game.Screen);
		Engine.Tap("Pause");
		Engine.Frame();
		Assert.Contains("[Play<-]", Game.Screen);

		foreach (string page in new string[] { "Controls", "Credits" }) {
			GUILayout.Click(page);
			Engine.Frames(2);
			// Jump leaves both Controls and Credits and returns to the main page.
			Assert.Contains(page.ToUpper() + ":", Game.Screen);
			Engine.Tap("Jump");
			Engine.Frame();
			Assert.Contains("[Play<-]", Game.Screen);
		}
	}

	[Fact]
	public void MovingAMutedVolumeSliderSwitchesItsChannelOn() {
		Game.Boot();
		GUILayout.Click("Options");
		Engine.Frames(2);
		GUILayout.Click("Music ON");
		Engine.Frames(2);
		Assert.False(GameManager.MUSIC_ON);
		// Moving the slider of a muted channel switches that channel back on and sets its volume.
		GUILayout.SetSlider(0, 0.5f);
		Engine.Frames(2);
		Assert.True(GameManager.MUSIC_ON);
		Assert.Equal(0.5f, GameManager.MUSIC_VOL);
	}
}
