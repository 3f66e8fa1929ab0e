/*
 * Holds a player's side, name and CommodityList, with value-copying setters, short and log-style
 * text, and XML round-tripping through strings and files. Reset gives empty defaults. The
 * parameterised Set and the copy Set both give the item a newly constructed CommodityList and
 * never the one passed in. ReadFile reads the file, FromXML builds a separate instance, and Set
 * copies that instance into this one, so a failed read leaves the current values in place.
 */
using CommonLib;
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using WpfGameLib;
using static WpfGameLib.IdLibrary;

namespace RefitLib
{
    [Serializable]
    public class PlayerItem
    {
        // WARNING!!!!!! Be sure the Copy constructor is complete before changing ANYTHING!!
        #region Fields
        private Utility.Side mSide;
        private string mName;

        public Utility.Side SideValue { get => mSide; set => mSide = value; }
        public string NameValue { get => mName; set => mName = value; }
        /// <summary>
        /// Auto-property serialized along with SideValue and NameValue. Reset and both Set methods
        /// assign a new CommodityList.
        /// </summary>
        public CommodityList CommoditiesValue { get; set; }
        #endregion

        #region Constructors
        public PlayerItem()
        {
            Reset();
        }

        public PlayerItem(Utility.Side aSide, string aName, CommodityList aSlots)
        {
            Set(aSide, aName, aSlots);
        }

        // Copy constructor
        public PlayerItem(PlayerItem aItem)
        {
            Set(aItem);
        }
        #endregion

        public void Reset()
        {
            // UNKNOWN side and an empty name mark an unset player.
            mSide = Utility.Side.UNKNOWN;
            mName = "";
            CommoditiesValue = new CommodityList();
        }

        #region Set Methods
        public void Set(Utility.Side aSide, string aName, CommodityList aSlots)
        {
            mSide = aSide;
            mName = aName;
            // Wraps aSlots in a new CommodityList, so later changes to the caller's list object
            // are not seen here.
            CommoditiesValue = new CommodityList(aSlots);
        }

        //Copy constructor
        public void Set(PlayerItem aFrom)
        {
            // A null aFrom throws here before any field changes. ReadFile reports that as false.
            mSide = aFrom.mSide;
            mName = aFrom.mName;
            CommoditiesValue = new CommodityList(aFrom.CommoditiesValue);
        }
        #endregion

        #region toString methods

        public static string ToStringP(PlayerItem aValue)
        {
            if (aValue == null) return "null";
            return aValue.ToString();
        }

        /// <summary>
        /// Shows only the commodity count, labelled SlotsValue, or "null" when the list is unset.
        /// </summary>
        public override string ToString()
        {
            return "mSide=" + mSide +
                ", mName='" + (mName ?? "null") +
                "', SlotsValue=" + (CommoditiesValue != null ? ("[" + CommoditiesValue.GetCount() + "]") : "null");
        }

        public void Logit(NLog.LogLevel aLevel, string aIndent, string aHeader, LogDocDepth aDepth)
        {
            string LogString = LogitDetailToString(aLevel, aIndent, aHeader, aDepth);
            logger.Log(aLevel, LogString);
        }

        /// <summary>
        /// Returns an empty string when aLevel is below the logger's threshold. Every depth except
        /// ONELINER produces the same three lines, and commodities are never expanded item by item.
        /// </summary>
        public string LogitDetailToString(NLog.LogLevel aLevel, string aIndent, string aHeader, LogDocDepth aDepth)
        {
            if (!IdLibrary.WithinLoggerLevel(logger, aLevel))
            {
                return "";
            }

            StringBuilder LogBuilder = new StringBuilder();

            // if aDepth is shallowest, just do this one line
            if (aDepth == LogDocDepth.ONELINER)
            {
                LogBuilder.Append(aIndent + aHeader + " " + ToString());
                return LogBuilder.ToString();
            }

            LogBuilder.AppendLine(aIndent + aHeader + " PlayerItem (" + aDepth + "):");
            LogBuilder.AppendLine(aIndent +
                "    mSide=" + mSide +
                ", mName='" + (mName ?? "null") +
                "', SlotsValue = " + (CommoditiesValue != null ? ("[" + CommoditiesValue.GetCount() + "]") : "null"));
            LogBuilder.AppendLine(aIndent + "    End of PlayerItem");

            return LogBuilder.ToString();
        }
        #endregion

        #region XML Serialization routines

        /// <summary>
        /// Serializer failures are logged and rethrown as an Exception with message "ToXML" and the
        /// original as InnerException.
        /// </summary>
        public string ToXML()
        {
            try
            {
                XmlSerializer xmls = new XmlSerializer(typeof(PlayerItem));
                using (StringWriter sw = new Utf8StringWriter())
                {
                    xmls.Serialize(sw, this);
                    return sw.ToString();
                }
            }
            catch (Exception ex)
            {
                logger.Error("ToXML: Exception '" + ex + "'");
                throw new Exception("ToXML", ex);
            }
        }

        /// <summary>
        /// Returns a new instance and leaves this one untouched. A null or empty string gives null.
        /// </summary>
        public PlayerItem FromXML(string xml)
        {
            PlayerItem LocalCopy = null;
            if ((xml != null) && (xml.Length > 0))
            {
                try
                {
                    XmlSerializer xmlS = new XmlSerializer(typeof(PlayerItem));
                    LocalCopy = (PlayerItem)xmlS.Deserialize(new StringReader(xml));
                }
                catch (Exception ex)
                {
                    logger.Error("FromXML: Got exception '" + ex + "'");
                    throw new Exception("FromXML", ex);
                }
            }
            return LocalCopy;
        }

        /// <summary>
        /// Overwrites fileName. Exceptions are logged at Info level and returned as false, not
        /// thrown.
        /// </summary>
        public bool WriteFile(string fileName)
        {
            try
            {
                using (StreamWriter sw = new StreamWriter(fileName))
                {
                    sw.Write(ToXML());
                    sw.Close();
                }
            }
            catch (Exception ex)
            {
                logger.Info("WriteFile: Got exception '" + ex + "'");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Parsing runs before Set, so a read or parse failure returns false with the current
        /// values kept.
        /// </summary>
        public bool ReadFile(string fileName)
        {
            try
            {
                string xml;
                using (StreamReader sr = new StreamReader(fileName))
                {
                    xml = sr.ReadToEnd();
                    sr.Close();
                }
                PlayerItem LocalCopy = FromXML(xml);
                Set(LocalCopy);
            }
            catch (Exception ex)
            {
                logger.Info("ReadFile: Got exception '" + ex + "'");
                return false;
            }

            return true;
        }
        #endregion

        /// <summary>
        /// Full type name, "RefitLib.PlayerItem". It is public static and not readonly.
        /// </summary>
        public static string CLASS_NAME = typeof(PlayerItem).ToString();
        /// <summary>
        /// One NLog logger named after the class, shared by all instances.
        /// </summary>
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
    }
}
