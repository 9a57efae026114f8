using System.Collections.Generic;
using zaltanix.core.model.character;

namespace zaltanix.corebase
{
    /// <summary>
    /// A player; the player warehouse fills OwnedCharacters from Data.ownedCharactersId.
    /// </summary>
    public class Player
    {
        public PlayerDynamicModel Data { get; private set; }
        public List<Character> OwnedCharacters { get; private set; }

        public void Init(PlayerDynamicModel data)
        {
            Data = data;
            OwnedCharacters = new List<Character>();
        }
    }
}
