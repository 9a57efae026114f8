namespace zaltanix.corebase
{
    /// <summary>
    /// A chest the player holds, joining its saved data with its template.
    /// </summary>
    public class ChestModel
    {
        public ChestDynamicModel data;
        public ChestStaticModel template;

        public void Init(ChestDynamicModel data, ChestStaticModel template)
        {
            this.data = data;
            this.template = template;
        }

        public string Id
        {
            get { return data.id; }
        }

        /// <summary>
        /// An event chest starts a battle (event_name) instead of being looted.
        /// </summary>
        public bool IsEvent
        {
            get { return !string.IsNullOrEmpty(template.event_name); }
        }

        /// <summary>
        /// The number its arena's id ends with, as in ARENA_2.
        /// </summary>
        public int Zone
        {
            get
            {
                int zone;
                int.TryParse(data.arena.Substring(data.arena.LastIndexOf('_') + 1), out zone);
                return zone;
            }
        }
    }
}
