namespace Zaltanix.Core.Game.Base.Model.Progress
{
    /// <summary>
    /// A progress record of the progress warehouse.
    /// </summary>
    public class Progress
    {
    }
}
