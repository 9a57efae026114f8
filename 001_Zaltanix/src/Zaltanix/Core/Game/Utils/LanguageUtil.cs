using UnityEngine;

namespace Zaltanix.Core.Game.Utils
{
    public static class LanguageUtil
    {
        /// <summary>
        /// The name of the language the device is set to, e.g. "English".
        /// </summary>
        public static string GetDeviceLanguage()
        {
            return Application.systemLanguage.ToString();
        }
    }
}
