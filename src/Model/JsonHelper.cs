/*
 * Builds a UTF-8 JSON request body from any object, serializing it with the custom converter
 * registered in the settings.
 */
using Newtonsoft.Json;
using System.Net.Http;
using System.Text;

namespace DraraRio.Domain.Model
{
    public static class JsonHelper
    {
        public static HttpContent GetJsonContent(object obj)
        {
            var setting = new JsonSerializerSettings();
            setting.Converters.Add(new LongAsStringConverter());
            return new StringContent(JsonConvert.SerializeObject(obj, setting), Encoding.UTF8, "application/json");
        }
    }
}
