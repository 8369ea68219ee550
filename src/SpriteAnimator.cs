/*
 * Plays frame-by-frame sprite animations on the attached SpriteRenderer. Awake indexes the clips
 * by name and may start the first one. ForcePlay resets the timer and the frame range, and Update
 * steps RunAnimation by elapsed time. A looping clip repeats. A non-looping clip plays one pass
 * and stops. Flip state is cached so the renderer is written only when it changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class SpriteAnimator : MonoBehaviour {
	[Serializable]
	public class SprAnimation{
		public string name;
		public Sprite[] frames;
		public int fps = 60;
		public bool isLoop = true;
		public int frameCount { get { return frames.Length; } }
	}

	public SprAnimation[] allAnimation;

	public SprAnimation currentAnimation{ get; private set; }

	public bool playOnAwake = true;
	public float speedMultiplier = 1;
	public bool isPlaying { get { return _isPlaying && !isPause; } }
	public bool isPause { get; set; }

	private SpriteRenderer spriteRenderer;
	private bool _isPlaying;

	private bool isLoop;
	private bool isPlayNewAnimation;

    private bool isFlipX;
    private bool isFlipY;

	/// <summary>
	/// One pass runs from _startFrame through _endFrame, wrapping past the clip's last frame when
	/// it starts mid-clip.
	/// </summary>
	private int _startFrame;
	private int _endFrame;
	private int _frameCount;



	public int currentFrame{ get; private set; }
	private float _timer;
	private float _delay = 1f;

	private Dictionary <string, SprAnimation> _dicAnimation = new Dictionary<string, SprAnimation>();


	void Awake () {
		if(!spriteRenderer) {
			spriteRenderer = GetComponent<SpriteRenderer>();	
		}

		for(var i = 0; i < allAnimation.Length; ++ i) {
			// An entry reusing a name replaces the earlier one in the lookup.
			if(allAnimation[i] != null && allAnimation[i].name != null)
				_dicAnimation[allAnimation[i].name] = allAnimation[i];
		}

        // Sets both the cached flags and the renderer, so later FlipX and FlipY comparisons start
        // from a known state.
        ForceFlipTo(false, false);

		if(allAnimation.Length > 0) {
			currentAnimation = allAnimation[0];

			if(playOnAwake) {
				ForcePlay(currentAnimation, 0);
			}
		}
	}

	void OnEnable () {
		isPause = false;
	}

	void OnDisable() {
		isPause = true;
	}

	void Update () {
		if(!_isPlaying || isPause) return ;

		// isPlayNewAnimation lets a non-looping clip run its single pass; once that pass clears
		// it, the clip stops advancing.
		if(isLoop || isPlayNewAnimation) {
			RunAnimation();
		}
	}

	void RunAnimation() {
		// handle timer
		if((_timer += Time.deltaTime * speedMultiplier) < _delay) return;
		_timer -= _delay;

		++ currentFrame;
		// A pass ends on reaching the frame after _endFrame. With 4 frames and start 2, _endFrame
		// is 1, so frames run 2, 3, 0, 1 and then reset to 2. A non-looping clip shows its start
		// frame again and stops.
		if(currentFrame == _endFrame + 1) {
			// regular loop for all frame
			currentFrame = _startFrame; 
			isPlayNewAnimation = false;
			if(!isLoop) _isPlaying = false; 
		}

		// Wraps past the last frame when the pass began mid-clip.
		if(currentFrame == _frameCount) currentFrame = 0; 

		spriteRenderer.sprite = currentAnimation.frames[currentFrame];
	}
	
	public void Play(int animIndex, bool flipX = false) {
		// call by index, this anim in animator and the first queue anim
		var newAnimation = allAnimation[animIndex];
        FlipX(flipX);
		// Asking for the current clip again does not restart it, though the flip is still applied.
		if(newAnimation != currentAnimation)
			ForcePlay(newAnimation, 0, flipX);
	}

	/// <summary>
	/// Play animation by name on anim list, with start frame offset.
	/// </summary>
	public void Play(string name, int startFrame = 0, bool flipX = false, bool flipY = false) {
		var newAnimation = GetAnimation(name);
        if (newAnimation != null) {
            if(newAnimation != currentAnimation) {
                ForcePlay(newAnimation, startFrame, flipX, flipY);
            }
        }
        else {
			_isPlaying = false;
			Debug.LogWarning("could not find animation: " + name);
		}

	}

	/// <summary>
	/// Play animation with start frame offset.
	/// </summary>
	public void ForcePlay(SprAnimation anim, int startFrame = 0, bool flipX = false, bool flipY = false) {
		if(anim != null) {
			currentAnimation = anim;

            FlipTo(flipX, flipY);

			// startFrame must lie within the clip's frames.
			spriteRenderer.sprite = currentAnimation.frames[startFrame];

			isLoop = anim.isLoop;
			
			_timer = 0;
			_delay = 1f / anim.fps;
		
			currentFrame = startFrame;
			_startFrame = startFrame;
			_frameCount = anim.frameCount;
			// A start of 0 ends the pass at the last frame. Any other start ends it just before
			// the start, so one pass shows every frame once.
			_endFrame = (startFrame <= 0) ? _frameCount - 1 : startFrame - 1;
			_isPlaying = true;
			isPlayNewAnimation = true;
		}
		else {
			_isPlaying = false;
			Debug.LogWarning("Could not find animation: " + name);
		}
	}

	public bool IsPlaying(string name) {
		// Checks only the clip's name, not whether playback is running or paused.
		return currentAnimation != null && currentAnimation.name == name;
	}

	public SprAnimation GetAnimation(string name) {
        return _dicAnimation.ContainsKey(name) ? _dicAnimation[name] : null;
    }

	/// <summary>
    /// Forces flip x, y animation without checking condition.
    /// </summary>
    /// <param name="flipX">If set to <c>true</c> flip x.</param>
    /// <param name="flipY">If set to <c>true</c> flip y.</param>
    public void ForceFlipTo(bool flipX, bool flipY) {
        isFlipX = flipX;
        isFlipY = flipY;

        spriteRenderer.flipX = flipX;
        spriteRenderer.flipY = flipY;
    }

    public void FlipTo(bool flipX, bool flipY) {
        FlipX(flipX);
        FlipY(flipY);
    }

    public void FlipX(bool flipX) {
        // Skips the renderer write when the cached value already matches.
        if(isFlipX == flipX) return;

        isFlipX = flipX;
        spriteRenderer.flipX = flipX;
    }

    public void FlipY(bool flipY) {
        if(isFlipY == flipY) return;

        isFlipY = flipY;
        spriteRenderer.flipY = flipY;
    }
}
