using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml;
using System.Net;
using System;
using Applications.Sidebar;

namespace AccuWeatherTile
{
    /// <summary>
    /// Interaction logic for ConfigWindow.xaml
    /// </summary>
    public partial class ConfigWindow : Window
    {
        //This is the XmlDocument that we'll get back when we search for a location	            
	    private XmlDocument searchResultsXml;
        //Indicates whether the result list is to be aborted

	    private bool aborted = false;
	    private bool typing = false;
        private bool connected = true;
        private DispatcherTimer aniTimer = new DispatcherTimer();
        private int animFrame = 1;

        #region Constructor & loader
        /// <summary>
        /// Constructor
        /// </summary>
        public ConfigWindow()
        {
            InitializeComponent();
            aniTimer.Interval = TimeSpan.FromSeconds(1.0 / 24);
            aniTimer.Tick += new EventHandler(aniTimer_Tick);
        }

        void aniTimer_Tick(object sender, EventArgs e)
        {
            ProgressPic.Source = new BitmapImage(new Uri(string.Format("/AccuWeatherTile;component/Resources/Progress/{0}.png", animFrame),UriKind.Relative));
            animFrame++;
            if (animFrame > 18)
            {
                animFrame = 1;
            }
            
        }      

        private delegate void SearchDelegate(string query);

        private void DoSearch(string query)
        {
            searchResultsXml = new XmlDocument();
            connected = true;
            try
            {
                XmlReaderSettings readerSettings = new XmlReaderSettings();
                readerSettings.DtdProcessing = DtdProcessing.Ignore;
                using (XmlReader reader = XmlReader.Create("http://PARTNER_ID.accu-weather.com/widget/PARTNER_ID/city-find.asp?location=" + Uri.EscapeDataString(query), readerSettings))
                {
                    searchResultsXml.Load(reader);
                }
            }
            catch (Exception)
            {
                // A failed download or an unreadable reply: the search shows its error.
                connected = false;
            }
            if (!aborted)
                this.Dispatcher.BeginInvoke(
                System.Windows.Threading.DispatcherPriority.Normal,
                new BuildSearchResultsDelegate(BuildSearchResults));
            else
                this.Dispatcher.BeginInvoke(
                System.Windows.Threading.DispatcherPriority.Normal,
                new BuildSearchResultsDelegate(CloseSearch));
        }

        public void StartSearch()
        {
            // One search at a time: the next starts once this one has shown its results.
            if (ProgressPic.Visibility == Visibility.Visible)
                return;
            SearchResultsBox.Visibility = Visibility.Collapsed;
            SearchErrorBox.Visibility = Visibility.Collapsed;

            SearchButton.Content = FindResource("CloseSearchContent") as Path;
            ProgressPic.Visibility = Visibility.Visible;
            aniTimer.Start();
            if (!String.IsNullOrEmpty(SearchBox.Text))
            {
                SearchDelegate search = new SearchDelegate(DoSearch);
                search.BeginInvoke(SearchBox.Text,null,null);
            }
        }

        //Evaluates the search that DoSearch has done, and if 
	    //there are errors, displays them.  Otherwise builds up the list of search results.

	    private delegate void BuildSearchResultsDelegate();

        private void BuildSearchResults()
        {
            //Empty the results list          
            SearchResultsBox.Items.Clear();

            if (connected)
            {
                //Grab all the "location" XML elements and create LocationItem objects to describe them		            
                foreach (XmlNode node in searchResultsXml.DocumentElement["citylist"])
                {
                    //"location" corresponds to a search result
                    //everything else corresponds to something else in the XML file
                    if (node.Name == "location")
                    {
                        //Add a LocationItem to the search results list based on the city, state and location code
                        SearchResultsBox.Items.Add(new LocationItem(
                            node.Attributes["city"].Value,
                            node.Attributes["state"].Value,
                            node.Attributes["location"].Value));
                    }
                }

                //Show the results, or an error if none were found
                if (SearchResultsBox.Items.Count > 0)
                {
                    SearchErrorBox.Visibility = Visibility.Collapsed;
                    SearchResultsBox.Visibility = Visibility.Visible;
                }
                else
                {
                    SearchErrorBlock.Text = International.Translate("Config", "FindNone");
                    SearchErrorBox.Visibility = Visibility.Visible;
                    SearchResultsBox.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                SearchErrorBlock.Text = International.Translate("Config", "FindError");
                SearchErrorBox.Visibility = Visibility.Visible;
                SearchResultsBox.Visibility = Visibility.Collapsed;
            }

            ProgressPic.Visibility = Visibility.Collapsed;
            aniTimer.Stop();
            if (aborted)
              CloseSearch();
        }

        #endregion
        #region Event Handlers

        private void StartSrchButton_Click(object sender, RoutedEventArgs e)
        {
            if (typing && !String.IsNullOrEmpty(SearchBox.Text))
            {
                typing = false;                
                StartSearch();    
                return;
            }

            typing=false;
            //If we have errors or results, reset the search and close the error/results container
            if (SearchErrorBox.Visibility == Visibility.Visible || SearchResultsBox.Visibility == Visibility.Visible)
                CloseSearch();   
            //Stop the search
            else if (ProgressPic.Visibility == Visibility.Visible)
                StopSearch();      				            
            else if (!String.IsNullOrEmpty(SearchBox.Text)) 
                StartSearch();      
        }

        //Called when the user attempts to close the search results
	    //Close the results list	    
	    //Hide the progress gif	    
	    //Hide the search error if any

	    private void CloseSearch()
	    {
            SearchErrorBox.Visibility = Visibility.Collapsed;
            SearchResultsBox.Visibility = Visibility.Collapsed;
            ProgressPic.Visibility = Visibility.Collapsed;
            aniTimer.Stop();
            //Set the image to the start search button	        
            SearchButton.Content = FindResource("StartSearchContent") as Path;
        
	        aborted = false;
	    }

	    //Called when the user attempts to cancel a search       
        //Set our internal variable so that the search will not complete
	    private void StopSearch()
	    {
		    aborted=true;		    
	    }	

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                //When a search result is selected, copy it's zipcode to the main ZipCode text-entry box
                ZipBox.Text = (e.AddedItems[0] as LocationItem).ZipCode;                
            }           
        }

        private void OnWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {            
            Settings.StoreSetting(Tile.Guid, "Location", ZipBox.Text);
            Settings.StoreSetting(Tile.Guid, "IsMetric", MetricMsrButton.IsChecked);
            Settings.StoreSetting(Tile.Guid, "IsLarge", LargeLayoutBtn.IsChecked);
            Settings.StoreSetting(Tile.Guid, "ForecastCache", null);
            if (TranslateCheck.IsChecked == true)
                AccuWeather.UpdateLocalCity();
            else
                AccuWeather.ResetLocalCityName();
        }

        //Set the information based on the present state of the widget
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //Retrieve the settings from the Sidebar.Settings class  
            string zipCode = Settings.GetSetting(Tile.Guid, "Location") as string;
            bool? isMetric = Settings.GetSetting(Tile.Guid, "IsMetric") as bool?;
            bool? isLarge = Settings.GetSetting(Tile.Guid, "IsLarge") as bool?;            
            
            //Modify the configuration dialog appropriately                      
            if (!String.IsNullOrEmpty(zipCode))
                ZipBox.Text = zipCode;
            if (isMetric.HasValue)
                MetricMsrButton.IsChecked = isMetric.Value;
            if (isLarge.HasValue)
                LargeLayoutBtn.IsChecked = isLarge.Value;
            TranslateCheck.IsChecked = Settings.GetSetting(Tile.Guid, "LocalName") != null;

            Title = International.Translate("Config", "WindowTitle");
            ZipLabel.Content = International.Translate("Config", "Zip");
            SearchLabel.Content = International.Translate("Config", "Find");
            MeassureLabel.Content = International.Translate("Config", "UnitsHeader");
            MetricMsrButton.Content = International.Translate("Config", "UnitsInternational");
            EnglishMsrButton.Content = International.Translate("Config", "UnitsEnglish");
            LayoutButton.Content = International.Translate("Config", "LayoutHeader");
            SmallLayoutBtn.Content = International.Translate("Config", "LayoutSmall");
            LargeLayoutBtn.Content = International.Translate("Config", "LayoutLarge");
            TranslateCheck.Content = International.Translate("Config", "TranslateCheck");

        }
        #endregion

        private void OnSearchBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && !String.IsNullOrEmpty(SearchBox.Text))
                StartSearch();
        }

        private void CheckSearchButton()
        {
            if (SearchErrorBox.Visibility == Visibility.Visible || SearchResultsBox.Visibility == Visibility.Visible || ProgressPic.Visibility == Visibility.Visible)
            {                
                SearchButton.Content = FindResource("CloseSearchContent") as Path;
            }
            else
            {
                SearchButton.Content = FindResource("StartSearchContent") as Path;
            }
        }


        private void OnSearchBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            SearchButton.Content = FindResource("StartSearchContent") as Path;
            typing = true;
        }

        public void Animate()
        {
        }
        
    }
}
