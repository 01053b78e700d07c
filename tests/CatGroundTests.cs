/*
 * Checks the cat's ground movement and idle behaviour by reading its animation name, running state
 * and rigidbody velocity after a set number of frames of held axes and buttons. The Watch helper
 * collects every distinct animation name seen over a run of frames.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CatGroundTests {

	static List<string> Watch(CatNew cat, int frames) {
		return Game.Seen(() => cat.anim.current, frames);
	}

	[Fact]
	public void CatWalksTaptapsRunsAndStopsAtAWall() {
		CatNew cat = Game.Play();
		Game.Place(-8, 0.01f);
		Engine.SetAxis("Horizontal", 1);
		Engine.Frames(5);
		// After 5 frames of input the cat is walking at 2; by frame 40 it has sped up into the
		// taptap gait at 6.
		Assert.Equal("walking", cat.anim.current);
		Assert.Equal(2, cat.rigidbody.velocity.x, 1);
		Engine.Frames(35);
		Assert.Equal("taptap", cat.anim.current);
		Assert.Equal(6, cat.rigidbody.velocity.x, 1);
		Engine.Press("Run");
		Engine.Frames(20);
		Assert.Equal(CatNew.RunningState.Running, cat.CurrentRunningState);
		Assert.Equal("running", cat.anim.current);
		// Holding Run gives the running animation at 4, which is slower than taptap.
		Assert.Equal(4, cat.rigidbody.velocity.x, 1);
		Engine.Frames(150);
		Engine.Release("Run");
		// This is read right after Run is released, with no frame in between, so Standing is the
		// state the cat reached while blocked by the wall at x 1.7 to 1.86.
		Assert.Equal(CatNew.RunningState.Standing, cat.CurrentRunningState);
		Assert.InRange(Game.X, 1.7f, 1.86f);
		Engine.SetAxis("Horizontal", 0);
		Engine.Frames(60);
		Assert.Equal("standing", cat.anim.current);
		Assert.Equal(0, cat.rigidbody.velocity.x, 2);
	}

	[Fact]
	public void CatIdlesStretchingSittingAndLicking() {
		// Fixing the seed makes the random idle choices repeat, so the 1000 frames reliably
		// include sitting and licking.
		Random.seed = 7;
		CatNew cat = Game.Play();
		List<string> seen = Watch(cat, 1000);
		Assert.Contains("sitDown", seen);
		Assert.Contains("sitting", seen);
		Assert.Contains("licking", seen);
		Assert.Equal(CatNew.RunningState.Idle, cat.CurrentRunningState);
	}

	[Fact]
	public void CatInDangerHisses() {
		CatNew cat = Game.Play();
		// Danger replaces the calm idle: the hissing animation and its clip play, and the cat
		// never sits down in 400 frames.
		cat.danger = true;
		List<string> seen = Watch(cat, 400);
		Assert.Contains("fauch", seen);
		Assert.Contains(cat.fauch, cat.GetComponent<AudioSource>().played);
		Assert.DoesNotContain("sitDown", seen);
	}

	[Fact]
	public void CatDucksSneaksAndStopsAtADrop() {
		CatNew cat = Game.Play();
		Game.Place(3, 0.81f);
		Engine.SetAxis("Vertical", -1);
		Engine.Frames(15);
		Assert.Equal(CatNew.State.Ducking, cat.CurrentState);
		// Ducking shrinks the collider height from 0.9 to 0.5, and it goes back to 0.9 once down
		// is released.
		Assert.Equal(0.5f, cat.collider.size.y);
		Engine.SetAxis("Horizontal", 1);
		Engine.Frames(20);
		Assert.Equal("sneaking", cat.anim.current);
		Assert.InRange(cat.rigidbody.velocity.x, 0.2f, 0.95f);
		Engine.Frames(150);
		Assert.Equal(CatNew.State.Ducking, cat.CurrentState);
		// Sneaking stops between 3.7 and 4, short of the drop at x 4, and the cat stays on the
		// ledge at 0.81.
		Assert.InRange(Game.X, 3.7f, 4f);
		Assert.Equal(0.81f, Game.Y, 1);
		Engine.SetAxis("Horizontal", 0);
		Engine.SetAxis("Vertical", 0);
		Engine.Frames(20);
		Assert.Equal(CatNew.State.Running, cat.CurrentState);
		Assert.Equal(0.9f, cat.collider.size.y);
	}

	[Fact]
	public void CatFallsOffALedge() {
		CatNew cat = Game.Play();
		// Walking right from 3.5 reaches the drop at x 4 within 25 frames, and the cat does not
		// stop there the way it does when sneaking.
		Game.Place(3.5f, 0.81f);
		Engine.SetAxis("Horizontal", 1);
		List<string> seen = Watch(cat, 25);
		Engine.SetAxis("Horizontal", 0);
		Assert.Contains("falling", seen);
		Engine.Frames(40);
		Assert.Equal(CatNew.State.Running, cat.CurrentState);
		Assert.True(Game.X > 4.1f);
		Assert.Equal(0.01f, Game.Y, 2);
	}
}
