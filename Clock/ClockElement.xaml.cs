/*
 * Draws an 80 by 80 analog clock from stacked PNG layers and keeps its hands and two bindable text
 * strings current. The constructor places the images on a Canvas, and setupTimers gives each hand
 * and its shadow a shared RotateTransform and starts a one-second DispatcherTimer. Each tick snaps
 * the second hand with a brief overshoot; near each minute boundary it also moves the minute and
 * hour hands and reformats TimeString and MonthString according to TimeMonthStyle.
 * DateTimeTextBlock is a separate TextBlock that rewrites its own time text every second.
 */
namespace Applications.Sidebar {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;
    using System.Windows.Media.Animation;

    public class ClockElement : Canvas {
        #region Members
        //the images, all are instantiated in constructor
        private Image hourHand, minuteHand, secondHand;
        private Image hourHandSH, minuteHandSH, secondHandSH;
        private Image hub, background, backgroundHighlight;
        //timer and transforms
        private DispatcherTimer timer;
        private RotateTransform seconds, minutes, hours;

        //the property that can be bound to (used to dynamically place the
        // strings onto the ClockControl)
        public string TimeString {
            get { return (string) GetValue(TimeStringProperty); }
            set { SetValue(TimeStringProperty, value); }
        }
        public string MonthString {
            get { return (string)GetValue(MonthStringProperty); }
            set { SetValue(MonthStringProperty, value); }
        }

        //the type of formatting for TimeString and MonthString
        public enum timemonthoptions { Dated = 0, SplitMeridiem = 1, MonthDay = 2 }
        private int _tmstyle;
        /// <summary>
        /// This is a plain field, not a dependency property, so a new value shows only at the next
        /// refresh, on Loaded or near a minute boundary; 0, 1 and 2 are the handled styles.
        /// </summary>
        public int TimeMonthStyle {
            get { return _tmstyle; }
            set { _tmstyle = value; }
        }
        #endregion

        public ClockElement() {
            
            //get the path
            string path = UsefulMethods.getTileDllPath();
            

            #region Images
            //load all the images
            this.Height = 80;
            this.Width = 80;       

            //the background
            background = new Image() { Source = new BitmapImage(new Uri(path + @"\clockface.png")), Stretch = System.Windows.Media.Stretch.UniformToFill, Height = 80, Width = 80 };
            //the seconds hand and the shadow
            secondHand = new Image() { Source = new BitmapImage(new Uri(path + @"\second.png")), Height = 38, Width = 5 };
            secondHandSH = new Image() { Source = new BitmapImage(new Uri(path + @"\second_shadow.png")), Height = 38, Width = 5 };
            //the minutes hand and the shadow
            minuteHand = new Image() { Source = new BitmapImage(new Uri(path + @"\minute.png")), Height = 38, Width = 5 };
            minuteHandSH = new Image() { Source = new BitmapImage(new Uri(path + @"\minute_shadow.png")), Height = 38, Width = 5 };
            //the hour hand and the shadow
            hourHand = new Image() { Source = new BitmapImage(new Uri(path + @"\hour.png")), Height = 29, Width = 5 };
            hourHandSH = new Image() { Source = new BitmapImage(new Uri(path + @"\hour_shadow.png")), Height = 29, Width = 5 };
            //the background highlight
            backgroundHighlight = new Image() { Source = new BitmapImage(new Uri(path + @"\clockHL.png")), Height = 80, Width = 80 };
            //the center hub
            hub = new Image() { Source = new BitmapImage(new Uri(path + @"\hub.png")), Height = 4, Width = 4, Opacity = 0.8 };            

            #region Add/Set the Images to the Children
            //add the background
            this.Children.Add(background);
            // Children order is drawing order: the face first, then minute, hour, hub and second
            // hand, each shadow beneath its hand, with the highlight over everything.
            Canvas.SetTop(background, 0);
            Canvas.SetLeft(background, 0);

            //minute shadow then the minute hand
            this.Children.Add(minuteHandSH);
            Canvas.SetTop(minuteHandSH, 12);
            // Left 37.5 plus half of the 5-pixel width puts the hand's centre line at x = 40, the
            // middle of the canvas.
            Canvas.SetLeft(minuteHandSH, 37.5);
            this.Children.Add(minuteHand);
            Canvas.SetTop(minuteHand, 12);
            Canvas.SetLeft(minuteHand, 37.5);

            //hour shadow then the hour hand
            this.Children.Add(hourHandSH);
            Canvas.SetTop(hourHandSH, 20);
            Canvas.SetLeft(hourHandSH, 37.5);
            this.Children.Add(hourHand);
            Canvas.SetTop(hourHand, 20);
            Canvas.SetLeft(hourHand, 37.5);

            //the hub
            this.Children.Add(hub);
            // The hub is 4 pixels wide, so top 38.5 and left 37.75 centre it at (39.75, 40.5),
            // over the hands' pivot.
            Canvas.SetTop(hub, 38.5);
            Canvas.SetLeft(hub, 37.75);

            //seconds' shadow then the seconds hand
            this.Children.Add(secondHandSH);
            Canvas.SetTop(secondHandSH, 12);
            Canvas.SetLeft(secondHandSH, 37.5);
            this.Children.Add(secondHand);
            Canvas.SetTop(secondHand, 12);
            Canvas.SetLeft(secondHand, 37.5);

            //the background highlight
            this.Children.Add(backgroundHighlight);
            Canvas.SetTop(backgroundHighlight, 0);
            Canvas.SetLeft(backgroundHighlight, 0);

            #endregion
            #endregion

            setupTimers();
            this.Loaded += new RoutedEventHandler(ClockElement_Loaded);
            this.Unloaded += new RoutedEventHandler(ClockElement_Unloaded);
        }

        void ClockElement_Loaded(object sender, RoutedEventArgs e) {
            // Ticks again when the element is shown again after it was removed.
            timer.Start();
            // Fills the strings as soon as the element is shown; otherwise they keep their
            // registration defaults until the next minute boundary.
            setDependecyProperties();
        }

        void ClockElement_Unloaded(object sender, RoutedEventArgs e) {
            // A removed element stops ticking, so the dispatcher no longer holds it.
            timer.Stop();
        }

        private void setupTimers() {
           #region Seconds Timer
            seconds = new RotateTransform();
            // Origin (0.5, 0.75) on a 38-pixel hand placed at top 12 puts the pivot at y = 12 +
            // 28.5 = 40.5, under the hub.
            secondHandSH.RenderTransformOrigin = new Point(0.5, 0.75);
            secondHand.RenderTransformOrigin = new Point(0.5, 0.75);
            seconds.Angle = DateTime.Now.Second * 6;
            secondHand.RenderTransform = seconds;
            // The hand and its shadow share one transform, so a single Angle change turns both.
            secondHandSH.RenderTransform = seconds;

            // The timer is enabled here, so ticks begin at construction, before Loaded.
            timer = new DispatcherTimer() { Interval = TimeSpan.FromSeconds(1), IsEnabled = true };
            timer.Tick += new EventHandler(timer_Tick);
            #endregion

            #region Minute Timer
            minutes = new RotateTransform();
            minuteHandSH.RenderTransformOrigin = new Point(0.5, 0.75);
            minuteHand.RenderTransformOrigin = new Point(0.5, 0.75);
            minutes.Angle = DateTime.Now.Minute * 6;
            minuteHand.RenderTransform = minutes;
            minuteHandSH.RenderTransform = minutes;
            #endregion

            #region Hour Timer
            hours = new RotateTransform();
            // The hour hand's pivot is at 20 + 0.7 × 29 = 40.3, close to the other hands' pivot.
            hourHandSH.RenderTransformOrigin = new Point(0.5, 0.7);
            hourHand.RenderTransformOrigin = new Point(0.5, 0.7);

            // The angle is 30 degrees per hour plus 0.5 per minute. At 15:30 this gives 450 + 15 =
            // 465, which draws the same as 105; Hour runs from 0 to 23, so angles above 360 simply
            // wrap.
            hours.Angle = DateTime.Now.Hour * 30 + DateTime.Now.Minute * 0.5;
            hourHand.RenderTransform = hours;
            hourHandSH.RenderTransform = hours;
            #endregion
        }

        private void timer_Tick(object sender, EventArgs e) {
            // Six degrees per second, so second 45 gives 270.
            double previous = (DateTime.Now.Second * 6);
            seconds.Angle = previous;

            // Swings 3 degrees past the mark in 0.025 s and reverses back, a 0.05 s tick that ends
            // at From, so the hand rests on the second mark; each new animation replaces the last
            // one.
            DoubleAnimation t = new DoubleAnimation(previous + 3, TimeSpan.FromSeconds(0.025));
            t.From = previous;
            t.AutoReverse = true;
            t.RepeatBehavior = new RepeatBehavior(1);
            seconds.BeginAnimation(RotateTransform.AngleProperty, t);                   
            

            // True for second 59 (354) and seconds 0 to 2 (0, 6, 12), so the minute and hour hands
            // and the strings are refreshed on four ticks around each minute change.
            if (previous > 350 || previous < 15) {
                minutes.Angle = (DateTime.Now.Minute * 6);
                hours.Angle = DateTime.Now.Hour * 30 + DateTime.Now.Minute * 0.5;
                setDependecyProperties();
            }
        }

        private void setDependecyProperties() {
            // Style 0 gives strings such as "03:07 PM" and "Jan 05". Style 1 moves AM/PM into the
            // second string, as in " PM, Jan 05". Style 2 gives "Jan" and "05", and other values
            // leave both strings unchanged; all formats follow the current culture.
            switch (_tmstyle) {
                default:
                    break;
                case 0:
                    TimeString = DateTime.Now.ToString("hh:mm tt");
                    MonthString = DateTime.Now.ToString("MMM dd");
                    break;
                case 1:
                    TimeString = DateTime.Now.ToString("hh:mm");
                    MonthString = DateTime.Now.ToString(" tt") + ", " + DateTime.Now.ToString("MMM dd");
                    break;
                case 2:
                    TimeString = DateTime.Now.ToString("MMM");
                    MonthString = DateTime.Now.ToString("dd");
                    break;
            }
        }

        #region DP devents
        /// <summary>
        /// The default is computed once, when the type's statics initialize, so it shows that
        /// moment's time until a refresh overwrites it.
        /// </summary>
        public static readonly DependencyProperty TimeStringProperty =
            DependencyProperty.Register("TimeString", typeof(string), typeof(ClockElement),
              new PropertyMetadata(DateTime.Now.ToString("hh:mm tt")));

        public static readonly DependencyProperty MonthStringProperty =
            DependencyProperty.Register("MonthString", typeof(string), typeof(ClockElement),
              new PropertyMetadata(DateTime.Now.ToString("MMM dd")));
        #endregion
    }

    public class DateTimeTextBlock : TextBlock {
        public DateTimeTextBlock() {
            // The timer is held only in this local variable; until its first tick the Text stays
            // empty.
            DispatcherTimer seconds = new DispatcherTimer() { Interval = TimeSpan.FromSeconds(1), IsEnabled = true };
            seconds.Tick += new EventHandler(timer_Tick);
        }

        private void timer_Tick(object sender, EventArgs e) {
            Text = DateTime.Now.ToString("hh:mm tt");
        }
    }
}
