// Stand-in for the LiveCam and Settings web services: `LiveCamApi [port] [data file]` serves on
// 127.0.0.1 until it is stopped; the defaults are port 5080 and livecams.json beside it.
using LiveCamApi;

var port = args.Length > 0 ? int.Parse(args[0]) : 5080;
var dataFile = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "livecams.json");

var app = await new LiveCamServer(dataFile).StartAsync(port);
Console.WriteLine($"LiveCam stand-in listening on {string.Join(", ", app.Urls)}");
await app.WaitForShutdownAsync();
