/*
 * Slot states: free, unlocking, prepared to open and occupied.
 */
namespace Zaltanix.ZombiesWar.Ui.Widgets
    {
    public enum SlotState
        {
        free,

        unlocking,

        preparedToOpen,

        occupied
        }
    }
