using System.Collections;
using UnityEngine;
using UnityEngine.Audio;

namespace ZalnoFen.StateMachine.VN
{
    /// <summary>
    /// Options screen. The volumes live in the mixer in decibels; the setters take a linear value
    /// (0 to 1) and the Pull hooks copy the mixer's values to the screen's sliders when it opens.
    /// </summary>
    public class VNOptionsState : AsyncStateBehaviour
    {
        [SerializeField] protected AudioMixer mixer;
        [SerializeField] private string sfxVolumeMixerProp = "SFXVolume";
        [SerializeField] private string musicVolumeMixerProp = "MusicVolume";

        public string SFXVolumeMixerProp => sfxVolumeMixerProp;
        public string MusicVolumeMixerProp => musicVolumeMixerProp;

        /// <summary>
        /// True while a game scene is loaded, so the options were opened from inside the game.
        /// </summary>
        public bool InGame => GameScene.Instance;

        public float SFXVolume
        {
            set { SetMixerVolume(sfxVolumeMixerProp, value); }
        }

        public float MusicVolume
        {
            set { SetMixerVolume(musicVolumeMixerProp, value); }
        }

        public override IEnumerator Enter(IAsyncState previousState)
        {
            if (mixer)
            {
                PullMasterMixerToSlider();
                PullSFXMixerToSlider();
                PullMusicMixerToSlider();
            }
            return base.Enter(previousState);
        }

        protected virtual void PullMasterMixerToSlider()
        {
        }

        protected virtual void PullSFXMixerToSlider()
        {
        }

        protected virtual void PullMusicMixerToSlider()
        {
        }

        private void SetMixerVolume(string prop, float linear)
        {
            if (!mixer)
            {
                Debug.LogWarning("No mixer to set " + prop + " on");
                return;
            }
            mixer.SetFloat(prop, ZalnoFenUtils.LinearToDecibel(linear));
        }
    }
}
