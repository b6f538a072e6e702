/*
 * Character selection screen: the player cycles through Luna-Terra, Pluto and Saturn in a
 * wrap-around carousel and confirms one. Each choice sets the visible portrait, the names above
 * and below it, and a header and body text. Up moves to the next character and down to the
 * previous. With animation, the target is stored in nextCharacter and the "Change" clip plays
 * forward or in reverse. The display switches only when PopulateNext applies that target.
 * Confirming saves the active character to the Lua store and moves to the boot splash state.
 */
using System;
using System.Collections;
using InControl;
using ZalnoFen;
using ZalnoFen.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Garbenex {

    public class GarbenexCharacterSelectState : AsyncStateBehaviour, IMoveHandler {

        /// <summary>
        /// Header and body text shown for one character.
        /// </summary>
        [Serializable]
        protected class CharacterMetadata {
            [TextArea]
            public string header;
            [TextArea]
            public string body;
        }

        /// <summary>
        /// Clip played forward for the next character and in reverse for the previous one.
        /// </summary>
        const string AnimationName = "Change";

        [SerializeField] float animationSpeed = 1.0f;

        [SerializeField] Text detailHeader;
        [SerializeField] Text detailsText;
        [SerializeField] RectTransform textRoot;
        [SerializeField] Text topCharText;
        [SerializeField] Text activeCharText;
        [SerializeField] Text bottomCharText;

        [SerializeField] RectTransform imageRoot;
        [SerializeField] Image saturnImage;
        [SerializeField] Image plutoImage;
        [SerializeField] Image ltImage;

        [SerializeField] UIPolygon upArrow;
        [SerializeField] UIPolygon downArrow;

        [SerializeField] CharacterMetadata ltMetadata;
        [SerializeField] CharacterMetadata plutoMetadata;
        [SerializeField] CharacterMetadata saturnMetadata;

        /// <summary>
        /// Set each frame from the input module's vertical move axis.
        /// </summary>
        float moveActionValue = 0.0f;
        int lastMoveDirectionFrame = 0;

        bool animateForward = false;
        static readonly Array characterValues = Enum.GetValues(typeof(GarbenexCharacter));
        static readonly string[] characterNames = Enum.GetNames(typeof(GarbenexCharacter));

        MoveDirection moveDirection;

        /// <summary>
        /// activeCharacter is what the screen shows and what confirming saves. nextCharacter is the
        /// pending target of an animated change, NONE when nothing is pending.
        /// </summary>
        GarbenexCharacter activeCharacter;
        GarbenexCharacter nextCharacter;

        Animation _animation;

        /// <summary>
        /// Fetches the Animation component on first use and caches it in the field.
        /// </summary>
        Animation Animation => _animation ? _animation : (_animation = GetComponent<Animation>());
        AnimationState AnimationState => Animation[AnimationName];
        bool IsAnimating => Animation.isPlaying;

        public override IEnumerator Enter(ZalnoFen.StateMachine.IAsyncState lastState) {
            // Each entry resets to Saturn without animation, whatever was chosen on a previous
            // visit.
            ActivateSaturn(false);
            yield return base.Enter(lastState);

            // Hack, we need to make sure the arrows behave
            yield return null;
            upArrow.enabled = false;
            downArrow.enabled = false;

            yield return null;
            upArrow.enabled = true;
            downArrow.enabled = true;
        }

        public override IEnumerator Exit(ZalnoFen.StateMachine.IAsyncState nextState) {
            return base.Exit(nextState);
        }

        public void NextChar() => NextChar(true);
        public void NextChar(bool animate) {
            animateForward = true;
            // For example, with Saturn active, next is Luna-Terra. That is the name
            // ActivateSaturnNoAnim shows in the top slot, so up moves the top name into focus.
            Activate(NextCharacterInList, animate);
        }

        public void PrevChar() => PrevChar(true);
        public void PrevChar(bool animate) {
            animateForward = false;
            Activate(PrevCharacterInList, animate);
        }

        public void OnMove(AxisEventData eventData) {
            moveDirection = eventData.moveDir;
            lastMoveDirectionFrame = Time.frameCount;

            // Moves other than up and down are recorded but change nothing.
            if (moveDirection == MoveDirection.Up) {
                NextChar();
            } else if (moveDirection == MoveDirection.Down) {
                PrevChar();
            }
        }

        public override void Update() {
            // Returning before reading input also means a submit pressed during a transition is
            // not acted on.
            if (GarbenexStateMachine.Instance.IsTransitioning || GarbenexStateMachine.Instance.State != this) {
                // disallow inputs while crossfading and view isn't in focus
                return;
            }
            var specInModule = EventSystem.current.currentInputModule as InControlInputModule;
            if (specInModule) {
                // Submit is read from the InControl module directly, so confirming works only when
                // that module is the current input module.
                if (specInModule.SubmitAction.WasPressed) {
                    OnStartClicked();
                }
                moveActionValue = specInModule.MoveAction.Y;
            }
        }

        /// <summary>
        /// Applies the character stored by an animated change, then clears it. Calling this when
        /// nothing is pending does nothing.
        /// </summary>
        public void PopulateNext() {
            if (nextCharacter != GarbenexCharacter.NONE) {
                switch (nextCharacter) {
                    case GarbenexCharacter.LunaTerra: ActivateLTNoAnim(); break;
                    case GarbenexCharacter.Saturn: ActivateSaturnNoAnim(); break;
                    // Any pending value other than Luna-Terra or Saturn shows Pluto.
                    default: ActivatePlutoNoAnim(); break;
                }
            }
            nextCharacter = GarbenexCharacter.NONE;
        }

        IEnumerator RunAnimation() {
            // Forward starts at the first frame with positive speed. Backward starts at the last
            // frame with negative speed, so the same clip plays in reverse.
            if (animateForward) {
                AnimationState.normalizedTime = 0.0f;
                AnimationState.speed = animationSpeed;
            } else {
                AnimationState.normalizedTime = 1.0f;
                AnimationState.speed = -animationSpeed;
            }

            // StopAll replaces any other clip running on this Animation.
            Animation.Play(AnimationName, PlayMode.StopAll);

            while (IsAnimating) {
                yield return null;
            }
        }

        /// <summary>
        /// Saves activeCharacter as shown on screen. An animated change still waiting for
        /// PopulateNext is not included.
        /// </summary>
        public void OnStartClicked() {
            GarbenexLuaStore.Instance.SetCharacter(activeCharacter);
            GarbenexStateMachine.Instance.TransitionToState(GarbenexStateMachine.Instance.BootSplashState, false, null);
        }

        public void OnBackClicked() {
            GarbenexStateMachine.Instance.TransitionToState(GarbenexStateMachine.Instance.MainMenuState, false, null);
        }

        private void Activate(GarbenexCharacter character, bool animate) {
            // Requests that arrive while the change animation plays are dropped, not queued.
            if (IsAnimating) return;

            if (animate && UIAudioController.Instance) {
                // The switch sound plays only for animated changes, and only when a UI audio
                // controller exists.
                UIAudioController.Instance.Play(31);
            }

            switch (character) {
            case GarbenexCharacter.LunaTerra: ActivateLT(animate); break;
            case GarbenexCharacter.Saturn: ActivateSaturn(animate); break;
            default: ActivatePluto(animate); break;
            }
        }

        GarbenexCharacter NextCharacterInList => GetNextCharacter(1);

        GarbenexCharacter PrevCharacterInList => GetNextCharacter(-1);

        /// <summary>
        /// Only the sign of offset matters. Positive cycles Luna-Terra, Pluto, Saturn, then back to
        /// Luna-Terra; negative runs the other way. NONE or any other value returns Saturn.
        /// </summary>
        GarbenexCharacter GetNextCharacter(int offset) {
            switch (activeCharacter) {
                case GarbenexCharacter.LunaTerra: return offset > 0 ? GarbenexCharacter.Pluto : GarbenexCharacter.Saturn;
                case GarbenexCharacter.Pluto: return offset > 0 ? GarbenexCharacter.Saturn : GarbenexCharacter.LunaTerra;
                case GarbenexCharacter.Saturn: return offset > 0 ? GarbenexCharacter.LunaTerra : GarbenexCharacter.Pluto;
                default: return GarbenexCharacter.Saturn;
            }
        }

        /// <summary>
        /// With animation, only the pending target is stored and the clip started. Without it, the
        /// screen switches at once.
        /// </summary>
        void ActivateSaturn(bool animate) {
            if (animate) {
                nextCharacter = GarbenexCharacter.Saturn;
                StartCoroutine(RunAnimation());
            } else ActivateSaturnNoAnim();
        }

        void ActivateSaturnNoAnim() {
            activeCharacter = GarbenexCharacter.Saturn;

            HideAllPortraits();
            saturnImage.gameObject.SetActive(true);

            // Top and bottom hold the next and previous characters in GetNextCharacter's order.
            // The Pluto and Luna-Terra screens follow the same pattern.
            topCharText.text = "Luna-Terra";
            activeCharText.text = "Saturn";
            bottomCharText.text = "Pluto";

            detailHeader.text = saturnMetadata.header;
            detailsText.text = saturnMetadata.body;
        }

        void ActivateLT(bool animate) {
            if (animate) {
                nextCharacter = GarbenexCharacter.LunaTerra;
                StartCoroutine(RunAnimation());
            } else ActivateLTNoAnim();
        }

        void ActivateLTNoAnim() {
            activeCharacter = GarbenexCharacter.LunaTerra;

            HideAllPortraits();
            ltImage.gameObject.SetActive(true);

            topCharText.text = "Pluto";
            activeCharText.text = "Luna-Terra";
            bottomCharText.text = "Saturn";

            detailHeader.text = ltMetadata.header;
            detailsText.text = ltMetadata.body;
        }

        void ActivatePluto(bool animate) {
            if (animate) {
                nextCharacter = GarbenexCharacter.Pluto;
                StartCoroutine(RunAnimation());
            } else ActivatePlutoNoAnim();
        }

        void ActivatePlutoNoAnim() {
            activeCharacter = GarbenexCharacter.Pluto;

            HideAllPortraits();
            plutoImage.gameObject.SetActive(true);
            
            topCharText.text = "Saturn";
            activeCharText.text = "Pluto";
            bottomCharText.text = "Luna-Terra";

            detailHeader.text = plutoMetadata.header;
            detailsText.text = plutoMetadata.body;
        }

        /// <summary>
        /// Run before showing one portrait, so only one is ever active.
        /// </summary>
        void HideAllPortraits() {
            saturnImage.gameObject.SetActive(false);
            plutoImage.gameObject.SetActive(false);
            ltImage.gameObject.SetActive(false);
        }

        /// <summary>
        /// Values other than the three characters, including NONE, throw ArgumentException.
        /// </summary>
        CharacterMetadata GetMetaForCharacter(GarbenexCharacter character) {
            switch (character) {
                case GarbenexCharacter.LunaTerra: return ltMetadata;
                case GarbenexCharacter.Pluto: return plutoMetadata;
                case GarbenexCharacter.Saturn: return saturnMetadata;
            }

            throw new ArgumentException("Invalid character provided: " + character, "character");
        }
    }
}
