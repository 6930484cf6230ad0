// Stand-in for the Google Play Games plug-in and Unity's Social API: sign-in and reports succeed
// on a later frame (the real service answers asynchronously), reports and boards are printed.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform instance = new PlayGamesPlatform();
        public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration config) { }
        public static void Activate() { Social.Active = instance; }
        public void SignOut() { Social.localUser.authenticated = false; }
        public string GetUserId() { return Social.localUser.authenticated ? Social.localUser.id : "0"; }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform { }

    public class LocalUser
    {
        public bool authenticated { get; internal set; }
        public string id = "player";
        /// <summary>
        /// Sign-in always succeeds here, one frame later through EngineHost.Later; the real service
        /// can pass false to the callback.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            EngineHost.Later(() =>
            {
                authenticated = true;
                callback(true);
            });
        }
    }

    namespace GameCenter
    {
        /// <summary>Only imported by the game; nothing in it is used.</summary>
        public static class GameCenterPlatform { }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static SocialPlatforms.ISocialPlatform Active;
        public static readonly SocialPlatforms.LocalUser localUser = new SocialPlatforms.LocalUser();

        /// <summary>
        /// Reports always succeed in this stub; the real service can answer false.
        /// </summary>
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Console.WriteLine("Report score " + score + " to " + board);
            EngineHost.Later(() => callback(true));
        }

        public static void ReportProgress(string achievement, double progress, Action<bool> callback)
        {
            Console.WriteLine("Report achievement " + achievement + " " + progress);
            EngineHost.Later(() => callback(true));
        }

        public static void ShowLeaderboardUI() { Console.WriteLine("Leaderboard shown"); }
        public static void ShowAchievementsUI() { Console.WriteLine("Achievements shown"); }
    }
}
