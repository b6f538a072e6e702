using ZalnoFen.StateMachine;
using UnityEngine;

namespace Garbenex {
    /// <summary>
    /// The navigation sidebar of the pre-mission screens. Its buttons are wired to the public
    /// handlers; each leads to its screen unless that screen is already current or a transition
    /// is running.
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    public class GarbenexSidebarBehaviour : MonoBehaviour {

        /// <summary>
        /// Shows or hides the sidebar object. Its CanvasGroup is left alone, so a hold set there
        /// (the alignment results) outlasts the screen's enter.
        /// </summary>
        public void SetVisibility(bool visible) {
            gameObject.SetActive(visible);
        }

        public void OnMailClicked() {
            GoTo(GarbenexStateMachine.Instance.MailState);
        }

        public void OnChatClicked() {
            GoTo(GarbenexStateMachine.Instance.ChatState);
        }

        /// <summary>
        /// Reached from the sidebar, the alignment screen shows its sidebar at once rather than
        /// holding it back as after results.
        /// </summary>
        public void OnAlignmentClicked() {
            if (CanLeave(GarbenexStateMachine.Instance.AlignmentState)) {
                GarbenexStateMachine.Instance.AlignmentState.PrepForPreMissionState();
            }
            GoTo(GarbenexStateMachine.Instance.AlignmentState);
        }

        public void OnMissionSelectClicked() {
            GoTo(GarbenexStateMachine.Instance.MissionSelectState);
        }

        public void OnLogClicked() {
            GoTo(GarbenexStateMachine.Instance.LogRollState);
        }

        public void OnOptionsClicked() {
            GoTo(GarbenexStateMachine.Instance.OptionsState);
        }

        private bool CanLeave(IAsyncState target) {
            var machine = GarbenexStateMachine.Instance;
            if (!machine || target == null || machine.IsTransitioning || machine.State == target) {
                return false;
            }
            // A sidebar that is hidden or belongs to a screen that is not current does nothing.
            var group = GetComponent<CanvasGroup>();
            if (!group.interactable) {
                return false;
            }
            var owner = GetComponentInParent<AsyncStateBehaviour>();
            return !owner || machine.State == (IAsyncState)owner;
        }

        private void GoTo(IAsyncState target) {
            if (CanLeave(target)) {
                GarbenexStateMachine.Instance.TransitionToState(target);
            }
        }
    }
}
