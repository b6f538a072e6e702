/*
 * Fungus command that forwards achievementId to the VNStateMachine singleton's UnlockAchievement,
 * then continues at once.
 */
using UnityEngine;
using Fungus;
using ZalnoFen.StateMachine.VN;

namespace ZalnoFen
{
    /// <summary>
    /// Achievements lol.
    /// </summary>
    [CommandInfo("_ZalnoFen",
                 "Achievement: Unlock",
                 "Unlock an achievement with a given name!")]
    [AddComponentMenu("")]
    [ExecuteInEditMode]
    public class UnlockAchievementCommand : Command
    {
        [Tooltip("The ID of the achievement to unlock")]
        public string achievementId;

        public override void OnEnter()
        {
            VNStateMachine.Instance.UnlockAchievement(achievementId);
            Continue();
        }

        public override string GetSummary()
        {
            // An empty ID is flagged only in the editor summary; OnEnter passes it on unchanged.
            if (string.IsNullOrEmpty(achievementId))
            {
                return "Error: No achievement ID given";
            }

            return $"Unlock achievement {achievementId}";
        }
    }
}
