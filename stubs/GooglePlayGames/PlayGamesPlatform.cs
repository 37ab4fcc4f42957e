// Stand-in for the Google Play Games plugin for Unity (GooglePlayGames.PlayGamesPlatform and
// BasicApi.PlayGamesClientConfiguration): a sign-in service. Activate makes it Social.Active;
// Authenticate signs a local player in at once, SignOut signs them out; achievement progress,
// increments and scores are kept in memory (readable for tests) and each report prints one
// line, as does each UI that would show.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    /// <summary>
    /// The Play Games social platform.
    /// </summary>
    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform instance;

        private readonly PlayGamesLocalUser user = new PlayGamesLocalUser();
        private readonly Dictionary<string, double> progress = new Dictionary<string, double>();
        private readonly Dictionary<string, int> steps = new Dictionary<string, int>();
        private readonly Dictionary<string, long> scores = new Dictionary<string, long>();

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PlayGamesPlatform();
                }
                return instance;
            }
        }

        public ILocalUser localUser { get { return user; } }

        /// <summary>
        /// Achievement id to the last progress reported (percent).
        /// </summary>
        public IReadOnlyDictionary<string, double> AchievementProgress { get { return progress; } }

        /// <summary>
        /// Achievement id to the steps added by IncrementAchievement.
        /// </summary>
        public IReadOnlyDictionary<string, int> AchievementSteps { get { return steps; } }

        /// <summary>
        /// Leaderboard id to the best score reported.
        /// </summary>
        public IReadOnlyDictionary<string, long> Scores { get { return scores; } }

        /// <summary>
        /// As the plugin does: a second call is ignored, so the signed-in player stays.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            if (instance != null)
            {
                Print("already initialized, call ignored");
                return;
            }
            instance = new PlayGamesPlatform();
            Print("initialized");
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            Print("active social platform");
            return Instance;
        }

        /// <summary>
        /// Signs the local player out.
        /// </summary>
        public void SignOut()
        {
            user.authenticated = false;
            Print("signed out");
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool done = user.authenticated;
            if (done)
            {
                this.progress[achievementID] = progress;
            }
            Print("achievement " + achievementID + " progress " + progress + (done ? string.Empty : " refused: not signed in"));
            Answer(callback, done);
        }

        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            bool done = user.authenticated;
            int total = 0;
            if (done)
            {
                this.steps.TryGetValue(achievementID, out total);
                total += steps;
                this.steps[achievementID] = total;
            }
            Print("achievement " + achievementID + " incremented by " + steps + (done ? ", now " + total : " refused: not signed in"));
            Answer(callback, done);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            bool done = user.authenticated;
            if (done)
            {
                long best;
                if (!scores.TryGetValue(board, out best) || score > best)
                {
                    scores[board] = score;
                }
            }
            Print("score " + score + " on " + board + (done ? string.Empty : " refused: not signed in"));
            Answer(callback, done);
        }

        public void ShowAchievementsUI()
        {
            Print("the achievements UI would show");
        }

        public void ShowLeaderboardUI()
        {
            Print("the leaderboards UI would show");
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            Print("the leaderboard UI of " + leaderboardId + " would show");
        }

        internal static void Print(string line)
        {
            Debug.Log("[Play Games] " + line);
        }

        private static void Answer(Action<bool> callback, bool success)
        {
            if (callback != null)
            {
                callback(success);
            }
        }
    }

    /// <summary>
    /// The local player; Authenticate signs in at once.
    /// </summary>
    public class PlayGamesLocalUser : ILocalUser
    {
        public bool authenticated { get; internal set; }

        public string userName { get { return authenticated ? "Local Player" : string.Empty; } }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            PlayGamesPlatform.Print("signed in as " + userName);
            if (callback != null)
            {
                callback(true);
            }
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// The client configuration; the stand-in needs none of it.
    /// </summary>
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}
