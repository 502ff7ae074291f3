// Stand-in for the Google Play Games plug-in's client API (GooglePlayGames.BasicApi): a local player signs in;
// achievement progress and the achievements UI are printed.
using System;
using System.Globalization;
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
    // What PlayGamesPlatform asks of its client.
    public interface IPlayGamesClient
    {
        void Authenticate(Action<bool> callback, bool silent);
        bool IsAuthenticated();
        string GetUserId();
        string GetUserDisplayName();
        void ReportProgress(string achievementId, double progress, Action<bool> callback);
        void ShowAchievementsUI();
    }

    public struct PlayGamesClientConfiguration
    {
        public static readonly PlayGamesClientConfiguration DefaultConfiguration = new PlayGamesClientConfiguration();
    }

    // A client whose sign-in always succeeds, on a later frame, with a local player.
    public abstract class LocalPlayerClient : IPlayGamesClient
    {
        private bool authenticated;

        public void Authenticate(Action<bool> callback, bool silent)
        {
            Engine.RunLater(() =>
            {
                authenticated = true;
                if (callback != null) callback(true);
            });
        }

        public bool IsAuthenticated()
        {
            return authenticated;
        }

        public string GetUserId()
        {
            return "local";
        }

        public string GetUserDisplayName()
        {
            return "Local Player";
        }

        public void ReportProgress(string achievementId, double progress, Action<bool> callback)
        {
            Console.WriteLine("[social] progress " + achievementId + " " + progress.ToString(CultureInfo.InvariantCulture));
            if (callback != null) callback(true);
        }

        public void ShowAchievementsUI()
        {
            Console.WriteLine("[social] achievements UI");
        }
    }

    // The client used inside the editor.
    public class DummyClient : LocalPlayerClient
    {
    }
}

namespace GooglePlayGames.Native
{
    // The client used on a device, built from the configuration around the platform's client implementation.
    public class NativeClient : BasicApi.LocalPlayerClient
    {
        internal NativeClient(BasicApi.PlayGamesClientConfiguration configuration, Android.AndroidClient clientImpl)
        {
        }
    }
}

namespace GooglePlayGames.Android
{
    internal class AndroidClient
    {
    }
}

namespace GooglePlayGames.OurUtils
{
    public class Logger
    {
        // Debug messages: the plug-in's debug log is off by default and nothing here turns it on.
        public static void d(string msg)
        {
        }
    }
}
