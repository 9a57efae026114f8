/*
 * Component that can be initialized and whose transparency is set from an alpha value.
 */
namespace Zaltanix.ZombiesWar.Utils.Behaviours.Color
{
    public interface IAlphaBlendable : IInitializable
    {
        void SetTransparency(float alpha);
    }
}
