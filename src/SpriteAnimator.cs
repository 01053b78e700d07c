using UnityEngine;

/// <summary>
/// Plays the cat's named sprite animations. The animations are scene data; without the art only
/// the frame is kept.
/// </summary>
public class SpriteAnimator : MonoBehaviour {

	public SpriteAnimation[] animations;
	public string current;
	private SpriteAnimation currentAnim;
	private bool facingRight = true;

	public bool FacingRight{
		get{return facingRight;}
	}

	public SpriteAnimation CurrentAnim{
		get{return currentAnim;}
	}

	void Awake(){
		foreach(SpriteAnimation a in animations){
			a.animator = this;
		}
		currentAnim = animations[0];
		current = currentAnim.name;
	}

	public void Play(string name){
		Play(name, 0, false);
	}

	public void Play(string name, int direction){
		Play(name, direction, false);
	}

	public void PlayReversed(string name){
		Play(name, 0, true);
	}

	public void PlayReversed(string name, int direction){
		Play(name, direction, true);
	}

	/// <summary>
	/// The animation already playing goes on from its frame, resumed after Pause; any other starts
	/// from its first frame, or its last when reversed.
	/// </summary>
	private void Play(string name, int direction, bool reversed){
		SpriteAnimation next = Find(name);
		if(next == null){
			Debug.LogError("SpriteAnimator has no animation " + name);
			return;
		}
		if(next != currentAnim || currentAnim.stopped){
			next.frame = reversed ? next.frames - 1 : 0;
		}
		next.reversed = reversed;
		next.paused = false;
		next.stopped = false;
		currentAnim = next;
		current = name;
		Face(direction);
	}

	public void Pause(){
		currentAnim.paused = true;
	}

	public void Stop(){
		currentAnim.stopped = true;
	}

	internal void Face(int direction){
		if(direction > 0){
			facingRight = true;
		}
		else if(direction < 0){
			facingRight = false;
		}
	}

	private SpriteAnimation Find(string name){
		foreach(SpriteAnimation a in animations){
			if(a.name == name){
				return a;
			}
		}
		return null;
	}

	void Update(){
		SpriteAnimation a = currentAnim;
		if(!a.Playing){
			return;
		}
		a.frame += (a.reversed ? -1 : 1) * a.fps * Time.deltaTime;
		if(a.loop){
			a.frame = (a.frame % a.frames + a.frames) % a.frames;
		}
		else{
			a.frame = Mathf.Clamp(a.frame, 0, a.frames - 1);
		}
	}
}

[System.Serializable]
public class SpriteAnimation {

	public string name;
	public int frames = 1;
	public float fps = 10;
	public bool loop;
	public float frame;
	internal bool reversed;
	internal bool paused;
	internal bool stopped;
	internal SpriteAnimator animator;

	public SpriteAnimation(string name, int frames, float fps, bool loop){
		this.name = name;
		this.frames = frames;
		this.fps = fps;
		this.loop = loop;
	}

	public bool Playing{
		get{return !paused && !stopped;}
	}

	/// <summary>
	/// A non-looping animation standing on its end frame.
	/// </summary>
	public bool Clamping{
		get{return !loop && (reversed ? frame <= 0 : frame >= frames - 1);}
	}

	public void FaceTo(int direction){
		animator.Face(direction);
	}
}
