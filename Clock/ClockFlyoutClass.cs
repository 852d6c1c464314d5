/*
 * Builds a fixed-size flyout that shows an enlarged clock, a time caption bound to it and a month
 * calendar side by side. FlyoutClass places these on a Canvas and uses a five-minute timer to
 * replace the nested FlyoutCalender whenever the date changes. FlyoutCalender shows a picture for
 * the shown month, a header with arrow buttons that appear on hover, weekday names and a
 * six-by-seven day grid. The arrows shift a month offset relative to now and refill the grid
 * through fillCalGrid. CircleButton draws those arrows, building its circle-and-chevron template
 * when it loads and pointing it by its CircleButtonDirection.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace Applications.Sidebar
{
    /// <summary>
    /// Chooses which way a CircleButton's chevron is rotated: Left turns it 90 degrees, Right turns
    /// it -90.
    /// </summary>
    public enum CircleButtonDirection
    {
        Left,
        Right
    }

    public class FlyoutClass : Canvas
    {
        private Grid calendar = new Grid();
        private ClockElement clock = new ClockElement();
        private RowDefinition image = new RowDefinition();
        private TextBlock textTime = new TextBlock();
        /// <summary>
        /// Holds the date the calendar was last built for, which dayChange_Tick compares with
        /// today.
        /// </summary>
        private DateTime calendarDay = DateTime.Today;

        public FlyoutClass()
        {

            // The timer only polls for a date change, so a new day can show up to five minutes
            // late.
            DispatcherTimer timer = new DispatcherTimer() { Interval = TimeSpan.FromMinutes(5), IsEnabled = true };
            timer.Tick += new EventHandler(dayChange_Tick);

            Height = 330;
            Width = 510;

            // Scales the clock by 3.25 in layout, so the Canvas positions below apply to its
            // enlarged size.
            clock.LayoutTransform = new ScaleTransform(3.25, 3.25);
            clock.TimeMonthStyle = (int)ClockElement.timemonthoptions.Dated;

            // Binds the caption's text to the clock's TimeString dependency property, so the
            // caption follows the clock without any code here.
            Binding tb = new Binding();
            tb.Source = clock;
            tb.Path = new PropertyPath(ClockElement.TimeStringProperty);
            textTime.SetBinding(TextBlock.TextProperty, tb);
            textTime.Foreground = Brushes.White;
            textTime.FontFamily = new FontFamily("Segoe UI");
            textTime.FontSize = 24;
            textTime.SnapsToDevicePixels = true;

            calendar.RowDefinitions.Add(image);

            calendar.Height = 290;
            calendar.Width = 220;
            calendar.Background = Brushes.White;
            // The clip's 2.5 corner radius matches the border's CornerRadius, so the white
            // background and the month image don't spill past the rounded corners.
            calendar.Clip = new RectangleGeometry(new Rect(0, 0, 220, 290), 2.5, 2.5);
            setupCalendar(ref calendar);
            Border clipdBorder = new Border()
            {
                Child = calendar,
                CornerRadius = new CornerRadius(2.5),
                BorderBrush = Brushes.Black,
                BorderThickness = new Thickness(1)
            };

            Children.Add(clock);
            Children.Add(textTime);
            Children.Add(clipdBorder);

            // The clock is pinned to the top left, the caption is measured from the bottom, and
            // the calendar is pinned 10 from the right edge of the 510-wide canvas.
            Canvas.SetTop(clock, 20);
            Canvas.SetLeft(clock, 10);
            Canvas.SetLeft(textTime, 98);
            Canvas.SetBottom(textTime, 14);
            Canvas.SetRight(clipdBorder, 10);
            Canvas.SetTop(clipdBorder, 20);

        }

        void dayChange_Tick(object sender, EventArgs e)
        {
            //Only a new day rebuilds the calendar, so the month being looked at stays.
            if (calendarDay != DateTime.Today)
            {
                calendarDay = DateTime.Today;
                // A rebuild creates a new FlyoutCalender, which resets any month navigation to the
                // current month.
                setupCalendar(ref calendar);
            }
        }

        //Calendar Methods:

        private void setupCalendar(ref Grid cal)
        {
            // Reads and changes the calendar field rather than the cal parameter. It clears the
            // old calendar first, so only one FlyoutCalender is ever in row 0.
            calendar.Children.Clear();
            FlyoutCalender fc = new FlyoutCalender();
            calendar.Children.Add(fc);
            Grid.SetRow(fc, 0);
        }

        internal class FlyoutCalender : Grid
        {
            //definitions:
            private CircleButton back;
            private CircleButton fwd;
            private SolidColorBrush Bdisable;
            private SolidColorBrush Bheader;
            private SolidColorBrush Bnorm;
            private Image calimg;
            private Grid calspace;
            /// <summary>
            /// Starts as now and is moved back by the constructor to the Sunday that opens the
            /// first grid row.
            /// </summary>
            private DateTime dt = DateTime.Now;
            private TextBlock month;
            /// <summary>
            /// Counts months away from the current one: -1 after one back click, +2 after two
            /// forward clicks. Both click handlers add it to DateTime.Now.
            /// </summary>
            private int offset = 0;
            /// <summary>
            /// Base folder for the month images, which are looked up as CalendarImages\&lt;month
            /// number&gt;.png without zero padding, for example 3.png.
            /// </summary>
            private string thisFolder = UsefulMethods.getTileDllPath();

            public FlyoutCalender()
            {
                calimg = new Image();
                calimg.Height = 110;
                string imageResource = thisFolder + "\\CalendarImages\\" + DateTime.Now.Month + ".png";
                calimg.Source = new BitmapImage(new Uri(imageResource));
                calimg.Stretch = Stretch.UniformToFill;
                Children.Add(calimg);
                Grid.SetRow(calimg, 0);
                Grid.SetColumnSpan(calimg, 9);

                // calspace gets six rows and seven columns: six columns from the loop plus the one
                // added after it.
                calspace = new Grid();
                for (int i = 0; i < 6; i++)
                {
                    calspace.RowDefinitions.Add(new RowDefinition());
                    calspace.ColumnDefinitions.Add(new ColumnDefinition());
                }
                calspace.ColumnDefinitions.Add(new ColumnDefinition());

                // Row heights: 110 for the image, 30 for the month header, 15 for weekday names,
                // and Auto for the day grid.
                RowDefinitions.Add(new RowDefinition());
                RowDefinitions[0].Height = new GridLength(110);
                RowDefinitions.Add(new RowDefinition());
                RowDefinitions[1].Height = new GridLength(30);
                RowDefinitions.Add(new RowDefinition());
                RowDefinitions[2].Height = new GridLength(15);
                RowDefinitions.Add(new RowDefinition());
                RowDefinitions[3].Height = GridLength.Auto;

                // Nine columns: the content spans columns 1 to 7, and columns 0 and 8 act as side
                // margins. Only the image spans all nine.
                for (int i = 0; i < 9; i++)
                {
                    ColumnDefinitions.Add(new ColumnDefinition());
                }
                SnapsToDevicePixels = true;

                Bheader = new SolidColorBrush(Color.FromArgb(255, 170, 178, 214));
                Bnorm = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
                Bdisable = Brushes.LightGray;


                month = new TextBlock();
                month.Foreground = Bheader;
                month.Text = dt.ToString("Y");
                month.HorizontalAlignment = HorizontalAlignment.Center;
                month.VerticalAlignment = VerticalAlignment.Center;
                month.FontWeight = FontWeights.SemiBold;

                // An alpha-1 brush is nearly invisible but still hit-testable in WPF, so
                // MouseEnter and MouseLeave fire over the whole header strip and not only over the
                // text.
                DockPanel panel = new DockPanel() { Background = new SolidColorBrush(Color.FromArgb(1, 0, 0, 0)) };
                   
                back = new CircleButton(CircleButtonDirection.Left);
                // The arrows start fully transparent and fade in only while the mouse is over the
                // header.
                back.Opacity = 0;
                panel.Children.Add(back);
                DockPanel.SetDock(back, Dock.Left);
                back.Click += new RoutedEventHandler(back_Click);
                
                fwd = new CircleButton(CircleButtonDirection.Right);
                fwd.Opacity = 0;
                panel.Children.Add(fwd);
                DockPanel.SetDock(fwd, Dock.Right);
                fwd.Click += new RoutedEventHandler(fwd_Click);

                panel.Children.Add(month);
                panel.MouseEnter += new MouseEventHandler(month_MouseEnter);
                panel.MouseLeave += new MouseEventHandler(month_MouseLeave);
                
                Children.Add(panel);

                Grid.SetRow(panel, 1);
                Grid.SetColumn(panel, 1);
                Grid.SetColumnSpan(panel, 7);

                for (int i = 0; i < 7; i++)
                {
                    TextBlock t = new TextBlock();
                    t.Foreground = Bheader;
                    // Casting 0 to 6 to DayOfWeek gives Sunday through Saturday, so the
                    // three-letter names line up with a grid that starts on Sunday.
                    t.Text = ((DayOfWeek)i).ToString().Substring(0, 3);
                    t.HorizontalAlignment = HorizontalAlignment.Center;
                    t.VerticalAlignment = VerticalAlignment.Center;
                    t.FontSize = 11;
                    Children.Add(t);
                    Grid.SetRow(t, 2);
                    Grid.SetColumn(t, i + 1);
                    Grid.SetColumnSpan(t, 1);
                }

                if (dt.Day != 1)
                {
                    // Steps back to the first of the month: from day 17, subtracting 16 days gives
                    // day 1.
                    dt = dt.Subtract(new TimeSpan(dt.Day - 1, 0, 0, 0));
                }

                // Walks back one day at a time until it reaches a Sunday. Once Sunday is reached
                // the condition stops any further steps, so if the 1st is a Wednesday only three
                // of the seven passes subtract.
                for (int i = 0; i < 7; i++)
                {
                    if (dt.DayOfWeek != DayOfWeek.Sunday)
                    {
                        dt = dt.Subtract(new TimeSpan(1, 0, 0, 0));
                    }
                }
                fillCalGrid(calspace, dt, DateTime.Now.Month);

                Children.Add(calspace);
                Grid.SetRow(calspace, 3);
                Grid.SetColumn(calspace, 1);
                Grid.SetColumnSpan(calspace, 7);
            }

            private void back_Click(object sender, RoutedEventArgs e)
            {
                calspace.Children.Clear();
                // Rebuilds from now plus the new offset instead of from the shown month. AddMonths
                // clamps the day, so the 31st minus one month lands on the 30th or an earlier last
                // day.
                DateTime dt = DateTime.Now;
                offset -= 1;
                dt = dt.AddMonths(offset);
                // Saved before dt is moved back into the previous month, so fillCalGrid can tell
                // in-month days from padding days.
                int focusmonth = dt.Month;
                month.Text = dt.ToString("Y");
                string imageResource = thisFolder + "\\CalendarImages\\" + dt.Month + ".png";
                calimg.Source = new BitmapImage(new Uri(imageResource));

                if (dt.Day != 1)
                {
                    dt = dt.Subtract(new TimeSpan(dt.Day - 1, 0, 0, 0));
                }

                for (int i = 0; i < 7; i++)
                {
                    if (dt.DayOfWeek != DayOfWeek.Sunday)
                    {
                        dt = dt.Subtract(new TimeSpan(1, 0, 0, 0));
                    }
                }
                fillCalGrid(calspace, dt, focusmonth);
            }

            private void fillCalGrid(Grid backgrid, DateTime dt, int focusmonth)
            {
                // Lays out 42 consecutive days row by row starting from dt. Days outside
                // focusmonth, which fill the first and last rows, are drawn in the disabled grey.
                for (int row = 0; row < 6; row++)
                {
                    for (int col = 0; col < 7; col++)
                    {
                        TextBlock t = new TextBlock();
                        t.Text = dt.Day.ToString();
                        t.Foreground = dt.Month == focusmonth ? Bnorm : Bdisable;
                        t.HorizontalAlignment = HorizontalAlignment.Center;
                        t.VerticalAlignment = VerticalAlignment.Center;
                        t.FontSize = 12;

                        // Highlights a cell only when its day, month and year all match today and
                        // it belongs to the focused month, so today's number is not also marked in
                        // a padding cell.
                        if (dt.Day == DateTime.Now.Day && DateTime.Now.Month == focusmonth && focusmonth == dt.Month && dt.Year == DateTime.Now.Year)
                        {
                            t.FontWeight = FontWeights.SemiBold;
                            Border b = new Border()
                            {
                                Height = 16,
                                Width = 23,
                                Background = new SolidColorBrush(Color.FromArgb(150, 255, 232, 177)),
                                CornerRadius = new CornerRadius(3),
                                BorderBrush = new SolidColorBrush(Color.FromArgb(110, 246, 153, 54)),
                                BorderThickness = new Thickness(1)
                            };

                            // The highlight is added before the text in the same cell, so the
                            // number draws on top of it.
                            backgrid.Children.Add(b);
                            Grid.SetColumn(b, col);
                            Grid.SetRow(b, row);                           
                        }
                        backgrid.Children.Add(t);
                        Grid.SetColumn(t, col);
                        Grid.SetRow(t, row);
                        dt = dt.AddDays(1);
                    }
                }
            }

            private void fwd_Click(object sender, RoutedEventArgs e)
            {
                calspace.Children.Clear();
                DateTime dt = DateTime.Now;
                offset += 1;
                dt = dt.AddMonths(offset);
                int focusmonth = dt.Month;
                month.Text = dt.ToString("Y");
                string imageResource = thisFolder + "\\CalendarImages\\" + dt.Month + ".png";
                calimg.Source = new BitmapImage(new Uri(imageResource));
                
                if (dt.Day != 1)
                {
                    dt = dt.Subtract(new TimeSpan(dt.Day - 1, 0, 0, 0));
                }

                for (int i = 0; i < 7; i++)
                {
                    if (dt.DayOfWeek != DayOfWeek.Sunday)
                    {
                        dt = dt.Subtract(new TimeSpan(1, 0, 0, 0));
                    }
                }
                
                fillCalGrid(calspace, dt, focusmonth);
            }

            private void month_MouseEnter(object sender, MouseEventArgs e)
            {
                // The animation starts from the current opacity, so leaving halfway through a
                // fade-in reverses smoothly without jumping.
                DoubleAnimation d = new DoubleAnimation(1, new Duration(TimeSpan.FromMilliseconds(500)));
                back.BeginAnimation(Canvas.OpacityProperty, d);
                fwd.BeginAnimation(Canvas.OpacityProperty, d);
            }

            private void month_MouseLeave(object sender, MouseEventArgs e)
            {
                DoubleAnimation d = new DoubleAnimation(0, new Duration(TimeSpan.FromMilliseconds(500)));
                back.BeginAnimation(Canvas.OpacityProperty, d);
                fwd.BeginAnimation(Canvas.OpacityProperty, d);
            }
        }
    }

    public class CircleButton : Button
    {
        private CircleButtonDirection _dir;

        public CircleButton(CircleButtonDirection direction)
        {
            _dir = direction;
            // The template is built on Loaded and is replaced each time the button is loaded
            // again.
            Loaded += new RoutedEventHandler(CircleButton_Loaded);
        }

        void CircleButton_Loaded(object sender, RoutedEventArgs e)
        {
            ControlTemplate template = new ControlTemplate(typeof(Button));
            FrameworkElementFactory grid = new FrameworkElementFactory(typeof(Grid));
            // A nearly transparent background makes the whole grid respond to clicks, including
            // the gaps around the ellipse.
            grid.SetValue(Control.BackgroundProperty, new SolidColorBrush(Color.FromArgb(1, 1, 1, 1)));

            FrameworkElementFactory ellipse = new FrameworkElementFactory(typeof(Ellipse));
            ellipse.SetValue(Ellipse.StrokeProperty, new SolidColorBrush(Color.FromArgb(255, 169, 169, 169)));
            ellipse.SetValue(Ellipse.HeightProperty, 19.0D);
            ellipse.SetValue(Ellipse.WidthProperty, 19.0D);
            ellipse.SetValue(Ellipse.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            ellipse.SetValue(Ellipse.VerticalAlignmentProperty, VerticalAlignment.Center);

            FrameworkElementFactory arrow = new FrameworkElementFactory(typeof(Path));
            // A downward-pointing chevron. Rotating it 90 degrees clockwise about its centre
            // points it left, and -90 points it right.
            arrow.SetValue(Path.DataProperty, Geometry.Parse("M 1,1.5 L 4.5,5 8,1.5"));
            arrow.SetValue(Path.StrokeProperty, new SolidColorBrush(Color.FromArgb(255, 102, 102, 102)));
            arrow.SetValue(Path.StrokeThicknessProperty, 2.0D);
            arrow.SetValue(Path.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            arrow.SetValue(Path.VerticalAlignmentProperty, VerticalAlignment.Center);
            arrow.SetValue(Path.RenderTransformOriginProperty, new Point(0.5, 0.5));

            if (_dir == CircleButtonDirection.Left)
                arrow.SetValue(Path.RenderTransformProperty, new RotateTransform(90));
            else
                arrow.SetValue(Path.RenderTransformProperty, new RotateTransform(-90));

            grid.AppendChild(ellipse);
            grid.AppendChild(arrow);

            // The template has no ContentPresenter, so the button shows only the circle and arrow.
            template.VisualTree = grid;
            this.Template = template;
        }
    }
}
