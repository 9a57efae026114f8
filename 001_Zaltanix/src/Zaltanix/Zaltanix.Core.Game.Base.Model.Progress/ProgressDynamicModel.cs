namespace Zaltanix.Core.Game.Base.Model.Progress
{
    /// <summary>
    /// How far the player got in something that has levels (a chapter, a tutorial), by template.
    /// </summary>
    public class ProgressDynamicModel
    {
        public string id;
        public string templateId;
        public int currentLevel;
    }
}
