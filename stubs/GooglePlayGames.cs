// Stand-in for the Play Games plugin (GooglePlayGames): sign-in and achievements kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		private sealed class Achievement : IAchievement
		{
			internal int steps, total;

			public string id { get; set; }

			public bool completed { get; set; }
		}

		private sealed class LocalUser : ILocalUser
		{
			public bool authenticated { get; private set; }

			public void Authenticate(Action<bool> callback)
			{
				authenticated = EngineHost.SignInAllowed;
				callback?.Invoke(authenticated);
			}
		}

		private static readonly List<Achievement> known = new List<Achievement>();
		private readonly LocalUser user = new LocalUser();

		internal static void Add(string id, int totalSteps)
		{
			known.RemoveAll(a => a.id == id);
			known.Add(new Achievement { id = id, total = totalSteps });
		}

		internal static void Clear() => known.Clear();

		private Achievement Find(string id) => user.authenticated ? known.Find(a => a.id == id) : null;

		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
		{
			Achievement a = Find(achievementID);
			if (a != null && (a.steps += steps) >= a.total)
				a.completed = true;
			callback?.Invoke(a != null);
		}

		ILocalUser ISocialPlatform.localUser => user;

		void ISocialPlatform.LoadAchievements(Action<IAchievement[]> callback) =>
			callback?.Invoke(known.Select(a => (IAchievement)new Achievement { id = a.id, completed = a.completed }).ToArray());

		void ISocialPlatform.ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Achievement a = Find(achievementID);
			if (a != null && progress >= 100)
				a.completed = true;
			callback?.Invoke(a != null);
		}

		/// <summary>
		/// Here the achievement list is only written to the log, unlike the Play Games plugin,
		/// which opens its achievements screen; the leaderboard call below likewise only logs.
		/// </summary>
		void ISocialPlatform.ShowAchievementsUI() =>
			Debug.Log("Achievements: " + string.Join(", ", known.Select(a => a.id + (a.completed ? " done" : " " + a.steps + "/" + a.total))));

		void ISocialPlatform.ShowLeaderboardUI() => Debug.Log("Leaderboard");
	}
}
