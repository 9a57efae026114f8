/*
 * Simulates a social sign-in for editor runs without calling any platform service. The outcome
 * depends only on _forceEditorSocial, which starts false and is not changed within this class.
 * With that value, Authenticate reports an error and IsAuthenticated stays false. When forcing is
 * on, the system signs in with a fixed user id.
 */
using System;
using UnityEngine;
using Zenject;

namespace Zaltanix.Core.Game.Authentication
{
    public class EditorAuthenticationSystem : IAuthenticationSystem
    {
        public string SocialNetworkName { get { return "Editor"; } }

        private bool _forceEditorSocial = false;
        private string _forcedEditorSocialUserId = "forcedSocialUserId000001";

        private Action<string> _onAuthenticationSucceed;
        private Action<string> _onAuthenticationError;
        private bool _authenticated = false;

        public void Authenticate(Action<string> OnSucceed, Action<string> OnError)
        {
            _onAuthenticationSucceed = OnSucceed;
            _onAuthenticationError = OnError;

            // _authenticated must be set before GetUserId is called below; otherwise GetUserId
            // returns null to the success callback.
            _authenticated = _forceEditorSocial;

            if (_forceEditorSocial)
            {
                PlayerPrefsX.SetBool("HasBeenAuthenticated", true);

                // Unlike the device systems, these callbacks are null-checked.
                if (_onAuthenticationSucceed != null)
                {
                    _onAuthenticationSucceed(GetUserId());
                }
            }
            else
            {
                if (_onAuthenticationError != null)
                {
                    _onAuthenticationError("Force user social is false, so authentication error");
                }
            }
        }

        public bool IsAuthenticated()
        {
            // Both flags are required, so after SignOff this returns false even while forcing is
            // on.
            return _forceEditorSocial && _authenticated;
        }

        public string GetUserId()
        {
            if (IsAuthenticated() == false)
            {
                return null;
            }

            if (_forceEditorSocial == true)
            {
                return _forcedEditorSocialUserId;
            }

            return null;
        }

        public void SignOff()
        {
            _authenticated = false;
        }
    }
}
