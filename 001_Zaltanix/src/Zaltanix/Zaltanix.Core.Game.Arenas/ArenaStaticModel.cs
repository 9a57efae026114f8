namespace Zaltanix.Core.Game.Arenas
{
    /// <summary>
    /// An arena of the static data. It is completed once the statistic it names passes
    /// complete_amount; variant orders the arenas from 0.
    /// </summary>
    public class ArenaStaticModel
    {
        public string id;
        public string statistic;
        public int complete_amount;
        public int variant;
        public string scene;
        public int min_elo;
        public string[] unlock_templates;
    }
}
