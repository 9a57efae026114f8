/*
 * Empty component with no fields or behaviour.
 */
using UnityEngine;
using UnityEngine.EventSystems;


namespace zaltanix.game.ui
{
    public class RemoveItemSlotWidget : MonoBehaviour
    {
    }
}
