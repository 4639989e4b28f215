using CYTAREX.Models;
using Xamarin.Forms;

namespace CYTAREX.Pages
{
    public partial class VideoPage : ContentPage
    {
        /// <summary>
        /// Plays a "video" item: its Destination is the video's address, shown in a web view that
        /// fills the page.
        /// </summary>
        public VideoPage(Contents linkContent)
        {
            InitializeComponent();
            Title = linkContent.Description;

            videoView.Source = linkContent.Destination;
        }
    }
}
