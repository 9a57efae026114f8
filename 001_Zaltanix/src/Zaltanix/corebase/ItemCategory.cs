namespace zaltanix.corebase
{
    /// <summary>
    /// The groups an item template lists in its categories; the game's data names none yet.
    /// </summary>
    public enum ItemCategory
    {
    }
}
