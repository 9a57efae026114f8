namespace zaltanix.core.model.character
{
    /// <summary>
    /// A character the player owns, as saved on the server.
    /// </summary>
    public class CharacterDynamicModel
    {
        public string id;
        public string templateId;
        public int level;
        public int fragments;
        public int xp;
        public int current_health;
        public string[] inventories = new string[0];
    }
}
