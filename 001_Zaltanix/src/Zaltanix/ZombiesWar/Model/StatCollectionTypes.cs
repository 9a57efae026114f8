/*
 * Fixed list of stat kinds for code that needs to visit each one in turn.
 */
namespace Zaltanix.ZombiesWar.Model
{
    public static class StatCollectionTypes
    {
        /// <summary>
        /// Holds eleven entries. Readonly only stops the field from being replaced; the array's
        /// elements can still be reassigned.
        /// </summary>
        public static readonly EStat[] StatTypes = new EStat[]
        {
            EStat.AttackRange,
            EStat.AttackSpeed,
            EStat.Damage,
            EStat.FireResistance,
            EStat.Health,
            EStat.MeleeResistance,
            EStat.MovementSpeed,
            EStat.RangedResistance,
            EStat.SightRange, 
            EStat.AttackType,
            EStat.HordeCount
        };
    }
}
