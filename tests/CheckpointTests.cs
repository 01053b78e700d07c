/*
 * Checks checkpoints: reaching one activates its death zone, turns its particles green and plays
 * its sound once. A LevelStart checkpoint walks the cat in from a set point and then opens a cat
 * flap.
 */
using UnityEngine;
using Xunit;

public class CheckpointTests {

	[Fact]
	public void CheckpointSetsTheRespawnOnceAndItsDeathZoneKills() {
		CatNew cat = Game.Play();
		Checkpoint checkpoint = Engine.Find("Checkpoint").GetComponent<Checkpoint>();
		GameObject deathZone = Engine.Find("DeathZone");
		AudioSource sound = checkpoint.GetComponent<AudioSource>();
		Assert.False(deathZone.active);
		Game.Hold("Horizontal", -1, 40);
		Assert.True(deathZone.active);
		Assert.Equal(new Color(0, 1, 0), checkpoint.particles.colorAnimation[0]);
		Assert.Single(sound.played);

		Game.Hold("Horizontal", 1, 40);
		Game.Hold("Horizontal", -1, 40);
		// Leaving and coming back must not play the checkpoint sound a second time.
		Assert.Single(sound.played);

		Game.Place(-5, -3);
		// Dropping into the death zone puts the cat back at x -1 with a meow, and it then falls to
		// the floor.
		Assert.Equal(-1, Game.X, 2);
		Assert.Contains(cat.meow, cat.GetComponent<AudioSource>().played);
		Engine.Frames(30);
		Assert.Equal(0.01f, Game.Y, 2);
	}

	[Fact]
	public void LevelStartCheckpointPlacesTheCatWalksItInAndOpensItsCatFlap() {
		CatFlap flap = null;
		CatNew cat = Game.Play(() => {
			Checkpoint start = Scenes.Checkpoint(new Vector3(-4, 0.5f, 0));
			start.mode = Checkpoint.Mode.LevelStart;
			start.walkingInFrom = new GameObject("WalkingIn").transform;
			start.walkingInFrom.position = new Vector3(-7, 0.01f, 0);
			flap = start.walkingInCatFlap = Scenes.CatFlap(new Vector3(-7.4f, 0.2f, 0), true);
		});
		Assert.Equal(CatNew.State.WalkingIntoLevel, cat.CurrentState);
		// After the 30 frames of Play, the cat is already on its way from -7 toward the checkpoint
		// at -4.
		Assert.InRange(Game.X, -6.5f, -5);
		Assert.True(flap.locked);
		Engine.Frames(80);
		Assert.InRange(Game.X, -4.1f, -3.8f);
		Assert.Equal(CatNew.State.Running, cat.CurrentState);
		Assert.False(flap.locked);
		// Once the cat arrives and control returns, the flap is unlocked, its hinge limit is
		// opened to 90 and its opening clip plays.
		Assert.Equal(90, flap.GetComponent<HingeJoint>().limits.max);
		Assert.Contains(flap.opening, flap.GetComponent<AudioSource>().played);
	}
}
