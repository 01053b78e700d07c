/*
 * Checks pickups: a bird burst that starts when the cat enters it and scores birds caught in a
 * jump, and a mouse that is caught only when the ducking cat pounces on it.
 */
using UnityEngine;
using Xunit;

public class PickupTests {

	[Fact]
	public void BirdsBurstOutAreCaughtInAJumpAndTheBurstSwitchesItselfOff() {
		BirdBurst burst = null;
		CatNew cat = Game.Play(() => {
			// The zone spans x -6.5 to -4.5 and reaches up to 1.9, so placing the cat at -6 starts
			// the burst; minEnergy 2 gives each bird at least 2 seconds of life.
			GameObject go = Scenes.Zone("Birds", new Vector3(-5.5f, 0.9f, 0), new Vector3(2, 2, 1));
			ParticleEmitter birds = go.AddComponent<ParticleEmitter>();
			birds.emit = false;
			birds.minEnergy = 2;
			burst = go.AddComponent<BirdBurst>();
			burst.flapping = Scenes.Clip("flapping");
		});
		Game.Place(-6, 0.01f);
		Assert.True(burst.particleEmitter.emit);
		Assert.Contains(burst.flapping, burst.GetComponent<AudioSource>().played);
		Assert.Equal(0, Level.CURRENT.score.birdscore);
		Engine.Tap("Jump");
		Engine.Frames(200);
		Assert.True(Level.CURRENT.score.birdscore > 0);
		Assert.False(burst.particleEmitter.emit);
		// After the catch, the burst stops emitting and disables itself.
		Assert.False(burst.enabled);
	}

	[Fact]
	public void MouseThatTheDuckingCatPouncesOnIsCaughtAndCounted() {
		Mouse mouse = null;
		CatNew cat = Game.Play(() => {
			GameObject go = Scenes.Box("Mouse", new Vector3(-5.4f, 0.05f, 0), new Vector3(0.15f, 0.1f, 1), true);
			go.tag = "Mouse";
			mouse = go.AddComponent<Mouse>();
		});
		Game.Place(-6, 0.01f);
		Engine.SetAxis("Vertical", -1);
		// Holding down for 15 frames makes the cat duck before Jump turns the move into a pounce.
		Engine.Frames(15);
		Engine.Tap("Jump");
		Engine.Frames(40);
		Engine.SetAxis("Vertical", 0);
		Assert.False(mouse.renderer.enabled);
		Assert.InRange(Game.X, -5.7f, -4.9f);
		Engine.Frames(200);
		Assert.Equal(1, Level.CURRENT.score.mouseCount);
		// The count also appears on screen as 1/1.
		Assert.Contains("1/1", Game.Screen);
	}

	[Fact]
	public void MouseIsNotCaughtUnlessTheCatPounces() {
		Mouse mouse = null;
		Game.Play(() => {
			GameObject go = Scenes.Box("Mouse", new Vector3(-5.4f, 0.05f, 0), new Vector3(0.15f, 0.1f, 1), true);
			go.tag = "Mouse";
			mouse = go.AddComponent<Mouse>();
		});
		// Standing on the mouse without pouncing leaves it visible and uncounted.
		Game.Place(-5.4f, 0.01f);
		Engine.Frames(100);
		Assert.True(mouse.renderer.enabled);
		Assert.Equal(0, Level.CURRENT.score.mouseCount);
	}
}
