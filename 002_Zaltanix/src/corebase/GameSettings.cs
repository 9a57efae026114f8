/*
 * Holds project-wide settings in a ScriptableObject asset created from the Zaltanix Game Settings
 * menu entry. The field initializers only seed a new asset; the values saved in the asset replace
 * them when it loads.
 */
using UnityEngine;

namespace zaltanix.corebase
{
	[CreateAssetMenu(fileName = "GameSettings", menuName = "Zaltanix/Game Settings")]
	public class GameSettings : ScriptableObject
	{
		public bool DISABLE_LOGS = false;

		public bool TUTORIAL_DISABLED = false;

		public string APP_NAME = "Game template";

		public float APP_VERSION = 0.1f;

		public string URL_APPSTORE = string.Empty;

		public string URL_GOOGLE_PLAY = string.Empty;

		public string GOOGLE_SENDER_ID = string.Empty;

		public int CLANS_CACHE_EXPIRATION_TIME = 60;

		public bool DISABLE_REBUILD_WAREHOUSES_IN_QUESTS = false;
	}
}
