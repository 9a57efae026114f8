/*
 * Looks up a colour by key; ColorLibrary implements it from its editor entries.
 */
using UnityEngine;

namespace Zaltanix.Core.Game.Utils
{
    public interface IColorLibrary
    {
        Color GetAssociatedColor(string key);
    }
}
