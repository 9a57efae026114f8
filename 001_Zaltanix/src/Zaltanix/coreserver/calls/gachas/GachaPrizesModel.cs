using zaltanix.coreserver.gachas;

namespace zaltanix.coreserver.calls.gachas
{
    /// <summary>
    /// One prize as the server answers it: what it is (json: resource, item or character id),
    /// how much, and the ids it created.
    /// </summary>
    public class GachaPrizesModel
    {
        public GachaType Type;
        public string json;
        public int value;
        public bool is_new;
        public string[] characters_created;
        public string[] items_created;
    }
}
