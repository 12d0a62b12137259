// Stand-in for the Unity engine (UnityEngine, UnityEngine.SocialPlatforms): the social API, forwarding to the active platform.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }

		void LoadAchievements(Action<IAchievement[]> callback);

		void ReportProgress(string achievementID, double progress, Action<bool> callback);

		void ShowAchievementsUI();

		void ShowLeaderboardUI();
	}

	public interface ILocalUser
	{
		bool authenticated { get; }

		void Authenticate(Action<bool> callback);
	}

	public interface IAchievement
	{
		string id { get; set; }

		bool completed { get; }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		/// <summary>
		/// Unity's default depends on the platform, while here it is a PlayGamesPlatform, and
		/// EngineHost.Reset sets a fresh one.
		/// </summary>
		public static ISocialPlatform Active { get; set; } = new GooglePlayGames.PlayGamesPlatform();

		public static ILocalUser localUser => Active.localUser;

		public static void LoadAchievements(Action<IAchievement[]> callback) => Active.LoadAchievements(callback);

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);

		public static void ShowAchievementsUI() => Active.ShowAchievementsUI();

		public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
	}
}
