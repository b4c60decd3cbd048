// Stand-in for Google Play Games and Unity's Social API that it serves: no sign-in service is
// reached. Sign-in succeeds once Activate has run; reported scores are kept in memory, the best for
// each leaderboard id, and the leaderboard UI prints that board.
using System;
using System.Collections.Generic;
using GooglePlayGames;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance;

        public Dictionary<string, long> scores = new Dictionary<string, long>();

        public static void Activate() => Instance = new PlayGamesPlatform();

        public void ShowLeaderboardUI(string leaderboardId)
        {
            Console.WriteLine("Leaderboard " + leaderboardId + ": " + (scores.TryGetValue(leaderboardId, out long best) ? "best " + best : "no scores"));
        }
    }
}

namespace UnityEngine
{
    public class LocalUser
    {
        public bool authenticated;

        public void Authenticate(Action<bool> callback)
        {
            authenticated = PlayGamesPlatform.Instance != null;
            callback(authenticated);
        }
    }

    public static class Social
    {
        public static LocalUser localUser = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Dictionary<string, long> scores = PlayGamesPlatform.Instance.scores;
            scores[board] = Math.Max(score, scores.GetValueOrDefault(board));
            callback(true);
        }
    }
}
