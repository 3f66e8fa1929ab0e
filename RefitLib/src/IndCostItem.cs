namespace RefitLib {
    using System; 
    using System.IO;
    using System.Linq;
    using System.Text; 
    using System.Xml.Serialization;
    using NLog; 
    using IdLibrary = WpfGameLib.IdLibrary;
    using LogDocDepth = WpfGameLib.IdLibrary.LogDocDepth;
    using Utf8StringWriter = WpfGameLib.IdLibrary.Utf8StringWriter;

    /// <summary>one industry cost item</summary>
    [Serializable]
    public class IndCostItem {    
        private string mIndType;
        private string mSubType;
        private int mLevel;
        private int mFoodCost;
        private int mWoodCost;
        private int mOreCost;
        private int mPopCost;

        #region Get/Set for each field value.
        
        /// <summary>get/set mIndType value=1st element of IndCostItem tuple</summary>
        public string IndTypeValue { get { return mIndType;} set { mIndType = value; } }
        /// <summary>get/set mSubType value=2nd element of IndCostItem tuple</summary>
        public string SubTypeValue { get { return mSubType;} set { mSubType = value; } }
        /// <summary>get/set mLevel value=3rd element of IndCostItem tuple</summary>
        public int LevelValue { get { return mLevel;} set { mLevel = value; } }
        /// <summary>get/set mFoodCost value=mFoodCost value</summary>
        public int FoodCostValue { get { return mFoodCost;} set { mFoodCost = value; } }
        /// <summary>get/set mWoodCost value=mWoodCost value</summary>
        public int WoodCostValue { get { return mWoodCost;} set { mWoodCost = value; } }
        /// <summary>get/set mOreCost value=mOreCost value</summary>
        public int OreCostValue { get { return mOreCost;} set { mOreCost = value; } }
        /// <summary>get/set mPopCost value=mPopCost value</summary>
        public int PopCostValue { get { return mPopCost;} set { mPopCost = value; } }

        #endregion Get/Set for each field value

        #region Constructor to inject values into the new instance
        /// <summary>default constructor</summary>
        public IndCostItem() {
            // XmlSerializer needs this parameterless constructor. Each public get/set property is
            // what gets written to and read from XML.
            Reset();
        }  //-- default constructor

        public IndCostItem(string aIndType, string aSubType, int aLevel, int aFoodCost, int aWoodCost, int aOreCost, int aPopCost) {
            Set(aIndType, aSubType, aLevel, aFoodCost, aWoodCost, aOreCost, aPopCost);
        }  //-- constructor for rest of memb types

        /// <summary>Standard copy constructor</summary>
        public IndCostItem(IndCostItem aItem) {
            Set(aItem);
        }  // --- end of copy constructor
  
        #endregion Constructor to inject values into the new instance
 
        #region Set methods
        /// <summary>Set the default values for this object</summary>
        public void Reset() {
            // "unused" and -1 mark a default item not loaded from data. A real item read from a
            // file replaces them all.
            this.mIndType = "unused";
            this.mSubType = "unused";
            this.mLevel = -1;
            this.mFoodCost = -1;
            this.mWoodCost = -1;
            this.mOreCost = -1;
            this.mPopCost = -1;
        }    //-- End of method Reset
 
        public void Set(string aIndType, string aSubType, int aLevel, int aFoodCost, int aWoodCost, int aOreCost, int aPopCost) {
            this.mIndType = aIndType;
            this.mSubType = aSubType;
            this.mLevel = aLevel;
            this.mFoodCost = aFoodCost;
            this.mWoodCost = aWoodCost;
            this.mOreCost = aOreCost;
            this.mPopCost = aPopCost;
        }  // ---- end of set for rest of memb types

        /// <summary>Take a second instance of this class, make a copy of It into the current instance</summary>
        public void Set(IndCostItem aFrom) {
            // Every field is an int or a string, so the copy shares nothing that can be changed
            // through the other instance.
            this.mIndType = aFrom.mIndType;
            this.mSubType = aFrom.mSubType;
            this.mLevel = aFrom.mLevel;
            this.mFoodCost = aFrom.mFoodCost;
            this.mWoodCost = aFrom.mWoodCost;
            this.mOreCost = aFrom.mOreCost;
            this.mPopCost = aFrom.mPopCost;
        }  // ---- end of copy set
        #endregion Set methods

        #region Static ToString methods
        /// <summary>static method converts a IndCostItem to its string representation, returns 'null' if aValue is null</summary>
        public static string ToStringP(IndCostItem aValue) {
            // A null argument yields the text "null" instead of throwing.
            return (null == aValue) ? "null" : aValue.ToString();
        } // -- End of ToStringPXL

        /// <summary>returns a string representation of the data values in the current instance</summary>
        public override string ToString() {
            return "mIndType='" + mIndType + "', mSubType='" + mSubType + "', mLevel=" + mLevel
                + ", mFoodCost=" + mFoodCost + ", mWoodCost=" + mWoodCost + ", mOreCost=" + mOreCost
                + ", mPopCost=" + mPopCost
            ;
        }  // - End of ToString
        #endregion Static ToString methods

        #region Logit entrypoints
        /// <summary>Creat a string with the data values in the current instance and forward it to Logit(string)</summary>
        public void Logit(NLog.LogLevel aLevel, string aIndent, string aHeader, LogDocDepth aDepth) {
            string msg = LogitDetailToString(aLevel, aIndent, aHeader, aDepth);
            logger.Log(aLevel, msg);
        }  // -- End of Logit
        #endregion Logit

        #region Logit methods
        /// <summary>return the object data values as a string</summary>
        public string LogitDetailToString(NLog.LogLevel aLevel, string aIndent, string aHeader, LogDocDepth aDepth) {
            // Below the logger's level nothing is built and an empty string is returned.
            if (!IdLibrary.WithinLoggerLevel(logger, aLevel)) {
                return "";
            }
            StringBuilder msg = new StringBuilder();
            // ONELINER is one line from ToString. Other depths give a header, two value lines and an
            // end line, each ending in a newline.
            if (LogDocDepth.ONELINER == aDepth) {
                msg.Append( aIndent + aHeader + " " + this.ToString());
                return msg.ToString();
            }
            msg.AppendLine(aIndent + aHeader + " IndCostItem ("+ aDepth + "):");
            msg.AppendLine(aIndent + "    mIndType='" + mIndType + "', mSubType='" + mSubType + "', mLevel=" + mLevel);
            msg.AppendLine(aIndent + "    mFoodCost=" + mFoodCost + ", mWoodCost=" + mWoodCost + ", mOreCost=" + mOreCost + ", mPopCost=" + mPopCost);
            msg.AppendLine(aIndent + "    End of IndCostItem");
            return msg.ToString();
        }  // -- End of LogitDetailToString
        #endregion Logit methods

        #region XML Serialization methods
        /// <summary>use XML serialization and convert the current instance into XML string</summary>
        public string ToXML() {
            try {
                XmlSerializer x = new XmlSerializer(typeof(IndCostItem));
                using (StringWriter sb = new Utf8StringWriter()) {
                    x.Serialize(sb, this);
                    return sb.ToString();
                }
            } catch( Exception ex ) {
                logger.Error("ToXML: Exception '"+ex+"'");
                throw new Exception("ToXML", ex);
            }
        } // -- End of ToXML

        /// <summary>use XML serialization to convert an XML string into an instance. Returns instance</summary>
        public IndCostItem FromXML(string xml) {
            // This does not change the current instance. It returns a new object, or null when xml
            // is null or empty.
            IndCostItem obj2 = null;  // Value if aValue is null
            if( xml != null && xml.Length > 0) {
                try {
                    XmlSerializer x = new XmlSerializer(typeof(IndCostItem));
                    obj2 = (IndCostItem) x.Deserialize(new StringReader(xml));
                }
                catch (Exception ex) {
                    logger.Error("FromXML: Got exception '"+ex+"'");
                    throw new Exception("FromXML", ex);
                }  
            }
            return obj2;
        }  // -- End of FromXML
        #endregion XML Serialization methods

        #region XML IO methods
        /// <summary>Serialize the class contents to an XML string and write it to a file</summary>
        public bool WriteFile(string fileName) {
            try {
                // The false argument overwrites an existing file. Failures, including the wrapped
                // exception from ToXML, are logged at Info and returned as false.
                using (StreamWriter sw = new StreamWriter(fileName, false)) {
                    sw.Write(ToXML());
                    sw.Close();
                }
            }
            catch (Exception ex) {
                logger.Info("WriteFile: Got exception '"+ex+"'" );
                return false;
            }
            return true;
        } // ---- End of WriteFile

        /// <summary>read a file of serialized XML text and create an instance of this class</summary>
        public bool ReadFile(string fileName) {
            // An empty file gives null from FromXML, and Set(null) then throws. That is caught
            // here, so the method returns false and this item keeps its values.
            try {
                string xml;
                using (StreamReader sr = new StreamReader(fileName)) {
                    xml = sr.ReadToEnd();
                    sr.Close();
                }
                IndCostItem loaded = FromXML(xml);
                this.Set(loaded);
            }
            catch (Exception ex) {
                logger.Info("ReadFile: Got exception '"+ex+"'" );
                return false;
            }
            return true;
        } // ---- End of ReadFile
        #endregion XML IO methods

        #region Tester methods
        /// <summary>Return false on any failure</summary>
        public static bool Tester() {
            // The file is written in the working directory and overwritten on each run.
            string testFn = "testIndCost.xml";
            logger.Info("");
            logger.Info("Tester:1:");
            IndCostItem f0, fi2, fi;
            try {
                // Create an instance and try every constructor & Set
                f0 = new IndCostItem();
                fi2 = IndCostItem.BuildSample(1);
                fi = new IndCostItem(fi2 );
                // Changes only the copy. fi2 keeps "aaa", which shows the copy constructor does
                // not share state.
                fi.IndTypeValue = "bbb" ;
            }
            catch (Exception ex) {
                logger.Error("Tester: Constructor test got ex: "+ex);
                return false;
            }
            try {
                logger.Info("Tester: ToStringP(fi2)=["+ToStringP(fi2)+"]");
                logger.Info("");
                // Do a couple of obvious logit and see them work
                fi2.Logit(NLog.LogLevel.Info, "", "Tester: Logit without indent:", LogDocDepth.FULL);
                fi.Logit(NLog.LogLevel.Info, "   ", "Tester: Logit with indent:", LogDocDepth.ONELINER);
            }
            catch (Exception ex) {
                logger.Error("Tester: Logit test got ex: "+ex);
                return false;
            }
            try {
                logger.Info("");
                // write our fake data out and read it back
                if (!fi2.WriteFile(testFn) ) {
                    logger.Info("Tester: WriteFile("+testFn+") failed, returning false" );
                    return false;
                }
                // f0 starts with the Reset defaults, so after a good read it should show sample
                // 1's values instead of "unused" and -1.
                if (!f0.ReadFile(testFn) ) {
                    logger.Info("Tester: Read "+testFn+" failed, returning false" );
                    return false;
                }
                f0.Logit(NLog.LogLevel.Info, "", "Tester: Read "+testFn+":", LogDocDepth.FULL);
            }
            catch (Exception ex) {
                logger.Error("Tester: Read/Write test got ex: "+ex);
                return false;
            }
            logger.Info("Tester: tests completed successfully");
            return true;
        }  // -- End of Tester method
        #endregion Tester methods

        #region Test support methods
        /// <summary>Return an instance of the IndCostItem class with known canned data</summary>
        public static IndCostItem BuildSample(int aValue) {
            logger.Info("BuildSample: aValue='"+aValue+"'" );
            // For 1 to 3 the type, subtype, level and three resource costs all equal aValue, for
            // example 3 gives "ccc" and cost 3. The population cost is always 2. Any other value
            // gives the Reset defaults.
            if (aValue == 1) {
                string tIndType = "aaa";
                string tSubType = "aaa";
                int tLevel = 1;
                int tFoodCost = 1;
                int tWoodCost = 1;
                int tOreCost = 1;
                int tPopCost = 2;
                IndCostItem rv = new IndCostItem(tIndType, tSubType, tLevel, tFoodCost, tWoodCost, tOreCost, tPopCost);
                return rv;
            }
            else if (aValue == 2) {
                string tIndType = "bbb";
                string tSubType = "bbb";
                int tLevel = 2;
                int tFoodCost = 2;
                int tWoodCost = 2;
                int tOreCost = 2;
                int tPopCost = 2;
                IndCostItem rv = new IndCostItem(tIndType, tSubType, tLevel, tFoodCost, tWoodCost, tOreCost, tPopCost);
                return rv;
            }
            else if (aValue == 3) {
                string tIndType = "ccc";
                string tSubType = "ccc";
                int tLevel = 3;
                int tFoodCost = 3;
                int tWoodCost = 3;
                int tOreCost = 3;
                int tPopCost = 2;
                IndCostItem rv = new IndCostItem(tIndType, tSubType, tLevel, tFoodCost, tWoodCost, tOreCost, tPopCost);
                return rv;
            }
            else {
                IndCostItem rv = new IndCostItem();
                return rv;
            }
        } // -- End of BuildSample

        /// <summary>Update the current instance to use some different test input values</summary>
        public bool UpdateSample() {
            logger.Info("UpdateSample:1: mIndType = bbb" );
            // Only the industry type changes. This always returns true, so the EventList-style
            // caller loop never stops on it.
            mIndType = "bbb";
            return true;
        }  // - End of UpdateSample

        #endregion Test support methods

        /// <summary>name of this class</summary>
        public static string CLASS_NAME = typeof(IndCostItem).ToString();
        private static Logger logger = LogManager.GetCurrentClassLogger();

    }  // -- End of IndCostItem class
} // - End of namespace
