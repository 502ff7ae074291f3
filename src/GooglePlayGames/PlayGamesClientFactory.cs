/*
 * Chooses the Play Games client for the current platform: inside the Unity editor a dummy client,
 * and on a device a native client that wraps an Android client and is built from the given
 * configuration.
 */
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace GooglePlayGames
{
    internal class PlayGamesClientFactory
    {
        /// <summary>
        /// Creates an instance of IPlayGamesClient based on the configuration and platform.
        /// </summary>
        internal static IPlayGamesClient GetPlatformPlayGamesClient(PlayGamesClientConfiguration config)
        {

            // In editor, we use dummy implementations
            if (Application.isEditor)
            {
                OurUtils.Logger.d("Creating IPlayGamesClient in editor, using DummyClient.");
                return new DummyClient();
            }

            else
            {
                OurUtils.Logger.d("Creating Android IPlayGamesClient Client");
                return new Native.NativeClient(config, new Android.AndroidClient());
            }
        }
    }
}
