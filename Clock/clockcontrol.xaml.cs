/*
 * Holds the display style as a dependency property and asks the hosting ClockControlHost to
 * recompute its height whenever the style changes, so any code that sets UIStyle also resizes the
 * tile.
 */
namespace Applications.Sidebar {
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Control that hosts the ClockElement.
    /// Also includes additional (stylized) text that ClockElement doesn't provide.
    /// </summary>
    public class ClockControl : Control {
        
        public ClockControl() {
        }

        /// <summary>
        /// Updates the height of the hosting ClockControlHost when the UIStyle changes.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e) {
            //this is called when the "UIStyle" is changed. It's used to update
            // the height of the ClockControlHost. It's stupidly convenient.
            if (e.Property.Name == "UIStyle") {
                // Only a ClockControlHost parent is resized; under any other panel the new style
                // is just stored.
                if (Parent.GetType() == typeof(ClockControlHost)) {
                    ((ClockControlHost)Parent).updateHeight();
                }
            }
            //don't forget to do the base instance behavior too!
            base.OnPropertyChanged(e);
        }


        #region Properties
        // this property selects the display style of the clock
        public int UIStyle {
            get { return (int)GetValue(UIStyleProperty); }
            set { SetValue(UIStyleProperty, value); }
        }
        #endregion

        #region Readonly Properties
        /// <summary>
        /// The default is 0, the same style that is stored when no setting exists; the name must
        /// stay "UIStyle" for the check in OnPropertyChanged to match.
        /// </summary>
        public static readonly DependencyProperty UIStyleProperty =
            DependencyProperty.Register("UIStyle", typeof(int), typeof(ClockControl),
              new PropertyMetadata(0));
        #endregion
    }
}
