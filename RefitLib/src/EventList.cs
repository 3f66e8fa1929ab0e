namespace RefitLib {
    using System; 
    using System.Drawing; 
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text; 
    using System.Windows;
    using System.Windows.Controls;
    using System.Xml.Serialization;

    using NLog; 
    using ResultLine = CommonLib.ResultLine;
    using RectCanvas = WpfGameLib.RectCanvas;
    using Side = RefitLib.Utility.Side;
    using IdLibrary = WpfGameLib.IdLibrary;
    using LogDocDepth = WpfGameLib.IdLibrary.LogDocDepth;
    using Utf8StringWriter = WpfGameLib.IdLibrary.Utf8StringWriter;

    /// <summary>a List of instances of the <see cref="EventItem"/> class</summary>
    [Serializable]
    public class EventList     {    
        private List<EventItem> mTheList;
        private int mCurIdx;

         #region Get/Set for each field value.
        /// <summary>get/set mTheList value=a List of instances of the <see cref="EventItem"/> class</summary>
        public List<EventItem> TheListValue { get { return mTheList;} set { mTheList = value; } }
        /// <summary>get/set mCurIdx value=index of item chosen by the user from EventList</summary>
        public int CurIdxValue { get { return mCurIdx;} set { mCurIdx = value; } }
        /// <summary>explicit array mode did not work!!, indexer to access each item in mTheList</summary>
        /// <param name="index">index of equity control we want to access</param>
        /// <returns>the set (get) <see cref="EventItem"/> control referenced by index</returns>
        [XmlIgnoreAttribute()]
        public EventItem this[int index] {
            // get returns a reference to an EventItem class instance
            get {
                // Out of range returns null instead of throwing, so callers must check for null.
                if( (index < 0) || ( index >= mTheList.Count ) ) {
                    return null;
                }
                else {
                    return mTheList[index];
                }
            }
            // set puts the item into the existing control
            set {
                // Out of range writes are dropped silently, and the list never grows through the
                // indexer.
                if( (index < 0) || ( index >= mTheList.Count ) ) {
                    return;
                }
                else {
                    mTheList[index] = value;
                }
            }
        } //- end indexer 
        #endregion Get/Set for each field value

        #region Constructor to inject values into the new instance
        /// <summary>default constructor</summary>
        public EventList() {
            // XmlSerializer needs this parameterless constructor. Reset leaves an empty list and
            // -1, meaning no item is chosen.
            Reset();
        }  //-- default constructor

        /// <summary>standard constructor with values to insert into the object upon crreation</summary>
        public EventList( List<EventItem> aTheList, int aCurIdx ) {
            Set( aTheList, aCurIdx );
        }  //-- constructor

        /// <summary>Standard copy constructor</summary>
        public EventList(EventList aItem) {
            Set(aItem);
        }  // --- end of copy constructor
        #endregion Constructor to inject values into the new instance
 
        #region Set methods
        /// <summary>Set the default values for this object</summary>
        public void Reset() {
            this.mTheList = new List<EventItem>();
            // -1 means no current item, and GetCurrentItem returns null for it.
            this.mCurIdx = -1;
        }    //-- End of method Reset
 

        /// <summary>Use the supplied values to set the instance fields</summary>
        public void Set( List<EventItem> aTheList, int aCurIdx ) {
            // Copies the list but not the items, so both lists refer to the same EventItem
            // objects. Adding to or removing from one list does not affect the other, but editing
            // an item is seen through both.
            this.mTheList = new List<EventItem>(aTheList);
            this.mCurIdx = aCurIdx;
        }  // ---- end of set
        
        /// <summary>Take a second instance of this class, make a copy of It into the current instance</summary>
        public void Set(EventList aFrom) {
            this.mTheList = new List<EventItem>(aFrom.mTheList);
            this.mCurIdx = aFrom.mCurIdx;
        }  // ---- end of copy set
        #endregion Set methods

        #region List handling methods
        /// <summary>Append a EventItem to the end of the list</summary>
        /// <param name="item">EventItem to be added to end of mTheList below</param>
        public void AddItem(EventItem item) {
            // Stores a new EventItem built from item rather than item itself, so the caller's
            // reference is not the one held in the list.
            EventItem newItem = new EventItem(item);
            mTheList.Add( newItem) ;
        }  // - end of AddItem method

        /// <summary>Demand accessor returns current number of Items in the mTheList</summary>
        public int GetCount() { 
            return mTheList.Count;
        }

        /// <summary>Accesses one item in the List using zero offset into the List</summary>
        /// <param name="idx">index into the mTheList list, from 0 to GetCount()</param>
        public EventItem GetItem(int idx) {
            return (idx >= 0 && idx < mTheList.Count) ? mTheList[idx] : null;
        } // -- End of GetItem

        /// <summary>Remove the item at the specified index</summary>
        public bool RemoveAt(int aIdx) {
            if ((aIdx < 0) || ( aIdx >= mTheList.Count )) {
                return false;
            }
            else {
                mTheList.RemoveAt(aIdx);
                return true;
            }
        } // -- End of method RemoveAt
        #endregion List handling methods

        #region List finder methods
        /// <summary>Allows the access of one of the items known data object</summary>
        /// <returns> IEnumerator interface object, which allows a caller to perform a <c>foreach</c> iteration above all items in the list</returns>
        public IEnumerator GetEnumerator() {
            foreach (object x in mTheList) {
                yield return x;
            }
        }

        /// <summary>look for and return List idx with specific EType value</summary>
        public int FindEType(EventItem.EType aValue) {
            // Returns the first match only. Later items with the same value are never reported.
            for (int idx = 0; idx < mTheList.Count; idx++) {
                if (mTheList[idx].ETypeValue == aValue) {
                    return idx;
                }
            }
            return -1;
        }  // - End of FindEType

        /// <summary>return List item with specific EType value</summary>
        public EventItem GetEType(EventItem.EType aValue) {
            foreach (EventItem i in mTheList) {
                if (i.ETypeValue == aValue) {
                    return i;
                }
            }
            return null;
        }  // - End of GetEType

        /// <summary>look for and return List idx with specific ESide value</summary>
        public int FindESide(Side aValue) {
            for (int idx = 0; idx < mTheList.Count; idx++) {
                if (mTheList[idx].ESideValue == aValue) {
                    return idx;
                }
            }
            return -1;
        }  // - End of FindESide

        /// <summary>return List item with specific ESide value</summary>
        public EventItem GetESide(Side aValue) {
            foreach (EventItem i in mTheList) {
                if (i.ESideValue == aValue) {
                    return i;
                }
            }
            return null;
        }  // - End of GetESide

        /// <summary>look for and return List idx with specific Completed value</summary>
        public int FindCompleted(bool aValue) {
            for (int idx = 0; idx < mTheList.Count; idx++) {
                if (mTheList[idx].CompletedValue == aValue) {
                    return idx;
                }
            }
            return -1;
        }  // - End of FindCompleted

        /// <summary>return List item with specific Completed value</summary>
        public EventItem GetCompleted(bool aValue) {
            foreach (EventItem i in mTheList) {
                if (i.CompletedValue == aValue) {
                    return i;
                }
            }
            return null;
        }  // - End of GetCompleted

        /// <summary>look for and return List idx with specific Year value</summary>
        public int FindYear(int aValue) {
            // Matches on YearValue. The first item with that year is returned, whatever its
            // season.
            for (int idx = 0; idx < mTheList.Count; idx++) {
                if (mTheList[idx].YearValue == aValue) {
                    return idx;
                }
            }
            return -1;
        }  // - End of FindYear

        /// <summary>return List item with specific Year value</summary>
        public EventItem GetYear(int aValue) {
            foreach (EventItem i in mTheList) {
                if (i.YearValue == aValue) {
                    return i;
                }
            }
            return null;
        }  // - End of GetYear

        /// <summary>look for and return List idx with specific StringArg1 value</summary>
        public int FindStringArg1(string aValue) {
            for (int idx = 0; idx < mTheList.Count; idx++) {
                if (mTheList[idx].StringArg1Value == aValue) {
                    return idx;
                }
            }
            return -1;
        }  // - End of FindStringArg1

        /// <summary>return List item with specific StringArg1 value</summary>
        public EventItem GetStringArg1(string aValue) {
            foreach (EventItem i in mTheList) {
                if (i.StringArg1Value == aValue) {
                    return i;
                }
            }
            return null;
        }  // - End of GetStringArg1

        /// <summary>look for and return List idx with specific Text value</summary>
        public int FindText(string aValue) {
            for (int idx = 0; idx < mTheList.Count; idx++) {
                if (mTheList[idx].TextValue == aValue) {
                    return idx;
                }
            }
            return -1;
        }  // - End of FindText

        /// <summary>return List item with specific Text value</summary>
        public EventItem GetText(string aValue) {
            foreach (EventItem i in mTheList) {
                if (i.TextValue == aValue) {
                    return i;
                }
            }
            return null;
        }  // - End of GetText
        #endregion List finder methods
        //    - End of finder methods ===

        #region Other methods
        /// <summary>Access mCurIdx and return the matching item in mTheList</summary>
        /// <returns>Item from list pointed to by mCurIdx, null if out of range or empty list</returns>
        public EventItem GetCurrentItem() {
            if( ( mCurIdx < 0 ) || ( mCurIdx >= mTheList.Count) ) {
                return null;
            }
            else {
                return mTheList[mCurIdx];
            }
        }  // -- End of GetCurrentItem
        #endregion Other methods

        #region Static ToString methods
        /// <summary>static method converts a EventList to its string representation, returns 'null' if aValue is null</summary>
        public static string ToStringP(EventList aValue) {
            return (null == aValue) ? "null" : aValue.ToString();
        } // -- End of ToStringPXL

        /// <summary>returns a string representation of the data values in the current instance</summary>
        public override string ToString() {
            return "mTheList= " + ( (mTheList==null) ? "null" : "(Cnt="+mTheList.Count+")" )
                + ", mCurIdx=" + mCurIdx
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
            // Returns an empty string when aLevel is below what the logger emits, so no text is
            // built for suppressed levels.
            if (!IdLibrary.WithinLoggerLevel(logger, aLevel)) {
                return "";
            }
            StringBuilder msg = new StringBuilder();
            // ONELINER gives only the header line with the current index and count. Other depths add
            // one line per item, indented four more spaces, with an "[idx]:" header.
            if (LogDocDepth.ONELINER == aDepth) {
                msg.Append( aIndent + aHeader + " EventList. CurIdx="+mCurIdx
                    + ", item count=" + mTheList.Count + ":"
                );
                return msg.ToString();
            }
            msg.AppendLine();
            msg.AppendLine(aIndent + aHeader + " EventList. CurIdx="+mCurIdx
                + ", item count=" + mTheList.Count +" ("+  aDepth + "):"
            );
            for (int idx = 0; idx< mTheList.Count; idx++) {  
                msg.AppendLine(mTheList[idx].LogitDetailToString(aLevel, aIndent+"    ", "["+idx+"]:", aDepth ));    
            }
            msg.Append(aIndent + "    End of EventList");
            return msg.ToString();
        }  // -- End of LogitDetailToString
        #endregion Logit methods

        #region XML Serialization methods
        /// <summary>use XML serialization and convert the current instance into XML string</summary>
        public string ToXML() {
            try {
                XmlSerializer x = new XmlSerializer(typeof(EventList));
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
        public EventList FromXML(string xml) {
            // This does not touch the current instance. The caller gets a new object, or null when
            // xml is null or empty.
            EventList obj2 = null;  // Value if aValue is null
            if( xml != null && xml.Length > 0) {
                try {
                    XmlSerializer x = new XmlSerializer(typeof(EventList));
                    obj2 = (EventList) x.Deserialize(new StringReader(xml));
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
            // The false argument overwrites any existing file. Any exception, including the
            // wrapped one from ToXML, is logged at Info and turned into a false return.
            try {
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
            // Empty or null text from FromXML gives a null instance, and Set(null) then throws.
            // That exception is caught here, so an empty file returns false and leaves this list
            // unchanged.
            try {
                string xml;
                using (StreamReader sr = new StreamReader(fileName)) {
                    xml = sr.ReadToEnd();
                    sr.Close();
                }
                EventList loaded = FromXML(xml);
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
            string testFn = "testEvent.xml";
            EventItem fi1, fi2, fi;
            EventList list, list2;
            int idx;
            try {
                logger.Info("");
                // Create list1 here for file load
                list = new EventList(new List<EventItem>(),2);
                fi1 = EventItem.BuildSample(1);
                list.AddItem(fi1);
                logger.Info("Tester:2: 1 item list string=["+list.ToString()+"]");
                // Create list2 here for some testing of access methods 
                list2 = new EventList(list);
                fi2 = EventItem.BuildSample(2);
                list2.AddItem(fi2);
                fi = EventItem.BuildSample(3);
                list2.AddItem(fi);
                list2.Logit(NLog.LogLevel.Info, "", "Tester:3: List2:", LogDocDepth.FULL);
            }
            catch (Exception ex) {
                logger.Error("Tester: Build list section got ex: "+ex);
                return false;
            }
            try {
                // validate things
                list2.Logit(NLog.LogLevel.Info, "", "Tester:4: created list:", LogDocDepth.FULL);
                // Passes only if none of the sample items has type UNKNOWN.
                idx = list2.FindEType(EventItem.EType.UNKNOWN);
                if (idx >= 0) {
                    logger.Info("Tester: FindEType(-1) succeeded, returning false");
                    return false;
                }
                // Searching for the first item's own type always finds index 0, so the first item
                // is the one removed.
                idx = list2.FindEType(list2[0].ETypeValue);
                if (idx < 0) {
                    logger.Info("Tester:5: FindEType(list2[0].ETypeValue) failed, returning false");
                    return false;
                }
                if (!list2.RemoveAt(idx)) {
                    logger.Info("Tester:6: list2.RemoveAt("+idx+") failed, returning false");
                    return false;
                }
                list2.Logit(NLog.LogLevel.Info, "", "Tester: After remove, list2:", LogDocDepth.ONELINER);
            }
            catch (Exception ex) {
                logger.Error("Tester: Build list section got ex: "+ex);
                return false;
            }
            try {
                // write our fake data out 
                if (!list2.WriteFile(testFn) ) {
                    logger.Info("Tester:7: list2 WriteFile("+testFn+") failed, returning false" );
                    return false;
                }
                // Reading into list replaces its single item and its CurIdx with the two items and
                // CurIdx written from list2. The test file is in the working directory and is
                // overwritten on each run.
                if (!list.ReadFile(testFn) ) {
                    logger.Info("Tester:8: ReadFile("+testFn+") failed, returning false" );
                    return false;
                }
                list.Logit(NLog.LogLevel.Info, "", "Tester:9: Read "+testFn+":", LogDocDepth.FULL);
            }
            catch (Exception ex) {
                logger.Error("Tester: Read/Write list section got ex: "+ex);
                return false;
            }
            return true;
        }  // -- End of Tester method
        #endregion Tester methods

        #region Test support methods
        /// <summary>Return an instance of the EventItem class with known canned data</summary>
        public static EventList BuildSample(int aValue) {
            // Always three items with CurIdx 1. Values 1 to 3 repeat that sample three times, and
            // any other value uses sample -1.
            EventList list = new EventList( new List<EventItem>(),1 );
            if ((aValue == 1)||(aValue == 2)||(aValue == 3)) {
                EventItem item = EventItem.BuildSample(aValue);
                list.AddItem(item);
                item = EventItem.BuildSample(aValue);
                list.AddItem(item);
                item = EventItem.BuildSample(aValue);
                list.AddItem(item);
            }
            else {
                EventItem item = EventItem.BuildSample(-1);
                list.AddItem(item);
                item = EventItem.BuildSample(-1);
                list.AddItem(item);
                item = EventItem.BuildSample(-1);
                list.AddItem(item);
            }
            return list;
        } // -- End of BuildSample

        /// <summary>Update the current instance to use some different test input values</summary>
        public bool UpdateSample() {
            logger.Trace("UpdateSample:1:" );
            // Stops at the first item that fails, and items already updated keep their new values.
            foreach (EventItem item in mTheList) {
                bool ok = item.UpdateSample();
                if (!ok) {
                    return false;
                }
            }
            return true;
        }  // - End of UpdateSample

        #endregion Test support methods

        /// <summary>Utility for any method that wants to process the items in the list. Calls into sup methods below</summary>
        public void CheckEvents(RectCanvas aCanvas, List<ResultLine> aMessages, Action aUpdateSupplyUc, int aYear, int aSeason ) {
            // The count is read once, so items appended while the loop runs are not visited in
            // this pass. An event runs only when its year and season both equal the current ones.
            // If processing returns false, the item stays pending but runs again only if this
            // method is called again with that same year and season.
            int count = mTheList.Count;
            for( int idx = 0; idx < count; idx++ ) {
                EventItem anItem = mTheList[idx];
                if((!anItem.CompletedValue) && (aYear == anItem.YearValue) && (aSeason == anItem.SeasonValue)) {
                    bool done = ProcessGameEvent(anItem, aCanvas, aMessages, aYear, aSeason, aUpdateSupplyUc);
                    if (done) {
                        // Completion is set here, not inside the item. A second call for the same
                        // season skips items already done, so repeat calls do not run them twice.
                        anItem.CompletedValue = true;
                    }
                }
            }
        }  // -- End of CheckEvents

        /// <summary>Handle when an event time comes up, has subtype Game</summary>
        private bool ProcessGameEvent(EventItem ei, RectCanvas aCanvas, List<ResultLine> aSummaryMsgs, int aCurYear, int aCurSeason, Action aUpdateSupplyUc) {
            EventItem.EType ftype = ei.ETypeValue;
            switch( ftype ) {
                case EventItem.EType.UPDATE_TECH :
                case EventItem.EType.ADD_FACTORY  :
                    return ei.ProcessGameEvent(aCanvas, aSummaryMsgs, aUpdateSupplyUc); 
            }
            aSummaryMsgs.Add( new ResultLine( ei.ETypeValue+" - unknown", Brushes.Red, CommonLib.ResultBox.CenterState.LEFT )); 
            logger.Error("ProcessGameEvent: Type "+ei.ETypeValue+" unrecognized");
            return true;
        }  // --- End of ProcessGameEvent

        /// <summary>name of this class</summary>
        public static string CLASS_NAME = typeof(EventList).ToString();
        private static Logger logger = LogManager.GetCurrentClassLogger();

    }  // -- End of EventList class
} // - End of namespace
