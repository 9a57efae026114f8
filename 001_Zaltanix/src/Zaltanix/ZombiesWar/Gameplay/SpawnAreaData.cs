/*
 * Spawn settings for one character type. Level, amount, cooldown and radius are each given as a
 * minimum and maximum pair.
 */
namespace  Zaltanix.ZombiesWar.Gameplay
    {
    public struct SpawnAreaData
        {
        public string CharacterType;
        public int MinLevel;
        public int MaxLevel;
        public int MinAmount;
        public int MaxAmount;
        public float MinCooldown;
        public float MaxCooldown;
        public float MinRadius;
        public float MaxRadius;
        }
    }
