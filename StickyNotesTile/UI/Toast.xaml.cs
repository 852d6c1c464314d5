using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace StickyNotesTile.UI
{
    /// <summary>
    /// A notice at the bottom right of the screen that closes when clicked or after five seconds;
    /// the caller adds what a click does.
    /// </summary>
    public partial class Toast : Window
    {
        public Toast(string title, string text)
        {
            InitializeComponent();
            TitleText.Text = title;
            BodyText.Text = text;
            Loaded += delegate
            {
                Left = SystemParameters.WorkArea.Right - ActualWidth - 8;
                Top = SystemParameters.WorkArea.Bottom - ActualHeight - 8;
            };
            DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(5) };
            timer.Tick += delegate { Close(); };
            timer.Start();
            Closed += delegate { timer.Stop(); };
        }

        private void OnClick(object sender, MouseButtonEventArgs e)
        {
            Close();
        }
    }
}
