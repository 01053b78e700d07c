/*
 * Covers climb zones, a moving platform and jumps taken from that platform. Each test builds its
 * extra scene objects in the Play callback, places the cat, and checks its position, parenting or
 * take-off velocity after held input.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CatWorldTests {

	[Fact]
	public void CatGrabsAClimbZoneClimbsAndJumpsOff() {
		// The climb zone stands at x -5 and reaches from the floor to a height of 2; grabbing it
		// snaps the cat to that x.
		CatNew cat = Game.Play(() => Scenes.ClimbZone(new Vector3(-5, 1, 0), new Vector3(0.2f, 2, 1)));
		Game.Place(-5.6f, 0.01f);
		Engine.Tap("Jump");
		Engine.Frames(10);
		Assert.Equal(CatNew.State.Climb, cat.CurrentState);
		Assert.Equal(-5, Game.X, 2);
		float y = Game.Y;
		Game.Hold("Vertical", 1, 20);
		Assert.True(Game.Y > y + 0.3f);
		y = Game.Y;
		Game.Hold("Vertical", -1, 10);
		Assert.True(Game.Y < y - 0.1f);
		y = Game.Y;
		Engine.Frames(20);
		// With no vertical input, the climbing cat holds its height.
		Assert.Equal(y, Game.Y, 2);

		Game.Hold("Horizontal", 1, 3);
		Assert.Equal(CatNew.State.Jumping, cat.CurrentState);
		Engine.Frames(60);
		Assert.True(Game.X > -4.6f);
		Assert.Equal(0.01f, Game.Y, 2);
	}

	[Fact]
	public void CatClimbsFromAClimbZoneOntoAnEdgeAbove() {
		CatNew cat = Game.Play(() => {
			Scenes.ClimbZone(new Vector3(-5, 1, 0), new Vector3(0.3f, 2, 1));
			// The shelf spans x -4.83 to -3.83 with its top at 1.5, just right of the climb zone,
			// so climbing past it ends with the cat standing on top at about 1.51.
			Scenes.Ledge("Shelf", new Vector3(-4.33f, 1.45f, 0), new Vector3(1, 0.1f, 1), "Edge");
		});
		Game.Place(-5.6f, 0.01f);
		Engine.Tap("Jump");
		Engine.Frames(10);
		Game.Hold("Vertical", 1, 80);
		Engine.Frames(20);
		Assert.Equal(CatNew.State.Running, cat.CurrentState);
		Assert.Equal(1.51f, Game.Y, 1);
		Assert.True(Game.X > -4.8f);
	}

	[Fact]
	public void CatRidesAMovingPlatform() {
		// The platform is 1 wide with its top at 0.6, and it moves right at 0.5 from x -6 toward
		// -2.
		CatNew cat = Game.Play(() => Scenes.Platform(new Vector3(-6, 0.5f, 0), new Vector3(-2, 0.5f, 0), new Vector3(1, 0.2f, 1), 0.5f));
		Transform platform = Engine.Find("Platform").transform;
		// Standing on the platform parents the cat to it, so the cat's offset from the platform
		// stays the same while it moves.
		Game.Place(platform.position.x, 0.61f);
		Assert.Same(platform, cat.transform.parent);
		float offset = Game.X - platform.position.x;
		Engine.Frames(50);
		Assert.True(platform.position.x > -5.5f);
		Assert.Equal(offset, Game.X - platform.position.x, 2);
		Assert.Equal(0.5f, platform.GetComponent<FollowWaypoints2>().GetVelocity().x, 2);
	}

	/// <summary>
	/// Jumps at the platform's near edge, facing way (1 right, -1 left), while the platform moves
	/// that way, and gives the take-off speed and where the platform was.
	/// </summary>
	static float TakeOffToward(float speed, ref Vector3 platformAt, float way = 1) {
		// A lambda cannot capture a ref parameter, so the start is copied to a local first.
		Vector3 start = platformAt;
		Game.Play(() => Scenes.Platform(start, start + Vector3.right * 4 * way, new Vector3(1, 0.8f, 1), speed));
		Game.Hold("Horizontal", way, 2);
		// On the first call, whose platform starts at -5.5 and spans -6 to -5, the cat stands at
		// -6.1 for way 1 or at -4.9 for way -1, just outside one face.
		Game.Place(-5.5f - 0.6f * way, 0.01f);
		platformAt = Engine.Find("Platform").transform.position;
		Engine.Tap("Jump");
		return CatNew.CAT.rigidbody.velocity.x;
	}

	[Fact]
	public void JumpAtAnEdgeOnAMovingPlatformAddsItsSpeed() {
		Vector3 at = new Vector3(-5.5f, 0.4f, 0);
		float moving = TakeOffToward(0.5f, ref at);
		// The first call has overwritten at with where the moving platform had got to, so the
		// still platform is built there.
		float still = TakeOffToward(0, ref at);
		Assert.True(still < 1.4f);
		// A still platform gives less than the 1.5 of an open-ground jump, and a moving one adds
		// its 0.5 on top of that.
		Assert.Equal(still + 0.5f, moving, 1);
	}

	[Fact]
	public void JumpFacingLeftAtAnEdgeOnAMovingPlatformAddsItsSpeed() {
		Vector3 at = new Vector3(-5.5f, 0.4f, 0);
		float moving = TakeOffToward(0.5f, ref at, -1);
		float still = TakeOffToward(0, ref at, -1);
		Assert.True(still > -1.4f);
		Assert.Equal(still - 0.5f, moving, 1);
	}
}
