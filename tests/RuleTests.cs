/*
 * Drives the game through scripted frames and input to check the timing, sensing and movement
 * rules. The first test checks that a cooldown runs on scaled game time, or, when built for menus,
 * on the number of reads. The second checks that a contact sensor keeps an edge while it still
 * overlaps it and clears the edge when it moves to a plain box. The other tests check that
 * switching running off keeps a held run at walking, and that a ceiling above the cat blocks
 * jumping.
 */
using UnityEngine;
using Xunit;

public class RuleTests {

	[Fact]
	public void CooldownCountsGameTimeOrMenuReads() {
		Game.Play();
		Cooldown time = new Cooldown(0.1f);
		Assert.False(time.Cooled);
		Engine.Frames(3);
		Assert.False(time.Cooled);
		Assert.Equal(0.06f, time.Remaining, 3);
		// With the time scale at zero, ten frames must not count, so the cooldown is still running
		// afterwards.
		Time.timeScale = 0;
		Engine.Frames(10);
		Assert.False(time.Cooled);
		Time.timeScale = 1;
		Engine.Frames(3);
		Assert.True(time.Cooled);

		// The true flag counts reads of Cooled instead of time: two reads return false and leave
		// Remaining at 1, and the third read returns true.
		Cooldown menu = new Cooldown(3, true);
		Assert.False(menu.Cooled);
		Assert.False(menu.Cooled);
		Assert.Equal(1, menu.Remaining);
		Assert.True(menu.Cooled);
	}

	[Fact]
	public void ContactLatchesWhatTouchesItWhileRenewedAndClearsTheRest() {
		Contact sensor = null;
		GameObject edge = null;
		Game.Play(() => {
			GameObject go = Scenes.Box("Sensor", new Vector3(-5, 3, 0), new Vector3(0.2f, 0.2f, 1), true);
			go.AddComponent<Rigidbody>().isKinematic = true;
			sensor = go.AddComponent<Contact>();
			sensor.detectEdges = true;
			edge = Scenes.Box("EdgeBox", new Vector3(-5, 5, 0), new Vector3(0.2f, 0.2f, 1), false);
			// The edge box sits on the Edge layer and the collectible box on the Collectibles
			// layer; the crate keeps the default layer, so each position below tests one kind of
			// hit.
			edge.layer = LayerMask.NameToLayer("Edge");
			GameObject collectible = Scenes.Box("Collectible", new Vector3(-7, 5, 0), new Vector3(0.2f, 0.2f, 1), false);
			collectible.layer = LayerMask.NameToLayer("Collectibles");
			Scenes.Box("Crate", new Vector3(-9, 5, 0), new Vector3(0.2f, 0.2f, 1), false);
		});
		Assert.False(sensor.MakingContact);
		sensor.transform.position = new Vector3(-5, 5, 0);
		Engine.Frames(2);
		Assert.True(sensor.EdgeContact);
		Assert.Same(edge, sensor.Edge);
		// Ten more frames while still overlapping must keep both flags set, so contact is renewed
		// and not dropped after one frame.
		Engine.Frames(10);
		Assert.True(sensor.MakingContact);
		Assert.True(sensor.EdgeContact);

		sensor.transform.position = new Vector3(-9, 5, 0);
		Engine.Frames(2);
		Assert.True(sensor.MakingContact);
		Assert.False(sensor.EdgeContact);
		Assert.Null(sensor.Edge);
		Assert.Equal("Crate", sensor.Other.name);

		// An object on the Collectibles layer does not count as contact: Other returns to null.
		sensor.transform.position = new Vector3(-7, 5, 0);
		Engine.Frames(2);
		Assert.False(sensor.MakingContact);
		Assert.Null(sensor.Other);
	}

	[Fact]
	public void RunHeldRunsUnlessRunningIsSwitchedOff() {
		CatNew cat = Game.Play();
		// With this flag set, holding Run plus left for ten frames must leave the cat walking,
		// while it still turns to face left.
		cat.killRunningForLorvolia = true;
		Engine.Press("Run");
		Game.Hold("Horizontal", -1, 10);
		Engine.Release("Run");
		Assert.Equal(CatNew.RunningState.Walking, cat.CurrentRunningState);
		Assert.False(cat.anim.FacingRight);
	}

	[Fact]
	public void NoJumpStartsWithTheHeadAgainstACeilingAndALowCeilingKeepsADuckingCatDucking() {
		CatNew cat = Game.Play(() => {
			Scenes.Box("Ceiling", new Vector3(-5, 0.85f, 0), new Vector3(2, 0.7f, 1), false);
			Scenes.Box("LowCeiling", new Vector3(-8, 1.05f, 0), new Vector3(2, 1, 1), false);
		});
		Game.Place(-5, 0.01f);
		// At this spot the up sensor already touches the Ceiling box, so a jump tap must leave the
		// height at 0.01 and the state at Running.
		Assert.True(cat.up.MakingContact);
		Engine.Tap("Jump");
		Engine.Frames(5);
		Assert.Equal(0.01f, Game.Y, 2);
		Assert.Equal(CatNew.State.Running, cat.CurrentState);

		Game.Place(-8, 0.01f);
		// The up sensor does not touch LowCeiling here, yet a cat that has ducked for twenty
		// frames must stay ducking and stay on the ground after a jump tap.
		Assert.False(cat.up.MakingContact);
		Engine.SetAxis("Vertical", -1);
		Engine.Frames(20);
		Engine.Tap("Jump");
		Engine.Frames(5);
		Engine.SetAxis("Vertical", 0);
		Assert.Equal(CatNew.State.Ducking, cat.CurrentState);
		Assert.Equal(0.01f, Game.Y, 2);
	}
}
