/*
 * Combines a character's saved data with its game-specific template and exposes values read from
 * both. The typed template is kept in FullTemplate alongside the base Character's own template.
 * The spell properties reuse the template's per-level stat arrays under other names, indexed by
 * the saved level. Evolution checks compare owned fragments with the amount needed for the next
 * level.
 */
using System.Collections.Generic;
using zaltanix.core.model.character;
using zaltanix.corebase;
using Zaltanix.Frameworks.MVC;
using Zaltanix.ZombiesWar.Model;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Characters
{
    public class ZombiesWarCharacterModel : Character, IModel
    {
        public ZombiesWarCharacterModel(ZombiesWarCharacterStaticModel template, ZombiesWarCharacterDynamicModel data,
            Dictionary<string, LevelingStaticModel> leveling, Dictionary<string, Inventory> inventories) : 
            base(template, data, leveling, inventories)
        {
            FullTemplate = template;
        }

        public ZombiesWarCharacterStaticModel FullTemplate { get; private set; }

        /// <summary>
        /// Maps each rarity to a fixed opaque color; an unhandled rarity fails a debug assertion
        /// and falls back to white.
        /// </summary>
        public static Color GetRarityColor(ERarity rarity)
        {
            switch (rarity)
            {
                case ERarity.Common:
                    return new Color32(0x6E, 0x6C, 0x7D, 0xFF);
                case ERarity.Rare:
                    return new Color32(0x67, 0x91, 0x12, 0xFF);
                case ERarity.Epic:
                    return new Color32(0x71, 0x20, 0x96, 0xFF);
                case ERarity.Legendary:
                    return new Color32(0xD8, 0xAB, 0x09, 0xFF);
                case ERarity.Premium:
                    return new Color32(0xEC, 0x00, 0x00, 0xFF);
                default:
                    Debug.Assert(false, "GetRarityColor in Character isn't defined for rarity " + rarity);
                    break;
            }

            return Color.white;
        }

        public ERarity Rarity
        {
            get
            {
                return FullTemplate.Rarity;
            }
        }

        public int HordeCount
        {
            get
            {
                return FullTemplate.HordeCount;
            }
        }

        /// <summary>
        /// Stored levels are zero-based, so level 0 displays as 1.
        /// </summary>
        public int VisualLevel
        {
            get { return base.Data.level+1; }
        }

        /// <summary>
        /// Spell values reuse character stat arrays at the saved level: heal from HP, duration from
        /// SightRange, radius from AttackRange and ticks per second from AttackSpeed.
        /// </summary>
        public int SpellHealAmount
        {
            get { return FullTemplate.HP[base.Data.level]; }
        }

        public float SpellDamageAmount
        {
            get { return FullTemplate.Damage[base.Data.level]; }
        }

        public Model.Battle.EDamageType SpellDamageType
        {
            get { return FullTemplate.DamageType; }
        }

        public float SpellRadius
        {
            get { return FullTemplate.AttackRange[base.Data.level]; }
        }

        public float SpellDuration
        {
            get
            {
                return FullTemplate.SightRange[base.Data.level];
            }
        }

        public float SpellTicksPerSecond
        {
            get { return FullTemplate.AttackSpeed[base.Data.level]; }
        }

        public bool SpellIsOneShot
        {
            get { return FullTemplate.IsOneShot; }
        }

        public string Id
        {
            get { return base.Data.id; }
            set { base.Data.id = value; }
        }

        /// <summary>
        /// Reads the entry for the level after the current one, so EvolutionQuantity needs an entry
        /// at Level + 1 or this throws.
        /// </summary>
        public int RequiredFragmentsToEvolve
        {
            get { return base.Template.EvolutionQuantity[base.Level + 1]; }
        }

        public bool ReadyToEvolve
        {
            // Evolving is possible once owned fragments reach or exceed that requirement.
            get { return base.Fragments >= RequiredFragmentsToEvolve; }
        }

        public bool ShowIsNew
        {
            get; set;
        }
    }
}
