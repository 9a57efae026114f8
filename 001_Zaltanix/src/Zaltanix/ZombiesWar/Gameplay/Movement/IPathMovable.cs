/*
 * Adds a Move overload that follows an array of positions as a path.
 */
using Zaltanix.ZombiesWar.Utils.Behaviours;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Gameplay.Movement
{
    public interface IPathMovable : IMovable, IInitializable
    {
        void Move(Vector3[] path);
    }
}
