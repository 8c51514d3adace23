// Stand-in for the sign-in and leaderboard service (the engine's Social API with Google Play Games behind it).
// Nobody is signed in here: sign-in and every report answer false. Each call prints one line naming it and its arguments.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms {

    public interface ILocalUser {

        bool authenticated { get; }
        void Authenticate(Action<bool> callback);

    }

}

namespace UnityEngine {

    public static class Social {

        private class NobodySignedIn : ILocalUser {

            public bool authenticated => false;

            public void Authenticate(Action<bool> callback) {
                Console.WriteLine("Social.localUser.Authenticate");
                callback(false);
            }

        }

        public static ILocalUser localUser { get; } = new NobodySignedIn();

        public static void ReportScore(long score, string board, Action<bool> callback) {
            Console.WriteLine($"Social.ReportScore {score} {board}");
            callback(false);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) {
            Console.WriteLine($"Social.ReportProgress {achievementID} {progress}");
            callback(false);
        }

        public static void ShowLeaderboardUI() => Console.WriteLine("Social.ShowLeaderboardUI");

        public static void ShowAchievementsUI() => Console.WriteLine("Social.ShowAchievementsUI");

    }

}

namespace GooglePlayGames {

    public class PlayGamesPlatform {

        public static void Activate() => Console.WriteLine("PlayGamesPlatform.Activate");

    }

}
