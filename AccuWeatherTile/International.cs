/*
 * Supplies the tile's interface strings from a per-culture Strings.xml file and can
 * machine-translate English text through Google Translate's web page. The static constructor picks
 * the file once, before any member is used, and keeps it in the shared cache that Translate reads.
 * GoogleTranslate works apart from that cache, from the current culture, with one web request per
 * call.
 */
using System;
using System.Globalization;
using System.IO;
using System.Collections.Generic;
using Applications.Sidebar;
using System.Xml;
using System.Windows;
using System.Net;

namespace AccuWeatherTile
{
    public class International
    {
        internal static XmlDocument cache;
        internal static string locale = "en-us";

        /// <summary>
        /// Looks for "&lt;dll path&gt;\&lt;lowercased UI culture name&gt;\Strings.xml", such as
        /// "...\fr-fr\Strings.xml", and falls back to en-us. If the English file is also absent it
        /// shows a message and throws, which reaches the first caller as a
        /// TypeInitializationException.
        /// </summary>
        static International()
        {
            cache = new XmlDocument();
            locale = CultureInfo.CurrentUICulture.Name.ToLower();
            if (!System.IO.File.Exists(UsefulMethods.getTileDllPath() + "\\" + locale + "\\Strings.xml"))
            {
                if (!System.IO.File.Exists(UsefulMethods.getTileDllPath() + "\\en-us\\Strings.xml"))
                {
                    MessageBox.Show("English translation file for AccuWeather Tile not found. Please download tile again.");
                    throw new FileNotFoundException(String.Format("Translation file \"{0}\\en-us\\Strings.xml\" not found.", UsefulMethods.getTileDllPath()));
                }
                locale = "en-us";
            }
            cache.Load(UsefulMethods.getTileDllPath() + "\\" + locale + "\\Strings.xml");
        }

        /// <summary>
        /// Reads the first element named key under the first element named block beneath the root.
        /// A missing block or key yields a visible marker text instead of null or an exception.
        /// </summary>
        public static string Translate(string block, string key)
        {
            XmlNode root = cache.DocumentElement;
            if (root[block] == null || root[block][key] == null)
                return String.Format("LOCALIZED STRING MISSING: {0}/{1}", block, key);
            return root[block][key].InnerText;
        }

        public static string GoogleTranslate(string text)
        {
            string locale=null;
            string CurLocale=CultureInfo.CurrentCulture.Name.ToLower();
            // Only the listed two-letter languages are translated; any other culture leaves locale
            // null and the text comes back unchanged.
            switch (CurLocale.Substring(0, 2))
            {
                case "ar":
                case "fr":
                case "de":
                case "it":
                case "ja":
                case "ko":
                case "pt":
                case "ru":
                    locale = CurLocale.Substring(0, 2);
                    break;
                case "zh":
                    // Traditional Chinese is used for Taiwan, Hong Kong and Macao; every other
                    // Chinese culture gets Simplified.
                    if (CurLocale == "zh-tw" || CurLocale == "zh-hk" || CurLocale == "zh-mo")
                        locale = "zh-tw";
                    else
                        locale = "zh-cn";
                    break;
            }
            if (locale == null)
                return text;
            string result = null;
            WebRequest request;
            WebResponse serverResponse;
            StreamReader reader;
            try
            {
                request = 
                    WebRequest.Create(String.Format("http://www.google.com/translate_t?hl=en&ie=UTF8&text={0}&langpair=en|{1}", Uri.EscapeDataString(text ?? String.Empty), locale));
                using (serverResponse = request.GetResponse())
                using (reader = new StreamReader(serverResponse.GetResponseStream()))
                    result = reader.ReadToEnd();
            }
            catch (WebException)
            {
                throw;
            }
            // A reply without the result box has no translation: the text stays as it is.
            if (result.IndexOf("id=result_box") < 0)
                return text;
            // Takes everything after the ">" that closes the result box's tag, up to the first
            // "</div>": a reply containing <div id=result_box dir="ltr">Bonjour</div> returns
            // Bonjour.
            string resultBox = result.Substring(result.IndexOf(">", result.IndexOf("id=result_box"))+1);
            return resultBox.Remove(resultBox.IndexOf("</div>"));
        }


    }
}
