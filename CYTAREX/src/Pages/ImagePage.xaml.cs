/*
 * Shows a white page that, given a title and an image file name, puts the title in a label and
 * adds the image to the page's stack; its click handler opens a search page.
 */
using System;
using Xamarin.Forms;

namespace CYTAREX.Pages
{
    public partial class ImagePage : ContentPage
    {
        public ImagePage()
        {
            InitializeComponent();

            Content.BackgroundColor = Color.White;
        }

        public ImagePage(string key, string imageName)
        {
            InitializeComponent();

            Content.BackgroundColor = Color.White;

            PageTitle.Text = key;

            var image = new Image();
            image.Source = ImageSource.FromFile(imageName);
            image.HorizontalOptions = LayoutOptions.FillAndExpand;
            image.VerticalOptions = LayoutOptions.FillAndExpand;
            // Fill stretches the image across both dimensions of its space, so its aspect ratio is
            // not kept.
            image.Aspect = Aspect.Fill;

            mainStack.Children.Add(image);
        }

        async void Onclick(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new SearchPage());
        }
    }
}
