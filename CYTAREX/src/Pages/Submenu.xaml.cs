/*
 * Builds a two-level list from the realm's Heading records and sends taps on to other pages. The
 * constructor opens default.realm and takes the headings of the given Type that have no Parent,
 * sorted by Name. It adds each one as a row, followed by a row for each of its Children, which are
 * left in their stored order. A tapped row pushes a Content page for that row's NameHolder, and
 * Onclick pushes a SearchPage.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Realms;
using Realms.Exceptions;
using Xamarin.Forms;
using CYTAREX.Models;

namespace CYTAREX.Pages
{
    public partial class Submenu : ContentPage
    {
        /// <summary>
        /// Lists the top-level headings of one type by name, each followed by its children,
        /// indented; a tapped row opens that heading's content page.
        /// </summary>
        public Submenu(string title, string type)
        {
            InitializeComponent();

            Content.BackgroundColor = Color.White;
            listview.BackgroundColor = Color.White;
            PageTitle.Text = title;

            var config = new RealmConfiguration(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "default.realm"));
            try
            {
                // The realm is disposed when the try block ends, so the rows copy the names they
                // need as plain strings instead of keeping Heading objects.
                using var realm = Realm.GetInstance(config);
                var list = new List<ListItem>();
                foreach (Heading parent in realm.All<Heading>().Where(h => h.Type == type && h.Parent == null).OrderBy(h => h.Name))
                {
                    // NameHolder keeps the bare name that OnTap passes on, while Name is only what
                    // the row shows, with a four-space indent for children.
                    list.Add(new ListItem { Name = parent.Name, TextColor = Color.Black, NameHolder = parent.Name });
                    foreach (Heading child in parent.Children)
                    {
                        list.Add(new ListItem { Name = "    " + child.Name, TextColor = Color.Black, NameHolder = child.Name });
                    }
                }
                listview.ItemsSource = list;
            }
            catch (RealmFileAccessErrorException ex)
            {
                // If the file can't be opened, the error is only printed and the list gets no
                // ItemsSource, so the page shows no rows.
                Console.WriteLine($"Error creating or opening the\n                realm file. {ex.Message}");
            }
        }

        async void Onclick(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new SearchPage());
        }

        async void OnTap(object sender, ItemTappedEventArgs e)
        {
            // The cast holds because ItemsSource only ever contains ListItem rows.
            await Navigation.PushAsync(new Content(((ListItem)e.Item).NameHolder));
        }
    }
}
