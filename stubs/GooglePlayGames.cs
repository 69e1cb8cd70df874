// Stand-in for the Google Play Games plugin (GooglePlayGames, GooglePlayGames.BasicApi): no sign-in
// service is reached. Sign-in succeeds; scores and achievements are kept as posted, and the UIs
// keep that they were shown.
using System;
using System.Collections.Generic;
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
    using GooglePlayGames.BasicApi;

    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static PlayGamesPlatform Instance { get; private set; }
        public static bool DebugLogEnabled;

        public bool authenticated;
        public readonly List<KeyValuePair<string, long>> scores = new List<KeyValuePair<string, long>>();
        public readonly List<string> achievements = new List<string>();
        public readonly List<string> leaderboardsShown = new List<string>();
        public int achievementsShown;

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            if (Instance == null) Instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            InitializeInstance(null);
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser { get { return this; } }
        /// <summary>
        /// Sign-in here always succeeds and calls back at once; the plugin signs in with Google
        /// Play Games and can report false.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            callback(true);
        }
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            achievements.Add(achievementID);
            callback(true);
        }
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            // The score is only kept in the list; the plugin posts it to the leaderboard service.
            scores.Add(new KeyValuePair<string, long>(board, score));
            callback(true);
        }
        public void ShowAchievementsUI() { achievementsShown++; }
        public void ShowLeaderboardUI(string leaderboardId) { leaderboardsShown.Add(leaderboardId); }

        /// <summary>Signs out and forgets what was posted, for a fresh start.</summary>
        internal static void Reset() { Instance = null; Social.Active = null; }
    }
}
