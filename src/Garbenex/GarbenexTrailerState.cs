/*
 * Plays a trailer video as one state of the game's state machine. Enter waits for the main menu to
 * finish exiting, resets flags, starts playback and fades out a black overlay; the finish callback
 * sets VideoDone a frame later, which Update turns into a transition back to the main menu. Input,
 * Cancel or OnClick end playback early through TryExit, and Exit then either fades to black or
 * fades this canvas out.
 */
namespace Garbenex
{
	using UnityEngine;
	using UnityEngine.UI;
	using UnityEngine.Video;
	using System.Collections;
	using ZalnoFen;
	using ZalnoFen.StateMachine;

	/// <summary>
	/// Trailer state. Plays and supports all that lowlevel video player nonsense.
	/// </summary>
	public class GarbenexTrailerState : AsyncStateBehaviour
	{
		[SerializeField] protected RawImage videoPlaybackImage = null;
		[SerializeField] protected VideoPlayer videoPlayer = null;
		[SerializeField] protected bool debugFastForward = false;
		
		bool prepared = false;
		bool videoError = false;
		/// <summary>
		/// Seconds into the video that playback jumps to, only in the editor with debugFastForward
		/// on.
		/// </summary>
		[SerializeField] int fastForwardTime = 84;
		/// <summary>
		/// True when Exit ran before the video finished; reset on each Enter.
		/// </summary>
		public bool TerminatedEarly { get; private set; }

		protected bool VideoPlaying { get; set; }
		protected bool VideoDone { get; set; }

		/// <summary>
		/// Looked up on every access, so the object must carry a CanvasGroup.
		/// </summary>
		protected CanvasGroup CanvasGroup { get { return GetComponent<CanvasGroup>(); } }

		protected override void Awake()
		{
			// Register the video player callbacks.
			videoPlayer.errorReceived += this.VideoError;
			videoPlayer.started += this.VideoStarted;
			videoPlayer.prepareCompleted += this.VideoPrepared;
			videoPlayer.loopPointReached += this.VideoFinished;

			// Snapshot so Warm skips Prepare if the player was already prepared when this
			// component woke.
			this.prepared = videoPlayer.isPrepared;

			DisableInteraction();
			gameObject.SetActive(false);
		}

		public override IEnumerator Enter(IAsyncState lastState)
		{
			// Wait for the main menu to finish exiting before starting playback.
			if (lastState is GarbenexMainMenuState)
			{
				yield return GarbenexStateMachine.Instance.WaitForLastStateExit();
			}
			
			VideoPlaying = false;
			VideoDone = false;
			
			CanvasGroup.alpha = 1.0f;
			TerminatedEarly = false;

			gameObject.SetActive (true);

			prepared = videoPlayer.isPrepared;

			// So we can debug faster.
			if (Application.isEditor && debugFastForward)
			{
				videoPlayer.time = fastForwardTime;
			}

			// Play.
			videoPlayer.Play();

			// Only fades the black overlay out if it is currently faded in.
			if (GarbenexStateMachine.Instance.FadeToBlackTransition.IsIn)
			{
				yield return GarbenexStateMachine.Instance.FadeToBlackTransition.RunOut().GetEnumerator();
			}

			EnableInteraction();
			
			yield break;
		}

		public override IEnumerator Exit(IAsyncState nextState)
		{
			DisableInteraction();

			// Leaving before the finish callback counts as early termination and is covered by a
			// fade to black; a finished video instead fades its own canvas from alpha 1 to 0 over
			// one second.
			if (!VideoDone)
			{
				TerminatedEarly = true;
				yield return GarbenexStateMachine.Instance.FadeToBlackTransition.RunIn().GetEnumerator();
			}
			else 
			{
				yield return LeanTween.value(GarbenexStateMachine.Instance.gameObject, (float f) =>
				{
					CanvasGroup.alpha = f;
				}, 1.0f, 0.0f, 1.0f).GetEnumerator();
			}

			gameObject.SetActive (false);

			yield break;
		}

		public void Deactivate()
		{
			gameObject.SetActive(false);
		}

		public void Warm()
		{
			Debug.Log("GarbenexTrailerState: got Warm!");
			if (!prepared)
			{
				// Completion arrives through VideoPrepared, which sets Prepared.
				videoPlayer.Prepare();
			}
		}

		public bool Prepared { get { return prepared; } }
		public bool Error { get { return videoError; } }

		public override void Update()
		{
			// Acts only while this is the active state and no transition is running, so a
			// transition is not requested twice.
			if (GarbenexStateMachine.Instance.State == this && !GarbenexStateMachine.Instance.IsTransitioning)
			{
				if (VideoDone)
				{
					GarbenexStateMachine.Instance.TransitionToState(GarbenexStateMachine.Instance.MainMenuState);
				}
				else
				{
					if (InputDown || CancelPressed)
					{
						TryExit();
					}
				}
			}
		}

		public void OnClick()
		{
			TryExit();
		}

		private void TryExit()
		{
			// The VideoDone check leaves a finished video to Update's own transition.
			if (GarbenexStateMachine.Instance.State == this && !VideoDone && !GarbenexStateMachine.Instance.IsTransitioning)
			{
				GarbenexStateMachine.Instance.TransitionToState(GarbenexStateMachine.Instance.MainMenuState);
			}
		}
		
		protected virtual void VideoStarted(VideoPlayer vp)
		{
			Debug.Log(gameObject.name + ": got video started callback ...");

			if (vp.isPlaying)
			{
				Debug.Log(gameObject.name + ": Actually playing!!!");
				VideoPlaying = true;
			}
		}

		protected virtual void VideoPrepared(VideoPlayer vp)
		{
			Debug.Log("Video is prepared!");
			this.prepared = true;
		}
		
		protected virtual void VideoFinished(VideoPlayer vp)
		{
			StartCoroutine(KillVideoAsync());
		}

		IEnumerator KillVideoAsync()
		{
			// Yielding a plain value waits one frame before stopping the player.
			yield return true;

			Debug.Log(gameObject.name + ": Video is finished!");
			videoPlayer.Stop();
			
			VideoPlaying = false;
			VideoDone = true;
		}

		protected virtual void VideoError(VideoPlayer source, string message)
		{
			Debug.LogError("Video player got error: " + message, null);
			// Exposed through Error; nothing here stops playback.
			this.videoError = true;
		}

	}

} // Garbenex
