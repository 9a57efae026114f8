using System;

namespace zaltanix.coreserver
{
    /// <summary>
    /// Where the game's server is and the session it gave; the calls read both.
    /// </summary>
    [Serializable]
    public class CoreServerSettings
    {
        public string url = "http://127.0.0.1:8080";
        public string session;
        public bool AvoidSocialLinking;
    }
}
