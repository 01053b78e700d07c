/*
 * Checks what happens to a running session when it is restarted, when bonuses are caught, and when
 * debug keys are used. A restart from the pause menu or the Restart key must destroy the current
 * GameManager, reload scene 0 with a new manager, no cat, time stopped and Play selected. Pressing
 * Restart again mid-reset must not stop Play from loading scene 1. Caught bonuses fly to the HUD
 * as FLUP objects under the camera and are only added to the score once they land, or when the
 * level ends first.
 */
using UnityEngine;
using Xunit;

public class SessionTests {

	[Fact]
	public void RestartRemovesTheManagerAndReloadsSceneZeroWithAFreshMenu() {
		Game.Play();
		GameManager before = GameManager.GM;
		Engine.Tap("Pause");
		GUILayout.Click("Restart");
		Engine.Frames(20);
		// Unity's bool conversion reports a destroyed object as false, so this shows the old
		// manager is gone.
		Assert.False(before);
		Assert.Equal(0, Application.loadedLevel);
		Assert.True(GameManager.GM);
		Assert.False(CatNew.CAT);
		Assert.Equal(0, Time.timeScale);
		Assert.Contains("[Play<-]", Game.Screen);
	}

	[Fact]
	public void RestartKeyDoesTheSame() {
		Game.Play();
		Engine.Tap("Restart");
		Engine.Frames(15);
		Assert.Equal(0, Application.loadedLevel);
		Assert.Contains("[Play<-]", Game.Screen);
	}

	[Fact]
	public void RestartPressedAgainDuringTheResetIsClearedSoPlayStillStartsTheGame() {
		Game.Play();
		Engine.Tap("Restart");
		Engine.Frames(12);
		// Twelve frames into the reset a DeathStar exists, and the second Restart tap lands at
		// this point.
		Assert.True(DeathStar.DS);
		Engine.Tap("Restart");
		Engine.Frames(20);
		GUILayout.Click("Play");
		Engine.Frames(20);
		Assert.Equal(1, Application.loadedLevel);
		Assert.True(CatNew.CAT);
		Assert.False(GameManager.GM.menuOn);
	}

	[Fact]
	public void CaughtBonusesFlyToTheHudAndAreCounted() {
		Game.Play();
		Vector3 spot = CatNew.CAT.transform.position;
		GameManager.GM.BirdCaught(spot);
		GameManager.GM.FishCaught(spot);
		GameManager.GM.BoneCaught(spot);
		GameManager.GM.MouseCaught(spot);
		Assert.Equal(4, Camera.main.GetComponentsInChildren<FLUP>().Length);
		// Nothing is scored yet; the counts rise only once the flying icons reach the HUD.
		Assert.Equal(0, Level.CURRENT.score.fishscore);
		Engine.Frames(300);
		Assert.Empty(Camera.main.GetComponentsInChildren<FLUP>());
		Score score = Level.CURRENT.score;
		Assert.Equal(new int[] { 1, 1, 1, 1 }, new int[] { score.birdscore, score.fishscore, score.bonescore, score.mouseCount });
		Assert.Equal("1|<bird>|1|<bone>|1|<fish>|1/1|<mouse>", Game.Screen);
	}

	[Fact]
	public void IconsInFlightAreCountedWhenTheLevelSwitches() {
		Game.Play();
		Level level = Level.CURRENT;
		GameManager.GM.FishCaught(CatNew.CAT.transform.position);
		// Ending the level while the fish is still flying must still add it, within one frame, to
		// the score of the level captured beforehand.
		GameManager.GM.LevelOver();
		Engine.Frame();
		Assert.Equal(1, level.score.fishscore);
	}

	[Fact]
	public void DebugKeysPlaceSetAndKillTheCat() {
		CatNew cat = Game.Play();
		Engine.Tap("Checkpoint1");
		Assert.Equal(-1, Game.X, 2);
		Engine.Frames(30);
		Assert.Equal(0.01f, Game.Y, 2);

		Game.Hold("Horizontal", 1, 20);
		Engine.Frames(20);
		float x = Game.X;
		// The position saved here is where KillCat must put the cat back, after it has moved more
		// than 0.3 further right; the meow plays exactly once.
		Engine.Tap("SetCheckpoint");
		Game.Hold("Horizontal", 1, 20);
		Assert.True(Game.X > x + 0.3f);
		Engine.Tap("KillCat");
		Assert.Equal(x, Game.X, 2);
		Assert.Single(cat.GetComponent<AudioSource>().played, clip => clip == cat.meow);
	}
}
