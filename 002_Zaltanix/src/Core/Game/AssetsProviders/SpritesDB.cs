/*
 * Keeps sprite entries grouped by packing tag and writes them as JSON to a fixed project path.
 * Each tag maps to an AtlasData that collects name and guid pairs, and Add creates that atlas the
 * first time a tag is seen. The index-based accessors follow the dictionary's enumeration order,
 * so an index names the same atlas in GetAtlasAt and DeleteAtlas. Save serializes the object
 * itself, which reaches the private dictionary through its JsonProperty attribute.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zaltanix.Core.Game.AssetsProviders
{
    public class SpritesDB
    {
        public const string PATH = "Assets/Resources/Atlas.json";

        [JsonProperty]
        private Dictionary<string, AtlasData> atlases = new Dictionary<string, AtlasData>();

        public int AtlasCount
        {
            get
            {
                return atlases.Count;
            }
        }

        public int SpritesCount
        {
            get
            {
                int total = 0;

                foreach (var atlas in atlases.Values)
                {
                    total += atlas.Count;
                }

                return total;
            }
        }

        /// <summary>
        /// Adding ("ui", "a", g1) and then ("ui", "b", g2) gives one atlas holding two sprites, so
        /// AtlasCount is 1 and SpritesCount is 2.
        /// </summary>
        internal void Add(string packingTag, string name, string guid)
        {
            if (!atlases.ContainsKey(packingTag))
            {
                var atlas = new AtlasData(packingTag);
                atlases.Add(packingTag, atlas);
            }

            atlases[packingTag].AddSprite(name, guid);
        }

        internal List<string> GetAllPackingTags()
        {
            return new List<string>(atlases.Keys);
        }

        public void Save()
        {
            string content = JsonConvert.SerializeObject(this);

            // Any existing file is deleted and a new one is opened with FileMode.Create; disposing
            // the StreamWriter flushes the content to disk.
            if (System.IO.File.Exists(PATH))
            {
                System.IO.File.Delete(PATH);
            }

            using (var stream = new System.IO.FileStream(PATH, System.IO.FileMode.Create))
            {
                stream.Position = 0;
                using (var writer = new System.IO.StreamWriter(stream))
                {
                    writer.Write(content);
                }
            }
        }

        /// <summary>
        /// Returns the live dictionary, so changes made by callers alter this database directly and
        /// are what Save writes.
        /// </summary>
        internal Dictionary<string, AtlasData> GetAllSprites()
        {
            return atlases;
        }

        /// <summary>
        /// An out-of-range index makes ElementAt throw, and the exception is logged and turned into
        /// null. For example, with two atlases, index 2 returns null, so callers must check for
        /// null.
        /// </summary>
        internal AtlasData GetAtlasAt(int index)
        {
            try
            {
                return atlases.Values.ElementAt(index);
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
            }
            return null;
        }

        /// <summary>
        /// Unlike GetAtlasAt, an out-of-range index here throws to the caller.
        /// </summary>
        internal void DeleteAtlas(int index)
        {
            var key = atlases.Keys.ElementAt(index);
            atlases.Remove(key);
        }
    }

}
