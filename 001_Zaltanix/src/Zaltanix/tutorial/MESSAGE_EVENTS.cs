namespace zaltanix.tutorial
{
    /// <summary>
    /// What the menus tell the running tutorial through TutorialMessageEvent.
    /// </summary>
    public enum MESSAGE_EVENTS
    {
        ASK_TUTORIAL_START,
        GACHA_OPENED,
        GACHA_FINISHED,
        GACHA_CLOSED,
        MESSAGE_EVENT_OPEN_INFO_CHEST,
        MESSAGE_EVENT_CLICK_OPEN_CHEST,
        MESSAGE_EVENT_START_UNLOCK_CHEST,
        SHOW_LEVEL_BUTTON,
        SHOW_LEVEL_MENU,
        OPEN_MENU_COLLECTION,
        FireSelectedCharacter,
        SHOW_CONTINUE,
        UI_LEVEL_POPUP_CLOSED,
        ARMORY_BUTTON,
        MAIN_BUTTONS
    }
}
