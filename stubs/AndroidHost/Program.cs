// Stand-in for the phone's start of the app: it starts the app as the phone does, then prints what
// the screen shows until its input ends.
using AndroidHost;

await Start.RunAsync();
using var refresh = new Timer(_ => AndroidPlatform.MainThread.Post(state => Screen.Refresh(), null), null, 0, 250);
await Task.Run(() =>
{
    while (Console.ReadLine() != null)
    {
    }
});
Screen.Refresh();
