/*
 * Checks the weather tile against a feed document loaded straight into AccuWeather's static
 * fields, with no download. The readers take day 0 from current conditions and later days from the
 * forecast, and they give fixed missing values when there is no feed. The local city name is
 * stored as a tile setting, and for a non-English culture it is translated through a web page that
 * the tests answer themselves. String lookups read a shipped English file that is loaded once,
 * when International is first used.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml;
using AccuWeatherTile;
using NUnit.Framework;

namespace Applications.Sidebar.Tests
{
    /// <summary>
    /// Derives from RegistryTest because the local city name is stored as a setting under the
    /// tile's guid.
    /// </summary>
    public class WeatherTests : RegistryTest
    {
        private static readonly Guid WeatherGuid = new Guid("{4FFF4939-2BE8-42d4-8ED3-B7AB2E871326}");

        // A weather-data document in the feed's shape: the city, current conditions and a forecast day.
        private const string Feed = @"<adc_database xmlns=""http://www.accuweather.com"">
  <local><city>Oslo</city><state>Norway</state></local>
  <currentconditions><url>http://localhost/now</url><temperature>-3</temperature><weathertext>Light snow</weathertext><weathericon>22</weathericon></currentconditions>
  <forecast>
    <day number=""1""><url>javascript:void(0)</url><obsdate>12/24/2026</obsdate><sunrise>9:18 AM</sunrise><sunset>3:12 PM</sunset>
      <daytime><txtshort>Snow</txtshort><txtlong>Snow, heavy at times</txtlong><weathericon>22</weathericon><hightemperature>-1</hightemperature><lowtemperature>-5</lowtemperature></daytime>
      <nighttime><txtshort>Clear</txtshort><txtlong>Clear and cold</txtlong><weathericon>33</weathericon><hightemperature>-4</hightemperature><lowtemperature>-11</lowtemperature></nighttime>
    </day>
  </forecast>
</adc_database>";

        // International reads <tile folder> + "\en-us\Strings.xml"; under Mono on Linux that is one file name.
        private static readonly string Folder = Path.GetDirectoryName(typeof(International).Assembly.Location);
        /// <summary>
        /// Strings is copied to this backslash name once per fixture, and again after the last test
        /// deletes it.
        /// </summary>
        private static readonly string StringsFile = Folder + "\\en-us\\Strings.xml";

        [OneTimeSetUp]
        public void ShipTheEnglishStrings()
        {
            File.Copy(Path.Combine(Folder, "en-us", "Strings.xml"), StringsFile, true);
        }

        // As SidebarContent.CheckWeather hands a read feed to AccuWeather.
        private static void LoadFeed(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            AccuWeather.feed = doc;
            AccuWeather.accuns = new XmlNamespaceManager(doc.NameTable);
            // The feed's elements are in a default namespace, so queries through this manager need
            // the aw prefix bound to it.
            AccuWeather.accuns.AddNamespace("aw", "http://www.accuweather.com");
        }

        [Test]
        public void ReadersTakeCurrentConditionsDayAndNight()
        {
            LoadFeed(Feed);

            Assert.AreEqual("Oslo", AccuWeather.City);
            Assert.AreEqual(22, AccuWeather.GetIconCode(0, false));
            // Current conditions carry one temperature, so for day 0 the low and the high are both
            // -3.
            Assert.AreEqual(-3, AccuWeather.GetLowTemperature(0, false));
            Assert.AreEqual(-3, AccuWeather.GetHighTemperature(0, false));
            Assert.AreEqual("Light snow", AccuWeather.GetLongDescription(0, false));
            Assert.AreEqual(new Uri("http://localhost/now"), AccuWeather.GetDetailedInfoLink(0));

            // Day 1 daytime gives icon 22, low -5 and high -1; the same day with night set gives
            // 33, -11 and -4.
            Assert.AreEqual(new[] { 22, -5, -1 }, new[] { AccuWeather.GetIconCode(1, false), AccuWeather.GetLowTemperature(1, false), AccuWeather.GetHighTemperature(1, false) });
            Assert.AreEqual(new[] { 33, -11, -4 }, new[] { AccuWeather.GetIconCode(1, true), AccuWeather.GetLowTemperature(1, true), AccuWeather.GetHighTemperature(1, true) });
            Assert.AreEqual("Snow", AccuWeather.GetShortDescription(1, false));
            Assert.AreEqual("Clear and cold", AccuWeather.GetLongDescription(1, true));
            // The sunset joins the day's obsdate with its time, so 3:12 PM becomes 15:12 on that
            // date.
            Assert.AreEqual(new DateTime(2026, 12, 24, 15, 12, 0), AccuWeather.GetSunset(1));
            Assert.IsNull(AccuWeather.GetDetailedInfoLink(1), "only web links are opened");
            Assert.AreEqual(-999, AccuWeather.GetLowTemperature(6, false), "days past the fifth are not read");
        }

        [Test]
        public void WithoutAFeedTheReadersGiveTheirMissingValues()
        {
            // Clears any feed left by another test, so every reader takes its missing-value path:
            // null City, icon -1, temperatures -999 and no link.
            AccuWeather.feed = null;
            Assert.IsNull(AccuWeather.City);
            Assert.AreEqual(-1, AccuWeather.GetIconCode(1, false));
            Assert.AreEqual(-999, AccuWeather.GetHighTemperature(1, true));
            Assert.IsNull(AccuWeather.GetDetailedInfoLink(0));
        }

        [Test]
        public void LocalCityNameIsStoredAndReset()
        {
            // With an English culture, UpdateLocalCity stores the feed's city name unchanged, with
            // no translation request.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            LoadFeed(Feed);

            AccuWeather.UpdateLocalCity();
            Assert.AreEqual("Oslo", Settings.GetSetting(WeatherGuid, "LocalName"), "an English culture keeps the name");

            Settings.StoreSetting(WeatherGuid, "LocalName", "Óslo");
            Assert.AreEqual("Óslo", AccuWeather.LocalCityName);
            // Reset removes the stored name, so LocalCityName falls back to the feed's City.
            AccuWeather.ResetLocalCityName();
            Assert.IsNull(Settings.GetSetting(WeatherGuid, "LocalName"));
            Assert.AreEqual("Oslo", AccuWeather.LocalCityName);
        }

        // Answers each request to the translation page with Page, as the online service does.
        private class TranslationService : WebRequest, IWebRequestCreate
        {
            /// <summary>
            /// Set before each call, so a single registered creator can answer with different
            /// pages.
            /// </summary>
            public static string Page;

            public WebRequest Create(Uri uri) { return new TranslationService(); }

            public override WebResponse GetResponse() { return new Reply(); }

            private class Reply : WebResponse
            {
                public override Stream GetResponseStream() { return new MemoryStream(Encoding.UTF8.GetBytes(Page)); }

                /// <summary>
                /// The reply holds only a MemoryStream, so closing it has nothing to release.
                /// </summary>
                public override void Close() { }
            }
        }

        /// <summary>
        /// SetCulture makes French the current culture only while this test runs, which is what
        /// leads UpdateLocalCity to ask for a translation.
        /// </summary>
        [Test, SetCulture("fr-FR")]
        public void LocalCityNameIsTranslatedOnlineAndKeptWhenTheReplyHasNoTranslation()
        {
            // RegisterPrefix routes every request whose address begins with this prefix to Create
            // for the rest of the process.
            WebRequest.RegisterPrefix("http://www.google.com/translate_t", new TranslationService());
            LoadFeed(Feed);

            // The translated name is taken from the element with id result_box.
            TranslationService.Page = "<html><div id=result_box dir=\"ltr\">Óslo</div></html>";
            AccuWeather.UpdateLocalCity();
            Assert.AreEqual("Óslo", Settings.GetSetting(WeatherGuid, "LocalName"));

            // A page with no result box gives no translation, so the feed's city name is stored.
            TranslationService.Page = "<html>Service unavailable</html>";
            AccuWeather.UpdateLocalCity();
            Assert.AreEqual("Oslo", Settings.GetSetting(WeatherGuid, "LocalName"));
        }

        [Test]
        public void TranslateReadsTheShippedEnglishFileAndFailsWithoutIt()
        {
            // The initializer is captured first, so the strings can be loaded again after the file
            // is gone.
            ConstructorInfo load = typeof(International).TypeInitializer;
            Assert.AreEqual("Refresh", International.Translate("Sidebar", "RefreshButtonToolTip"));
            Assert.AreEqual("Snow", International.Translate("Descriptions", "d22"));
            // A missing key does not throw; it returns the marker text with the section and key
            // joined by a slash.
            Assert.AreEqual("LOCALIZED STRING MISSING: Flyout/Nothing", International.Translate("Flyout", "Nothing"));

            // The strings are loaded once; loading them again without the file fails.
            File.Delete(StringsFile);
            Exception e = Assert.Catch(() => load.Invoke(null, null));
            // Invoking through reflection wraps the failure, so GetBaseException unwraps it down
            // to the FileNotFoundException.
            Assert.IsInstanceOf<FileNotFoundException>(e.GetBaseException());
            ShipTheEnglishStrings();
            // Restores the file and reloads the strings, so International works for any later
            // test.
            load.Invoke(null, null);
        }
    }
}
