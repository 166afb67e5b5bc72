// Stand-in for the phone's start of the app: it starts the app as the phone does, then prints what
// the screen shows until its input ends.
using AndroidHost;

await Start.RunAsync();
using var refresh = new Timer(_ => Screen.Refresh(), null, 0, 250);
while (Console.ReadLine() != null)
{
}
Screen.Refresh();
