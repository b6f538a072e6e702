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

        public void SetVisibility(bool visible) {
            var group = GetComponent<CanvasGroup>();
            group.alpha = visible ? 1.0f : 0.0f;
            group.interactable = visible;
            group.blocksRaycasts = visible;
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
