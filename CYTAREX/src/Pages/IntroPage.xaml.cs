/*
 * Fills the intro label from a Realm database: the constructor opens default.realm in the
 * documents folder, finds the ContentObj record named IntroductionText and, if its text is
 * non-empty, shows it; otherwise the label keeps its XAML text.
 */
using System;
using System.IO;
using System.Linq;
using Realms;
using Realms.Exceptions;
using Xamarin.Forms;
using CYTAREX.Models;
using Xamarin.Forms.Xaml;

namespace CYTAREX.Pages
{
    public partial class IntroPage : ContentPage
    {
        public IntroPage()
        {
            InitializeComponent();

            Content.BackgroundColor = Color.White;

            string path;
            if (Device.RuntimePlatform.Equals("Android"))
            {
                path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
            }
            else
            {
                path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            }

            RealmConfiguration config = new RealmConfiguration(Path.Combine(path, "default.realm"));
            try
            {
                // The using declaration disposes the realm when the try block ends, after the
                // label has been set.
                using var realm = Realm.GetInstance(config);
                var contents = realm.All<ContentObj>().Where(c => c.Name == "IntroductionText");
                if (contents != null && contents.Count() > 0)
                {
                    // Any failure while reading the first match is caught here, leaving the label
                    // unchanged.
                    try
                    {
                        string xml = contents.ToList().First().Text;
                        if ((xml != null) && (xml.Count() > 0))
                        {
                            labelIntro.Text = xml;
                        }
                    }
                    catch (Exception x)
                    {
                    }
                }
            }
            catch (RealmFileAccessErrorException x)
            {
                // Only file access errors are logged here; other exceptions from opening the realm
                // propagate out of the constructor.
                Console.WriteLine("Error creating or opening the\n" +
                                  $"                realm file. {x.Message}");
            }
        }
    }
}
