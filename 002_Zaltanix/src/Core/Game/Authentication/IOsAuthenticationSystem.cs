/*
 * Signs the player in to Game Center through Unity's Social API and reports the result to the
 * caller and to analytics. Authenticate stores both callbacks and starts sign-in on
 * Social.Active's local user without activating any platform first. It therefore relies on the
 * active platform already being Game Center. AuthenticateCallback sets the HasBeenAuthenticated
 * player pref on success, sends a design event under the Game Center path and then invokes the
 * stored callback with the user id or the error info. SignOff does nothing, so the session and
 * IsAuthenticated are left as the platform reports them.
 */
using Zaltanix.Core.Analytics;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Zenject;

namespace Zaltanix.Core.Game.Authentication
{
    public class IOsAuthenticationSystem : IAuthenticationSystem
    {
        [Inject]
        private IAnalyticsProvider _analyticsProvider;

        private Action<string> _onAuthenticationSucceed;
        private Action<string> _onAuthenticationError;

        public string SocialNetworkName { get { return "GameCenter"; } }

        public void Authenticate(Action<string> onSucceed, Action<string> onError)
        {
            _onAuthenticationSucceed = onSucceed;
            _onAuthenticationError = onError;

            Social.Active.localUser.Authenticate(AuthenticateCallback);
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
        }

        private void SendAutheticationSuccessAnalytic()
        {
            var data = new Dictionary<string, string>();
            var path = new string[]
            {
                "Social",
                "Game Center",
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
                "Game Center",
                "Authentication"
            };
            var analyticsEvent = new DesignEvent("Fail", data, path);
            _analyticsProvider.SendEvent(analyticsEvent);
        }
    }
}
