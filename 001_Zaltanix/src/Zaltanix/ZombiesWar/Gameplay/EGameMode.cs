/*
 * Game modes: normal, fight survivors, survive horde and kill boss.
 */
namespace Zaltanix.ZombiesWar.Gameplay
    {
    public enum EGameMode
        {
        Normal,
        FightSurvivors,
        SurviveHorde,
        KillBoss
        }
    }
