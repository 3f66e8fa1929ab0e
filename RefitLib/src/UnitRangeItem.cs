using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using WpfGameLib;

namespace RefitLib
{
    // define an instance here for a specific type of a unit row range
	[Serializable]
	public class UnitRangeItem
	{
		/// <summary>
		/// Holds one unit row range: a range type, a Unit.UnitType, a from/to number pair and a
		/// list of commodities.
		/// </summary>
		public static string CLASS_NAME = typeof (UnitRangeItem). ToString ();
        static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Values count up from 0 in declaration order, so PARADE is 0 and CAVALRY is 1.
        /// XmlSerializer writes enum members by name, so renaming one breaks reading files saved
        /// with the old name, while reordering changes only the numbers.
        /// </summary>
        public enum UnitType {
	        PARADE = 0,
            CAVALRY,
            CAVALRY2,
            FOOTINF,
            MORTARINF,
            HORSEMORTAR,
            HORSEFIELD,
            HORSEINF,
            HORSERIFLE,
            HORSERIFLE2,
            RIFLEINF,
            MGINF,
            TRUCKINF,
            TRUCKRIFLE,
            TRUCK_MORTAR,
            TRUCK_FIELD,
	        TRUCK_ARTY,
            MOTORIZED,
            MOTORIZED2,
            MOTORIZEDMG,
            HALFTRACKS,
            TRACKMG,
            TRACK_FIELD,
            TRACK_ARTY,
            MECHANIZED,
            RECON,
            RECCE,
            LIGHTTANK,
            LICHTE,
            HEAVYTANK,
            SCHWERE
        };
        // define an instance here for a specific type of a unit row range
		private UnitType mType;
		/// <summary>
		/// A public field rather than a property; XmlSerializer still writes it because it is
		/// public and writable. Reset, both Set methods and every constructor assign it alongside
		/// the private values.
		/// </summary>
		public Unit.UnitType UTypeValue;
		private int mFromNumber;
		private int mToNumber;
		// a list of commodities used to meet the needs of the unit row
		private CommodityList mCommodities;

        // Property: TypeValue wrapper 
        public UnitRangeItem.UnitType TypeValue {
            get
            {
                return (mType);
            }
            set { mType = value; } }

        // Property: FromNumberValue
        public int FromNumberValue {
            get
            {
                return (mFromNumber);
            }
            set { mFromNumber = value; } }

        // Property: ToNumberValue
        public int ToNumberValue
        {
            get
            {
                return (mToNumber);
            }
            set { mToNumber = value; }
        }

        // Property: CommoditiesValue
        public CommodityList CommoditiesValue
        {
            get
            {
                return (mCommodities);
            }
            set { mCommodities = value; }
        }


        // default constructor
        public UnitRangeItem ()
        {
            // mType set in Reset()
            // mFromNumber set in Reset()
            // mToNumber set in Reset()
            // mCommodities set in Reset()
            Reset();
        }

        // alternate constructor
        public UnitRangeItem (UnitType aType, Unit.UnitType aUType, int aFromNumber, int aToNumber, CommodityList aCommodities)
        {
            Set (aType, aUType, aFromNumber, aToNumber, aCommodities);
        }


        // provide a copy constructor
        public UnitRangeItem (UnitRangeItem aItem)
        {
            // aItem must not be null.
            Set (aItem);
        }


        // alternate constructor
        public UnitRangeItem (UnitType aRangeUnitType, Unit.UnitType aUnitType,
                                            int aWeight,
                                            List<CommodityItem> aCommodities)
        {
            // The range runs from 0 up to aWeight, so a weight of 5 gives From 0 and To 5. Only
            // this constructor builds the commodity list from a List of items.
            mType = aRangeUnitType;
            UTypeValue = aUnitType;
            mFromNumber = 0;
            mToNumber = aWeight;
            mCommodities = new CommodityList (aCommodities, 0);
        }


        // provide a Reset to initialize to an empty instance with empty values.
        public void Reset ()
        {
            mType = UnitRangeItem.UnitType.PARADE;
            UTypeValue = Unit.UnitType.INF;
            // -1 in both numbers marks an instance with no range set.
            mFromNumber = -1;
            mToNumber = -1;
            mCommodities = new CommodityList ();
        }


        // provide a Set function
        public void Set (UnitType aType, Unit.UnitType aUType, int aFromNumber, int aToNumber, CommodityList aCommodities)
        {
            mType = aType;
            UTypeValue = aUType;
            mFromNumber = aFromNumber;
            mToNumber = aToNumber;
            // Stores a new CommodityList built from aCommodities instead of the caller's object.
            mCommodities = new CommodityList (aCommodities);
        }


        /// <summary>
        /// Used by the copy constructor and ReadFile; aFrom must not be null.
        /// </summary>
        public void Set (UnitRangeItem aFrom)
        {
            mType = aFrom.mType;
            UTypeValue = aFrom.UTypeValue;
            mFromNumber = aFrom.mFromNumber;
            mToNumber = aFrom.mToNumber;
            mCommodities = new CommodityList (aFrom.mCommodities);
        }


        // static method to return human readable string from aValue (handles case when aValue==null)
        public static string ToStringP (UnitRangeItem aValue)
        {
            if (aValue == null) {
                return ("null");
            }
            return (aValue.ToString ());
        }


        // standard override to return human readable string
        public override string ToString ()
        {
            // since mCommodities is a pain to try to print here (multiple strings expressed
            // on separate lines, just print null or non-null here.  To view details, the CommodityList 
            // should be logged with FCT off on the same line.
            return ("mType=" + mType
                        + ", UType=" + UTypeValue
                        + ", mFromNumber=" + mFromNumber
                        + ", mToNumber=" + mToNumber
                        + ", mCommodities= " + (mCommodities == null ? "null" : "(Cnt="+mCommodities.GetCount()+")"));
        }

        
        // provide a version of Logit that calls the helper method and then logs it
        public void Logit(NLog.LogLevel aLevel, string aIndent, string aHeader, IdLibrary.LogDocDepth aDepth)
        {
            string s = LogitDetailToString(aLevel, aIndent, aHeader, aDepth);
            logger.Log(aLevel, s);
        } // end of Logit


        // provide a helper method to return a detailed StringBuilder of relevant attributes, indented by aIndent
        public string LogitDetailToString(NLog.LogLevel aLevel, string aIndent, string aHeader, IdLibrary.LogDocDepth aDepth)
        {
            // Skips building the text when the logger would drop this level.
            if (!IdLibrary.WithinLoggerLevel (logger, aLevel)) {
                return ("");
            }
            StringBuilder sb = new StringBuilder ();
            // ONELINER gives one line built from ToString, which shows only the commodity count.
            if (aDepth == IdLibrary.LogDocDepth.ONELINER) {
                sb.Append (aIndent
                            + aHeader + " " + ToString());
                return (sb.ToString());
            }
            sb.AppendLine (aIndent
                            + aHeader + " UnitRangeItem (" + aDepth + "):");
            sb.AppendLine (aIndent
                            + "    mType=" + mType + ", UType=" + UTypeValue + ", mFromNumber=" + mFromNumber + ", mToNumber=" + mToNumber);

            sb.AppendLine ();
            // A null or empty commodity list gives a single line instead of entries.
            if (mCommodities == null || mCommodities.GetCount() < 1) {
                sb.AppendLine (aIndent + "    mCommodities is null or empty");
            } else {
                sb.AppendLine (aIndent
                                + "    mCommodities (Count=" + mCommodities.GetCount () + "):");
                // Each commodity is logged one depth shallower, as in TechList: DETAIL gives
                // SUMMARY, SUMMARY gives ONELINER, and FULL stays FULL. With aIndent "" the
                // first entry is logged with indent "    " and header "[0]:".
                for (int i = 0; i < mCommodities.GetCount(); ++i) {
                    string thisLog;
                    switch (aDepth) {
                    case IdLibrary.LogDocDepth.FULL:
                        thisLog = mCommodities[i].LogitDetailToString (aLevel, aIndent + "    ", "[" + i + "]:", aDepth);
                        break;
                    case IdLibrary.LogDocDepth.DETAIL:
                        thisLog = mCommodities[i].LogitDetailToString (aLevel, aIndent + "    ", "[" + i + "]:",
                                                                        IdLibrary.LogDocDepth.SUMMARY);
                        break;
                    case IdLibrary.LogDocDepth.SUMMARY:
                        thisLog = mCommodities[i].LogitDetailToString (aLevel, aIndent + "    ", "[" + i + "]:",
                                                                        IdLibrary.LogDocDepth.ONELINER);
                        break;
                    default:
                        thisLog = "unknown";
                        break;
                    }
                    sb.AppendLine (thisLog);
                }
            }
            sb.AppendLine (aIndent
                        + "    End of UnitRangeItem");
            return (sb.ToString ());
        }


        // provide a version of ToXML to write this instance to XML
        public string ToXML ()
        {
            // construct the data
            try {
                // The output holds the public properties plus the public UTypeValue field.
                XmlSerializer mySerializer = new XmlSerializer (typeof(UnitRangeItem));
                using (StringWriter writer = new IdLibrary.Utf8StringWriter()) {
                    mySerializer.Serialize (writer, this);
                    return (writer.ToString ());
                }
            }
            catch (Exception e) {
                logger.Error ("ToXML: Exception '" + e + "'");
                throw new Exception ("ToXML", e);
            }
        }


        // provide a version of FromXML to instantiate an instance of this class from a string containing XML
        public UnitRangeItem FromXML (string xml)
        {
            // Builds a new instance and leaves this one unchanged; null or empty input returns
            // null, and malformed XML throws.
            UnitRangeItem result = null;

            if (xml != null && xml.Length > 0) {
                try {
                    XmlSerializer mySerializer = new XmlSerializer (typeof(UnitRangeItem));
                    result = (UnitRangeItem)mySerializer.Deserialize (new StringReader (xml));
                }
                catch (Exception e) {
                    logger.Error ("FromXML: Got exception '" + e + "'");
                    throw new Exception ("FromXML", e);
                }
            }
            return (result);
        }


        // provide a version of WriteFile to write the ToXML string to a file
        public bool WriteFile (string fileName)
        {
            try {
                // Replaces any existing file; failures come back only as false with an Info log.
                using (StreamWriter OutFile = new StreamWriter (fileName)) {
                    OutFile.Write (ToXML ());
                    OutFile.Close ();
                }
            }
            catch (Exception e) {
                logger.Info ("WriteFile: Got exception '" + e + "'");
                return (false);
            }
            return (true);
        }


        // provide a version of ReadFile to read the ToXML string from a file
        public bool ReadFile (string fileName)
        {
            try {
                using (StreamReader InFile = new StreamReader (fileName)) {
                    string everything = InFile.ReadToEnd ();
                    // An empty file gives null here, so Set throws and the method returns false.
                    UnitRangeItem fis = FromXML (everything);
                    Set (fis);
                }
            }
            catch (Exception e) {
                logger.Info ("ReadFile: Got exception '" + e + "'");
                return (false);
            }
            return (true);
        }


        // provide a Tester method to construct an instance of this struct with known value, convert to  XML, print it to a log,
        // then reconstruct it from that XML, and log the reconstruction (manually compare the two logs)
        public static bool Tester ()
        {
            string fileName = "testUnitRange.xml";

            logger.Info ("");
            logger.Info ("Tester:1:");

            UnitRangeItem fi1, fi2, fi3;
            try {
                // fi1 starts at Reset values and is later overwritten from the file written from
                // fi2. fi3 is a copy of fi2, and its type is then set on the copy only.
                fi1 = new UnitRangeItem ();
                fi2 = BuildSample (1);
                fi3 = new UnitRangeItem (fi2);
                fi3.TypeValue = UnitType.CAVALRY;
            }
            catch (Exception ex)
            {
	            logger.Error ("Tester: Constructor test got ex: " + ex);
	            return (false);
            }

            try {
                logger.Info ("Tester: ToStringP(fi2)=[" + ToStringP (fi2) + "]");
                logger.Info ("");
                fi2.Logit (NLog.LogLevel.Info, "", "Tester: Logit without indent:", IdLibrary.LogDocDepth.FULL);
                fi3.Logit (NLog.LogLevel.Info, "   ", "Tester: Logit with indent:", IdLibrary.LogDocDepth.ONELINER);
            }
            catch (Exception ex)
            {
                logger.Error ("Tester: Logit test got ex: " + ex);
                return (false);
            }

            try {
                logger.Info ("");
                if (!fi2.WriteFile (fileName)) {
                    logger.Info ("Tester: WriteFile(" + fileName + ") failed, returning false");
                    return (false);
                }
                // After this, fi1 should log the same values that fi2 logged above.
                if (!fi1.ReadFile (fileName)) {
                    logger.Info ("Tester: Read " + fileName + " failed, returning false");
                    return (false);
                }
                fi1.Logit (NLog.LogLevel.Info, "", "Tester: Read " + fileName + ":", IdLibrary.LogDocDepth.FULL);
            }
            catch (Exception ex)
            {
	            logger.Error ("Tester: Read/Write test got ex: " + ex);
                return (false);
            }

            logger.Info ("Tester: tests completed successfully");
            return (true);
        }


        // provide a static method to build a sample instance
        public static UnitRangeItem BuildSample (int aValue)
        {
            logger.Info ("BuildSample: aValue='" + aValue + "'");
            // Every sample uses Unit.UnitType.INF. Values 1 to 3 give range types CAVALRY, FOOTINF
            // and HORSEINF with both numbers equal to aValue, so sample 2 covers 2 to 2. Any other
            // value gives a Reset instance.
            Unit.UnitType savUtype = Unit.UnitType.INF;
            if (aValue == 1) {
                UnitType savRutype = UnitType.CAVALRY;
                int savFromInt = 1;
                int savToInt = 1;
                // Each sample's commodities come from the CommodityList sample with the same
                // number.
                CommodityList com = new CommodityList (CommodityList.BuildSample (aValue));

                return (new UnitRangeItem (savRutype, savUtype, savFromInt, savToInt, com));
            }
            if (aValue == 2) {
                UnitType savRutype = UnitType.FOOTINF;
                int savFromInt = 2;
                int savToInt = 2;
                CommodityList com = new CommodityList (CommodityList.BuildSample (aValue));

                return (new UnitRangeItem (savRutype, savUtype, savFromInt, savToInt, com));
            }
            if (aValue == 3) {
                UnitType savRutype = UnitType.HORSEINF;
                int savFromInt = 3;
                int savToInt = 3;
                CommodityList com = new CommodityList (CommodityList.BuildSample (aValue));

                return (new UnitRangeItem (savRutype, savUtype, savFromInt, savToInt, com));
            }
            UnitRangeItem fis = new UnitRangeItem ();
            return (fis);
        }


        //provide a method to update the sample in the UnitRow
        public bool UpdateSample ()
        {
            // Changes only the range type and always reports success.
            logger.Info ("UpdateSample:1: mType = FOOTINF");
            mType = UnitType.FOOTINF;
            return (true);
        }

    }
}
