/*
 * Measures jump take-off velocity and peak height when standing or running, with changed jump
 * heights, under ceilings, near edges, against walls and on hard landings. Jump taps the button,
 * reads the velocity at once and then tracks the highest Y; Drop records the states seen after the
 * cat is let fall from a given height.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CatJumpTests {

	/// <summary>
	/// Taps Jump and gives the take-off velocity, then the highest point over the next frames.
	/// </summary>
	static Vector3 Jump(out float peak, int frames = 60) {
		Engine.Tap("Jump");
		// Read right after the tap and before the loop runs any frame, so this is the velocity the
		// jump starts with.
		Vector3 takeOff = CatNew.CAT.rigidbody.velocity;
		// Because the peak starts from the current Y, a refused jump reports the standing height
		// as its peak.
		peak = Game.Y;
		for (int i = 0; i < frames; i++) {
			Engine.Frame();
			peak = Mathf.Max(peak, Game.Y);
		}
		return takeOff;
	}

	[Fact]
	public void NormalJumpStandingAndLongJumpRunning() {
		CatNew cat = Game.Play();
		Game.Place(-6, 0.01f);
		float peak;
		Vector3 takeOff = Jump(out peak);
		// Even with no horizontal input, the standing jump moves 1.5 sideways and lands between -5
		// and -4.5, which is 1 to 1.5 on from -6.
		Assert.Equal(1.5f, takeOff.x, 1);
		Assert.InRange(takeOff.y, 3.5f, 3.9f);
		Assert.InRange(peak, 0.68f, 0.8f);
		Assert.InRange(Game.X, -5f, -4.5f);
		Assert.Equal(CatNew.State.Running, cat.CurrentState);

		Engine.Press("Run");
		Engine.SetAxis("Horizontal", 1);
		Engine.Frames(20);
		takeOff = Jump(out peak, 30);
		Engine.Release("Run");
		Engine.SetAxis("Horizontal", 0);
		// The running jump is flatter: faster sideways at 4, slower upward, and lower at its peak,
		// which is measured over only 30 frames.
		Assert.Equal(4, takeOff.x, 1);
		Assert.InRange(takeOff.y, 2.1f, 2.5f);
		Assert.InRange(peak, 0.25f, 0.35f);
	}

	[Fact]
	public void JumpSpeedsFollowTheHeights() {
		Game.Play(() => {
			CatNew set = Engine.Find("Cat").GetComponent<CatNew>();
			// These are set in the scene callback, before the first frame, so the cat starts with
			// them; both jumps then leave at 4.6 to 5 upward, where the defaults give 3.5 to 3.9.
			set.normalJumpHeight = 1;
			set.longJumpMax = 4;
		});
		Game.Place(-6, 0.01f);
		float peak;
		Vector3 takeOff = Jump(out peak);
		Assert.InRange(takeOff.y, 4.6f, 5);
		Assert.InRange(peak, 1.15f, 1.3f);

		Engine.Press("Run");
		Engine.SetAxis("Horizontal", 1);
		Engine.Frames(20);
		// One frame is enough here because only the take-off velocity is checked.
		takeOff = Jump(out peak, 1);
		Assert.InRange(takeOff.y, 4.6f, 5);
	}

	[Fact]
	public void CeilingCapsTheJumpAndALowOneStopsIt() {
		CatNew cat = Game.Play(() => {
			// The first ceiling's underside is at 0.75 over x -6 to -4, which lowers the take-off
			// to 2.5 to 3.3; the second's is at 0.55 over x -9 to -7, low enough that the jump
			// never starts.
			Scenes.Box("Ceiling", new Vector3(-5, 1.25f, 0), new Vector3(2, 1, 1), false);
			Scenes.Box("LowCeiling", new Vector3(-8, 1.05f, 0), new Vector3(2, 1, 1), false);
		});
		Game.Place(-5.3f, 0.01f);
		float peak;
		Vector3 takeOff = Jump(out peak);
		Assert.InRange(takeOff.y, 2.5f, 3.3f);

		Game.Place(-8.3f, 0.01f);
		takeOff = Jump(out peak);
		Assert.Equal(0, takeOff.y, 1);
		Assert.Equal(0.01f, peak, 2);
		Assert.Equal(CatNew.State.Running, cat.CurrentState);
	}

	[Fact]
	public void JumpTowardANearEdgeIsShortened() {
		CatNew cat = Game.Play();
		Game.Place(1.5f, 0.01f);
		float peak;
		Vector3 takeOff = Jump(out peak, 1);
		Assert.InRange(takeOff.x, 0.3f, 1.2f);
	}

	[Fact]
	public void JumpNearAWalkUpEdgeStepsOntoIt() {
		CatNew cat = Game.Play(() => Scenes.Ledge("Step", new Vector3(-4.7f, 0.15f, 0), new Vector3(0.4f, 0.3f, 1), "walkUp"));
		Game.Place(-5.2f, 0.01f);
		float peak;
		Jump(out peak, 40);
		Assert.InRange(peak, 0.01f, 0.35f);
		Assert.Equal(0.31f, Game.Y, 1);
		Assert.Equal(CatNew.State.Running, cat.CurrentState);
	}

	/// <summary>
	/// Place already runs 20 frames of the fall before Seen starts, so states reached in those
	/// first frames are not recorded.
	/// </summary>
	static List<CatNew.State> Drop(float height) {
		Game.Place(-6, height);
		return Game.Seen(() => CatNew.CAT.CurrentState, 40);
	}

	[Fact]
	public void HardLandingDucksAndSoftLandingStands() {
		CatNew cat = Game.Play();
		Assert.DoesNotContain(CatNew.State.Ducking, Drop(0.6f));
		Assert.Equal(CatNew.State.Running, cat.CurrentState);
		// A drop from 0.6 lands softly; a drop from 1.6 is hard enough to make the cat duck.
		Assert.Contains(CatNew.State.Ducking, Drop(1.6f));
	}

	[Fact]
	public void JumpIntoAWallBouncesOff() {
		// The wall covers x -4.5 to -3.5 and is 3 high, taller than the jump reaches.
		CatNew cat = Game.Play(() => Scenes.Box("Wall", new Vector3(-4, 1.5f, 0), new Vector3(1, 3, 1), false));
		Game.Place(-5.3f, 0.01f);
		Engine.Tap("Jump");
		bool bounced = false;
		for (int i = 0; i < 40; i++) {
			Engine.Frame();
			// Once any jumping frame moves left faster than 1, bounced stays true.
			bounced |= cat.CurrentState == CatNew.State.Jumping && cat.rigidbody.velocity.x < -1;
		}
		Assert.True(bounced);
		Assert.True(Game.X < -4.7f);
	}

	[Fact]
	public void JumpRefusedUnderACeilingIsDropped() {
		// The ceiling's underside is at 0.49, right over the cat, and it spans x -8 to -7.2.
		CatNew cat = Game.Play(() => Scenes.Box("Ceiling", new Vector3(-7.6f, 0.99f, 0), new Vector3(0.8f, 1, 1), false));
		Game.Place(-7.6f, 0.01f);
		Engine.Tap("Jump");
		Engine.Frames(20);
		Engine.SetAxis("Horizontal", -1);
		// Walking out from under the ceiling after 20 frames must not set off the jump that was
		// refused earlier.
		Assert.DoesNotContain(CatNew.State.Jumping, Game.Seen(() => cat.CurrentState, 40));

		Engine.SetAxis("Horizontal", 0);
		Game.Place(-7.6f, 0.01f);
		Engine.SetAxis("Vertical", -1);
		Engine.Frames(10);
		Engine.Tap("Jump");
		Engine.SetAxis("Horizontal", -1);
		// While the cat ducks under the ceiling, a tapped Jump and left input leave Ducking as the
		// only state for all 60 frames.
		Assert.Equal(new List<CatNew.State> { CatNew.State.Ducking }, Game.Seen(() => cat.CurrentState, 60));
	}

	[Fact]
	public void SlowBounceOffAWallTurnsTheCatAway() {
		// The ledge's right face is at x -8.5, which is 0.32 left of where the cat is placed after
		// being turned to face left.
		CatNew cat = Game.Play(() => Scenes.Ledge("High", new Vector3(-9.25f, 0.6f, 0), new Vector3(1.5f, 1.2f, 1), "Edge"));
		Game.Hold("Horizontal", -1, 2);
		Game.Place(-8.18f, 0.01f);
		Engine.Tap("Jump");
		float vx = cat.rigidbody.velocity.x;
		Assert.InRange(vx, -1, 0);
		int reversals = 0;
		for (int i = 0; i < 60; i++) {
			Engine.Frame();
			// vx keeps the last non-zero velocity, so a frame at rest neither counts as a reversal
			// nor resets the sign; exactly one change of direction is expected.
			reversals += cat.rigidbody.velocity.x * vx < 0 ? 1 : 0;
			vx = cat.rigidbody.velocity.x != 0 ? cat.rigidbody.velocity.x : vx;
		}
		Assert.Equal(1, reversals);
		Assert.True(cat.anim.FacingRight);
		Assert.True(Game.X > -8.18f);
	}
}
