/*
 * Fills each player's OwnedCharacters with the characters whose ids are listed in the player's
 * data, looking them up in the injected character warehouse.
 */
using zaltanix.corebase;
using zaltanix.core.model.character;
using Zaltanix.Core.Game.Base.Warehouses;
using Zenject;

namespace zaltanix.corebase
{
    public class PlayerWarehouse : DataWarehouse<Player>
    {
        [Inject]
        public IWarehouse<Character> CharactersWarehouse;


        protected override bool ResolveReferences(Player model)
        {
            bool value = true;

            for (int i = 0; i < model.Data.ownedCharactersId.Length; i++)
            {
                Character character = CharactersWarehouse.Find(model.Data.ownedCharactersId[i]);

                // An unknown id is skipped and makes the result false, while the other characters
                // are still added.
                if (character == null)
                {
                    value = false;
                    continue;
                }

                model.OwnedCharacters.Add(character);
            }

            return value;
        }
    }
}
