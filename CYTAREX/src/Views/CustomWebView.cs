/*
 * Declares a web view subclass that adds no behaviour of its own.
 */
namespace CYTAREX.Views
{
    using Xamarin.Forms;

    public class CustomWebView : WebView
    {
        public CustomWebView()
        {
        }
    }
}
