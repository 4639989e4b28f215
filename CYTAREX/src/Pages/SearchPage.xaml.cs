/*
 * Builds a searchable list of help headings from the local Realm database and filters it as the
 * user types. The constructor reads every top-level heading in name order, then its direct
 * children, and stores each one as a ListItem. Each item's searchable Text is the heading name
 * followed by the tag-stripped text of the first stored content with the same name.
 * SearchTextChange filters that shared list and appends a snippet around the match to each hit's
 * display Name. OnTap opens the tapped heading by its base name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Realms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Environment = System.Environment;
using CYTAREX.Models;


namespace CYTAREX.Pages
{
    /// <summary>
    /// NameHolder keeps the heading's base name, while Name is what the list shows and can carry a
    /// search snippet.
    /// </summary>
    public class ListItem
    {
        public string Name { get; set; }
        public string NameHolder { get; set; }
        public Color TextColor { get; set; }
        public string Text { get; set; }

        /// <summary>
        /// Always rebuilds Name from NameHolder, so an earlier suffix is replaced rather than added
        /// to.
        /// </summary>
        public void changeName(string newNameString)
        {
            Name = NameHolder + newNameString;
        }
    }

    public partial class SearchPage : ContentPage
    {
        public SearchPage()
        {
            InitializeComponent();

            Content.BackgroundColor = Color.White;
            listview.BackgroundColor = Color.White;

            string folder;

            if (Device.RuntimePlatform.Equals("Android"))
            {
                folder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            }
            else
            {
                folder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            }
            var config = new RealmConfiguration(System.IO.Path.Combine(folder, "default.realm"));

            try
            {
                // The realm is disposed when the try block ends, so every item is copied into
                // plain strings before that point.
                using var realm = Realm.GetInstance(config);

                // A null Parent marks a top-level heading; children are added only through each
                // parent's Children below.
                IOrderedQueryable<Heading> updatedHeadings = realm.All<Heading>().Where(h => h.Parent == null).OrderBy(h => h.Name);

                if (updatedHeadings != null && updatedHeadings.Count() > 0)
                {
                    foreach (Heading parent in updatedHeadings)
                    {
                        IQueryable<ContentObj> parentDownload = realm.All<ContentObj>().Where(c => c.Name == parent.Name);
                        string text = parent.Name;
                        if (parentDownload != null && parentDownload.Count() > 0)
                        {
                            try
                            {
                                // Only the first stored content with a matching name is indexed;
                                // if the JSON cannot be parsed, the error is written out and the
                                // text is just the heading name.
                                Contents[] contentItems = Contents.FromJson(parentDownload.ToList().First().Text).content;
                                for (int i = 0; i < contentItems.Count(); i++)
                                {

                                    var item = contentItems[i];
                                    if (item.Type.ToLower().Equals("text"))
                                    {
                                        // The lazy pattern removes each tag separately, and pieces
                                        // are joined with no separator: "Intro" plus "<p>Hi</p>"
                                        // gives "IntroHi". A null Text here throws, and the catch
                                        // keeps whatever was appended before it.
                                        text = text + Regex.Replace(item.Text, "<.*?>", string.Empty);
                                    }
                                    else if (item.Type.ToLower().Equals("section"))
                                    {
                                        for (int j = 0; j < item.SectionContent.Count(); j++)
                                        {
                                            var secItem = item.SectionContent[j];
                                            text = text + Regex.Replace(secItem.Text ?? string.Empty, "<.*?>", string.Empty);
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine($"Error reading the content of {parent.Name}. {ex.Message}");
                            }

                        }
                        // Each child is added right after its parent, so the list reads parent,
                        // its children, then the next parent.
                        list.Add(new ListItem { Name = parent.Name, Text = text, TextColor = Color.Black, NameHolder = parent.Name });


                        //child heading
                        if (parent.Children != null && parent.Children.Count() > 0)
                        {
                            foreach (Heading child in parent.Children)
                            {
                                IQueryable<ContentObj> childDownload = realm.All<ContentObj>().Where(c => c.Name == child.Name);

                                string childText = child.Name;
                                if (childDownload != null && childDownload.Count() > 0)
                                {
                                    try
                                    {
                                        Contents[] contentItems = Contents.FromJson(childDownload.ToList().First().Text).content;
                                        for (int i = 0; i < contentItems.Count(); i++)
                                        {

                                            var item = contentItems[i];
                                            if (item.Type.ToLower().Equals("text"))
                                            {
                                                childText = childText + Regex.Replace(item.Text, "<.*?>", string.Empty);
                                            }
                                            else if (item.Type.ToLower().Equals("section"))
                                            {
                                                for (int j = 0; j < item.SectionContent.Count(); j++)
                                                {
                                                    var secItem = item.SectionContent[j];
                                                    childText = childText + Regex.Replace(secItem.Text ?? string.Empty, "<.*?>", string.Empty);
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Console.WriteLine($"Error reading the content of {child.Name}. {ex.Message}");
                                    }

                                }
                                list.Add(new ListItem { Name = child.Name, Text = childText, TextColor = Color.Black, NameHolder = child.Name });
                            }
                        }
                    }
                    
                }

                // Reached only if opening the realm succeeded; other exception types are not
                // caught here.
                listview.ItemsSource = list;
            }
            catch (Realms.Exceptions.RealmFileAccessErrorException ex)
            {
                Console.WriteLine($@"Error creating or opening the
                realm file. {ex.Message}");
            }
        }

        /// <summary>
        /// Field initializers run before the constructor body, so this list exists when the
        /// constructor fills it.
        /// </summary>
        List<ListItem> list = new List<ListItem>();

        void SearchTextChange(object sender, TextChangedEventArgs e)
        {
            listview.BeginRefresh();
            // Clearing the search resets each display name to the base name plus a space and shows
            // the full list again.
            if (string.IsNullOrWhiteSpace(e.NewTextValue))
            {
                foreach (ListItem item in list) {
                    item.changeName(" ");
                }
                listview.ItemsSource = list;
            }
            else
            {
                // The filter builds a new list, but its items are the same objects as in list, so
                // changeName below also alters the full list.
                var newItems = new List<ListItem>(
                    list.Where(i => i.Name.Contains(e.NewTextValue, StringComparison.OrdinalIgnoreCase) || i.Text.Contains(e.NewTextValue, StringComparison.OrdinalIgnoreCase)).ToList());

                foreach (ListItem item in newItems) {
                    int maxlength = 70;
                    string temp = item.Text;
                    int index = temp.IndexOf(e.NewTextValue, StringComparison.OrdinalIgnoreCase);
                    // When the term matches only the name, index is -1 and Name keeps whatever
                    // suffix it already had.
                    if (index != -1) {
                        int length = 0;
                        // The snippet starts about 20 characters before the match, moved forward
                        // to just after the next space. If no space follows, IndexOf gives -1 and
                        // start becomes 0.
                        int start = index - 20;
                        if (start < 0)
                        {
                            start = 0;
                        } else {
                            start = temp.IndexOf(" ", start) + 1;
                        }
                        if ((start + maxlength) > temp.Length)
                        {
                            length = (temp.Length) - start;
                        } else {
                            // Here length first holds an end position, then becomes the distance
                            // to the first space at or after it. Example: Text of 200 characters
                            // with a match at 50 gives start 30, a space at 33 makes start 34, the
                            // end 104 moves to a space at 108, so length is 74.
                            length = start + maxlength;
                            if (temp.IndexOf(" ", length) != -1) { 
                                length = (temp.IndexOf(" ", length)) - start;
                            } else {
                                // With no later space the snippet is cut at exactly 70 characters.
                                length = maxlength;
                            }
                        }

                        string newString = temp.Substring(start, length);
                        item.changeName(": ..." + newString + "...");
                    }
                }
                
                listview.ItemsSource = newItems;
            }

            listview.EndRefresh();
        }

        void OnTap(object sender, ItemTappedEventArgs e)
        {
            ListItem item = e.Item as ListItem;
            // NameHolder is passed instead of Name, because Name may hold the snippet text.
            Navigation.PushAsync(new Content(item.NameHolder));
        }
    }
}
