// A plain stand-in for the Google Play Games plug-in and its sign-in service, which these machines
// lack. Sign-in succeeds at once; unlocked achievements and posted scores are kept in memory, and
// the achievements and leaderboards UIs are printed to the console.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        // Kept across menu loads, as the service keeps its sign-in.
        public static PlayGamesPlatform Instance = new PlayGamesPlatform();
        public static bool DebugLogEnabled;
        public readonly HashSet<string> Achievements = new HashSet<string>();
        public readonly Dictionary<string, long> Scores = new Dictionary<string, long>();

        public bool authenticated { get; private set; }
        public ILocalUser localUser => this;

        public static void Activate() => Social.Active = Instance;

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            Answer("Authenticate", true, callback);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (authenticated)
            {
                Achievements.Add(achievementID);
            }
            Answer($"ReportProgress({achievementID}, {progress})", authenticated, callback);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (authenticated)
            {
                Scores[board] = score;
            }
            Answer($"ReportScore({score}, {board})", authenticated, callback);
        }

        public void ShowAchievementsUI()
        {
            if (authenticated)
            {
                Console.WriteLine("[Play Games] achievements: " + string.Join(", ", Achievements));
            }
        }

        public void ShowLeaderboardUI()
        {
            if (authenticated)
            {
                Console.WriteLine("[Play Games] leaderboards: " + string.Join(", ", Scores));
            }
        }

        void Answer(string call, bool success, Action<bool> callback)
        {
            if (DebugLogEnabled)
            {
                Console.WriteLine($"[Play Games] {call}: {success}");
            }
            callback(success);
        }
    }
}
