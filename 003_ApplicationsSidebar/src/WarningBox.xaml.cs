/*
 * A lookless WPF control that carries a warning's text and an optional bottom link for its
 * template to show. It registers dependency properties for summary, main text, link text, link
 * target and link visibility, and pairs each with a same-named CLR property kept in a private
 * field. IsShown switches the control's Opacity between fully transparent and fully opaque instead
 * of changing Visibility.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Applications.Sidebar
{
    public class WarningBox : Control
    {
        public WarningBox()
        {
        }

        /// <summary>
        /// Registered with no metadata, so these start as null; only link visibility and IsShown
        /// get explicit defaults.
        /// </summary>
        public static DependencyProperty SummaryProperty = DependencyProperty.Register(
            "Summary", typeof(string), typeof(WarningBox));

        public static DependencyProperty MainWarningProperty = DependencyProperty.Register(
            "MainWarning", typeof(string), typeof(WarningBox));

        public static DependencyProperty BottomLinkTextProperty = DependencyProperty.Register(
            "BottomLinkText", typeof(string), typeof(WarningBox));

        public static DependencyProperty BottomLinkUriProperty = DependencyProperty.Register(
            "BottomLinkUri", typeof(Uri), typeof(WarningBox));

        public static DependencyProperty BottomLinkVisibiltyProperty = DependencyProperty.Register(
            "BottomLinkVisibilty", typeof(Visibility), typeof(WarningBox), new PropertyMetadata(Visibility.Visible));

        private string _summary;
        private string _mainwarning;
        private string _bottomLinkText;
        private Uri _bottomLinkUri;
        private bool _isVisible;
        private Visibility _bottomLinkVisibilty;
        /// <summary>
        /// These wrappers read and write the private fields directly rather than calling GetValue
        /// or SetValue on the registered properties.
        /// </summary>
        public Uri BottomLinkUri
        {
            get { return _bottomLinkUri; }
            set { _bottomLinkUri = value; }
        }

        public string BottomLinkText
        {
            get { return _bottomLinkText; }
            set { _bottomLinkText = value; }
        }

        public Visibility BottomLinkVisibilty
        {
            get { return _bottomLinkVisibilty; }
            set { _bottomLinkVisibilty = value; }
        }

        public string Summary
        {
            get { return _summary; }
            set { _summary = value; }
        }

        public string MainWarning
        {
            get { return _mainwarning; }
            set { _mainwarning = value; }
        }

        public static DependencyProperty IsShownProperty = DependencyProperty.Register("IsShown", typeof(bool), typeof(WarningBox), new PropertyMetadata(false));

        public bool IsShown
        {
            get { return _isVisible; }
            // Opacity 0 hides the box while it keeps its place in layout, so surrounding content
            // doesn't shift when it is shown or hidden.
            set 
            {
                _isVisible = value;
                if (!value)
                    Opacity = 0.0;
                else
                    Opacity = 1;
            }
        }
    }
}
