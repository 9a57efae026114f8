/*
 * Character save data type for this game; it adds no members to CharacterDynamicModel.
 */
using zaltanix.core.model.character;
using Newtonsoft.Json;
using UnityEngine;
using Zaltanix.ZombieWar.Game.Model;

namespace Zaltanix.ZombiesWar.Characters
{
    public class ZombiesWarCharacterDynamicModel : CharacterDynamicModel
    {
        public ZombiesWarCharacterDynamicModel()
        {
        }
    }
}
