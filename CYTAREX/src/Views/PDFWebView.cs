/*
 * Declares a web view with a bindable string Uri property that defaults to null, and whose CLR
 * wrapper reads and writes the bindable property store.
 */
namespace CYTAREX.Views
{
    using System;
    using Xamarin.Forms;

    public class PDFWebView : WebView
    {
        /// <summary>
        /// Registered under the name "Uri" so that XAML bindings to Uri resolve to this property.
        /// </summary>
        public static readonly BindableProperty UriProperty =
            BindableProperty.Create(propertyName: "Uri",
                                    returnType: typeof(string),
                                    declaringType: typeof(PDFWebView),
                                    defaultValue: default(string));

        public PDFWebView()
        {
        }

        public string Uri
        {
            get => (string)GetValue(UriProperty);
            set => SetValue(UriProperty, value);
        }
    }
}
