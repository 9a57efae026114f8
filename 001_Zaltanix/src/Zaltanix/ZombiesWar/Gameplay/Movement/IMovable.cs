/*
 * Movement component with a settable speed that can be initialized. It moves to or toward
 * positions, turns to look at points or directions, and tests which way it faces. It can stop, and
 * it reports whether its path and its looking have finished.
 */
using Zaltanix.ZombiesWar.Utils.Behaviours;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Gameplay.Movement
{
    public interface IMovable : IInitializable
    {
        float MovementSpeed { get; set; }

        void Move(Vector3 position);

        void MoveTowards(Vector3 targetPosition);

        void LookAt(Vector3 point);

        void RotateTowards(Vector3 direction);

        bool IsLookingAtPoint(Vector3 point);

        bool IsLookingInDirection(Vector3 direction);

        void Stop();

        bool HasFinishedPath { get; }

        bool HasFinishedLooking { get; }
    }
}
