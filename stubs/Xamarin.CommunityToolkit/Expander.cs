// Stand-in for Xamarin.CommunityToolkit's Expander (the package is not served here): it shows
// its Header, and its Content only while IsExpanded. A tap on the header toggles IsExpanded
// before the tap handlers that a page adds to that header afterwards.
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views
{
    public class Expander : ContentView
    {
        public static readonly BindableProperty IsExpandedProperty =
            BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(Expander), false,
                                    propertyChanged: (bindable, oldValue, newValue) => ((Expander)bindable).ShowContent());

        readonly StackLayout stack = new StackLayout { Spacing = 0 };
        View header;
        View content;

        public Expander() => base.Content = stack;

        public bool IsExpanded
        {
            get => (bool)GetValue(IsExpandedProperty);
            set => SetValue(IsExpandedProperty, value);
        }

        public View Header
        {
            get => header;
            set
            {
                if (header != null)
                {
                    stack.Children.Remove(header);
                }
                header = value;
                var toggle = new TapGestureRecognizer();
                toggle.Tapped += (s, e) => IsExpanded = !IsExpanded;
                header.GestureRecognizers.Add(toggle);
                stack.Children.Insert(0, header);
            }
        }

        public new View Content
        {
            get => content;
            set
            {
                if (content != null)
                {
                    stack.Children.Remove(content);
                }
                content = value;
                stack.Children.Add(content);
                ShowContent();
            }
        }

        void ShowContent()
        {
            if (content != null)
            {
                content.IsVisible = IsExpanded;
            }
        }
    }
}
