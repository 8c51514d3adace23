// Stand-in for the rewarded-video ad service (UnityEngine.Advertisements): no ad is shown. An ad is ready and the
// video ends Finished unless a test's own call sets ready or result. Each call prints one line.
using System;

namespace UnityEngine.Advertisements {

    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions { public Action<ShowResult> resultCallback { get; set; } }

    public static class Advertisement {

        public static bool ready = true;
        public static ShowResult result = ShowResult.Finished;

        public static bool IsReady() {
            Console.WriteLine($"Advertisement.IsReady {ready}");
            return ready;
        }

        public static void Show(string placementId, ShowOptions showOptions) {
            Console.WriteLine($"Advertisement.Show {placementId} {result}");
            showOptions.resultCallback(result);
        }

    }

}
