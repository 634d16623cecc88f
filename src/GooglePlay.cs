using UnityEngine;

#if !UNITY_EDITOR && UNITY_ANDROID
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
#endif

public class GooglePlay : MonoBehaviour {

    bool isLogged = false;

	// Use this for initialization
	void Start () {
		#if !UNITY_EDITOR && UNITY_ANDROID
		PlayGamesPlatform.Activate();
		#endif
		
		Authenticate();
	}

	void Authenticate()
	{
		#if !UNITY_EDITOR && UNITY_ANDROID
		Social.localUser.Authenticate((bool success) => {
			if(success)
			{
				Debug.Log("Logged in");
				isLogged = true;
			}
			else
			{
				Debug.Log("Login Failed");
				isLogged = false;
			}
			
			});
			#endif
	}


#if !UNITY_EDITOR && UNITY_ANDROID

    public void GotoLeaderboard()
    {
        if (isLogged)
        {
            PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_PLACEHOLDER");
        }
        else
        {
            Authenticate();
        }
    }

    public void PostScore(int scoreValue)
    {
        if (isLogged)
        {
            Social.ReportScore( scoreValue, "LEADERBOARD_ID_PLACEHOLDER", (bool success) => {
            Debug.Log("Score Posted");
        });
        }
    }

    public string GetUserName()
    {
        if (isLogged)
        {
            return Social.localUser.userName;
        }
        else
        {
            return "UserName";
        }
    }

	public string GetUserRank()
	{
		if(isLogged)
		{
			string[] idArray = new string[1];
			idArray[0] = Social.localUser.id;
			
			return"Rank";
			
		}
		else
		{
			return "UserName";
		}
	}


	public int GetAmountOfAllPlayers()
	{
		if(isLogged)
		{
		    int amount = 0;
			Social.LoadScores("LEADERBOARD_ID_PLACEHOLDER", scores => {
				amount = scores.Length;
			}); 

			return amount;
		}
		else
		{
			return 0;
		}
	}

	public void GetTop5Scores()
	{
		System.Collections.Generic.List<int> userIDs = new System.Collections.Generic.List<int>();
		Social.LoadScores("LEADERBOARD_ID_PLACEHOLDER", scores => {
			if (scores.Length > 0) {
				Debug.Log ("Got " + scores.Length + " scores");
				for(int i=0; i<5 && i<scores.Length; i++)
				{
					IScore score = scores[i];
					Debug.Log("SCORE");
					Debug.Log(score.value);
					Debug.Log(GetOtherUserName(new string[]{score.userID}));
					Debug.Log(score.rank);

				}

			}
			else
			{
				Debug.Log("No scores loaded");
			}
		}); 


	}

	public string GetOtherUserName(string[] userIDs)
	{
		string userName = "Username";
		Social.LoadUsers(userIDs, users => {
			foreach (IUserProfile user in users) {
				userName = user.userName;
			}	
		}); 

		return userName;
	}



	public void GetRank()
	{
		PlayGamesPlatform.Instance.LoadScores("LEADERBOARD_ID_PLACEHOLDER",
			                                      LeaderboardStart.PlayerCentered,
			                                      1,
			                                      LeaderboardCollection.Public,
			                                      LeaderboardTimeSpan.AllTime,
			                                      (leaderboardData) =>
			{
				Debug.Log("Loaded Scores");
				Debug.Log(leaderboardData.ApproximateCount);
				Debug.Log(leaderboardData.PlayerScore.rank);
			});
	}
#endif
}
