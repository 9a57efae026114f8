// Stands in for UnityEngine.SocialPlatforms and Social: the platform's local user, answering as a device not signed in.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
        void Authenticate(Action<bool, string> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
    }

    internal sealed class LocalPlatform : ISocialPlatform, ILocalUser
    {
        public ILocalUser localUser => this;
        public string userName => "";
        public string id => "";
        public bool authenticated => false;
        public void Authenticate(Action<bool> callback) => callback?.Invoke(false);
        public void Authenticate(Action<bool, string> callback) => callback?.Invoke(false, "Not signed in on this device");
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        public static ISocialPlatform Active { get; set; } = new LocalPlatform();
        public static ILocalUser localUser => Active.localUser;
    }
}
