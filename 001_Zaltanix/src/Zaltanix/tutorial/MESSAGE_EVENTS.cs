/*
 * Notes the game posts for the tutorial, each wrapped in a TutorialMessageEvent.
 */
namespace zaltanix.tutorial
{
    /// <summary>
    /// What a TutorialMessageEvent tells the tutorial.
    /// </summary>
    public enum MESSAGE_EVENTS
    {
        /// <summary>
        /// No values are given, so each member's number is its position from 0; inserting one
        /// shifts the rest.
        /// </summary>
        ASK_TUTORIAL_START,
        ARMORY_BUTTON,
        MAIN_BUTTONS,
        FireSelectedCharacter,
        GACHA_OPENED,
        GACHA_CLOSED,
        GACHA_FINISHED,
        MESSAGE_EVENT_OPEN_INFO_CHEST,
        MESSAGE_EVENT_CLICK_OPEN_CHEST,
        MESSAGE_EVENT_START_UNLOCK_CHEST,
        OPEN_MENU_COLLECTION,
        SHOW_CONTINUE,
        SHOW_LEVEL_BUTTON,
        SHOW_LEVEL_MENU,
        UI_LEVEL_POPUP_CLOSED
    }
}
