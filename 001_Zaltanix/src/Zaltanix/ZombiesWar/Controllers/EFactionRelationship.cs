/*
 * Three relationship kinds between factions: friendly, neutral and enemy.
 */
namespace Zaltanix.ZombiesWar.Controllers
{
    public enum EFactionRelationship
    {
        Friendly,

        Neutral,

        Enemy,
    }
}
