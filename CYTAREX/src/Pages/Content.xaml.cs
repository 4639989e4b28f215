/*
 * Shows one content entry on a page, looked up by key in a local Realm database. The entry's
 * stored JSON is parsed into a tree of content items, and each item is rendered into the
 * XAML-defined mainStack: text becomes an HTML label, an image opens a full-size page when tapped,
 * and a section becomes a collapsible expander built by recursion. Any other item becomes a
 * tappable bar that opens a video page, a checklist page, another Content page or the system
 * browser. The expanders scroll mainScroll, so rendering relies on both named XAML elements
 * existing after InitializeComponent.
 */
using System;
using System.Linq;
using CYTAREX.Models;
using CYTAREX;
using Realms;
using System.IO;
using Xamarin.CommunityToolkit.UI.Views;
using System.Drawing;
using Xamarin.Essentials;
using Xamarin.Forms;
using Color = Xamarin.Forms.Color;

namespace CYTAREX.Pages
{
    public partial class Content : ContentPage
    {
        /// <summary>
        /// Tap handler that pushes a new SearchPage onto the navigation stack.
        /// </summary>
        async void Onclick(Object sender, EventArgs e)
        {
            await Navigation.PushAsync(new SearchPage());
        }

        /// <summary>
        /// Builds the page with no key, so nothing is loaded and the title keeps its XAML value.
        /// </summary>
        public Content()
        {
            InitializeComponent();
            this.Content.BackgroundColor = Color.White;
            
        }
        /// <summary>
        /// The key is both the page title and the Name matched against stored entries; FillView
        /// must run after InitializeComponent because it fills mainStack.
        /// </summary>
        public Content(String key)
        {
            InitializeComponent();
            this.Content.BackgroundColor = Color.White;
            this.PageTitle.Text = key;
            FillView(key);
        }
        void FillView(String key)
        {
            // Looks up the entry named key and renders it; an empty query leaves the page blank.
            String documentPath;
            if (Device.RuntimePlatform.Equals("Android"))
            {
                documentPath = System.Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            }
            else
            {
                documentPath = System.Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            }
            // Opens, or creates, a file named default.realm in the user's documents folder.
            var config = new RealmConfiguration(Path.Combine(documentPath, "default.realm"));
            
            try
            {
                // The realm is disposed when the try block ends, which is after the entry's Text
                // has been copied into a string and the whole view has been built.
                using var realm = Realms.Realm.GetInstance(config);
                var contentquery = realm.All<ContentObj>().Where(c => c.Name == key);
                // Several entries with the same Name are allowed; only the first is shown.
                if(contentquery != null && contentquery.Count() > 0)
                {
                    try
                    {
                        String textResponse = contentquery.ToList().First().Text;
                        // The entry's Text field holds JSON for the content tree. If parsing or
                        // rendering throws, the error is written out and the page keeps whatever
                        // was already added to mainStack.
                        var result = CYTAREX.Models.Contents.FromJson(textResponse);
                        AddContentToView(result.content, key, false);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine($"Error showing the content of {key}. {e.Message}");
                    }
                }
            } catch (Realms.Exceptions.RealmFileAccessErrorException ex)
            {
                Console.WriteLine($"Error creating or opening the\n                realm file. {ex.Message}");
            }
           
        }
        /// <summary>
        /// Renders contents in order. With isNested false, items go straight into mainStack; with
        /// isNested true, they go into a fresh layout that is wrapped in an expander titled key and
        /// appended to parentStack, which must then be non-null.
        /// </summary>
        void AddContentToView(CYTAREX.Models.Contents[] contents, string key, bool isNested, StackLayout parentStack = null)
        {
            var nestedStackLayout = new StackLayout();
            
            for(int c = 0; c < contents.Count(); c++)
            {
                // Declared inside the loop so each tap closure below captures its own item rather
                // than the last one.
                CYTAREX.Models.Contents content = contents[c];
                if (content.Type.Equals("text", StringComparison.OrdinalIgnoreCase))
                {

                    var contextText = new CYTAREX.Views.HtmlLabel();
                    contextText.Margin = 10;
                    contextText.Text = content.Text;

                    contextText.TextColor = Xamarin.Forms.Color.Black;
                    if (isNested)
                    {
                        nestedStackLayout.Children.Add(contextText);
                    }
                    else
                    {
                        mainStack.Children.Add(contextText);
                    }

                }
                else if (content.Type.Equals("image", StringComparison.OrdinalIgnoreCase))
                {
                    Image imageView = new Image();
                    // The image is loaded from a local file named by FileName; the same name is
                    // handed to ImagePage on tap.
                    imageView.Source = ImageSource.FromFile(content.FileName);
                    TapGestureRecognizer tapGestureImageView = new TapGestureRecognizer();
                    tapGestureImageView.Tapped += async (s, e) =>
                    {
                        await Navigation.PushAsync(new ImagePage(key, content.FileName));
                    };
                    imageView.GestureRecognizers.Add(tapGestureImageView);
                    if (isNested)
                    {
                        nestedStackLayout.Children.Add(imageView);
                    }
                    else
                    {
                        mainStack.Children.Add(imageView);
                    }

                    // A description is optional; a null or empty one adds no caption.
                    if (content.Description != null && content.Description.Length > 0)
                    {
                        var contextText = new CYTAREX.Views.HtmlLabel();
                       


                        contextText.Padding = 10;
                        contextText.Text = content.Description;
                        contextText.TextColor = Xamarin.Forms.Color.Black;
                        contextText.FontSize = 16;
                        if (isNested)
                        {
                            nestedStackLayout.Children.Add(contextText);
                        }
                        else
                        {
                            mainStack.Children.Add(contextText);
                        }
                    }
                }
                else if (content.Type.Equals("section", StringComparison.OrdinalIgnoreCase))
                {
                    // A section renders through a recursive call with isNested set. Its
                    // Description becomes the header text, and its items go into a new nested
                    // layout that ends up in an expander appended to mainStack, or, for a section
                    // inside a section, to the enclosing section's layout.
                    AddContentToView(content.SectionContent, content.Description,true, isNested ? nestedStackLayout : mainStack);
                }
                else
                {
                    // Every other type, including video, checklist, link and unknown types, is
                    // drawn as a tappable bar; only the first three get a tap action.
                    if (isNested)
                    {
                        addContentLinkToLayout(content, nestedStackLayout);
                    }
                    else
                    {
                        addContentLinkToLayout(content, mainStack);
                    }
                    
                }
              
            }
            // The section header is built only after all of the section's items have been added,
            // so the expander holds the complete nested layout.
            if (isNested)
            {
                StackLayout box = new StackLayout();
                RelativeLayout relativeLayout = new RelativeLayout();
                relativeLayout.HeightRequest = 24;

                var arrowMoreImage = new Image { Source = ImageSource.FromFile("arrow_more") };

                BoxView boxView = new BoxView
                {
                    BackgroundColor = Xamarin.Forms.Color.FromHex("#1C74CC"),
                    HeightRequest = 50,
                    CornerRadius = 25
                };
                // Rounded bar starting at 10% of the width; for a 400-wide parent it starts at x =
                // 40.
                relativeLayout.Children.Add(
                    boxView,
                    Constraint.RelativeToParent((parent) =>
                    {
                        return parent.Width * 0.1;
                    })
                );

                BoxView boxView2 = new BoxView
                {
                    BackgroundColor = Xamarin.Forms.Color.FromHex("#1C74CC"),
                    HeightRequest = 50,
                    WidthRequest = 200
                };

                // Gives the rounded bar 85% of the width, so at 400 it runs from 40 to 380.
                RelativeLayout.SetWidthConstraint(boxView, Constraint.RelativeToParent((parent) =>
                {
                    return parent.Width * 0.85;
                }));

                // Added after the rounded bar, so this square box is drawn over it, starting at
                // the parent's own X.
                relativeLayout.Children.Add(
                    boxView2,
                    Constraint.RelativeToParent((parent) =>
                    {
                        return parent.X;
                    })
                );
                // Title label at 5% of the width; its y is 0.4 of the header's height, which is
                // 9.6 for the requested 24.
                relativeLayout.Children.Add(
                    new Label
                    {
                        TextColor = Xamarin.Forms.Color.White,
                        FontSize = 20,
                        Text = key
                    },
                    Constraint.RelativeToParent((parent) =>
                    {
                        return parent.Width * 0.05;
                    }),
                    Constraint.RelativeToView(relativeLayout, (parent, sibling) =>
                    {
                        return parent.Height * 0.4;
                    })

                );

                // The arrow sits at 85% of the width and at half the height, y = 12 for 24. The
                // tap handler swaps its image.
                relativeLayout.Children.Add(
                    arrowMoreImage,
                    Constraint.RelativeToParent((parent) =>
                    {
                        return parent.Width * 0.85;
                    }),
                    Constraint.RelativeToParent((parent) =>
                    {
                        return parent.Height * 0.5;
                    })

                );

                // Fixed 24-high title row followed by a 25-high transparent spacer; together they
                // form the expander's header.
                StackLayout boxExpanderTitle = new StackLayout
                {
                    HeightRequest = 24,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children =
                    {
                       relativeLayout
                        

                    }
                    
                };
                var spacer = new BoxView { Color = Xamarin.Forms.Color.Transparent, HeightRequest = 25 };

                
                box.Children.Add(boxExpanderTitle);
                box.Children.Add(spacer);



                var expander = new Expander
                {
                    Header = box,
                };

                var expanderGesture = new TapGestureRecognizer();
                // When the expander is open, the arrow switches to arrow_less and mainScroll
                // animates so the expander is centred; when it is closed, the arrow goes back to
                // arrow_more.
                expanderGesture.Tapped +=async (s, e) =>
                {
                    if (expander.IsExpanded)
                    {
                        arrowMoreImage.Source = ImageSource.FromFile("arrow_less");
                        await mainScroll.ScrollToAsync(expander, ScrollToPosition.Center, true);
                    }
                    else
                    {
                        arrowMoreImage.Source = ImageSource.FromFile("arrow_more");
                        
                    }

                };
                box.GestureRecognizers.Add(expanderGesture);
                // The nested items become the expander's collapsible body.
                expander.Content = nestedStackLayout;

                // Each expander gets its own ScrollView before it is added to the enclosing stack.
                ScrollView scroll = new ScrollView() { Content = expander };
                parentStack.Children.Add(scroll);
            }
        }
        /// <summary>
        /// Draws one link bar for linkContent: a blue rounded bar with a square blue box over its
        /// right part and the item's Description in white. The bar is appended to stack with a
        /// 10-high spacer after it.
        /// </summary>
        void addContentLinkToLayout(CYTAREX.Models.Contents linkContent, StackLayout stack)
        {

            RelativeLayout relativeLayout = new RelativeLayout();
            relativeLayout.HeightRequest = 24;


            BoxView boxView = new BoxView
            {
                BackgroundColor = Xamarin.Forms.Color.FromHex("#1C74CC"),
                HeightRequest = 36,
                CornerRadius = 18
            };
            // Rounded bar begins at 10% of the width and is given 80% of it below; for a 400-wide
            // parent it spans 40 to 360.
            relativeLayout.Children.Add(
                boxView,
                Constraint.RelativeToParent((parent) =>
                {
                    return parent.Width * 0.1;
                })
            );

            BoxView boxView2 = new BoxView
            {
                BackgroundColor = Xamarin.Forms.Color.FromHex("#1C74CC"),
                HeightRequest = 36,
                WidthRequest = 150
            };
            RelativeLayout.SetWidthConstraint(boxView, Constraint.RelativeToParent((parent) =>
            {
                return parent.Width * 0.8;
            }));

            // Square box at 75% of the width, 150 wide, drawn over the rounded bar because it is
            // added later; at 400 it covers 300 to 450.
            relativeLayout.Children.Add(
                boxView2,
                Constraint.RelativeToParent((parent) =>
                {
                    return parent.Width * 0.75;
                }));
            // Label at 15% of the width and 0.4 of the height, so 60 and 9.6 for a 400 by 24 bar.
            relativeLayout.Children.Add(
                new Label
                {
                    TextColor = Xamarin.Forms.Color.White,
                    FontSize = 16,
                    Text = linkContent.Description
                },
                Constraint.RelativeToParent((parent) =>
                {
                    return parent.Width * 0.15;
                }),
                Constraint.RelativeToView(relativeLayout, (parent, sibling) =>
                {
                    return parent.Height * 0.4;
                })

            );

            StackLayout box = new StackLayout
            {
                HeightRequest = 24,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                   relativeLayout

                }

            };
            var spacer = new BoxView { Color = Xamarin.Forms.Color.Transparent, HeightRequest = 10 };


            stack.Children.Add(box);
            stack.Children.Add(spacer);


            // The recognizer goes on the outer box, so a tap anywhere on the bar triggers it.
            addGestureListenerToLayout(box, linkContent);

        }
        /// <summary>
        /// Picks the tap action from linkContent.Type, ignoring case. Video and checklist items
        /// push their own pages with the whole item, and link items open Destination. For any other
        /// type the recognizer is added with no handler, so taps do nothing.
        /// </summary>
        void addGestureListenerToLayout(StackLayout stack, CYTAREX.Models.Contents linkContent)
        {
            var tapGestureRecognizer = new TapGestureRecognizer();
            if (linkContent.Type.Equals("video", StringComparison.OrdinalIgnoreCase))
            {
                tapGestureRecognizer.Tapped += async (s, e) =>
                {

                    await Navigation.PushAsync(new VideoPage(linkContent));


                };
            }
            else if (linkContent.Type.Equals("checklist", StringComparison.OrdinalIgnoreCase))
            {
                tapGestureRecognizer.Tapped += async (s, e) =>
                {
                    await Navigation.PushAsync(new ChecklistPage(linkContent));

                };
            }
            else if (linkContent.Type.Equals("link", StringComparison.OrdinalIgnoreCase))
            {
                tapGestureRecognizer.Tapped += async (s, e) =>
                {
                    // External is read through Value, so a link item with a null External throws
                    // when tapped.
                    if (linkContent.External.Value)
                    {
                        // Destination must be an absolute URI; new Uri throws UriFormatException
                        // otherwise.
                        await Browser.OpenAsync(new Uri(linkContent.Destination), BrowserLaunchMode.SystemPreferred);
                    }
                    else
                    {
                        // An internal link opens another Content page, so Destination is treated
                        // as the key of another stored entry.
                        await Navigation.PushAsync(new Content(linkContent.Destination));
                    }

                };
            }
            stack.GestureRecognizers.Add(tapGestureRecognizer);
        }
    }
    /// <summary>
    /// Trigger action for an Expander whose Invoke does nothing when fired.
    /// </summary>
    public class ExpanderTapped : TriggerAction<Expander>
    {

        protected override void Invoke(Expander sender)
        {
        }
    }
}
