// Stand-in for the LiveCam and Settings web services: a small working replacement on 127.0.0.1.
// The app's URLs name hosts that don't exist here; it reaches this server through the proxy
// setting (HTTP_PROXY), so requests arrive in proxy form and are routed on host and path. The
// cams, categories and settings come from a JSON file; counts and likes change with the calls and
// are kept in memory.
using System.Text.Json.Nodes;

namespace LiveCamApi
{
    public class LiveCamServer
    {
        private const string LiveCamHost = "service.livecam.example";
        private const string SettingsHost = "service.settings.example";

        private readonly JsonObject _data;
        private readonly Dictionary<int, int> _likes = new Dictionary<int, int>();
        private int _lastLikeId;

        public LiveCamServer(string dataFile)
        {
            _data = JsonNode.Parse(File.ReadAllText(dataFile)).AsObject();
        }

        /// <summary>
        /// What it serves: project, settings, categories and liveCamData; a change is served from
        /// the next call on.
        /// </summary>
        public JsonObject Data => _data;

        public string Project => (string)_data["project"];

        public JsonArray Cams => _data["liveCamData"].AsArray();

        /// <summary>
        /// Starts listening on 127.0.0.1:port (0 picks a free port); the address is in Urls.
        /// </summary>
        public async Task<WebApplication> StartAsync(int port)
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
            var app = builder.Build();

            app.MapGet("/LiveCamApi/LiveCamData/{project}", (string project) =>
                ForProject(project, () => Json(new JsonObject { ["liveCamData"] = Cams.DeepClone() }))).RequireHost(LiveCamHost);
            app.MapGet("/LiveCamApi/Category/{project}", (string project) =>
                ForProject(project, () => Json(new JsonObject { ["categories"] = _data["categories"].DeepClone() }))).RequireHost(LiveCamHost);
            app.MapGet("/SettingsApi/api/getallsettings", (string projectName) =>
                ForProject(projectName, () => Json(_data["settings"]))).RequireHost(SettingsHost);

            app.MapPost("/LiveCamApi/LiveCamData/IncreaseViewCountOfLiveCam", async (HttpRequest request) =>
            {
                var cam = FindCam((await request.ReadFormAsync())["LiveCamId"]);
                if (cam == null)
                    return Results.NotFound();
                Add(cam, "viewCount", 1);
                return Results.Ok();
            }).RequireHost(LiveCamHost);

            app.MapPost("/LiveCamApi/LiveCamData/LikeLiveCam", async (HttpRequest request) =>
            {
                var cam = FindCam((await request.ReadFormAsync())["LiveCamId"]);
                if (cam == null)
                    return Json(new JsonObject { ["likeId"] = 0 });
                lock (_likes)
                {
                    _likes[++_lastLikeId] = (int)cam["id"];
                    Add(cam, "likeCount", 1);
                    return Json(new JsonObject { ["likeId"] = _lastLikeId });
                }
            }).RequireHost(LiveCamHost);

            app.MapPost("/LiveCamApi/LiveCamData/DislikeLiveCam", async (HttpRequest request) =>
            {
                int.TryParse((await request.ReadFormAsync())["LikeId"], out var likeId);
                lock (_likes)
                {
                    if (!_likes.Remove(likeId, out var camId))
                        return Results.NotFound();
                    Add(FindCam(camId.ToString()), "likeCount", -1);
                    return Results.Ok();
                }
            }).RequireHost(LiveCamHost);

            await app.StartAsync();
            return app;
        }

        private IResult ForProject(string project, Func<IResult> result) =>
            project == Project ? result() : Results.NotFound();

        private static IResult Json(JsonNode node) => Results.Text(node.ToJsonString(), "application/json");

        private JsonObject FindCam(string id) =>
            Cams.OfType<JsonObject>().FirstOrDefault(c => ((int)c["id"]).ToString() == id);

        private static void Add(JsonObject cam, string field, int amount)
        {
            lock (cam)
                cam[field] = (int)cam[field] + amount;
        }
    }
}
