/*
 * Holds a chapter's saved state, its id and whether it is unlocked, with no behavior of its own.
 */
using static Zaltanix.ZombiesWar.Systems.GameModeGenerator;
using Zaltanix.Frameworks.MVC;
using UnityEngine;
using Zaltanix.ZombiesWar.Gameplay;
using Newtonsoft.Json;

namespace Zaltanix.ZombieWar.Game.Model
{
    public class ChapterModel
    {
        public string id;
        public bool unlocked;
    }
}
