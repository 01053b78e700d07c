/*
 * Drives the cat against ledge edges through the Game helpers: each test plays the level, places
 * the cat, sets input axes or taps buttons, runs frames, then checks the distinct states seen and
 * where the cat ended up. Positions are checked against the ledge corners, which these tests write
 * as (2, 0.8) on the left and (4, 0.8) on the right.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CatEdgeTests {

	/// <summary>
	/// Seen records each state once, in the order first reached, so a state entered again later is
	/// not listed twice.
	/// </summary>
	static List<CatNew.State> States(int frames) {
		return Game.Seen(() => CatNew.CAT.CurrentState, frames);
	}

	[Fact]
	public void AddColliderSizesAndPlacesTheEdgeColliders() {
		Game.Play();
		GameObject ledge = Engine.Find("Ledge");
		// GetComponentsInChildren also returns the ledge's own transform, which is skipped below;
		// every other child must carry a BoxCollider.
		foreach (Transform edge in ledge.GetComponentsInChildren<Transform>()) {
			if (edge == ledge.transform) {
				continue;
			}
			BoxCollider box = edge.GetComponent<BoxCollider>();
			Assert.Equal(0.03f, edge.lossyScale.x, 3);
			Assert.Equal(0.1f, edge.lossyScale.y, 3);
			// Only a child named leftEdge is expected at the negative centre; a child with any
			// other name is expected at +0.5.
			Assert.Equal(edge.name == "leftEdge" ? -0.5f : 0.5f, box.center.x);
			Assert.Equal(-0.5f, box.center.y);
		}
	}

	[Fact]
	public void CatClingsFromAJumpAndClimbsUp() {
		CatNew cat = Game.Play();
		Game.Place(1.4f, 0.01f);
		Engine.SetAxis("Horizontal", 1);
		Engine.Tap("Jump");
		List<CatNew.State> seen = States(60);
		Engine.SetAxis("Horizontal", 0);
		// Because the whole list must match, no state other than these five, such as falling, may
		// show up in the 60 frames.
		Assert.Equal(new List<CatNew.State> { CatNew.State.Jumping, CatNew.State.Transition, CatNew.State.Cling, CatNew.State.ClimbUp, CatNew.State.Running }, seen);
		Assert.InRange(Game.X, 2.1f, 2.8f);
		Assert.Equal(0.81f, Game.Y, 1);
	}

	[Fact]
	public void CatStaysClingingWhileTheTopIsBlocked() {
		// The crate spans x 2.1 to 2.5 and y 0.8 to 1.6, so it sits on the ledge top right behind
		// the left corner and leaves no room to climb up.
		CatNew cat = Game.Play(() => Scenes.Box("Crate", new Vector3(2.3f, 1.2f, 0), new Vector3(0.4f, 0.8f, 1), false));
		Game.Place(1.4f, 0.01f);
		Engine.SetAxis("Horizontal", 1);
		Engine.Tap("Jump");
		Engine.Frames(60);
		Assert.Equal(CatNew.State.Cling, cat.CurrentState);
		// Hanging holds the cat 0.16 outside and 0.26 below the corner at (2, 0.8).
		Assert.Equal(2 - 0.16f, Game.X, 2);
		Assert.Equal(0.8f - 0.26f, Game.Y, 2);
	}

	[Fact]
	public void CatLowersItselfOntoAnEdgeFromADropAndLetsGo() {
		CatNew cat = Game.Play();
		// Starting at x 4.05, just past the right corner at 4, the cat drops and catches the edge
		// facing back to the left.
		Game.Place(4.05f, 0.81f);
		Engine.Frames(20);
		Assert.Equal(CatNew.State.Cling, cat.CurrentState);
		Assert.False(cat.anim.FacingRight);
		Assert.Equal(4 + 0.16f, Game.X, 2);
		Assert.Equal(0.8f - 0.26f, Game.Y, 2);

		// Two frames of input pointing away from the wall are enough to make the cat let go into a
		// jump.
		Engine.SetAxis("Horizontal", 1);
		Engine.Frames(2);
		Engine.SetAxis("Horizontal", 0);
		Assert.Equal(CatNew.State.Jumping, cat.CurrentState);
		Engine.Frames(40);
		Assert.Equal(0.01f, Game.Y, 2);
		Assert.True(Game.X > 4.2f);
	}

	[Fact]
	public void CatWalksUpAWalkUpStep() {
		// The step spans x -5 to -4 and is 0.3 high, so walking right from -6 must lift the cat to
		// about 0.31 without it ever jumping.
		CatNew cat = Game.Play(() => Scenes.Ledge("Step", new Vector3(-4.5f, 0.15f, 0), new Vector3(1, 0.3f, 1), "walkUp"));
		Game.Place(-6, 0.01f);
		Engine.SetAxis("Horizontal", 1);
		List<CatNew.State> seen = States(60);
		Engine.SetAxis("Horizontal", 0);
		Assert.Contains(CatNew.State.WalkUp, seen);
		Assert.DoesNotContain(CatNew.State.Jumping, seen);
		Assert.Equal(0.31f, Game.Y, 1);
	}
}
