// Stands in for Google Play Games (GooglePlayGames): the platform and its local user, answering as a device with no
// Google Play Games account signed in; sign-in always fails.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform _instance;
        private readonly PlayGamesLocalUser _localUser = new PlayGamesLocalUser();

        public static PlayGamesPlatform Instance => _instance ?? (_instance = new PlayGamesPlatform());

        /// <summary>Makes Play Games the platform behind Social.Active.</summary>
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser => _localUser;

        public void SignOut()
        {
        }
    }

    public class PlayGamesLocalUser : ILocalUser
    {
        private const string NotSignedIn = "No Google Play Games account is signed in on this device";

        public string userName => "";
        public string id => "";
        public bool authenticated => false;

        public void Authenticate(Action<bool> callback) => callback?.Invoke(false);

        public void Authenticate(Action<bool, string> callback) => Authenticate(callback, false);

        public void Authenticate(Action<bool, string> callback, bool silent) => callback?.Invoke(false, NotSignedIn);
    }
}

namespace GooglePlayGames.BasicApi
{
    internal static class BasicApiNamespace
    {
    }
}
