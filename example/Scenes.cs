using System;
using UnityEngine;

/// <summary>
/// The scenes as Unity would load them, built in code: 0 the menu with the GameManager, 1 a level
/// with the cat, 2 the closing scene. There is no art: textures are blank.
/// </summary>
public static class Scenes {

	public static readonly Vector3 catStart = new Vector3(0, 0.01f, 0);

	/// <summary>
	/// Loads scene 0 with the project's physics settings. extra adds to the level scene.
	/// </summary>
	public static void Boot(Action extra = null) {
		Load(Menu, () => { Level(); if (extra != null) extra(); }, End);
	}

	public static void Load(params Action[] scenes) {
		Engine.Start(scenes);
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Trigger"), LayerMask.NameToLayer("Trigger"));
	}

	public static void Menu() {
		GameObject go = new GameObject("GameManager");
		GameManager gm = go.AddComponent<GameManager>();
		gm.streamedLevels = true;
		gm.menuIMG = Blank("menu", 1024, 768);
		gm.fishScoreIMG = Blank("fish", 64, 64);
		gm.mouseIMG = Blank("mouse", 64, 64);
		gm.boneScoreIMG = Blank("bone", 64, 64);
		gm.birdScoreIMG = Blank("bird", 64, 64);
		gm.mouseFLUP = Icon(go, FLUP.Bonus.Mouse);
		gm.fishFLUP = Icon(go, FLUP.Bonus.Fish);
		gm.boneFLUP = Icon(go, FLUP.Bonus.Bone);
		gm.birdFLUP = Icon(go, FLUP.Bonus.Bird);
		GameObject feathers = new GameObject("FeathersParticleSys");
		feathers.AddComponent<ParticleEmitter>().emit = false;
		feathers.transform.parent = go.transform;
		gm.FeathersParticleSys = feathers;
	}

	static GameObject Icon(GameObject gm, FLUP.Bonus bonus) {
		GameObject icon = new GameObject(bonus + "FLUP");
		icon.AddComponent<FLUP>().bonus = bonus;
		icon.transform.parent = gm.transform;
		return icon;
	}

	public static Texture Blank(string name, int width, int height) {
		Texture texture = new Texture(width, height);
		texture.name = name;
		return texture;
	}

	/// <summary>
	/// Ground from x -10 to 10 with its top at 0, a ledge from x 2 to 4 with its top at 0.8, the
	/// cat at the origin, a checkpoint at x -1 and the death zone it switches on, below the ground.
	/// </summary>
	public static void Level() {
		GameObject cameraObject = new GameObject("Main Camera");
		cameraObject.tag = "MainCamera";
		cameraObject.transform.position = new Vector3(0, 1, -10);
		cameraObject.AddComponent<Camera>();
		cameraObject.AddComponent<SmoothCamera>();

		Box("Ground", new Vector3(0, -0.5f, 0), new Vector3(20, 1, 1), false);
		Ledge("Ledge", new Vector3(3, 0.4f, 0), new Vector3(2, 0.8f, 1), "Edge");

		CatNew cat = Cat(catStart);

		GameObject deathZone = Zone("DeathZone", new Vector3(0, -3, 0), new Vector3(40, 2, 1));
		deathZone.AddComponent<DeathZone>();
		Checkpoint checkpoint = Checkpoint(new Vector3(-1, 0.5f, 0));
		checkpoint.deathZone = deathZone;

		Level level = new GameObject("Level").AddComponent<Level>();
		level.checkpionts = new Transform[] { checkpoint.transform, cat.transform };
		level.score.maxMouseCount = 1;
	}

	public static void End() {
	}

	public static GameObject Box(string name, Vector3 position, Vector3 scale, bool trigger) {
		GameObject box = new GameObject(name);
		box.transform.position = position;
		box.transform.localScale = scale;
		box.AddComponent<BoxCollider>().isTrigger = trigger;
		box.AddComponent<Renderer>();
		return box;
	}

	/// <summary>
	/// A trigger on the Trigger layer, which the cat's contacts and rays do not see.
	/// </summary>
	public static GameObject Zone(string name, Vector3 position, Vector3 scale) {
		GameObject zone = Box(name, position, scale, true);
		zone.layer = LayerMask.NameToLayer("Trigger");
		return zone;
	}

	/// <summary>
	/// A box whose top corners carry a leftEdge and a rightEdge, tagged edgeTag on the Edge layer,
	/// for AddCollider to size.
	/// </summary>
	public static GameObject Ledge(string name, Vector3 position, Vector3 scale, string edgeTag) {
		GameObject ledge = Box(name, position, scale, false);
		foreach (string side in new string[] { "leftEdge", "rightEdge" }) {
			GameObject edge = new GameObject(side);
			edge.tag = edgeTag;
			edge.layer = LayerMask.NameToLayer("Edge");
			edge.transform.parent = ledge.transform;
			edge.transform.localPosition = new Vector3(side == "leftEdge" ? -0.5f : 0.5f, 0.5f, 0);
			edge.AddComponent<AddCollider>();
		}
		return ledge;
	}

	public static ClimbZone ClimbZone(Vector3 position, Vector3 scale) {
		GameObject zone = Box("ClimbZone", position, scale, true);
		return zone.AddComponent<ClimbZone>();
	}

	/// <summary>
	/// A ledge tagged moving that follows waypoints from start to end and back.
	/// </summary>
	public static FollowWaypoints2 Platform(Vector3 start, Vector3 end, Vector3 scale, float speed) {
		GameObject platform = Ledge("Platform", start, scale, "Edge");
		platform.tag = "moving";
		Waypoint first = new GameObject("Waypoint").AddComponent<Waypoint>();
		first.transform.position = start;
		first.next = new GameObject("Waypoint").AddComponent<Waypoint>();
		first.next.transform.position = end;
		FollowWaypoints2 follow = platform.AddComponent<FollowWaypoints2>();
		follow.firstWaypoint = first;
		follow.speed = speed;
		return follow;
	}

	/// <summary>
	/// A cat flap on a hinge, kept still: the stand-in simulates no joints.
	/// </summary>
	public static CatFlap CatFlap(Vector3 position, bool locked) {
		GameObject go = Box("CatFlap", position, new Vector3(0.05f, 0.4f, 1), false);
		go.tag = "CatFlap";
		go.AddComponent<Rigidbody>().isKinematic = true;
		go.AddComponent<HingeJoint>();
		CatFlap flap = go.AddComponent<CatFlap>();
		flap.locked = locked;
		flap.opening = Clip("opening");
		GameObject blink = new GameObject("blinkblink");
		blink.transform.parent = go.transform;
		flap.blinkblink = blink.AddComponent<ParticleEmitter>();
		return flap;
	}

	public static Checkpoint Checkpoint(Vector3 position) {
		GameObject go = Zone("Checkpoint", position, new Vector3(0.3f, 1, 1));
		GameObject particles = new GameObject("CheckpointParticles");
		particles.transform.parent = go.transform;
		particles.AddComponent<ParticleEmitter>();
		Checkpoint checkpoint = go.AddComponent<Checkpoint>();
		checkpoint.particles = particles.AddComponent<ParticleAnimator>();
		checkpoint.checkpointClip = Clip("checkpoint");
		for (int i = 0; i < checkpoint.colors.Length; i++) {
			checkpoint.colors[i] = new Color(0, 1, 0);
		}
		return checkpoint;
	}

	public static AudioClip Clip(string name) {
		AudioClip clip = new AudioClip();
		clip.name = name;
		return clip;
	}

	/// <summary>
	/// The cat: a body 0.3 wide and 0.45 high above its pivot, its nine contacts, its trigger, its
	/// animations and its dust.
	/// </summary>
	public static CatNew Cat(Vector3 position) {
		GameObject go = new GameObject("Cat");
		go.tag = "Cat";
		go.layer = LayerMask.NameToLayer("Cat");
		go.transform.position = position;
		go.transform.localScale = new Vector3(0.5f, 0.5f, 1);
		BoxCollider body = go.AddComponent<BoxCollider>();
		body.center = new Vector3(0, 0.43f, 0);
		body.size = new Vector3(0.6f, 0.9f, 1);
		go.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ;
		CatNew cat = go.AddComponent<CatNew>();
		cat.climbSpeed = 2;
		cat.minJumpHeight = 0.1f;
		cat.meow = Clip("meow");
		cat.fauch = Clip("fauch");
		int mask = ~(1 << LayerMask.NameToLayer("Trigger") | 1 << LayerMask.NameToLayer("Cat"));
		cat.hitMaskEdge = mask;
		cat.hitMaskHeight = mask;

		cat.down = Sensor(go, "down", 0, -0.02f, 0.24f, 0.04f);
		cat.farDown = Sensor(go, "farDown", 0, -0.3f, 0.2f, 0.3f);
		cat.up = Sensor(go, "up", 0, 0.48f, 0.36f, 0.06f);
		cat.left = Sensor(go, "left", -0.185f, 0.22f, 0.07f, 0.3f);
		cat.right = Sensor(go, "right", 0.185f, 0.22f, 0.07f, 0.3f);
		cat.leftDown = Sensor(go, "leftDown", -0.1f, -0.07f, 0.2f, 0.1f);
		cat.rightDown = Sensor(go, "rightDown", 0.1f, -0.07f, 0.2f, 0.1f);
		cat.leftDownSmall = Sensor(go, "leftDownSmall", -0.13f, -0.02f, 0.04f, 0.04f);
		cat.rightDownSmall = Sensor(go, "rightDownSmall", 0.13f, -0.02f, 0.04f, 0.04f);

		cat.trigger = new GameObject("trigger");
		cat.trigger.layer = LayerMask.NameToLayer("Trigger");
		cat.trigger.transform.parent = go.transform;
		cat.trigger.transform.localPosition = new Vector3(0, 0.43f, 0);
		cat.trigger.transform.localScale = new Vector3(0.6f, 0.9f, 1);
		cat.trigger.AddComponent<BoxCollider>().isTrigger = true;

		cat.dustLeft = new GameObject("dustLeft");
		cat.dustRight = new GameObject("dustRight");
		cat.dustLeft.active = false;
		cat.dustRight.active = false;

		cat.anim = go.AddComponent<SpriteAnimator>();
		cat.anim.animations = new SpriteAnimation[] {
			new SpriteAnimation("standing", 4, 8, false),
			new SpriteAnimation("walking", 8, 12, false),
			new SpriteAnimation("taptap", 6, 12, true),
			new SpriteAnimation("running", 6, 14, true),
			new SpriteAnimation("idle", 4, 6, true),
			new SpriteAnimation("fauch", 6, 12, false),
			new SpriteAnimation("stretching", 8, 10, false),
			new SpriteAnimation("sitDown", 4, 10, false),
			new SpriteAnimation("sitting", 4, 6, false),
			new SpriteAnimation("licking", 8, 10, false),
			new SpriteAnimation("falling", 2, 8, true),
			new SpriteAnimation("jumping", 4, 12, false),
			new SpriteAnimation("highJumpUp", 2, 10, false),
			new SpriteAnimation("highJumpStay", 2, 10, false),
			new SpriteAnimation("highJumpDown", 2, 10, false),
			new SpriteAnimation("landing", 3, 15, false),
			new SpriteAnimation("cling", 3, 12, false),
			new SpriteAnimation("climbUp", 6, 15, false),
			new SpriteAnimation("climb", 4, 8, true),
			new SpriteAnimation("walkUp", 4, 15, false),
			new SpriteAnimation("duckingDown", 3, 15, false),
			new SpriteAnimation("ducking", 2, 10, false),
			new SpriteAnimation("sneaking", 6, 10, true)
		};
		return cat;
	}

	/// <summary>
	/// A trigger child at an offset from the cat's pivot, its size in world units.
	/// </summary>
	static Contact Sensor(GameObject cat, string name, float x, float y, float width, float height) {
		GameObject go = new GameObject(name);
		go.transform.parent = cat.transform;
		go.transform.position = cat.transform.position + new Vector3(x, y, 0);
		Vector3 scale = go.transform.lossyScale;
		go.AddComponent<BoxCollider>().size = new Vector3(width / scale.x, height / scale.y, 1);
		go.GetComponent<BoxCollider>().isTrigger = true;
		return go.AddComponent<Contact>();
	}
}
