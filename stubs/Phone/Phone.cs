// Stand-in for an Android phone, which can't be had here. It installs and launches the app as
// Android does when its icon is tapped, plays Xamarin.Forms' renderers, and shows the current page
// as text: tappable views and list rows are numbered, and inputs tap, type, pinch and go back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.App;
using Android.OS;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Phone
{
    public class Phone
    {
        static readonly object AlertSubscriber = new object();

        readonly List<Action> taps = new List<Action>();
        readonly StringBuilder shown = new StringBuilder();
        Application app;

        public bool IsRunning { get; private set; }

        /// <summary>
        /// The screen after the last input.
        /// </summary>
        public string Screen { get; private set; }

        static string Drawables => Path.Combine(AppContext.BaseDirectory, "Resources", "drawable");

        Page CurrentPage => ((NavigationPage)app.MainPage).CurrentPage;

        /// <summary>
        /// Gives the app the storage folder as its home, with its documents folder, and starts the
        /// activity that Android starts from the app's icon.
        /// </summary>
        public string Launch(string storage)
        {
            // .NET finds the documents folder as Documents in the home folder.
            Directory.CreateDirectory(Path.Combine(storage, "Documents"));
            Environment.SetEnvironmentVariable("HOME", Path.GetFullPath(storage));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
            MessagingCenter.Unsubscribe<Page, AlertArguments>(AlertSubscriber, Page.AlertSignalName);
            MessagingCenter.Subscribe<Page, AlertArguments>(AlertSubscriber, Page.AlertSignalName, (page, alert) =>
            {
                shown.AppendLine($"ALERT {alert.Title}: {alert.Message} [{alert.Cancel}]");
                // Every alert is answered at once with false, as if its cancel button had been
                // pressed, whereas a real phone keeps the dialog open until the user answers.
                alert.SetResult(false);
            });
            Type launcher = Assembly.Load("CYTAREX.Droid").GetTypes()
                .First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var activity = (FormsAppCompatActivity)Activator.CreateInstance(launcher);
            IsRunning = true;
            return Run(() =>
            {
                // OnCreate gets a null bundle, as Android passes no saved state on a fresh start.
                launcher.GetMethod("OnCreate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(activity, new object[] { null });
                app = activity.LoadedApplication;
            });
        }

        /// <summary>
        /// A number taps that item; "type TEXT" types into the search bar, "zoom SCALE" pinches
        /// the zoomable view, "back" goes back and "quit" ends.
        /// </summary>
        public string Send(string input)
        {
            input = input.Trim();
            string argument = input.Contains(' ') ? input.Substring(input.IndexOf(' ') + 1) : "";
            if (int.TryParse(input, out int number) && number >= 1 && number <= taps.Count)
            {
                return Run(taps[number - 1]);
            }
            if ((input == "type" || input.StartsWith("type ")) && Find<SearchBar>(CurrentPage).FirstOrDefault() is SearchBar searchBar)
            {
                return Run(() => searchBar.Text = argument);
            }
            if (input.StartsWith("zoom ") && double.TryParse(argument, out double scale)
                && Find<View>(CurrentPage).FirstOrDefault(v => v.GestureRecognizers.OfType<PinchGestureRecognizer>().Any()) is View zoomed)
            {
                return Run(() =>
                {
                    foreach (var pinch in zoomed.GestureRecognizers.OfType<PinchGestureRecognizer>())
                    {
                        // The pinch is always centred on the middle of the view and sent as one
                        // start, one update and one end, whereas a finger gesture sends many
                        // updates.
                        pinch.SendPinchStarted(zoomed, new Point(0.5, 0.5));
                        pinch.SendPinch(zoomed, scale, new Point(0.5, 0.5));
                        pinch.SendPinchEnded(zoomed);
                    }
                });
            }
            if (input == "back" && app.MainPage.Navigation.NavigationStack.Count > 1)
            {
                return Run(() => app.MainPage.Navigation.PopAsync());
            }
            // "back" on the first page closes the app, as Android's back button ends an activity
            // that has no page to pop.
            if (input == "back" || input == "quit")
            {
                IsRunning = false;
                return Screen = "The app is closed.\n";
            }
            return Screen = "Inputs here: an item's number, type TEXT on a search bar, zoom SCALE on a zoomable page, back, quit.\n" + Screen;
        }

        /// <summary>
        /// Runs an action on the main thread with what the app prints caught, lets the queued work
        /// finish, and draws the screen.
        /// </summary>
        string Run(Action action)
        {
            TextWriter console = Console.Out;
            var printed = new StringWriter();
            Console.SetOut(printed);
            shown.Clear();
            try
            {
                action();
                Looper.MainLooper.RunPending();
                // The page on screen is live, so its pending alerts come up now.
                CurrentPage.IsPlatformEnabled = true;
                Looper.MainLooper.RunPending();
            }
            finally
            {
                Console.SetOut(console);
            }
            return Screen = Draw() + shown.ToString() + printed;
        }

        string Draw()
        {
            taps.Clear();
            Page page = CurrentPage;
            var screen = new StringBuilder($"== {page.GetType().Name}{(string.IsNullOrEmpty(page.Title) ? "" : ": " + page.Title)} ==\n");
            foreach (ToolbarItem item in page.ToolbarItems)
            {
                screen.AppendLine($"toolbar [{Tap(((IMenuItemController)item).Activate)}] {item.Text} {Picture(item.IconImageSource)}".TrimEnd());
            }
            var lines = new List<string>();
            Draw(page, lines);
            foreach (string line in lines)
            {
                screen.AppendLine(line);
            }
            return screen.ToString();
        }

        void Draw(Element element, List<string> lines)
        {
            if (element is VisualElement visual && !visual.IsVisible)
            {
                return;
            }
            var tapGestures = (element as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
            if (tapGestures?.Count > 0)
            {
                var inside = new List<string>();
                DrawOwn((View)element, inside);
                lines.Add($"[{Tap(() => tapGestures.ForEach(g => g.SendTapped((View)element)))}] {string.Join(" ", inside)}");
                return;
            }
            if (element is ListView list)
            {
                for (int row = 0; row < list.TemplatedItems.Count; row++)
                {
                    var cell = list.TemplatedItems[row];
                    var inside = new List<string>();
                    Draw(((ViewCell)cell).View, inside);
                    int index = row;
                    lines.Add($"[{Tap(() => list.NotifyRowTapped(index, cell))}] {string.Join(" ", inside)}");
                }
                return;
            }
            if (element is View view)
            {
                DrawOwn(view, lines);
                return;
            }
            foreach (Element child in ((IElementController)element).LogicalChildren)
            {
                Draw(child, lines);
            }
        }

        void DrawOwn(View view, List<string> lines)
        {
            string text = view switch
            {
                Label label => label.Text ?? label.FormattedText?.ToString(),
                Image image => Picture(image.Source),
                CheckBox box => box.IsChecked ? "[x]" : "[ ]",
                WebView web => $"[web {(web.Source as UrlWebViewSource)?.Url}]",
                SearchBar search => $"[search: {search.Text}]",
                _ => null
            };
            if (view.Scale != 1)
            {
                lines.Add($"(scale x{view.Scale:0.##})");
            }
            if (!string.IsNullOrWhiteSpace(text))
            {
                lines.Add(text.TrimEnd());
            }
            foreach (Element child in ((IElementController)view).LogicalChildren)
            {
                Draw(child, lines);
            }
        }

        static IEnumerable<T> Find<T>(Element element) where T : Element
            => new[] { element }.Concat(((IElementController)element).LogicalChildren.SelectMany(Find<T>)).OfType<T>();

        int Tap(Action action)
        {
            taps.Add(action);
            return taps.Count;
        }

        static string Picture(ImageSource source)
        {
            if (!(source is FileImageSource file))
            {
                return "";
            }
            bool found = Directory.Exists(Drawables) && Directory.EnumerateFiles(Drawables)
                .Any(p => Path.GetFileName(p) == file.File || Path.GetFileNameWithoutExtension(p) == file.File);
            return $"[image {file.File}{(found ? "" : " missing")}]";
        }
    }
}
