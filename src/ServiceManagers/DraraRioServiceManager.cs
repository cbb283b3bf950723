/*
 * Exposes an external REST API to COM clients through two blocking calls. Each call builds its own
 * HttpClient on BaseUri, which comes from the EXTERNAL_API_BASEURI environment variable or a
 * built-in fallback. Each call also adds TokenKey and PartnerId as request headers.
 * GetMixtureTasks returns the raw response body, or an empty string if anything throws.
 * SendMixtureRecipe passes the recipe JSON through MixtrureRationDto and JsonHelper before posting
 * it, and its exceptions reach the caller.
 */
using DraraRio.Domain.DataTransferObjects;
using DraraRio.Domain.Model;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net.Http;
using System.Runtime.InteropServices;

namespace DraraRio.Domain.ServiceManagers
{
    /// <summary>
    /// AutoDual exposes the public methods to COM with a generated dual interface, which is why
    /// parameters and results are plain strings and DateTime.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public class DraraRioServiceManager : IDraraRioServiceManager
    {
        public string GetMixtureTasks(string TokenKey, string PartnerId, string MixtureFormattedFeedStuffId, DateTime FromDate, DateTime TomDate)
        {
            try
            {
                // Only the date part is sent, as year-month-day. The ration filter is appended
                // only when it is non-blank.
                string Action = "GetMixtasksAsync?From=" + FromDate.ToString("yyyy-MM-dd") + "&To=" + TomDate.ToString("yyyy-MM-dd");
                if (!string.IsNullOrWhiteSpace(MixtureFormattedFeedStuffId))
                    Action += "&ExternalRationId=" + MixtureFormattedFeedStuffId;

                using (var httpClient = new HttpClient())
                {
                    httpClient.BaseAddress = new Uri(BaseUri);
                    httpClient.DefaultRequestHeaders.Add("TokenKey", TokenKey);
                    httpClient.DefaultRequestHeaders.Add("PartnerId", PartnerId);
                    // Blocks on the async calls and returns the body even for an error status
                    // code.
                    return httpClient.GetAsync(Action).Result.Content.ReadAsStringAsync().Result;

                }
            }
            catch (Exception)
            {
                // Any failure, whether a bad base address, a network error or a timeout, returns
                // an empty string, which callers cannot tell apart from an empty reply.
                return "";
            }
        }

        public string SendMixtureRecipe(string TokenKey, string PartnerId, string ManageRationGroups, string UpdateNumberOfAnimals, string MixtureRationRecipe)
        {
            using (var httpClient = new HttpClient())
            {
                httpClient.BaseAddress = new Uri(BaseUri);
                httpClient.DefaultRequestHeaders.Add("TokenKey", TokenKey);
                httpClient.DefaultRequestHeaders.Add("PartnerId", PartnerId);
                httpClient.DefaultRequestHeaders.Add("ManageRationGroups", ManageRationGroups);
                httpClient.DefaultRequestHeaders.Add("UpdateNumberOfAnimals", UpdateNumberOfAnimals);
                // Round-tripping the JSON through the DTO drops any field the DTO lacks. Malformed
                // JSON throws here uncaught.
                var jsonContent = JsonHelper.GetJsonContent(JsonConvert.DeserializeObject<MixtrureRationDto>(MixtureRationRecipe));
                // HttpResponseMessage.ToString returns a status and header summary, not the
                // response body.
                return httpClient.PostAsync("CreateAndUpdateRationAsync", jsonContent).Result.ToString();
            }
        }

        private static void WriteFile(JsonContent result, string fileName)
        {
            string strPath = @"C:\Temp\Drarario\Result\";
            using (StreamWriter sw = File.CreateText(strPath + fileName + DateTime.Today.ToString("yyyyMMdd hh:mm") + ".txt"))
            {
                JsonSerializer serializer = new JsonSerializer();
                serializer.Serialize(sw, result);
            }
        }

        /// <summary>
        /// The base must end with a slash, or relative actions would replace its last path segment.
        /// </summary>
        private readonly string BaseUri = Environment.GetEnvironmentVariable("EXTERNAL_API_BASEURI") ?? "https://api.drarario.net/api/External/";
        private readonly string fieldDel = ";";
        private readonly string newline = "||";
    }
}
