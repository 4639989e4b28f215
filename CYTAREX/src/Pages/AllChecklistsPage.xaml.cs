/*
 * Shows the checklist page with a fixed title and white background, and pushes a search page onto
 * the navigation stack when its click handler fires.
 */
using Realms;
using System;
using CYTAREX.Models;
using CYTAREX.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CYTAREX.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AllChecklistsPage : ContentPage
    {

        public AllChecklistsPage()
        {
            InitializeComponent();
            // PageTitle exists only after InitializeComponent has built the XAML.
            PageTitle.Text = "Available Checklists";
            Content.BackgroundColor = Color.White;
        }

        async void Onclick(object sender, EventArgs e)
        {

            await Navigation.PushAsync(new SearchPage());

        }
    }
}
