/*
 * Signs the player in to Google Play Games through Unity's Social API and reports the result to
 * the caller and to analytics. Authenticate stores both callbacks, activates the Play Games
 * platform and starts sign-in on its local user. The result arrives in AuthenticateCallback. On
 * success it sets a HasBeenAuthenticated flag in player prefs, sends a design event and passes the
 * user id on. On failure it sends a design event and passes the error info on. IsAuthenticated and
 * GetUserId read Social.Active directly.
 */
using Zaltanix.Core.Analytics;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Zenject;

namespace Zaltanix.Core.Game.Authentication
{
    public class AndroidAuthenticationSystem : IAuthenticationSystem
    {
        private Action<string> _onAuthenticationSucceed;
        private Action<string> _onAuthenticationError;

        [Inject]
        private IAnalyticsProvider _analyticsProvider;

        public string SocialNetworkName { get { return "GooglePlay"; } }

        public void Authenticate(Action<string> onSucceed, Action<string> onError)
        {
            _onAuthenticationSucceed = onSucceed;
            _onAuthenticationError = onError;

            // Activate must run before the cast below, because it makes Social.Active the Play
            // Games platform whose localUser is a PlayGamesLocalUser. Without it the cast throws
            // InvalidCastException.
            PlayGamesPlatform.Activate();
            ((PlayGamesLocalUser)Social.Active.localUser).Authenticate(AuthenticateCallback, false);
        }

        /// <summary>
        /// Neither stored callback is null-checked, so Authenticate must be given non-null
        /// delegates. The analytics event is sent before the caller's callback runs.
        /// </summary>
        private void AuthenticateCallback(bool isSucceed, string info)
        {
            if (isSucceed)
            {
                PlayerPrefsX.SetBool("HasBeenAuthenticated", true);

                SendAutheticationSuccessAnalytic();
                _onAuthenticationSucceed(Social.Active.localUser.id);
            }
            else
            {
                SendAuthenticationFailedAnalytic();
                _onAuthenticationError(info);
            }
        }

        public bool IsAuthenticated()
        {
            return Social.Active.localUser.authenticated;
        }

        /// <summary>
        /// Returns null instead of the local user's id while no one is signed in.
        /// </summary>
        public string GetUserId()
        {
            if (IsAuthenticated() == false)
            {
                return null;
            }
            return Social.Active.localUser.id;
        }

        public void SignOff()
        {
            PlayGamesPlatform.Instance.SignOut();
        }

        private void SendAutheticationSuccessAnalytic()
        {
            var data = new Dictionary<string, string>();
            var path = new string[]
            {
                "Social",
                "Google Play Game Services",
                "Authentication"
            };
            // Only the event name, "Success" or "Fail", tells the two outcomes apart; the data
            // dictionary is empty.
            var analyticsEvent = new DesignEvent("Success", data, path);
            _analyticsProvider.SendEvent(analyticsEvent);
        }

        private void SendAuthenticationFailedAnalytic()
        {
            var data = new Dictionary<string, string>();
            var path = new string[]
            {
                "Social",
                "Google Play Game Services",
                "Authentication"
            };
            var analyticsEvent = new DesignEvent("Fail", data, path);
            _analyticsProvider.SendEvent(analyticsEvent);
        }
    }
}
