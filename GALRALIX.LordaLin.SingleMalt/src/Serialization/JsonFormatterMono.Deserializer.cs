using System.Collections.Generic;
using System.Json;
using System.Linq;

namespace GALRALIX.LordaLin.SingleMalt.Serialization
{
  internal sealed partial class JsonFormatterMono
  {
    /// <summary>
    /// Inverts <see cref="ToJsonValue"/>: an object with a type key becomes a
    /// <see cref="DistilledObject"/> of that type, any other object a plain map, an array a list,
    /// and a date constructor string a <see cref="System.DateTimeOffset"/>.
    /// </summary>
    private object FromJsonValue(JsonValue value)
    {
      if (value == null)
        return null;
      switch (value.JsonType)
      {
        case JsonType.Object:
          var members = (JsonObject)value;
          var typeName = members.FirstOrDefault(m => m.Key == JsonTypeMoniker.TypeKey);
          if (typeName.Key == null)
            return members.ToDictionary(m => m.Key, m => FromJsonValue(m.Value));
          var distilledObject = DistilledObject.Create(JsonTypeMoniker.Get(UseTypeMapping).Parse((string)typeName.Value));
          foreach (var member in members.Where(m => m.Key != JsonTypeMoniker.TypeKey))
            distilledObject.Add(member.Key, FromJsonValue(member.Value));
          return distilledObject;
        case JsonType.Array:
          return ((JsonArray)value).Select(FromJsonValue).ToArray();
        case JsonType.String:
          var text = (string)value;
          return (object)TryParseDateConstructor(text) ?? RestoreEscapedForwardSlashes(text);
        default:
          return ((JsonPrimitive)value).Value;
      }
    }
  }
}
