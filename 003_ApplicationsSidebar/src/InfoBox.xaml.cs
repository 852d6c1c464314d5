/*
 * An informational counterpart of the warning box: a lookless control whose template shows a
 * summary, a main message and an optional bottom link. It registers dependency properties for
 * those values and gives each a CLR property stored in a private field. Setting IsShown moves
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
            "BottomLinkUri", typeof(string), typeof(InfoBox));

        public static DependencyProperty BottomLinkVisibiltyProperty = DependencyProperty.Register(
            "BottomLinkVisibilty", typeof(Visibility), typeof(InfoBox), new PropertyMetadata(Visibility.Visible));

        private string _summary;
        private string _mainwarning;
        private string _bottomLinkText;
        private Uri _bottomLinkUri;
        private bool _isVisible;
        private Visibility _bottomLinkVisibilty;

        /// <summary>
        /// The getter and setter touch only the backing field, not the dependency property
        /// registered above.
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

        public static DependencyProperty IsShownProperty = DependencyProperty.Register("IsShown", typeof(bool), typeof(InfoBox), new PropertyMetadata(false));

        public bool IsShown
        {
            get { return _isVisible; }
            // Because only Opacity changes, a hidden box still occupies its layout space.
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
