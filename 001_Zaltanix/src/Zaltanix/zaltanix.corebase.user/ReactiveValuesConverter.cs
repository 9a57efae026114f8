using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UniRx;

namespace zaltanix.corebase.user
{
    /// <summary>
    /// Reads a table of plain values into a table of reactive values, keeping the reactive values
    /// already there, so their subscribers hear the new values.
    /// </summary>
    public class ReactiveValuesConverter<T> : JsonConverter<Dictionary<string, ReactiveProperty<T>>>
    {
        public override Dictionary<string, ReactiveProperty<T>> ReadJson(JsonReader reader, Type objectType, Dictionary<string, ReactiveProperty<T>> existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Existing ReactiveProperty objects are reused so their subscriptions stay attached.
            // Keys absent from the JSON keep their old values.
            var values = existingValue ?? new Dictionary<string, ReactiveProperty<T>>();
            foreach (var entry in serializer.Deserialize<Dictionary<string, T>>(reader))
            {
                ReactiveProperty<T> value;
                if (!values.TryGetValue(entry.Key, out value))
                {
                    value = values[entry.Key] = new ReactiveProperty<T>();
                }
                // ReactiveProperty does not notify when the new value equals the old one.
                value.Value = entry.Value;
            }
            return values;
        }

        public override void WriteJson(JsonWriter writer, Dictionary<string, ReactiveProperty<T>> value, JsonSerializer serializer)
        {
            // Written as a plain key-value object, so ReadJson reads it back.
            var values = new Dictionary<string, T>();
            foreach (var entry in value)
            {
                values[entry.Key] = entry.Value.Value;
            }
            serializer.Serialize(writer, values);
        }
    }
}
