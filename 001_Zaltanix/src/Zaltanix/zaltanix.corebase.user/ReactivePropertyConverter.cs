using System;
using Newtonsoft.Json;
using UniRx;

namespace zaltanix.corebase.user
{
    /// <summary>
    /// Reads and writes a reactive value as its plain value, so the server's user JSON fills the
    /// model's reactive fields and their subscribers hear the change.
    /// </summary>
    public class ReactivePropertyConverter<T> : JsonConverter<ReactiveProperty<T>>
    {
        public override ReactiveProperty<T> ReadJson(JsonReader reader, Type objectType, ReactiveProperty<T> existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var property = existingValue ?? new ReactiveProperty<T>();
            property.Value = serializer.Deserialize<T>(reader);
            return property;
        }

        public override void WriteJson(JsonWriter writer, ReactiveProperty<T> value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, value.Value);
        }
    }
}
