using System.Collections.Generic;
using zaltanix.corebase;

namespace zaltanix.core.model.character
{
    /// <summary>
    /// An owned character: its template joined with its saved data and inventories.
    /// </summary>
    public class Character
    {
        public Character(CharacterStaticModel template, CharacterDynamicModel data,
            Dictionary<string, LevelingStaticModel> leveling, Dictionary<string, Inventory> inventories)
        {
            Template = template;
            Data = data;
            Leveling = leveling;
            Inventories = inventories;
        }

        public CharacterStaticModel Template { get; private set; }

        public CharacterDynamicModel Data { get; private set; }

        public Dictionary<string, LevelingStaticModel> Leveling { get; private set; }

        /// <summary>
        /// Keyed by the inventory's template id.
        /// </summary>
        public Dictionary<string, Inventory> Inventories { get; private set; }

        /// <summary>
        /// Set by the character warehouse from the template's evolution_target.
        /// </summary>
        public Character EvolutionTarget { get; set; }

        public string TemplateId
        {
            get { return Data.templateId; }
        }

        public int Level
        {
            get { return Data.level; }
        }

        public int Fragments
        {
            get { return Data.fragments; }
        }
    }
}
