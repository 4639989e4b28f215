/*
 * Declares a label subclass that adds nothing beyond the base label.
 */
namespace CYTAREX.Views
{
    using Xamarin.Forms;

    public class HtmlLabel : Label
    {
        public HtmlLabel()
        {
        }
    }
}
