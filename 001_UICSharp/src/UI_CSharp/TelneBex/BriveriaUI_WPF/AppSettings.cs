/*
 * Keeps a few application preferences as flat elements in an XML file, in the form <Settings><Name
 * Value="..."/></Settings>, stored in Common.tempFolderPath. Each public property reads or writes
 * its own element through the generic helpers, and both helpers lock on one shared object so that
 * reads and writes from threads in this process do not overlap. Values are written with ToString
 * and read back with a TypeConverter. Read errors, parse errors and save errors are swallowed, so
 * callers get the given default instead of an exception.
 */
using System;
using System.Xml;
using System.ComponentModel;
using System.Globalization;
namespace TelneBex
{
    public class AppSettings
    {
        public static bool NeedToApplyCaptureDefaultValues
        {
            set
            {
                writeXmlData("NeedToApplyCaptureDefaultValues", value);
            }

            get
            {
                // Defaults to true, so the capture defaults are applied on first run until a
                // caller stores false.
                return readXmlData("NeedToApplyCaptureDefaultValues", true);
            }
        }

        public static bool ShowVirtualSurroundWarning
        {
            set
            {
                writeXmlData("ShowVirtualSurroundWarning", value);
            }

            get
            {
                return readXmlData("ShowVirtualSurroundWarning", true);
            }
        }

        public static Common.ELanguage CurrentLanguage
        {
            set
            {
                writeXmlData("CurrentLanguage", value);
            }

            get
            {
                // The enum is saved by name, for example "kLang_en", which the enum TypeConverter
                // turns back into the value.
                return readXmlData("CurrentLanguage", Common.ELanguage.kLang_en);
            }
        }

        /// <summary>
        /// Scans the file node by node and parses the Value attribute of the first element whose
        /// name matches. A missing file, bad XML or a missing element leaves defaultValue in place.
        /// </summary>
        static T readXmlData<T>(string name, T defaultValue)
        {
            T value = defaultValue;

            lock (mutex)
            {
                try
                {
                    using (XmlTextReader reader = new XmlTextReader(settingsFilePath))
                    {
                        reader.XmlResolver = null;

                        while (reader.Read())
                        {
                            reader.MoveToElement();
                            if (reader.Name.Equals(name))
                            {
                                value = Parse<T>(reader.GetAttribute("Value"), defaultValue);
                                break;
                            }
                        }
                    }
                }
                catch (Exception )
                {

                }
                return value;
            }
        }

        /// <summary>
        /// Loads the whole document, updates or appends the named element, then saves it back. If
        /// the file is missing or cannot be parsed, a fresh document with an empty Settings root is
        /// used, so existing unreadable content is replaced on save.
        /// </summary>
        static void writeXmlData<T>(string name, T value)
        {
            lock (mutex)
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.XmlResolver = null;
                try
                {
                    xDoc.Load(settingsFilePath);
                }
                catch
                {
                    XmlElement root = xDoc.CreateElement("Settings");
                    xDoc.AppendChild(root);
                }

                XmlElement rootNode = xDoc.DocumentElement;
                // SelectSingleNode looks only for a direct child of the root with this name.
                XmlNode node = rootNode.SelectSingleNode(name);

                if (node != null)
                {
                    node.Attributes["Value"].Value = value.ToString();
                }
                else
                {
                    XmlElement nodeElement = xDoc.CreateElement(name);
                    nodeElement.SetAttribute("Value", value.ToString());
                    rootNode.AppendChild(nodeElement);
                }

                try
                {
                    xDoc.Save(settingsFilePath);
                }
                catch (Exception )
                {

                }
            }
        }

        /// <summary>
        /// Uses the invariant culture so that parsing does not depend on the user's regional
        /// settings. For example, "True" becomes true for bool. On any conversion failure the
        /// method returns defaultValue, which is default(T) when the caller omits it.
        /// </summary>
        public static T Parse<T>(string value, T defaultValue = default(T))
        {
            try
            {                
                TypeConverter converter = TypeDescriptor.GetConverter(typeof(T));
                object result = converter.ConvertFromString(null, CultureInfo.InvariantCulture, value);
                return (T)result;

            }
            catch (Exception )
            {

            }

            return defaultValue;
        }
        static string settingsFileName = "SonicStudioApp.pref";
        /// <summary>
        /// Evaluated once on first use of the class, so it requires Common.tempFolderPath to be
        /// initialised.
        /// </summary>
        static string settingsFilePath = Common.tempFolderPath + @"\" + settingsFileName;
        static object mutex = new object();
    }
}
