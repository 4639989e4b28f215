/*
 * Sets up the app once when it is constructed: it records version history, enables the
 * experimental media element flag, runs the community toolkit init, loads the XAML, forces the
 * light theme and opens the main menu inside a navigation stack. The lifecycle overrides do
 * nothing.
 */
namespace CYTAREX
{
    using CYTAREX.Pages;
    using Xamarin.CommunityToolkit.Initializer;
    using Xamarin.Essentials;
    using Xamarin.Forms;

    public partial class App : Application
    {
        ///<summary> Define glabal variables, commonly accessed </summary>
        public static double ScreenWidth;

        public static double ScreenHeight;

        public App()
        {
            VersionTracking.Track();

            // The flag is set before the XAML loads so that any MediaElement it creates is
            // allowed.
            Xamarin.Forms.Device.SetFlags(new string[] { "MediaElement_Experimental" });

            new XCTInitCaller().CallInit();

            InitializeComponent();

            Xamarin.Forms.Application.Current.UserAppTheme = OSAppTheme.Light;

            // Wrapping the menu in a NavigationPage lets later pages use Navigation.PushAsync.
            MainPage = new NavigationPage(new MainMenu());
        }

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
