/*
 * A modal confirmation state for VNStateMachine. ShowWithOption and ShowWithOptions fill in the
 * title, an optional subtitle and one or two buttons, store the callbacks, and then transition the
 * machine to this overlay. Enter records the state it replaced and shows the overlay. Exit hides
 * it again. Update sends the machine back to that recorded state when the Command action is
 * pressed. A button click only runs its stored Action, so the overlay stays up unless that action
 * itself changes state.
 */
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Collections;

namespace ZalnoFen.StateMachine.VN
{
    public class GenericConfirmationOverlay : AsyncStateBehaviour
    {

        [SerializeField] Text titleText;
        [SerializeField] Text subTitleText;
        /// <summary>
        /// Indices 0 and 1 are used directly, so the list needs at least two entries, each with a
        /// button and a text.
        /// </summary>
        [SerializeField] List<ButtonSet> buttons;

        /// <summary>
        /// Set by Enter; it is where a Command press returns to.
        /// </summary>
        IAsyncState lastState;

        public IAsyncState LastState { get { return lastState; } }

        protected override void Awake()
        {
            // Starts hidden and not interactable until the machine enters this state.
            gameObject.SetActive(false);

            DisableInteraction();
        }


        protected virtual void Start()
        {
        }

        public override IEnumerator Enter(IAsyncState lastState)
        {
            this.lastState = lastState;

            EnableInteraction();
            gameObject.SetActive(true);

            yield break;
        }

        public override IEnumerator Exit(IAsyncState nextState)
        {
            DisableInteraction();

            gameObject.SetActive(false);

            yield break;
        }

        public override void Update()
        {

            bool quit = false;


            // Read on each Update call; a press transitions back to lastState, which runs Exit and
            // hides the overlay.
            quit = InControlInputBridge.Instance.Actions.Command.WasPressed;

            if (quit)
            {
                VNStateMachine.Instance.TransitionToState(lastState);
            }


        }

        [Serializable]
        public class ButtonSet
        {
            public Button button;
            public Text buttonText;
            /// <summary>
            /// Internal and therefore not serialized by Unity; it is filled only by the Show
            /// methods.
            /// </summary>
            internal Action action;
        }

        public virtual void ShowWithOption(string title, string subtitle, string label0, Action action0)
        {
            titleText.text = title;

            // A null or empty subtitle hides the subtitle line and clears its text. The Text is
            // optional: Unity's bool conversion is false when it is unassigned or destroyed.
            if (string.IsNullOrEmpty(subtitle))
            {
                if (subTitleText)
                {
                    subTitleText.gameObject.SetActive(false);
                    subTitleText.text = string.Empty;
                }
            }
            else
            {
                if (subTitleText)
                {
                    subTitleText.gameObject.SetActive(true);
                    subTitleText.text = subtitle;
                }
            }


            buttons[0].button.gameObject.SetActive(true);
            // Clearing runtime listeners first stops repeated Show calls from stacking handlers
            // that would run the action once per stacked handler.
            buttons[0].button.onClick.RemoveAllListeners();
            buttons[0].button.onClick.AddListener(OnButton0Clicked);
            buttons[0].buttonText.text = label0;
            buttons[0].action = action0;

            // With one option the second button is hidden, so its stale action can no longer be
            // clicked.
            buttons[1].button.gameObject.SetActive(false);

            // The texts are set before the transition, and Enter then records the state active at
            // this call as lastState.
            VNStateMachine.Instance.TransitionToState(this);
        }

        public virtual void ShowWithOptions(string title, string subtitle, string label0, Action action0, string label1, Action action1)
        {
            titleText.text = title;

            if (string.IsNullOrEmpty(subtitle))
            {
                if (subTitleText)
                {
                    subTitleText.gameObject.SetActive(false);
                    subTitleText.text = string.Empty;
                }
            }
            else
            {
                if (subTitleText)
                {
                    subTitleText.gameObject.SetActive(true);
                    subTitleText.text = subtitle;
                }
            }


            buttons[0].button.gameObject.SetActive(true);
            buttons[0].button.onClick.RemoveAllListeners();
            buttons[0].button.onClick.AddListener(OnButton0Clicked);
            buttons[0].buttonText.text = label0;
            buttons[0].action = action0;


            buttons[1].button.gameObject.SetActive(true);
            buttons[1].button.onClick.RemoveAllListeners();
            buttons[1].button.onClick.AddListener(OnButton1Clicked);
            buttons[1].buttonText.text = label1;
            buttons[1].action = action1;

            VNStateMachine.Instance.TransitionToState(this);
        }

        public virtual void OnButton0Clicked()
        {
            // The stored action must be non-null; the overlay does not close itself here.
            buttons[0].action();
        }
        public virtual void OnButton1Clicked()
        {
            buttons[1].action();
        }
    }
}
