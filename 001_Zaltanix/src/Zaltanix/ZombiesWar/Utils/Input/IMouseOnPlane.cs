/*
 * Maps the pointer onto a plane and exposes that plane and the current point on it. It takes a
 * raycast camera and converts plane positions to points inside the area. It can be enabled or
 * disabled, show or hide its area, and show a mouse indicator at a given size. It is also
 * tickable.
 */
using Zaltanix.ZombiesWar.Utils.Behaviours;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Utils.Input
{
    public interface IMouseOnPlane : IInitializable, ITickable
    {
        Plane Plane { get; }

        Vector3 PointOnPlane { get; }

        Camera RaycastCamera { set; }

        void RefreshMouseIndicator(bool showMouseIndicator, GameObject mouseIndicator, Vector3 position);

        Vector3 ConvertToPointInside(Vector3 planePosition);

        void Enable();

        void Disable();

        void ShowArea();

        void HideArea();

        void ShowMouseIndicator(float size);

        void HideMouseIndicator();


    }
}
