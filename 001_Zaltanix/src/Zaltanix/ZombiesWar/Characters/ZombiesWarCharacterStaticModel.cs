using System;
using zaltanix.core.model.character;
using zaltanix.core.model.crafting;
using Newtonsoft.Json;
using UnityEngine;
using Zaltanix.ZombiesWar.Systems;
using Zaltanix.ZombiesWar.Model;
using Zaltanix.ZombiesWar.Model.Battle;

namespace Zaltanix.ZombiesWar.Characters
{
    /// <summary>
    /// Static card definition loaded from JSON; the array fields hold one entry per card level.
    /// </summary>
    public class ZombiesWarCharacterStaticModel : CharacterStaticModel
    {
        /// <summary>
        /// Type of the card.
        /// </summary>
        [JsonProperty("type")]
        public ECardType Type;

        /// <summary>
        /// The card's rarity.
        /// </summary>
        [JsonProperty("rarity")]
        public ERarity Rarity;

        /// <summary>
        /// If it's a spell, describes the kind of effect an spell will produce on characters and structures.
        /// </summary>
        [JsonProperty("damage_type")]
        public EDamageType DamageType;

        /// <summary>
        /// How many water points the card costs.
        /// </summary>
        [JsonProperty("water_cost")]
        public int WaterCost;
        /// <summary>
        /// How many fuel points the card costs.
        /// </summary>
        [JsonProperty("fuel_cost")]
        public int FuelCost;
        
        /// <summary>
        /// Water waarded to the player that kills this card on a battle.
        /// </summary>
        [JsonProperty("water_reward")]
        public int WaterReward;

        /// <summary>
        /// Fuel waarded to the player that kills this card on a battle.
        /// </summary>
        [JsonProperty("fuel_reward")]
        public int FuelReward;

        /// <summary>
        /// How much time to wait to summon this card again, effective on real-time mode.
        /// </summary>
        [JsonProperty("cooldown")]
        public float CooldownDuration;

        /// <summary>
        /// Speed while walking at implicit direction at arena view (without considering collision)
        /// </summary>
        [JsonProperty("movement_speed")]
        public float MovementSpeed;

        /// <summary>
        /// Resistance when receiving melee damage
        /// </summary>
        [JsonProperty("melee_resistance")]
        public float[] MeleeResistance;

        /// <summary>
        /// Resistance when receiving ranged damage
        /// </summary>
        [JsonProperty("ranged_resistance")]
        public float[] RangedResistance;

        /// <summary>
        /// Resistance when receiving Fire damage
        /// </summary>
        [JsonProperty("fire_resistance")]
        public float[] FireResistance;

        /// <summary>
        /// Per-level damage; spells also use it as their damage amount.
        /// </summary>
        [JsonProperty("damage")]
        public float[] Damage;

        [JsonProperty("attack_speed")]
        public float[] AttackSpeed;

        /// <summary>
        /// Per-level attack range; spells also use it as their radius.
        /// </summary>
        [JsonProperty("attack_range")]
        public float[] AttackRange;

        /// <summary>
        /// Per-level sight range; spells also use it as their duration.
        /// </summary>
        [JsonProperty("sight_range")]
        public float[] SightRange;

        [JsonProperty("xp_reward")]
        public int[] XpReward;

        [JsonProperty("one_shot")]
        public bool IsOneShot;

        [JsonProperty("value_types")]
        public string[] ValueTypes;
        /// <summary>
        /// Free-form values; the first one is read as the attack angle in battle.
        /// </summary>
        [JsonProperty("values")]
        public float[] Values;

        [JsonProperty("usable")]
        public bool Usable;
        
        [JsonProperty("unlock_arena")]
        public int UnlockInArena;

        [JsonProperty("life_loss")]
        public float LifeLossPerSecond;

        [JsonProperty("count")]
        public int HordeCount;

        /// <summary>
        /// Bots only pick usable character or spell cards.
        /// </summary>
        public bool IsSelectableByBot
        {
            get
            {
                return (Type == ECardType.Character || Type == ECardType.Spell)  && Usable;
            }
        }

        /// <summary>
        /// Spell aliases below rename the shared stat arrays, so editing an array changes both
        /// meanings.
        /// </summary>
        public int[] SpellHealAmount
        {
            get { return HP; }
        }

        public float[] SpellDamageAmount
        {
            get { return Damage; }
        }

        public EDamageType SpellDamageType
        {
            get { return DamageType; }
        }

        public float[] SpellRadius
        {
            get { return AttackRange; }
        }

        public float[] SpellDuration
        {
            get
            {
                return SightRange;
            }
        }

        public float[] SpellTicksPerSecond
        {
            get { return AttackSpeed; }
        }

        public bool SpellIsOneShot
        {
            get { return IsOneShot; }
        }
    }
}
