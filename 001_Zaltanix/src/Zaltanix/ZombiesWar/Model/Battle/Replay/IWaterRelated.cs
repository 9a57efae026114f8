/*
 * Replay data that carries an integer amount of water.
 */
namespace Zaltanix.ZombiesWar.Model.Battle.Replay
{
    public interface IWaterRelated
    {
        int WaterAmount { get; }
    }
}
