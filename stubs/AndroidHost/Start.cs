// Stand-in for the phone's start of the app (the platform's launcher activity): the same steps,
// and no more.
using Reskin.Soundboard.Core.Helpers;
using Reskin.Soundboard.Core.Pages;
using Xamarin.Forms;

namespace AndroidHost
{
    public static class Start
    {
        public static async Task<AppPage> RunAsync()
        {
            AndroidPlatform.Init();
            await AndroidPlatform.MainThread;
            Screen.Attach();
            await SettingsHelper.InitializeSettings();

            var app = new AppPage();
            Application.Current = app;
            app.SendStart();
            Screen.Show(app.MainPage);
            return app;
        }
    }
}
