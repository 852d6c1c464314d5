/*
 * Sizes the sidebar tile to the clock's display style. The style is read from the settings store
 * at construction, with 0 stored as the default when absent, and is pushed into the child
 * ClockControl, whose UIStyle selects the Height in updateHeight.
 */
namespace Applications.Sidebar {
    using System;
    using System.Windows;
    using System.Windows.Controls;


    /// <summary>
    /// A visual element that wrapps the ClockControl.
    /// </summary>
    public partial class ClockControlHost : Grid {
        /// <summary>
        /// Must equal the Guid ClockTile saves under, or choices made in the settings window are
        /// never read back.
        /// </summary>
        private Guid key;
        private int _style;
        public int style {
            get { return _style; }
            set { 
                _style = value;

                //and update the height
                ((ClockControl)Children[0]).UIStyle = value;
                updateHeight();
            }
        }

        public ClockControlHost() {
            InitializeComponent();

            key = new Guid("{B8E95850-A295-4c93-9D3D-80CEBB5336AD}");
            if (Settings.GetSetting(key, "UIStyle") == null) {
                style = 0;
                Settings.StoreSetting(key, "UIStyle", style);
            } else {
                style = (int)Settings.GetSetting(key, "UIStyle");
            }

            ((ClockControl)Children[0]).UIStyle = style;
            updateHeight();
        }

        /// <summary>
        /// Styles 0 and 2 give 60, style 1 gives 135 and style 3 gives 25; any other value, such as
        /// -1, keeps the current Height.
        /// </summary>
        public void updateHeight(){
             switch (((ClockControl)Children[0]).UIStyle) {
                default:
                    break;
                case 0:
                    Height = 60;
                    break;
                case 1:
                    Height = 135;
                    break;
                case 2:
                    Height = 60;
                    break;
                case 3:
                    Height = 25;
                    break;
             }
        }
    }
}
