/*
 * Signs the player in to Google Play Games through Unity's Social API, reports leaderboard scores
 * and achievement progress, and opens the built-in leaderboard and achievement screens. Awake
 * activates the platform first and then signs in. The isLogin flag, set when sign-in succeeds,
 * gates every report, so scores sent before the sign-in callback fires are silently dropped. The
 * Show methods call Login and then authenticate again, opening the screen only on success.
 */
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

public class ThirdParty_GPS : MonoBehaviour
{
    public PlayGamesClientConfiguration config;

    private string leaderboard;

    private string leaderboard_1 = "YOUR_LEADERBOARD_ID_1";

    private string leaderboard_2 = "YOUR_LEADERBOARD_ID_2";

    private string leaderboard_3 = "YOUR_LEADERBOARD_ID_3";

    private string achievement = string.Empty;

    /// <summary>
    /// Only Login sets this to true, either in its success callback or when the user is already
    /// authenticated; Logout clears it.
    /// </summary>
    public bool isLogin = false;

    #region Start
    private void Awake()
    {
        // Activation makes PlayGamesPlatform the Social.Active instance that Login, Logout and
        // Get_GPGS_ID rely on.
        ActiveGPGS();
        Login();
    }

    public bool IsLogin()
    {
        return isLogin;
    }

    public void ActiveGPGS()
    {
        // This runs against whatever Social.Active is before activation, and its result is only
        // logged.
        Social.localUser.Authenticate((bool success) => {
            if (success)
            {
                Debug.Log("google play service Active Before Auth Success");
            }
            else
            {
                Debug.Log("google play service Active Before Auth Failed");
            }
        });

        config = new PlayGamesClientConfiguration.Builder().Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();    
    }

    public void Login()
    {
        if (!Social.localUser.authenticated)
        {
            // The callback is asynchronous, so isLogin stays false until it fires.
            Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    isLogin = true;
                    Debug.Log("google play service login success");
                }
                else
                {
                    Debug.Log("google play service login failed");
                }
            });
        }
        else
        {
            // Already signed in, e.g. when this wakes again: sends go through at once.
            isLogin = true;
        }
    }

    public void Logout()
    {
        ((PlayGamesPlatform)Social.Active).SignOut();
        isLogin = false;
        Debug.Log("google play service logout");
    }

    public string Get_GPGS_ID()
    {
        return ((PlayGamesPlatform)Social.Active).GetUserId();
    }

    public void SendLeaderBoardScore(int score, int type)
    {
        if (!isLogin)
            return;

        // Types 0, 1 and 2 pick the three leaderboard ids. Any other value leaves leaderboard as
        // last set, which is null on the first call.
        switch (type)
        {
            case 0:
                leaderboard = leaderboard_1;
                break;

            case 1:
                leaderboard = leaderboard_2;
                break;

            case 2:
                leaderboard = leaderboard_3;
                break;
        }

        Social.ReportScore(score, leaderboard, (bool success) =>
        {
            if (success)
            {
                Debug.Log("google play service SendLeaderBoardScore success");
            }
            else
            {
                Debug.Log("google play service SendLeaderBoardScore failed");
            }
        });
    }

    public void SendAchievementScore(string id, double score)
    {
        if (!isLogin)
            return;

        // Unity's Social API takes progress as a percentage, so 100.0 means fully unlocked.
        Social.ReportProgress(id, score, (bool success) =>
        {
            if (success)
            {
                Debug.Log("google play service SendAchievementScore success");
            }
            else
            {
                Debug.Log("google play service SendAchievementScore failed");
            }
        }
        );
    }
 
    #endregion

    public void ShowLeaderBoard()
    {
        Login();

        // Runs whatever Login's outcome was, and the UI opens only if this second authentication
        // succeeds.
        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                Social.ShowLeaderboardUI();
            }
        });
    }

    public void ShowAchieveBoard()
    {
        Login();

        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                Social.ShowAchievementsUI();
            }
        });
    }
}   // public class
