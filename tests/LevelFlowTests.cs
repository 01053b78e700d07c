/*
 * Follows the flow between scenes: Play and level select load the first level, a finished level
 * shows its score on the End scene, Continue loads the next level, the last level returns to a new
 * menu, and scenes can each bring their own manager.
 */
using UnityEngine;
using Xunit;

public class LevelFlowTests {

	[Fact]
	public void PlayLoadsSceneOneThenPlayBegins() {
		Game.Boot();
		GUILayout.Click("Play");
		Engine.Frames(2);
		Assert.Equal(1, Application.loadedLevel);
		// Two frames after Play, scene 1 is loaded but time stays stopped behind the loading
		// message; one more frame starts play.
		Assert.Equal(0, Time.timeScale);
		Assert.Contains("Loading Level, please wait...", Game.Screen);
		Engine.Frame();
		Assert.Equal(1, Time.timeScale);
		Assert.False(GameManager.GM.menuOn);
		Assert.True(Level.CURRENT);
	}

	[Fact]
	public void SelectALevelLoadsTheChosenLevel() {
		Game.Boot();
		GUILayout.Click("Select a Level");
		Engine.Frames(2);
		Assert.Contains("[Back]", Game.Screen);
		GUILayout.Click("Garden");
		Engine.Frames(3);
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(1, Time.timeScale);
		Assert.True(CatNew.CAT);
	}

	[Fact]
	public void LevelOverShowsTheScoreAndContinueLoadsTheNextLevelAndTheLastSceneEndsOnAFreshMenu() {
		Game.Load(Scenes.Menu, Scenes.Level, Scenes.End, Scenes.Level, Scenes.End);
		GUILayout.Click("Play");
		Engine.Frames(3);
		// Setting the score directly makes the End scene show the fish as 2 out of 3.
		Level.CURRENT.score.fishscore = 2;
		Level.CURRENT.score.maxFishCount = 3;

		GameManager.GM.LevelOver();
		Engine.Frames(2);
		Assert.Equal(2, Application.loadedLevel);
		Assert.Contains("2 out of 3 Fish", Game.Screen);
		Assert.Contains("0 out of 1 Mice", Game.Screen);
		GUILayout.Click("Continue ->");
		Engine.Frames(3);
		Assert.Equal(3, Application.loadedLevel);
		Assert.False(GameManager.GM.menuOn);

		GameManager before = GameManager.GM;
		before.LevelOver();
		Engine.Frame();
		// Ending the last level passes through scene 1 before reaching the menu in scene 0 within
		// 20 more frames.
		Assert.Equal(1, Application.loadedLevel);
		Engine.Frames(20);
		Assert.Equal(0, Application.loadedLevel);
		// The old manager has been destroyed, and the new one starts on a paused menu.
		Assert.False(before);
		Assert.True(GameManager.GM.menuOn);
		Assert.Equal(0, Time.timeScale);
		Assert.Contains("[Play<-]", Game.Screen);
	}

	/// <summary>
	/// Without streaming, a scene's own manager takes over from the last one.
	/// </summary>
	[Fact]
	public void WithoutStreamingEachSceneBringsItsOwnManagerAndLevel() {
		System.Action scene = () => {
			// Each loaded copy of this scene creates a fresh GameManager with a blank menu image,
			// so loading the second scene replaces the first manager and its level.
			new GameObject("GameManager").AddComponent<GameManager>().menuIMG = Scenes.Blank("menu", 1024, 768);
			Scenes.Level();
		};
		Game.Load(scene, scene, Scenes.End);
		GameManager first = GameManager.GM;
		Level firstLevel = Level.CURRENT;
		Assert.False(first.streamedLevels);
		GUILayout.Click("Play");
		Engine.Frames(2);
		Assert.Equal(1, Time.timeScale);

		first.LevelOver();
		Engine.Frames(2);
		Assert.Equal(1, Application.loadedLevel);
		Assert.NotSame(first, GameManager.GM);
		Assert.NotSame(firstLevel, Level.CURRENT);
		Assert.True(GameManager.GM.menuOn);
		Assert.Contains("[Play<-]", Game.Screen);
	}
}
