// Stand-in for UnityEngine.Social (the Unity engine is not available here).
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine {
	public static class Social {
		public static ISocialPlatform Active { get; set; }

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) {
			if (Active == null) {
				callback?.Invoke(false);
				return;
			}
			Active.ReportProgress(achievementID, progress, callback);
		}
	}
}
