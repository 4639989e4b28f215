/*
 * Drives the app end to end through a text phone: each test launches it into its own storage
 * folder, which can be seeded with a database file, then reads the screen text and sends taps,
 * typed words, zooms and back presses. A screen arrives as lines, and a bracketed number marks
 * each item that can be tapped. Tap finds an item's line by its text and sends that number, while
 * Rows strips the numbers to give the list of items. xUnit makes a new instance for each test, so
 * every test gets a new phone and a new folder, and Dispose removes the folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xunit;

// Each launch points HOME at its own storage folder, and HOME is one per process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CYTAREX.Tests
{
    /// <summary>
    /// Each test installs the app on a fresh phone, with the bundled database, and types what a
    /// user would type.
    /// </summary>
    public class AppTests : IDisposable
    {
        readonly Phone.Phone phone = new Phone.Phone();
        /// <summary>
        /// A folder name that is unique to each test instance, under the temp folder; Launch hands
        /// it to the phone, and the first-launch test launches a second phone on the same folder.
        /// </summary>
        readonly string storage = Path.Combine(Path.GetTempPath(), "cytarex-" + Guid.NewGuid());

        /// <summary>
        /// Deletes the folder recursively, along with everything the app wrote there during the
        /// test.
        /// </summary>
        public void Dispose() => Directory.Delete(storage, true);

        string Launch(string realm = null)
        {
            // With realm text given, the text is written as default.realm under Documents before
            // launch, so the app reads that file in place of the bundled data.
            if (realm != null)
            {
                Directory.CreateDirectory(Path.Combine(storage, "Documents"));
                File.WriteAllText(Path.Combine(storage, "Documents", "default.realm"), realm);
            }
            return phone.Launch(storage);
        }

        /// <summary>
        /// Taps the numbered item on screen whose line holds the text.
        /// </summary>
        string Tap(string text)
        {
            // A line counts only if it holds both the text and a bracketed number, and the first
            // such line wins: on the Hair page, Tap("Hair") would pick whichever of "Hair" or
            // "Hair checklist" comes first. First throws when no line matches, which fails the
            // test.
            string line = phone.Screen.Split('\n').First(l => l.Contains(text) && Regex.IsMatch(l, @"\[\d+\]"));
            // Sends only the digits of the line's first bracketed number; a line "[3] Hair" sends
            // "3".
            return phone.Send(Regex.Match(line, @"\[(\d+)\]").Groups[1].Value);
        }

        /// <summary>
        /// Only lines that begin with a bracketed number and one space are rows, so the toolbar
        /// line "toolbar [1] ..." is not one. Just that prefix is removed, which keeps the indent,
        /// so "[2]     Carpet Fibers" becomes "    Carpet Fibers".
        /// </summary>
        string[] Rows() => phone.Screen.Split('\n').Where(l => Regex.IsMatch(l, @"^\[\d+\] ")).Select(l => Regex.Replace(l, @"^\[\d+\] ", "")).ToArray();

        /// <summary>
        /// Reaches the Hair content page from the main menu; several tests start from there.
        /// </summary>
        string OpenHair()
        {
            Launch();
            Tap("Types of Trace Evidence");
            return Tap("Hair");
        }

        [Fact]
        public void FirstLaunchShowsTheMainMenuAndTheTermsOnce()
        {
            string screen = Launch();

            Assert.StartsWith("== MainMenu ==", screen);
            Assert.Equal(new[] { "Introduction", "Types of Crime Scenes", "Types of Trace Evidence" }, Rows());
            Assert.Contains("ALERT Terms of Use: This guide supports, and does not replace, your agency's procedures", screen);
            // A second phone on the same storage folder acts as a relaunch, and the terms alert
            // must not show again.
            Assert.DoesNotContain("ALERT", new Phone.Phone().Launch(storage));
        }

        [Fact]
        public void IntroductionShowsTheIntroductionText()
        {
            Launch();

            string screen = Tap("Introduction");

            Assert.StartsWith("== IntroPage ==", screen);
            Assert.Contains("<h2>About this guide</h2><p>A field guide for collecting <b>trace evidence</b>", screen);
        }

        [Fact]
        public void CrimeScenesListTheTypeHeadingsAndOpenTheirContent()
        {
            Launch();

            Assert.Contains("Types of Crime Scenes", Tap("Types of Crime Scenes"));
            Assert.Equal(new[] { "Burglary", "Vehicle" }, Rows());
            string screen = Tap("Burglary");
            Assert.StartsWith("== Content ==", screen);
            Assert.Contains("Check points of entry", screen);
        }

        [Fact]
        public void TraceEvidenceListsEachHeadingWithItsChildrenAfterIt()
        {
            Launch();

            Tap("Types of Trace Evidence");

            // Each child row follows its heading, indented by four spaces.
            Assert.Equal(new[] { "Fibers", "    Carpet Fibers", "    Clothing Fibers", "Hair" }, Rows());
        }

        [Fact]
        public void ContentPageShowsItsItemsAndOpensASectionOnTap()
        {
            string screen = OpenHair();

            Assert.Contains("Hair\n<p>Collect loose <b>hairs</b>", screen);
            Assert.Contains("[image hair_root.jpg]\nA pulled hair with its root.", screen);
            Assert.Equal(new[] { "[image hair_root.jpg]", "Packaging [image arrow_more]", "Collecting hairs", "Hair checklist", "See also: Fibers", "Standards for hair examination" }, Rows());
            // A section's body stays hidden until its header row is tapped; the header's arrow
            // image then changes from more to less.
            Assert.DoesNotContain("Fold each hair", screen);

            screen = Tap("Packaging");

            Assert.Contains("Packaging [image arrow_less]\nFold each hair into a paper bindle", screen);
            Assert.Contains("[image paper_bindle.jpg]", screen);
        }

        [Fact]
        public void TappingAnImageOpensItUnderThePageTitle()
        {
            OpenHair();

            string screen = Tap("[image hair_root.jpg]");

            Assert.StartsWith("== ImagePage ==", screen);
            Assert.Contains("Hair\n[image hair_root.jpg]", screen);
        }

        [Fact]
        public void ChecklistLinesCheckAndUncheckOnTap()
        {
            OpenHair();

            Assert.StartsWith("== ChecklistPage: Hair checklist ==", Tap("Hair checklist"));
            Assert.Equal(new[] { "[ ] Photograph the hair in place", "[ ] Lift it with forceps", "[ ] Package it in a bindle" }, Rows());
            Assert.Contains("[x] Lift it with forceps", Tap("Lift it"));
            // Checking one line leaves the other lines unchecked.
            Assert.Contains("[ ] Photograph the hair in place", phone.Screen);
            // Clearing the list's selection leaves every line as it was.
            ((ListView)((ContentPage)Application.Current.MainPage.Navigation.NavigationStack.Last()).Content).SelectedItem = null;
            // A second tap on the same line unchecks it.
            Assert.Contains("[ ] Lift it with forceps", Tap("Lift it"));
        }

        [Fact]
        public void VideoRowShowsTheVideosAddress()
        {
            OpenHair();

            string screen = Tap("Collecting hairs");

            Assert.StartsWith("== VideoPage: Collecting hairs ==", screen);
            Assert.Contains("[web https://videos.example.org/hair-collection.mp4]", screen);
        }

        [Fact]
        public void InternalLinkOpensItsPageAndExternalLinkTheBrowser()
        {
            OpenHair();

            Assert.Contains("Fibers\n<p>Fibers transfer on contact", Tap("See also: Fibers"));
            phone.Send("back");
            // After going back, tapping the external link only prints the address the browser
            // would open.
            Assert.Contains("Browser opens https://standards.example.org/hair", Tap("Standards for hair examination"));
        }

        [Fact]
        public void SearchFindsTheHeadingsWhoseTextHoldsAWordInAnyCase()
        {
            OpenHair();
            Assert.StartsWith("== SearchPage ==", Tap("baseline_search"));
            var all = new[] { "Burglary", "Fibers", "Carpet Fibers", "Clothing Fibers", "Hair", "Vehicle" };
            Assert.Equal(all, Rows());

            // The search word is typed in capitals, yet each hit shows its heading and an excerpt
            // in lower case between ellipses.
            phone.Send("type FOLLICLE");

            Assert.Collection(Rows(),
                row => Assert.Matches("^Burglary: \\.\\.\\..*follicle.*\\.\\.\\.$", row),
                row => Assert.Matches("^Hair: \\.\\.\\..*follicle.*\\.\\.\\.$", row));
            // Typing nothing clears the search and brings every heading back in its original
            // order.
            phone.Send("type");
            Assert.Equal(all, Rows());
            // A search row opens the same content page, with the search icon in the toolbar, as
            // the menus do.
            Assert.StartsWith("== Content ==\ntoolbar [1] iconexample [image baseline_search_black_48dp.png]\nVehicle\n", Tap("Vehicle"));

            // A picture in a section leaves the text after it searchable.
            Launch("""{"Heading":[{"name":"Glass","type":"Type"}],"ContentObj":[{"name":"Glass","text":"{\"content\":[{\"type\":\"section\",\"sectionContent\":[{\"type\":\"image\"},{\"type\":\"text\",\"text\":\"Bag each shard\"}]}]}"}]}""");
            Tap("baseline_search");
            phone.Send("type shard");
            // Single fails unless exactly one row matches.
            Assert.StartsWith("Glass: ...", Assert.Single(Rows()));
        }

        [Fact]
        public void PinchEnlargesTheContentButNeverShrinksIt()
        {
            OpenHair();

            // A pinch below 1 leaves the content at its normal size, while a pinch of 2 shows a
            // scale marker above the title.
            Assert.DoesNotContain("(scale", phone.Send("zoom 0.5"));
            Assert.Contains("(scale x2)\nHair", phone.Send("zoom 2"));
        }

        [Fact]
        public void UnreadableDatabaseLeavesEachPageWithItsTitleOnly()
        {
            // A file that cannot be read as a database: no terms alert appears, each page keeps
            // only its title, and the app keeps running.
            string screen = Launch("not a realm");

            Assert.DoesNotContain("ALERT", screen);
            Assert.DoesNotContain("About this guide", Tap("Introduction"));
            phone.Send("back");
            Tap("Types of Crime Scenes");
            Assert.Contains("Types of Crime Scenes", phone.Screen);
            Assert.Empty(Rows());
            Tap("baseline_search");
            Assert.StartsWith("== SearchPage ==", phone.Screen);
            Assert.Empty(Rows());
            Assert.True(phone.IsRunning);
        }

        [Fact]
        public void HeadingWithoutContentOpensAPageWithItsTitleOnly()
        {
            // This heading names content that the file never provides.
            Launch("{\"Heading\":[{\"name\":\"Glass\",\"type\":\"Type\",\"contentname\":\"Glass\"}]}");
            Tap("Types of Crime Scenes");

            string screen = Tap("Glass");

            // Exact equality proves that nothing follows the title.
            Assert.Equal("== Content ==\ntoolbar [1] iconexample [image baseline_search_black_48dp.png]\nGlass\n", screen);
        }
    }
}
