// Stand-in for the Play Games library (GooglePlayGames, GooglePlayGames.BasicApi) and the engine's social API
// (UnityEngine.Social, UnityEngine.SocialPlatforms) that src/GPSController.cs calls.
// It is a stand-in written from the game's calls: not the game's logic and not the real libraries.
// A local player signs in at once (unless the host sets PlayGamesPlatform.playerAcceptsSignIn = false);
// reported scores are kept in memory per leaderboard (the last one reported).
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace UnityEngine.SocialPlatforms
{
    public interface IScore
    {
        long value { get; }
        int rank { get; }
    }

    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementId, double progress, Action<bool> callback);
        void ShowAchievementsUI();
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private static ISocialPlatform active;
        // Before Activate, the active platform is the same PlayGamesPlatform.
        public static ISocialPlatform Active { get => active ?? GooglePlayGames.PlayGamesPlatform.Instance; set => active = value; }
        public static ILocalUser localUser => Active.localUser;
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
        public static void ReportProgress(string achievementId, double progress, Action<bool> callback) => Active.ReportProgress(achievementId, progress, callback);
        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
        internal static void ResetStandIn() { active = null; }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardStart { TopScores, PlayerCentered }
    public enum LeaderboardCollection { Public, Social }
    public enum LeaderboardTimeSpan { Daily, Weekly, AllTime }

    public class LeaderboardScoreData
    {
        public bool Valid { get; }
        public IScore PlayerScore { get; }
        internal LeaderboardScoreData(bool valid, IScore playerScore) { Valid = valid; PlayerScore = playerScore; }
    }

    internal class StandInScore : IScore
    {
        public long value { get; }
        public int rank { get; }
        internal StandInScore(long value, int rank) { this.value = value; this.rank = rank; }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        // Stand-in-only setting the host may change: whether the player accepts the sign-in.
        public static bool playerAcceptsSignIn = true;

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        private static bool signedIn;
        private static readonly Dictionary<string, long> keptScores = new Dictionary<string, long>();

        public static void Activate() { UnityEngine.Social.Active = Instance; }

        public ILocalUser localUser { get; } = new StandInLocalUser();

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            // Play Games keeps each player's best score on a board, while this stub overwrites it
            // with any later score, lower ones too.
            if (signedIn) keptScores[board ?? ""] = score;
            callback?.Invoke(signedIn);
        }

        public void ReportProgress(string achievementId, double progress, Action<bool> callback) => callback?.Invoke(signedIn);

        public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection,
            LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
        {
            long score = 0;
            bool has = signedIn && keptScores.TryGetValue(leaderboardId ?? "", out score);
            // The rank is always 1, and rowCount, start, collection and time span are ignored,
            // where the real call answers with the player's rank on the chosen board and span.
            callback?.Invoke(has ? new LeaderboardScoreData(true, new StandInScore(score, 1)) : new LeaderboardScoreData(false, null));
        }

        /// <summary>
        /// Nothing opens here; the real call shows that board's leaderboard screen.
        /// </summary>
        public void ShowLeaderboardUI(string leaderboardId) { }
        public void ShowAchievementsUI() { }
        public void SignOut() { signedIn = false; }

        internal static void ResetStandIn()
        {
            playerAcceptsSignIn = true;
            DebugLogEnabled = false;
            signedIn = false;
            keptScores.Clear();
        }

        private class StandInLocalUser : ILocalUser
        {
            public bool authenticated => signedIn;
            public void Authenticate(Action<bool> callback)
            {
                if (!signedIn) signedIn = playerAcceptsSignIn;
                callback?.Invoke(signedIn);
            }
        }
    }
}
