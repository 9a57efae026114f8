/*
 * Two-sided faction choice: player or enemy.
 */
namespace Zaltanix.ZombiesWar.PlayMaker.Actions
{
	public enum EFaction
	{
		Player, Enemy
	}
}
