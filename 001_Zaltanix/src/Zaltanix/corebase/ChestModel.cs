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
    }
}
