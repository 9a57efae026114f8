using System;

namespace Zaltanix.Core.Game.Authentication
{
    /// <summary>
    /// Sign-in to the platform's social network. Authenticate reports the user id on success and a
    /// message on failure.
    /// </summary>
    public interface IAuthenticationSystem
    {
        string SocialNetworkName { get; }

        void Authenticate(Action<string> onSucceed, Action<string> onError);

        bool IsAuthenticated();

        string GetUserId();

        void SignOff();
    }
}
