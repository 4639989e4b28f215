/*
 * Shows a list of ChecklistItem rows, all unchecked at first, and flips a row's isItemChecked when
 * the user selects or taps it. Either constructor fills multiSelectListItems and binds it to
 * ChecklistView. OnItemSelected and OnItemTapped share _isSelectedItemTap so that a tap that also
 * raised a selection toggles the row once, not twice.
 */
using System;
using System.Collections.ObjectModel;
using CYTAREX.Pages;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using CYTAREX.Models;

namespace CYTAREX.Pages
{
    public partial class ChecklistPage : ContentPage
    {
        ObservableCollection<ChecklistItem> multiSelectListItems;

        /// <summary>
        /// Set by OnItemSelected and cleared at the end of OnItemTapped; while it is true,
        /// OnItemTapped leaves the row as OnItemSelected set it.
        /// </summary>
        bool _isSelectedItemTap;
        int _selectedItemIndex;

        public ChecklistPage()
        {
            InitializeComponent();
            Content.BackgroundColor = Color.White;
            BindingContext = this;

            multiSelectListItems = new ObservableCollection<ChecklistItem>();
            // The parameterless page starts with a single empty, unchecked row.
            multiSelectListItems.Add(new ChecklistItem { ChecklistLabel = "", isItemChecked = false });

            ChecklistView.ItemsSource = multiSelectListItems;
        }

        public ChecklistPage(Contents linkContent)
        {
            InitializeComponent();
            Title = linkContent.Description;
            BindingContext = this;

            multiSelectListItems = new ObservableCollection<ChecklistItem>();

            // Adds one unchecked row per item of linkContent, labelled with that item's Text.
            foreach(Item checklistItem in linkContent.Items)
            {
                multiSelectListItems.Add(new ChecklistItem { ChecklistLabel = checklistItem.Text, isItemChecked = false });
            }

            ChecklistView.ItemsSource = multiSelectListItems;
        }

        void OnItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            // SelectedItem is null when the selection is cleared; there is no row to toggle then.
            if (args.SelectedItem == null)
            {
                return;
            }
            _isSelectedItemTap = true;
            _selectedItemIndex = multiSelectListItems.IndexOf((ChecklistItem)args.SelectedItem);
            multiSelectListItems[_selectedItemIndex].isItemChecked = multiSelectListItems[_selectedItemIndex].isItemChecked ? false : true;
        }

        void OnItemTapped(object sender, ItemTappedEventArgs itemTappedEventArgs)
        {
            // Toggles only when OnItemSelected has not already done so for this tap; otherwise the
            // row would flip straight back.
            if (!_isSelectedItemTap)
            {
                if (itemTappedEventArgs.Item != null)
                {
                    _selectedItemIndex = multiSelectListItems.IndexOf((ChecklistItem)itemTappedEventArgs.Item);
                    multiSelectListItems[_selectedItemIndex].isItemChecked = multiSelectListItems[_selectedItemIndex].isItemChecked ? false : true;
                }
            }

            // Trick to force unselect
            ChecklistView.ItemsSource = null;
            ChecklistView.ItemsSource = multiSelectListItems;

            // Cleared so that the next tap toggles here unless a new selection event sets it
            // again.
            _isSelectedItemTap = false;
        }
    }
}
