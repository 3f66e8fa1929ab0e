using NLog;
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using WpfGameLib;
using static WpfGameLib.IdLibrary;

namespace RefitLib
{
    /// <summary>
    /// One building order. XmlSerializer writes the public read/write properties, not the private
    /// fields, so the property names are the XML element names. Renaming a property leaves values
    /// in existing files unread, and those members keep their constructor defaults.
    /// </summary>
    [Serializable()]
    public class AtlantisLocSettingItem
    {
        /// <summary>
        /// XmlSerializer writes enum members by name. Renaming a member breaks existing files;
        /// reordering changes only the numeric values.
        /// </summary>
        public enum CommandType { ADD, DELETE, UPGRADE }
        public enum SettingType { INDUSTRY, TECH, OTHER }

        public CommandType Command { get; set; }
        private Utility.Quadrant mQuadrant;
        public Utility.Quadrant QuadrantValue { get => mQuadrant; set => mQuadrant = value; }
        private string mIndustry; //!< which industry to build with.
        public string IndustryValue { get => mIndustry; set => mIndustry = value; }

        private string mSubType; //!< which industry sub type to build with.
        public string SubTypeValue { get => mSubType; set => mSubType = value; }

        private int mLevel; //!< what level to upgrade to.
        public int LevelValue { get => mLevel; set => mLevel = value; }
        public SettingType Setting { get; set; }

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor. A deserialized item starts
        /// from the Reset values and only the elements present in the XML overwrite them.
        /// </summary>
        public AtlantisLocSettingItem()
        {
            Reset();
        }

        public AtlantisLocSettingItem(CommandType aCommand, Utility.Quadrant aQuadrant, string aIndustry, string aSubType, int aLevel, SettingType aSetting)
        {
            Set(aCommand, aQuadrant, aIndustry, aSubType, aLevel, aSetting);
        }
        public AtlantisLocSettingItem(AtlantisLocSettingItem aItem)
        {
            Set(aItem);
        }

        /// <summary>
        /// Defaults are ADD, CENTER, industry "unused", level -1 and OTHER. The list's
        /// FindIndustry("unused") and FindLevel(-1) therefore match items that were never set.
        /// </summary>
        public void Reset()
        {
            Command = AtlantisLocSettingItem.CommandType.ADD;
            mQuadrant = Utility.Quadrant.CENTER;
            mIndustry = "unused";
            mLevel = -1;
            Setting = AtlantisLocSettingItem.SettingType.OTHER;
        }

        /// <summary>
        /// Parameter order is subtype before level, which differs from the field order. Callers
        /// such as BuildSample pass x5 before x4 for this reason.
        /// </summary>
        public void Set(AtlantisLocSettingItem.CommandType aCommand, Utility.Quadrant aQuadrant, string aIndustry, string aSubType, int aLevel, AtlantisLocSettingItem.SettingType aSetting)
        {
            Command = aCommand;
            mQuadrant = aQuadrant;
            mIndustry = aIndustry;
            mSubType = aSubType;
            mLevel = aLevel;
            Setting = aSetting;
        }
        /// <summary>
        /// Copies every field, subtype included, but not the reference. aFrom must not be null: the
        /// first read throws NullReferenceException. ReadFile relies on this to turn an empty file
        /// into a false result.
        /// </summary>
        public void Set(AtlantisLocSettingItem aFrom)
        {
            Command = aFrom.Command;
            mQuadrant = aFrom.mQuadrant;
            mIndustry = aFrom.mIndustry;
            mLevel = aFrom.mLevel;
            mSubType = aFrom.mSubType;
            Setting = aFrom.Setting;
        }

        public static string ToStringP(AtlantisLocSettingItem aValue)
        {
            if (aValue == null)
            {
                return "null";
            }
            return aValue.ToString();
        }
        /// <summary>
        /// Leaves out the subtype; ONELINER logging prints exactly this text.
        /// </summary>
        public override string ToString()
        {
            return "Cmd=" + Command + ", mQuadrant='" + mQuadrant + "', mIndustry='" + mIndustry + "', mLevel=" + mLevel + "', Setting=" + Setting;
        }

        /// <summary>
        /// Logs value in human readable form.
        /// </summary>
        /// <param name="aLevel">Main log level to send it at.</param>
        /// <param name="aIndent">Indent to display before depth status.</param>
        /// <param name="aHeader">Header to log string at.</param>
        /// <param name="aDepth">Depth amount for data collected.</param>
        public void Logit(LogLevel aLevel, string aIndent, string aHeader, LogDocDepth aDepth)
        {
            string logStr = LogitDetailToString(aLevel, aIndent, aHeader, aDepth);
            logger.Log(aLevel, logStr);
        }

        /// <summary>
        /// Logs value in human readable form to string.
        /// </summary>
        /// <param name="aLevel">Main log level to send it at.</param>
        /// <param name="aIndent">Indent to display before depth status.</param>
        /// <param name="aHeader">Header to log string at.</param>
        /// <param name="aDepth">Depth amount for data collected.</param>
        public string LogitDetailToString(LogLevel aLevel, string aIndent, string aHeader, LogDocDepth aDepth)
        {
            if (!IdLibrary.WithinLoggerLevel(logger, aLevel)) { return ""; }
            StringBuilder s = new StringBuilder();

            // ONELINER gives a single line with no trailing newline. Every other depth gives the
            // multi-line block, which ends in a newline.
            if (aDepth == LogDocDepth.ONELINER)
            {
                s.Append(aIndent + aHeader + " " + ToString());
                return s.ToString();
            }

            s.AppendLine(aIndent + aHeader + " AtlantisLocSettingItem (" + aDepth + "):");
            // The quadrant is printed under the label mDirection and the subtype under mTbd, so
            // search logs for those labels.
            s.AppendLine(aIndent + "    Cmd=" + Command + ", mDirection='" + mQuadrant + "', mIndustry='" + mIndustry + "', mLevel=" + mLevel);
            s.AppendLine(aIndent + "    , mTbd=" + mSubType);
            s.AppendLine(aIndent + "    End of AtlantisLocSettingItem");
            return s.ToString();
        }

        // ===============================================================
        // === XML and file methods.


        /// <summary>
        /// Converts the data into an XML document, and returns it as a string.
        /// </summary>
        public string ToXML()
        {
            try
            {
                XmlSerializer xs = new XmlSerializer(typeof(AtlantisLocSettingItem));
                // The writer's Encoding decides which encoding the XML declaration names. A plain
                // StringWriter would declare UTF-16 while WriteFile stores the text as UTF-8.
                using (StringWriter stringWriter = new IdLibrary.Utf8StringWriter())
                {
                    xs.Serialize(stringWriter, this);
                    return stringWriter.ToString();
                }
            }
            catch (Exception ex)
            {
                logger.Error("ToXML: Exception '" + ex + "'");
                // Wrapped and rethrown, so WriteFile's catch turns it into a false return.
                throw new Exception("ToXML", ex);
            }
        } // eom


        /// <summary>
        /// Reads the string xml and returns an AtlantisLocSettingItem object.
        /// </summary>
        public AtlantisLocSettingItem FromXML(string xml)
        {
            AtlantisLocSettingItem outObj = null;
            if (xml != null && xml.Length > 0)
            {
                try
                {
                    XmlSerializer deserializer = new XmlSerializer(typeof(AtlantisLocSettingItem));
                    outObj = (AtlantisLocSettingItem)deserializer.Deserialize(new StringReader(xml));
                }
                catch (Exception ex)
                {
                    logger.Error("FromXML: Got exception '" + ex + "'");

                    // Since this deals with the raw xml, including it as the inner exception if valuable for debugging
                    throw new Exception("FromXML", ex);
                }
            }
            return outObj;
        } // eom


        /// <summary>
        /// Writes the values of this object to an xml file.
        /// Returns true if successful.
        /// </summary>
        /// <returns></returns>
        public bool WriteFile(string fileName)
        {
            try
            {
                using (StreamWriter file = new StreamWriter(fileName))
                {

                    file.Write(ToXML());

                    file.Close();
                }
            }
            catch (Exception ex)
            {
                logger.Info("WriteFile: Got exception '" + ex + "'");
                return false;
            }
            return true;
        } // eom


        /// <summary>
        /// Reads a file and places it's data into this object.
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public bool ReadFile(string fileName)
        {
            try
            {
                string xmlStr;
                using (StreamReader file = new StreamReader(fileName))
                {

                    // https://stackoverflow.com/questions/5552078/c-sharp-textreader-read-all-stream-as-string/5552082
                    xmlStr = file.ReadToEnd();

                    file.Close();
                }

                AtlantisLocSettingItem alss = FromXML(xmlStr);
                Set(alss);
            }
            catch (Exception ex)
            {
                logger.Info("ReadFile: Got exception '" + ex + "'");
                return false;
            }
            return true;
        } // eom

        // ===============================================================
        // ==== Common methods

        public static string CLASS_NAME = (typeof(AtlantisLocSettingItem)).ToString();
        static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Tester for this class.
        /// </summary>
        /// <returns>
        /// true if the tester ran successfull; 
        /// false if there was an error preventing the full test.
        /// </returns>
        public static bool Tester()
        {
            string fileName = "testAtlantisLocSetting.xml";
            logger.Info("");

            // ==== Build an instance and test constructors
            logger.Info("Tester:1:");
            AtlantisLocSettingItem cut;
            AtlantisLocSettingItem fi2;
            AtlantisLocSettingItem fi3;

            try
            {
                cut = new AtlantisLocSettingItem();
                fi2 = BuildSample(1);
                // The copy constructor copies fields, so changing fi3's quadrant leaves fi2 at
                // NORTHEAST.
                fi3 = new AtlantisLocSettingItem(fi2);
                fi3.QuadrantValue = Utility.Quadrant.NORTH;
            }
            catch (Exception ex)
            {
                logger.Error("Tester: Constructor test got ex: " + ex);
                return false;
            }

            // ==== Test not part of regression test.
            try
            {
                logger.Info("Tester: ToStringP(fi2)=[" + ToStringP(fi2) + "]");
                logger.Info("");

                fi2.Logit(LogLevel.Info, "", "Tester: Logit without indent:", LogDocDepth.FULL);
                fi3.Logit(LogLevel.Info, "   ", "Tester: Logit with indent:", LogDocDepth.ONELINER);
            }
            catch (Exception ex)
            {
                logger.Error("Tester: Logit test got ex: " + ex);
                return false;
            }

            // ==== Test Write/Read
            try
            {
                logger.Info("");

                if (!fi2.WriteFile(fileName))
                {
                    logger.Info("Tester: WriteFile(" + fileName + ") failed, returning false");
                    return false;
                }

                // cut reads what fi2 wrote, so it should now log fi2's values.
                if (!cut.ReadFile(fileName))
                {
                    logger.Info("Tester: Read " + fileName + " failed, returning false");
                    return false;
                }
                cut.Logit(LogLevel.Info, "", "Tester: Read " + fileName + ":", LogDocDepth.FULL);
            }
            catch (Exception ex)
            {
                logger.Error("Tester: Read/Write test got ex: " + ex);
                return false;
            }

            logger.Info("Tester: tests completed successfully");
            return true;
        } // eom Tester

        /// <summary>
        /// Build a list of instances to use for testing.
        /// </summary>
        /// <param name="aValue">Caseing sets.</param>
        /// <returns></returns>
        public static AtlantisLocSettingItem BuildSample(int aValue)
        {
            logger.Info("BuildSample: aValue='" + aValue + "'");
            CommandType x1 = CommandType.ADD;

            AtlantisLocSettingItem inst;
            if (aValue == 1)
            {
                Utility.Quadrant x2 = Utility.Quadrant.NORTHEAST;
                string x3 = "aaa";
                int x4 = 1;
                string x5 = "aaa";
                SettingType x6 = SettingType.OTHER;
                inst = new AtlantisLocSettingItem(x1, x2, x3, x5, x4, x6);
            }
            else if (aValue == 2)
            {
                Utility.Quadrant x2 = Utility.Quadrant.SOUTHEAST;
                string x3 = "bbb";
                int x4 = 2;
                string x5 = "bbb";
                SettingType x6 = SettingType.OTHER;
                inst = new AtlantisLocSettingItem(x1, x2, x3, x5, x4, x6);
            }
            else if (aValue == 3)
            {
                Utility.Quadrant x2 = Utility.Quadrant.SOUTHWEST;
                string x3 = "ccc";
                int x4 = 3;
                string x5 = "ccc";
                SettingType x6 = SettingType.OTHER;
                inst = new AtlantisLocSettingItem(x1, x2, x3, x5, x4, x6);
            }
            else
            {
                inst = new AtlantisLocSettingItem();
            }
            return inst;
        } // eof BuildSample


        /// <summary>
        /// Modify a sample instance to render it different from the one that was read from a file.
        /// </summary>
        /// <returns></returns>
        public bool UpdateSample()
        {
            logger.Info("UpdateSample:1: mQuadrant = EAST");
            mQuadrant = Utility.Quadrant.EAST;
            return true;
        }  // eom (UpdateSample)


        /// <summary>
        /// Return a description of this instance.
        /// </summary>
        /// <returns></returns>
        public string ToDescString()
        {
            return "none";
        }  // eom (ToDescString)


    } // eoc (AtlantisLocSettingItem)
} // eon
