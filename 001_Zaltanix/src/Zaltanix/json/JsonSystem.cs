/*
 * Serializes with JsonConvert's default settings, no custom converters or formatting.
 */
using Newtonsoft.Json;

namespace zaltanix.json
{
  public class JsonSystem : IJsonSystem
  {
      public string SerializeObject(object value)
      {
          return JsonConvert.SerializeObject(value);
      }
  }
}
