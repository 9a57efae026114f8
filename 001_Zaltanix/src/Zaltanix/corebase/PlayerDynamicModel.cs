namespace zaltanix.corebase
{
    /// <summary>
    /// A player as saved: the ids of the characters it owns.
    /// </summary>
    public class PlayerDynamicModel
    {
        public string id;
        public string[] ownedCharactersId = new string[0];
    }
}
