// Stand-in for UnityEngine.Video's VideoPlayer (the Unity engine is not available here).
using System.Collections.Generic;

namespace UnityEngine.Video;

// Plays a clip of `length` seconds (a stand-in setter: there are no video files). Preparation
// completes on the next frame; playback advances by the unscaled frame time while the player is
// active and enabled. Without a length, preparing reports an error instead.
public class VideoPlayer : Behaviour {
	public delegate void EventHandler(VideoPlayer source);
	public delegate void ErrorEventHandler(VideoPlayer source, string message);

	public event ErrorEventHandler errorReceived;
	public event EventHandler started;
	public event EventHandler prepareCompleted;
	public event EventHandler loopPointReached;

	static readonly List<VideoPlayer> busy = new List<VideoPlayer>();

	static VideoPlayer() {
		Engine.FrameTick += Tick;
		Engine.ResetRequested += () => busy.Clear();
	}

	bool preparing;
	bool startPending;

	public double length { get; set; }
	public double time { get; set; }
	public bool isPrepared { get; private set; }
	public bool isPlaying { get; private set; }

	public void Prepare() {
		if (isPrepared || preparing) return;
		preparing = true;
		Track();
	}

	public void Play() {
		if (!isActiveAndEnabled) {
			Debug.LogWarning("Cannot Play a disabled VideoPlayer");
			return;
		}
		if (isPlaying) return;
		isPlaying = true;
		startPending = true;
		Prepare();
		Track();
	}

	public void Stop() {
		isPlaying = false;
		startPending = false;
		preparing = false;
		isPrepared = false;
		time = 0;
		busy.Remove(this);
	}

	void Track() {
		if (!busy.Contains(this)) busy.Add(this);
	}

	static void Tick() {
		foreach (var p in busy.ToArray()) {
			if (p == null) {
				busy.Remove(p);
			} else {
				p.Step();
			}
		}
	}

	void Step() {
		if (preparing) {
			preparing = false;
			if (length <= 0) {
				isPlaying = false;
				startPending = false;
				busy.Remove(this);
				errorReceived?.Invoke(this, "VideoPlayer has no clip to play (no length set)");
				return;
			}
			isPrepared = true;
			prepareCompleted?.Invoke(this);
			if (!isPlaying) busy.Remove(this);
			return;
		}
		if (!isPlaying) {
			busy.Remove(this);
			return;
		}
		if (!isActiveAndEnabled) {
			Stop();
			return;
		}
		if (startPending) {
			startPending = false;
			started?.Invoke(this);
			return;
		}
		time += Time.unscaledDeltaTime;
		if (time < length) return;
		time = length;
		isPlaying = false;
		busy.Remove(this);
		loopPointReached?.Invoke(this);
	}
}
