// Stand-in for UnityEngine.SocialPlatforms (the Unity engine is not available here): only the members the game implements or calls.
using System;

namespace UnityEngine.SocialPlatforms {
	/// <summary>
	/// Only Playing is defined here, while Unity's UserState also has Online, OnlineAndAway,
	/// OnlineAndBusy and Offline as values 0 to 3.
	/// </summary>
	public enum UserState { Playing = 4 }

	public interface ISocialPlatform {
		ILocalUser localUser { get; }
		void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		IAchievement CreateAchievement();
		void LoadAchievements(Action<IAchievement[]> callback);
	}

	public interface IUserProfile {
		string userName { get; }
		string id { get; }
		bool isFriend { get; }
		UserState state { get; }
		Texture2D image { get; }
	}

	public interface ILocalUser : IUserProfile {
		bool authenticated { get; }
		IUserProfile[] friends { get; }
		bool underage { get; }
		void Authenticate(Action<bool> callback);
		void Authenticate(Action<bool, string> callback);
		void LoadFriends(Action<bool> callback);
	}

	public interface IAchievement {
		string id { get; set; }
		bool completed { get; }
		bool hidden { get; }
		DateTime lastReportedDate { get; set; }
		double percentCompleted { get; set; }
		void ReportProgress(Action<bool> callback);
	}

	public interface IAchievementDescription {
		string id { get; set; }
		string title { get; }
		string achievedDescription { get; }
		string unachievedDescription { get; }
		bool hidden { get; }
		Texture2D image { get; }
		int points { get; }
	}
}
