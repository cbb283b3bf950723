/*
 * Tests DraraRioServiceManager against a local HTTP listener that answers one request and keeps
 * what it received. Each test points EXTERNAL_API_BASEURI at a free loopback port, makes a
 * synchronous manager call, and then awaits the captured request to check its method, URL, headers
 * and body. That environment variable is process-wide state, and these tests rewrite it before
 * each call. One further test checks that JsonHelper writes long values as JSON strings.
 */
using DraraRio.Domain.Model;
using DraraRio.Domain.ServiceManagers;
using Newtonsoft.Json;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;

namespace DraraRio.Domain.Tests
{
    public class DraraRioServiceManagerTests
    {
        /// <summary>
        /// Holds the method and raw URL as one string, so a single equality check covers the path
        /// and the query.
        /// </summary>
        private record Received(string Request, WebHeaderCollection Headers, string Body);

        /// <summary>
        /// Points EXTERNAL_API_BASEURI at a listener on 127.0.0.1 that answers one request.
        /// </summary>
        private static Task<Received> Serve(int status, string body)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(PointAtFreePort());
            // The listener is started before this method returns, so it already accepts
            // connections when the test's blocking manager call runs, and only the wait for the
            // request moves to the background task.
            listener.Start();
            return Task.Run(async () =>
            {
                var context = await listener.GetContextAsync();
                var received = new Received(context.Request.HttpMethod + " " + context.Request.RawUrl,
                    (WebHeaderCollection)context.Request.Headers, await new StreamReader(context.Request.InputStream).ReadToEndAsync());
                context.Response.StatusCode = status;
                context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(body));
                // Closing sends the reply, and stopping right afterwards means the listener serves
                // exactly one request and then frees the port.
                context.Response.Close();
                listener.Stop();
                return received;
            });
        }

        private static string PointAtFreePort()
        {
            // Port 0 lets the system choose a free loopback port, and the probe is stopped so that
            // HttpListener can bind that same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var prefix = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            // The api/External/ suffix is what the expected request lines show in front of the
            // action names.
            Environment.SetEnvironmentVariable("EXTERNAL_API_BASEURI", prefix + "api/External/");
            return prefix;
        }

        [Fact]
        public async Task GetMixtureTasks_AsksForTheDaysAndRation_AndReturnsTheBody()
        {
            var api = Serve(200, "[{\"Id\":\"T1\"}]");
            IDraraRioServiceManager manager = new DraraRioServiceManager();
            // The start time is 23:30, yet the request below has From=2026-03-01, so only the date
            // part reaches the query.
            Assert.Equal("[{\"Id\":\"T1\"}]", manager.GetMixtureTasks("tok", "P1", "R1", new DateTime(2026, 3, 1, 23, 30, 0), new DateTime(2026, 3, 7)));
            var received = await api;
            Assert.Equal("GET /api/External/GetMixtasksAsync?From=2026-03-01&To=2026-03-07&ExternalRationId=R1", received.Request);
            Assert.Equal("tok", received.Headers["TokenKey"]);
            Assert.Equal("P1", received.Headers["PartnerId"]);

            api = Serve(401, "no token");
            // A blank ration id leaves the ExternalRationId parameter out of the query, and the
            // body of the 401 reply is still returned as the result.
            Assert.Equal("no token", new DraraRioServiceManager().GetMixtureTasks("", "P1", " ", new DateTime(2026, 3, 1), new DateTime(2026, 3, 7)));
            Assert.Equal("GET /api/External/GetMixtasksAsync?From=2026-03-01&To=2026-03-07", (await api).Request);

            // The variable now points at a port with no listener, and the failed connection yields
            // an empty string rather than an exception.
            PointAtFreePort();
            Assert.Equal("", new DraraRioServiceManager().GetMixtureTasks("tok", "P1", "R1", DateTime.Today, DateTime.Today));
        }

        [Fact]
        public async Task SendMixtureRecipe_PostsTheRecipeWithItsHeaders()
        {
            var api = Serve(200, "");
            IDraraRioServiceManager manager = new DraraRioServiceManager();
            // The Unknown property must not appear in the sent body while 12.5 keeps its form, so
            // the recipe is not forwarded as the raw text.
            var recipe = "{\"RationName\":\"Cows\",\"ExternalRationId\":\"R1\",\"Unknown\":1,\"ExternalIngredients\":[{\"AmountPerRation\":12.5}]}";
            // The result starts with the reply's status code text.
            Assert.StartsWith("StatusCode: 200", manager.SendMixtureRecipe("tok", "P1", "true", "false", recipe));
            var received = await api;
            Assert.Equal("POST /api/External/CreateAndUpdateRationAsync", received.Request);
            Assert.Equal(new[] { "tok", "P1", "true", "false" },
                new[] { "TokenKey", "PartnerId", "ManageRationGroups", "UpdateNumberOfAnimals" }.Select(name => received.Headers[name]));
            Assert.Contains("\"RationName\":\"Cows\",\"ExternalRationId\":\"R1\"", received.Body);
            Assert.Contains("\"AmountPerRation\":12.5", received.Body);
            Assert.DoesNotContain("Unknown", received.Body);

            // Input that is not JSON ends in a JsonException rather than a returned string.
            Assert.ThrowsAny<JsonException>(() => manager.SendMixtureRecipe("tok", "P1", "true", "false", "not json"));
        }

        [Fact]
        public async Task GetJsonContent_WritesLongsAsStrings()
        {
            // 9007199254740993 is 2^53 + 1, which a double cannot hold exactly, so it has to be
            // written as a string; the int stays a number because only long values are written as
            // strings.
            var content = JsonHelper.GetJsonContent(new { Big = 9007199254740993L, Small = 7 });
            Assert.Equal("{\"Big\":\"9007199254740993\",\"Small\":7}", await content.ReadAsStringAsync());
            Assert.Equal("application/json; charset=utf-8", content.Headers.ContentType.ToString());
        }
    }
}
