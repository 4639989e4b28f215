/*
 * Prepares local storage and then starts the Xamarin.Forms app. On creation it copies the bundled
 * default.realm asset into the documents folder if no copy exists there. It then initialises
 * Xamarin.Essentials and Xamarin.Forms and loads the shared App.
 */
using System;
using System.IO;
using Android.App;
using Android.OS;

namespace CYTAREX.Droid
{
    [Activity(Label = "CYTAREX", MainLauncher = true)]
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Every page opens default.realm in the documents folder; the first launch puts the
            // bundled database there.
            string realmPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "default.realm");
            // The check means the copy is made once, so a database already in the documents folder
            // is not replaced by the bundled one.
            if (!File.Exists(realmPath))
            {
                using (Stream asset = Assets.Open("default.realm"))
                using (FileStream file = File.Create(realmPath))
                {
                    asset.CopyTo(file);
                }
            }

            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            Xamarin.Forms.Forms.Init(this, savedInstanceState);
            LoadApplication(new App());
        }
    }
}
