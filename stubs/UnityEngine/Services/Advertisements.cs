// Stand-in for the Unity Ads module (UnityEngine.Advertisements): ads are always ready and always finish.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isSupported
        {
            get { return true; }
        }

        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode)
        {
            isInitialized = true;
        }

        public static bool IsReady()
        {
            return isInitialized;
        }

        // Prints "[ads] show <placement>" ("default" for the default placement) and reports Finished on a later frame.
        public static void Show(string placementId, ShowOptions showOptions)
        {
            Console.WriteLine("[ads] show " + (string.IsNullOrEmpty(placementId) ? "default" : placementId));
            if (showOptions != null && showOptions.resultCallback != null)
            {
                Action<ShowResult> callback = showOptions.resultCallback;
                Engine.RunLater(() => callback(ShowResult.Finished));
            }
        }
    }
}
