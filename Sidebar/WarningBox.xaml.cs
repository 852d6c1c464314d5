/*
 * A lookless WPF control that carries a warning's text and an optional bottom link for its
 * template to show. It registers dependency properties for summary, main text, link text, link
 * target and link visibility, and pairs each with a same-named CLR property that reads and writes
 * it. IsShown switches the control's Opacity between fully transparent and fully opaque instead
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

        public Uri BottomLinkUri
        {
            get { return (Uri)GetValue(BottomLinkUriProperty); }
            set { SetValue(BottomLinkUriProperty, value); }
        }

        public string BottomLinkText
        {
            get { return (string)GetValue(BottomLinkTextProperty); }
            set { SetValue(BottomLinkTextProperty, value); }
        }

        public Visibility BottomLinkVisibilty
        {
            get { return (Visibility)GetValue(BottomLinkVisibiltyProperty); }
            set { SetValue(BottomLinkVisibiltyProperty, value); }
        }

        public string Summary
        {
            get { return (string)GetValue(SummaryProperty); }
            set { SetValue(SummaryProperty, value); }
        }

        public string MainWarning
        {
            get { return (string)GetValue(MainWarningProperty); }
            set { SetValue(MainWarningProperty, value); }
        }

        public static DependencyProperty IsShownProperty = DependencyProperty.Register("IsShown", typeof(bool), typeof(WarningBox), new PropertyMetadata(false, IsShownChanged));

        public bool IsShown
        {
            get { return (bool)GetValue(IsShownProperty); }
            set { SetValue(IsShownProperty, value); }
        }

        // Runs however IsShown is set: through the property, markup, a style or a binding.
        private static void IsShownChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Opacity 0 hides the box while it keeps its place in layout, so surrounding content
            // doesn't shift when it is shown or hidden.
            if (!(bool)e.NewValue)
                ((WarningBox)d).Opacity = 0.0;
            else
                ((WarningBox)d).Opacity = 1;
        }
    }
}
