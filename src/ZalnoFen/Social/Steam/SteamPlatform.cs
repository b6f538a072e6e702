/*
 * Exposes Steamworks user stats as a Unity ISocialPlatform. The constructor registers three Steam
 * callbacks and requests current stats. Description and achievement fetches are queued and
 * answered in OnStatsReceived once stats for this app arrive. Descriptions are built once and
 * cached. Achievement arrays are built anew for each batch of waiting fetches. ReportProgress sets
 * or clears an achievement and stores stats at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Steamworks;

namespace ZalnoFen.Social.Steam {
    public partial class SteamPlatform : ISocialPlatform {
        /// <summary>
        /// Read from SteamUtils in the constructor; every callback compares the result's game id to
        /// it and ignores other apps.
        /// </summary>
        private AppId_t appId = default(AppId_t);

        /// <summary>
        /// Callback handles are kept in fields so the registrations stay referenced while the
        /// platform exists.
        /// </summary>
        private Callback<UserStatsReceived_t> statsReceivedCallback;
        private Callback<UserAchievementStored_t> achievementStoredCallback;
        private Callback<UserStatsStored_t> userStatsStoredCallback;

        /// <summary>
        /// Null until the first successful OnStatsReceived, then reused for every later description
        /// request.
        /// </summary>
        private IAchievementDescription[] achievementDescriptions;

        /// <summary>
        /// Callbacks waiting for the next successful OnStatsReceived.
        /// </summary>
        private List<Action<IAchievementDescription[]>> enqueuedDescriptionFetches = new List<Action<IAchievementDescription[]>>();
        private List<Action<IAchievement[]>> enqueuedAchievementFetches = new List<Action<IAchievement[]>>();

        public SteamPlatform()
        {
            achievementStoredCallback = Callback<UserAchievementStored_t>.Create(OnAchievementsStored);
            statsReceivedCallback = Callback<UserStatsReceived_t>.Create(OnStatsReceived);
            userStatsStoredCallback = Callback<UserStatsStored_t>.Create(OnUserStatsStored);

            SteamUserStats.RequestCurrentStats();

            appId = SteamUtils.GetAppID();
            Debug.Log("SteamUtils.GetAppID: " + appId);
        }

        private SteamCurrentUser _currentUser;
        public ILocalUser localUser
        {
            get
            {
                // The current user is created on first access and reused afterwards.
                if (_currentUser == null) {
                    _currentUser = new SteamCurrentUser();
                }
                return _currentUser; 
            }
        }

        public IAchievement CreateAchievement()
        {
            return new SteamAchievement();
        }

        public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback)
        {
            // Cached descriptions are handed back at once, before this method returns.
            if (achievementDescriptions != null) {
                if (callback != null) {
                    callback(achievementDescriptions);
                }
                return;
            }
            // A null callback is queued too and skipped when the queue is drained. Stats are asked
            // for again, since the constructor's request may have failed.
            SteamUserStats.RequestCurrentStats();
            enqueuedDescriptionFetches.Add(callback);
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            // Achievements are never cached; each call asks for stats again and waits for the next
            // receipt.
            SteamUserStats.RequestCurrentStats();
            enqueuedAchievementFetches.Add(callback);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (string.IsNullOrEmpty(achievementID)) {
                throw new ArgumentNullException("achievementID");
            }
            // Progress uses a 0–100 scale with no partial state: 100 or more sets the achievement,
            // while 99.9 clears it.
            if (progress >= 100.0) {
                SteamUserStats.SetAchievement(achievementID);
            } else {
                SteamUserStats.ClearAchievement(achievementID);
            }
            // The callback gets only StoreStats' immediate return; the stored outcome arrives
            // later in OnUserStatsStored.
            bool success = SteamUserStats.StoreStats();

            if (callback != null) {
                // Exceptions thrown by the callback are logged and do not leave ReportProgress.
                try {
                    callback(success);
                } catch (Exception e) {
                    Debug.LogException(e);
                }
            }
        }

        public void ClearAchievements()
        {
            Debug.Log("CLEAR CHEEVO REQUEST!");
            // The clearing is deferred until the next stats receipt, when it runs for each
            // returned achievement.
            LoadAchievements(delegate (IAchievement[] cheevos) {
                foreach (IAchievement cheevo in cheevos) {
                    Debug.Log("\tClearing " + cheevo.id);
                    SteamUserStats.ClearAchievement(cheevo.id);
                }
            });
        }

        private void OnAchievementsStored(UserAchievementStored_t callbackResult)
        {
            if ((callbackResult.m_nGameID != appId.m_AppId)) {
                return;
            }
            Debug.LogFormat("OnAchievementsStored: {0}: {1}/{2}", 
                            callbackResult.m_rgchAchievementName,
                            callbackResult.m_nCurProgress, callbackResult.m_nMaxProgress);
        }

        private void OnUserStatsStored(UserStatsStored_t callbackResult)
        {
            if ((callbackResult.m_nGameID != appId.m_AppId)) {
                return;
            }
            // A failed store is logged, with no retry.
            if (callbackResult.m_eResult != EResult.k_EResultOK) {
                Debug.LogErrorFormat("OnUserStatsStored failed. Result: " + callbackResult.m_eResult);
                return;
            }
            Debug.Log("OnUserStatsStored: " + callbackResult.m_eResult);
        }

        private void OnStatsReceived(UserStatsReceived_t callbackResult)
        {
            if ((callbackResult.m_nGameID != appId.m_AppId)) {
                return;
            }
            // On failure, queued fetches stay queued until a later successful receipt.
            if (callbackResult.m_eResult != EResult.k_EResultOK) {
                Debug.LogErrorFormat("OnStatsReceived failed. Result: " + callbackResult.m_eResult);
                return;
            }

            uint numberOfAchievements = SteamUserStats.GetNumAchievements();
            Debug.Log("OnStatsReceived!! SteamUserStats.GetNumAchievements: " + numberOfAchievements);

            // Descriptions are built only on the first success, one per index from 0 to count-1;
            // later receipts keep that array.
            if (achievementDescriptions == null) {
                achievementDescriptions = new IAchievementDescription[numberOfAchievements];
                for (uint index = 0; (index < numberOfAchievements); ++index) {
                    achievementDescriptions[index] = new SteamAchievementDescription(index);
                }

                foreach (Action<IAchievementDescription[]> onRecieved in enqueuedDescriptionFetches) {
                    if (onRecieved != null) {
                        onRecieved(achievementDescriptions);
                    }
                }
                enqueuedDescriptionFetches.Clear();
            }

            // All waiting achievement fetches share one freshly built array.
            if (enqueuedAchievementFetches.Count > 0) {
                IAchievement[] achievements = null;
                achievements = new IAchievement[numberOfAchievements];
                for (uint index = 0; (index < numberOfAchievements); ++index) {
                    achievements[index] = new SteamAchievement(index);
                }

                // The queue is copied and cleared before callbacks run. A callback that calls
                // LoadAchievements again then adds to the empty queue and waits for the next
                // receipt, rather than changing the list being iterated.
                List<Action<IAchievement[]>> pendingFetches = new List<Action<IAchievement[]>>(enqueuedAchievementFetches);
                enqueuedAchievementFetches.Clear();
                foreach (Action<IAchievement[]> onRecieved in pendingFetches) {
                    if (onRecieved != null) {
                        onRecieved(achievements);
                    }
                }
            }
        }
    }
}
