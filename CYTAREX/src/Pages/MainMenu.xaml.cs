/*
 * Shows the app's main menu, where tapping one of three stacks pushes a new page onto the
 * navigation stack. On first launch it also shows the terms of use. It does this by setting and
 * saving a "LaunchedBefore" application property, then reading the text of the ContentObj named
 * "TOS" from a Realm file and showing it in an alert.
 */
using System;
using System.Linq;
using Realms.Exceptions;
using CYTAREX.Models;
using Realms;
using System.IO;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CYTAREX.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainMenu : ContentPage
    {
        async void Onclick(object sender,EventArgs e)
        {
            await Navigation.PushAsync(new SearchPage());
        }
        public MainMenu()
        {
            InitializeComponent();
            Content.BackgroundColor = Color.White;
            // Each recognizer pushes a fresh page per tap, so repeated taps stack new page
            // instances.
            var Disc = new TapGestureRecognizer();
            Disc.Tapped += async (s, e) =>
            {                
                await Navigation.PushAsync(new Submenu("Types of Trace Evidence", "Discipline"));
            };

            TypeOfEvidenceStack.GestureRecognizers.Add(Disc);

            var Type = new TapGestureRecognizer();
            Type.Tapped += async (s, e) =>
            {
                await Navigation.PushAsync(new Submenu("Types of Crime Scenes", "Type"));
            };
            TypeOfSceneStack.GestureRecognizers.Add(Type);

            var AboutAppInfo = new TapGestureRecognizer();
            AboutAppInfo.Tapped+= async (s, e) =>
            {
                await Navigation.PushAsync(new IntroPage());
            };
            AboutAppStack.GestureRecognizers.Add(AboutAppInfo);

            // displayTOS is async void and not awaited, so the constructor returns before the
            // alert appears.
            if (!Application.Current.Properties.ContainsKey("LaunchedBefore"))
            {
                //firstRun
            displayTOS();
            }
        }

        private async void displayTOS()
        {
            // The flag is saved before the Realm read, so if the read fails or no TOS row exists,
            // the terms are still never shown on later launches.
            Application.Current.Properties["LaunchedBefore"] = true;
            await Application.Current.SavePropertiesAsync();

            string realmFolder;
            if (Device.RuntimePlatform.Equals("Android"))
            {
                realmFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            }
            else
            {
                realmFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            }

            var config = new RealmConfiguration(Path.Combine(realmFolder, "default.realm"));

            try
            {

                // The using declaration keeps the realm open until the try block ends, after the
                // awaited alert closes.
                using var realm = Realms.Realm.GetInstance(config);
                var TOS = realm.All<ContentObj>().Where(c => c.Name == "TOS");
                // The Count check keeps First from throwing when no row is named "TOS".
                if (TOS != null && TOS.Count() > 0)
                {
                    await DisplayAlert("Terms of Use", TOS.ToList().First().Text, "OK");
                }

            }
            catch (RealmFileAccessErrorException ex)
            {
                Console.WriteLine("Error creating or opening the\n                realm file. " + ex.Message);
            }
        }
    }
}
