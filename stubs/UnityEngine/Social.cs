// Stand-in for the Unity engine's social API (UnityEngine.Social, UnityEngine.SocialPlatforms): Social
// hands every call on to the active platform, which the Play Games stand-in becomes on Activate. Until
// then the active platform signs nobody in.
using System;

namespace UnityEngine.SocialPlatforms
{
    public enum TimeScope { }

    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
        string userName { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        sealed class None : ISocialPlatform, ILocalUser
        {
            public ILocalUser localUser { get { return this; } }
            public void Authenticate(Action<bool> callback) { callback(false); }
            public bool authenticated { get { return false; } }
            public string userName { get { return ""; } }
            public void ReportScore(long score, string board, Action<bool> callback) { callback(false); }
            public void ShowAchievementsUI() { }
            public void ShowLeaderboardUI() { }
        }

        public static ISocialPlatform Active { get; set; } = new None();
        public static ILocalUser localUser { get { return Active.localUser; } }
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
    }
}
