// Stand-in for the Google Play Games plug-in's platform (GooglePlayGames.PlayGamesPlatform): the engine's social API
// over the client PlayGamesClientFactory picks. Compiled into the game assembly, as the plug-in's sources are.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform sInstance;

        private readonly PlayGamesClientConfiguration mConfiguration;
        private readonly PlayGamesLocalUser mLocalUser;
        private IPlayGamesClient mClient;

        internal PlayGamesPlatform(PlayGamesClientConfiguration configuration)
        {
            mConfiguration = configuration;
            mLocalUser = new PlayGamesLocalUser(this);
        }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (sInstance == null)
                {
                    sInstance = new PlayGamesPlatform(PlayGamesClientConfiguration.DefaultConfiguration);
                }
                return sInstance;
            }
        }

        // Makes the platform the engine's active social platform.
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser
        {
            get { return mLocalUser; }
        }

        public void Authenticate(Action<bool> callback)
        {
            if (mClient == null)
            {
                mClient = PlayGamesClientFactory.GetPlatformPlayGamesClient(mConfiguration);
            }
            mClient.Authenticate(callback, false);
        }

        public bool IsAuthenticated()
        {
            return mClient != null && mClient.IsAuthenticated();
        }

        public string GetUserId()
        {
            return IsAuthenticated() ? mClient.GetUserId() : "0";
        }

        public string GetUserDisplayName()
        {
            return IsAuthenticated() ? mClient.GetUserDisplayName() : string.Empty;
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (!IsAuthenticated())
            {
                OurUtils.Logger.d("ReportProgress can only be called after authentication.");
                if (callback != null) callback(false);
                return;
            }
            mClient.ReportProgress(achievementID, progress, callback);
        }

        public void ShowAchievementsUI()
        {
            if (!IsAuthenticated())
            {
                OurUtils.Logger.d("ShowAchievementsUI can only be called after authentication.");
                return;
            }
            mClient.ShowAchievementsUI();
        }
    }

    // The signed-in (or not yet signed-in) player of the platform.
    public class PlayGamesLocalUser : ILocalUser
    {
        private readonly PlayGamesPlatform mPlatform;

        internal PlayGamesLocalUser(PlayGamesPlatform platform)
        {
            mPlatform = platform;
        }

        public void Authenticate(Action<bool> callback)
        {
            mPlatform.Authenticate(callback);
        }

        public bool authenticated
        {
            get { return mPlatform.IsAuthenticated(); }
        }

        public string userName
        {
            get { return mPlatform.GetUserDisplayName(); }
        }

        public string id
        {
            get { return mPlatform.GetUserId(); }
        }
    }
}
