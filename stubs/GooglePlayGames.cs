// Stand-in for Google Play Games (sign-in and leaderboards) and the UnityEngine.SocialPlatforms
// API it plugs into: the members GooglePlay.cs's Android block calls. There is no sign-in service
// here, so sign-in always fails and every call that needs the service answers, on a later frame,
// with failure or no data.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		void Authenticate (Action<bool> callback);
	}

	public interface IScore
	{
		long value { get; }
		string userID { get; }
		int rank { get; }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		class LocalUser : ILocalUser
		{
			public string userName { get { return ""; } }
			public string id { get { return ""; } }

			public void Authenticate (Action<bool> callback)
			{
				Engine.Later (() => callback (false));
			}
		}

		static readonly ILocalUser user = new LocalUser ();

		public static ILocalUser localUser { get { return user; } }

		public static void ReportScore (long score, string board, Action<bool> callback)
		{
			Engine.Later (() => callback (false));
		}

		public static void LoadScores (string leaderboardID, Action<IScore[]> callback)
		{
			Engine.Later (() => callback (new IScore[0]));
		}

		public static void LoadUsers (string[] userIDs, Action<IUserProfile[]> callback)
		{
			Engine.Later (() => callback (new IUserProfile[0]));
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	public enum LeaderboardStart { TopScores = 1, PlayerCentered = 2 }
	public enum LeaderboardCollection { Public = 1, Social = 2 }
	public enum LeaderboardTimeSpan { Daily = 1, Weekly = 2, AllTime = 3 }

	public class LeaderboardScoreData
	{
		public ulong ApproximateCount;
		public IScore PlayerScore;	// null: no service answered
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		static PlayGamesPlatform instance;

		public static PlayGamesPlatform Instance {
			get {
				if (instance == null) instance = new PlayGamesPlatform ();
				return instance;
			}
		}

		public static PlayGamesPlatform Activate ()
		{
			return Instance;
		}

		public void ShowLeaderboardUI (string leaderboardId)
		{
			UnityEngine.Engine.Out.WriteLine ("[Play Games] not signed in: no leaderboard to show");
		}

		public void LoadScores (string leaderboardId, LeaderboardStart start, int rowCount,
			LeaderboardCollection collection, LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
		{
			UnityEngine.Engine.Later (() => callback (new LeaderboardScoreData ()));
		}
	}
}
