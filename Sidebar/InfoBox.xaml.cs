/*
 * An informational counterpart of the warning box: a lookless control whose template shows a
 * summary, a main message and an optional bottom link. It registers dependency properties for
 * those values and gives each a CLR property that reads and writes it. Setting IsShown moves
 * Opacity between 0 and 1 and leaves Visibility untouched.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Applications.Sidebar
{
    public class InfoBox : Control
    {
        public InfoBox()
        {
        }

        /// <summary>
        /// No metadata is given here, so these text properties default to null.
        /// </summary>
        public static DependencyProperty SummaryProperty = DependencyProperty.Register(
            "Summary", typeof(string), typeof(InfoBox));

        public static DependencyProperty MainWarningProperty = DependencyProperty.Register(
            "MainWarning", typeof(string), typeof(InfoBox));

        public static DependencyProperty BottomLinkTextProperty = DependencyProperty.Register(
            "BottomLinkText", typeof(string), typeof(InfoBox));

        public static DependencyProperty BottomLinkUriProperty = DependencyProperty.Register(
            "BottomLinkUri", typeof(Uri), typeof(InfoBox));

        public static DependencyProperty BottomLinkVisibiltyProperty = DependencyProperty.Register(
            "BottomLinkVisibilty", typeof(Visibility), typeof(InfoBox), new PropertyMetadata(Visibility.Visible));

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

        public static DependencyProperty IsShownProperty = DependencyProperty.Register("IsShown", typeof(bool), typeof(InfoBox), new PropertyMetadata(false, IsShownChanged));

        public bool IsShown
        {
            get { return (bool)GetValue(IsShownProperty); }
            set { SetValue(IsShownProperty, value); }
        }

        // Runs however IsShown is set: through the property, markup, a style or a binding.
        private static void IsShownChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Because only Opacity changes, a hidden box still occupies its layout space.
            if (!(bool)e.NewValue)
                ((InfoBox)d).Opacity = 0.0;
            else
                ((InfoBox)d).Opacity = 1;
        }
    }
}
