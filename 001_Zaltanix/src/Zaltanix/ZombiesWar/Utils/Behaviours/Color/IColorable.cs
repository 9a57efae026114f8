/*
 * Component that can be initialized; it paints a color and exposes its initial and current colors.
 */
using UnityEngine;

namespace Zaltanix.ZombiesWar.Utils.Behaviours.Color
{
    public interface IColorable : IInitializable
    {
        UnityEngine.Color InitialColor { get; }

        UnityEngine.Color CurrentColor { get; }

        void Paint(UnityEngine.Color color);
    }
}
