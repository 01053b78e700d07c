/*
 * Builds a cat flap and a trigger zone that points at it, then walks the cat into the zone to
 * check how switching works. The shared static fields are set by Build, which must run inside
 * Game.Play's setup before the tests read them. A zone that fires only once unlocks a locked flap
 * and switches itself off. A zone that fires every time toggles the flap on each new entry and
 * stays active.
 */
using UnityEngine;
using Xunit;

public class SwitchTests {

	static CatFlap flap;
	static TriggerZone zone;

	static void Build(bool once, bool locked) {
		flap = Scenes.CatFlap(new Vector3(-3, 2, 0), locked);
		GameObject go = Scenes.Zone("TriggerZone", new Vector3(-5, 0.5f, 0), new Vector3(0.5f, 1, 1));
		zone = go.AddComponent<TriggerZone>();
		zone.onlyTriggerOnce = once;
		zone.switchedMustBeISwitchable = new GameObject[] { flap.gameObject };
	}

	[Fact]
	public void TriggerZoneOpensALockedCatFlapOnce() {
		Game.Play(() => Build(true, true));
		Assert.True(flap.blinkblink.emit);
		// While locked, the hinge limit is 1 and the blinking particles are on; unlocking raises
		// the limit to 90, stops the blinking and plays one sound.
		Assert.Equal(1, flap.GetComponent<HingeJoint>().limits.max);
		Game.Place(-5, 0.01f);
		Assert.False(flap.locked);
		Assert.False(flap.blinkblink.emit);
		Assert.Equal(90, flap.GetComponent<HingeJoint>().limits.max);
		Assert.Single(flap.GetComponent<AudioSource>().played);
		Assert.False(zone.gameObject.active);
		// Leaving and entering again must not lock the flap again, because the zone has already
		// been switched off.
		Game.Place(-7, 0.01f);
		Game.Place(-5, 0.01f);
		Assert.False(flap.locked);
	}

	[Fact]
	public void TriggerZoneSkipsEmptySlotsAndObjectsWithoutASwitchable() {
		CatFlap second = null;
		Game.Play(() => {
			Build(true, true);
			second = Scenes.CatFlap(new Vector3(-2, 2, 0), true);
			// The null slot and the plain object with no switchable are skipped, and the flap
			// after them is still unlocked.
			zone.switchedMustBeISwitchable = new GameObject[] { flap.gameObject, null, new GameObject("Plain"), second.gameObject };
		});
		Game.Place(-5, 0.01f);
		Assert.False(flap.locked);
		Assert.False(second.locked);
		Assert.False(zone.gameObject.active);
	}

	[Fact]
	public void TriggerZoneForEveryTimeSwitchesOnEachEntryButNotWhileInside() {
		Game.Play(() => Build(false, false));
		Assert.False(flap.blinkblink.emit);
		Game.Place(-5, 0.01f);
		Assert.True(flap.locked);
		Assert.True(flap.blinkblink.emit);
		Assert.Equal(-1, flap.GetComponent<HingeJoint>().limits.min);
		// Staying inside for twenty frames must not toggle the flap again; only leaving and
		// entering again unlocks it.
		Engine.Frames(20);
		Assert.True(flap.locked);
		Game.Place(-7, 0.01f);
		Game.Place(-5, 0.01f);
		Assert.False(flap.locked);
		Assert.True(zone.gameObject.active);
	}
}
