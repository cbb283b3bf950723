using Newtonsoft.Json;
using System;
using System.Globalization;

namespace DraraRio.Domain.Model
{
    /// <summary>
    /// Writes long and long? values as JSON strings, so that values beyond 2^53 keep their digits;
    /// reads a long back from a string or a number.
    /// </summary>
    public class LongAsStringConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(long) || objectType == typeof(long?);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;
            return Convert.ToInt64(reader.Value, CultureInfo.InvariantCulture);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(((long)value).ToString(CultureInfo.InvariantCulture));
        }
    }
}
