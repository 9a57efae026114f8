namespace Zaltanix.ZombiesWar.Systems
{
    /// <summary>
    /// The service Hela holds; nothing calls into it.
    /// </summary>
    public class Valravn
    {
    }
}
