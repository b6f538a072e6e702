/*
 * Adapts Steam user stats to Unity's social achievement interfaces. SteamAchievement, when built
 * from an index, looks up that achievement's name. It then reads the unlocked flag and unlock time
 * from SteamUserStats, mapping unlocked to 100 percent and locked to 0. ReportProgress passes the
 * id and percentage on to whatever platform Social.Active currently holds.
 * SteamAchievementDescription reads the display name and description once, in its constructor.
 */
using Steamworks;
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace ZalnoFen.Social.Steam
{
    public class SteamAchievement : IAchievement
    {
        private Callback<UserStatsReceived_t> statsReceivedCallback;
        public SteamAchievement() { }

        /// <summary>
        /// The index is passed straight to GetAchievementName, and the name it returns becomes the
        /// id used for every later lookup.
        /// </summary>
        public SteamAchievement(uint achievementIdx)
        {
            InitializeWithId(SteamUserStats.GetAchievementName(achievementIdx));
        }

        /// <summary>
        /// Derived only from percentCompleted, so setting the percentage to 100 or above marks the
        /// achievement completed.
        /// </summary>
        public bool completed
        {
            get
            {
                return percentCompleted >= 100d;
            }
        }

        public bool hidden
        {
            // Not supported on PC
            get { return false; }
        }

        public string id { get; set; }

        public DateTime lastReportedDate { get; set; }

        public double percentCompleted { get; set; }

        /// <summary>
        /// The parameterless constructor leaves id unset, so id must be assigned before this call.
        /// Otherwise it throws. The current percentCompleted is sent as is.
        /// </summary>
        public void ReportProgress(Action<bool> callback)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new InvalidOperationException("No ID provided!");
            }

            UnityEngine.Social.Active.ReportProgress(id, percentCompleted, callback);
        }

        private void OnStatsReceived(UserStatsReceived_t callbackData)
        {
        }

        private void InitializeWithId(string id)
        {
            this.id = id;

            bool achieved = false;
            uint unlockTime = 0;

            SteamUserStats.GetAchievementAndUnlockTime(id, out achieved, out unlockTime);

            // The unlock time is read as seconds since the Unix epoch in UTC. For example, 86400
            // gives 2 January 1970 and 0 gives the epoch itself.
            DateTime epochTime = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
            lastReportedDate = epochTime.AddSeconds(unlockTime);

            if (achieved)
            {
                percentCompleted = 100d;
            }
            else
            {
                percentCompleted = 0d;
            }
        }
    }

    public class SteamAchievementDescription : IAchievementDescription
    {
        public SteamAchievementDescription(uint achievementIdx)
        {
            id = SteamUserStats.GetAchievementName(achievementIdx);
            title = SteamUserStats.GetAchievementDisplayAttribute(id, "name");
            var description = SteamUserStats.GetAchievementDisplayAttribute(id, "desc");

            // Only one "desc" attribute is read, so achieved and unachieved text are always
            // identical.
            unachievedDescription = description;
            achievedDescription = description;
        }

        public string achievedDescription { get; private set; }
        public bool hidden
        {
            // Not supported on PC
            get { return false; }
        }

        public string id { get; set; }

        public Texture2D image
        {
            get { throw new NotImplementedException(); }
        }

        public int points
        {
            // Not supported on PC
            get { return 0; }
        }

        public string title { get; private set; }

        public string unachievedDescription { get; private set; }
    }
}
