using System.Collections.Generic;
using Newtonsoft.Json;

namespace Zaltanix.Core.Game.AssetsProviders
{
    /// <summary>
    /// The sprites packed under one packing tag, by name, with their asset guid.
    /// </summary>
    public class AtlasData
    {
        [JsonProperty]
        private string tag;

        [JsonProperty]
        private Dictionary<string, string> sprites = new Dictionary<string, string>();

        public AtlasData(string tag)
        {
            this.tag = tag;
        }

        public int Count
        {
            get { return sprites.Count; }
        }

        public void AddSprite(string name, string guid)
        {
            sprites[name] = guid;
        }
    }
}
