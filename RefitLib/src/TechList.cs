using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using NLog;
using WpfGameLib;

namespace RefitLib
{
    /// <summary>
    /// Keeps an ordered list of TechItem with a current index and a header. Items enter only as new
    /// TechItem objects built from the given ones, so a list built from another list or from a
    /// caller's item holds its own objects. Items handed out by GetItem, the indexer, the Get*
    /// finders and GetAllIntroOrProd are the stored objects, and editing them changes the list.
    /// </summary>
    [Serializable]
    public class TechList
    {
        public static string CLASS_NAME = typeof (TechList). ToString ();
        static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        private List<TechItem> mTheList;
        private int mCurIdx;
        private string mHeader;

// Property: TheListValue
        public List<TechItem> TheListValue {
            get { return (mTheList);
            }
            set { mTheList = value;
          } }

// Property: CurIdxValue
        public int CurIdxValue {
            get { return (mCurIdx);
            }
            set { mCurIdx = value;
          } }

// Property: HeaderValue
        public string HeaderValue {
            get { return (mHeader);
            }
            set { mHeader = value;
          } }

        // indexer member, part of required list<> interface
        [XmlIgnore]
        public TechItem this[int index]
        {
            get {
                if (index<0 || index>=mTheList.Count) {
                    return (null);
                }
                return (mTheList[index]); }
            set {
                if (index<0 || index>=mTheList.Count) {
                    return;
                }
                mTheList[index] = value;
       }
        }


        // default constructor
        public TechList ()
        {
            // mCurIdx set in Reset()
            // mHeader set in Reset()
            // mTheList set in Reset()
            Reset();
        }

        // alternate constructor
        public TechList (List<TechItem> aTheList, int aCurIdx, string aHeader)
        {
            Set (aTheList, aCurIdx, aHeader);
        }


        public TechList (TechList aItem)
        {
            Set (aItem);
        }


        // provide a Reset to initialize as an empty list
        public void Reset ()
        {
            // An empty list with index -1 means there is no current item; "unused" is the
            // placeholder header.
            mTheList = new List<TechItem> ();
            mCurIdx = -1;
            mHeader = "unused";
        }


        // provide a Set function
        public void Set (List<TechItem> aTheList, int aCurIdx, string aHeader)
        {
            /*
             * somehow mTheList = aTheList; leads to connecting of the mThList within them both, and then txDel ruins the base.
             * 
             * */
            mTheList = new List<TechItem> ();
            // aTheList must not be null; an empty list gives an empty copy.
            foreach (TechItem item in aTheList) {
                mTheList.Add (new TechItem (item));
            }
            mCurIdx = aCurIdx;
            mHeader = aHeader;
        }


        /// <summary>
        /// The copy constructor and ReadFile both rely on this; aFrom must not be null.
        /// </summary>
        public void Set (TechList aFrom)
        {
            /*
             * somehow mTheList = aTheList; leads to connecting of the mThList within them both, and then txDel ruins the base.
             * 
             * */
            List<TechItem> lst = new List<TechItem> ();
            foreach (TechItem item in aFrom.mTheList) {
                lst.Add (new TechItem(item));
            }
            mTheList = lst;
            mCurIdx = aFrom.mCurIdx;
            mHeader = aFrom.mHeader;
        }


        // provide an AddItem function
        public void AddItem (TechItem item)
        {
            // The stored object is a new TechItem built from item, so later edits the caller makes
            // to item do not reach the list.
            TechItem copy = new TechItem (item);
            mTheList.Add (copy);
        }


        // provide a GetCount function
        public int GetCount ()
        {
            return (mTheList.Count);
        }


        // provide a GetItem function
        public TechItem GetItem (int idx)
        {
            if (idx < 0 || idx >= mTheList.Count) {
                return (null);
            }
            return (mTheList[idx]);
        }


        // provide a method to eliminate an item from a specified position in the list
        public bool RemoveAt (int aIdx)
        {
            if (aIdx < 0 || aIdx >= mTheList.Count) {
                return (false);
            }
            mTheList.RemoveAt (aIdx);
            return (true);
        }


        // provide a GetEnumerator function
        public IEnumerator GetEnumerator ()
        {
            // Yields the stored items in list order; changing the list while enumerating makes
            // List<T> throw.
            foreach (object obj in mTheList) {
                yield return (obj);
            }
        }


        // provide a method to search the list for an item with a NameValue that matches aValue.
        //      if found, return the index of the item in mTheList
        //      if not found, return -1
        public int FindName (string aValue)
        {
            // Returns the first match only, so later items with the same name can't be found this
            // way. String == compares ordinally and is case-sensitive.
            for (int i = 0; i < mTheList.Count; i++) {
                if (mTheList[i].NameValue == aValue) {
                    return (i);
                }
            }
            return (-1);
        }


        // provide a psuedo-indexer method to search the list for an item with a NameValue that matches aValue.
        //      if found, return the item in mTheList
        //      if not found, return null
        public TechItem GetName (string aValue)
        {
            foreach (TechItem cur in mTheList) {
                if (cur.NameValue == aValue) {
                    return (cur);
                }
            }
            return (null);
        }


        // provide a method to search the list for an item with a TypeValue that matches aValue.
        //      if found, return the index of the item in mTheList
        //      if not found, return -1
        public int FindType (string aValue)
        {
            // First match only, as with FindName.
            for (int i = 0; i < mTheList.Count; i++) {
                if (mTheList[i].TypeValue == aValue) {
                    return (i);
                }
            }
            return (-1);
        }


        // provide a psuedo-indexer method to search the list for an item with a TypeValue that matches aValue.
        //      if found, return the item in mTheList
        //      if not found, return null
        public TechItem GetType (string aValue)
        {
            foreach (TechItem cur in mTheList) {
                if (cur.TypeValue == aValue) {
                    return (cur);
                }
            }
            return (null);
        }


        // provide a method to search the list for an item with a CostValue that matches aValue.
        //      if found, return the index of the item in mTheList
        //      if not found, return -1
        public int FindCost (int aValue)
        {
            // First match only; several items may share a cost.
            for (int i = 0; i < mTheList.Count; i++) {
                if (mTheList[i].CostValue== aValue) {
                    return (i);
                }
            }
            return (-1);
        }


        // provide a psuedo-indexer method to search the list for an item with a CostValue that matches aValue.
        //      if found, return the item in mTheList
        //      if not found, return null
        public TechItem GetCost (int aValue)
        {
            foreach (TechItem cur in mTheList) {
                if (cur.CostValue == aValue) {
                    return (cur);
                }
            }
            return (null);
        }


        // provide a method to get the item at mCurIdx
        public TechItem GetCurrentItem ()
        {
            // Returns null after Reset, where the index is -1, and whenever the index lies outside
            // the list.
            if (mCurIdx < 0 || mCurIdx >= mTheList.Count) {
                return (null);
            }
            return (mTheList[mCurIdx]);
        }


        // static method to return human readable string from aValue (handles case when aValue==null)
        public static string ToStringP (TechList aValue)
        {
            if (aValue == null) {
                return ("null");
            }
            return (aValue.ToString ());
        }


        // standard override to return human readable string
        public override string ToString ()
        {
            // Prints only the item count; use Logit for item details.
            return ("mTheList= " + (mTheList==null ? "null" : "(Cnt="+mTheList.Count+")")
                       + ", mCurIdx=" + mCurIdx
                       + ", mHeader='" + mHeader + "'");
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
            // Skips building the text when the logger would drop this level. Logit then passes an
            // empty string at that level, which is not written.
            if (!IdLibrary.WithinLoggerLevel (logger, aLevel)) {
                return ("");
            }
            StringBuilder sb = new StringBuilder ();
            if (aDepth == IdLibrary.LogDocDepth.ONELINER) {
                sb.Append (aIndent
                            + aHeader + " TechList. "
                            + "CurIdx=" + mCurIdx + ", item count=" + mTheList.Count + ":");
                return (sb.ToString());
            }
            sb.AppendLine ();
            sb.AppendLine (aIndent
                            + aHeader + " TechList. "
                            + "CurIdx=" + mCurIdx + ", item count=" + mTheList.Count + " (" + aDepth + "):");

            // Each item is logged one depth shallower than the list: DETAIL gives each item
            // SUMMARY, SUMMARY gives ONELINER, and FULL passes FULL through. With aIndent ""
            // the first item is logged with indent "    " and header "[0]:".
            for (int i = 0; i < mTheList.Count; ++i) {
                string thisLog;
                switch (aDepth) {
                case IdLibrary.LogDocDepth.FULL:
                    thisLog = mTheList[i].LogitDetailToString (aLevel, aIndent + "    ", "[" + i + "]:", aDepth);
                    break;
                case IdLibrary.LogDocDepth.DETAIL:
                    thisLog = mTheList[i].LogitDetailToString (aLevel,
                                                                aIndent + "    ",
                                                                "[" + i + "]:",
                                                                IdLibrary.LogDocDepth.SUMMARY);
                    break;
                case IdLibrary.LogDocDepth.SUMMARY:
                    thisLog = mTheList[i].LogitDetailToString (aLevel,
                                                                aIndent + "    ",
                                                                "[" + i + "]:",
                                                                IdLibrary.LogDocDepth.ONELINER);
                    break;
                default:
                    thisLog = "unknown";
                    break;
                }
                sb.AppendLine (thisLog);
            }
            sb.AppendLine (aIndent + "        mHeader='" + mHeader + "'");
            sb.Append (aIndent + "    End of TechList");
            return (sb.ToString ());
        }


        // provide a version of ToXML to write this instance to XML
        public string ToXML ()
        {
            // construct the data
            try {
                // The serializer writes the public read/write properties, so TheListValue,
                // CurIdxValue and HeaderValue appear in the XML and the indexer does not.
                XmlSerializer mySerializer = new XmlSerializer (typeof(TechList));
                using (StringWriter writer = new IdLibrary.Utf8StringWriter()) {
                    mySerializer.Serialize (writer, this);
                    return (writer.ToString ());
                }
            }
            catch (Exception e) {
                logger.Error ("ToXML: Exception '" + e + "'");
                // The original exception stays available as the inner exception.
                throw new Exception ("ToXML", e);
            }
        }


        // provide a version of FromXML to instantiate an instance of this class from a string containing XML
        public TechList FromXML (string xml)
        {
            // Builds a new instance and leaves this one unchanged; ReadFile copies the result in
            // with Set.
            TechList result = null;

            // Null or empty input returns null without throwing; malformed XML throws.
            if (xml != null && xml.Length > 0) {
                try {
                    XmlSerializer mySerializer = new XmlSerializer (typeof(TechList));
                    result = (TechList)mySerializer.Deserialize (new StringReader (xml));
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
                // StreamWriter replaces any existing file of that name.
                using (StreamWriter OutFile = new StreamWriter (fileName)) {
                    OutFile.Write (ToXML ());
                    OutFile.Close ();
                }
            }
            catch (Exception e) {
                // Failures, including an exception from ToXML, are reported only through the false
                // result and an Info log.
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
                    // An empty file makes FromXML return null, so Set throws and the method
                    // returns false.
                    TechList tl = FromXML (everything);
                    Set (tl);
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
            string fileName = "testTech.xml";


            logger.Info ("");

            // create the initial list
            TechList list2, list1;
            TechItem fi1, fi2, fi3;
            try {
                // list2 starts with CurIdx 2 and header "bbb". list1 is a copy of it, so the two
                // items added next go into list1 only and list2 keeps its single item.
                list2 = new TechList (new List<TechItem> (), 2, "bbb");
                fi1 = TechItem.BuildSample (1);
                list2.AddItem (fi1);
                logger.Info ("Tester:2: 1 item list string=[" + list2.ToString() + "]");
                list1 = new TechList (list2);

                fi2 = TechItem.BuildSample (2);
                list1.AddItem (fi2);
                fi3 = TechItem.BuildSample (3);
                list1.AddItem (fi3);
                list1.Logit (NLog.LogLevel.Info, "", "Tester:3: List2:", IdLibrary.LogDocDepth.FULL);
            }
            catch (Exception ex)
            {
                logger.Error ("Tester: Build list section got ex: " + ex);
	            return (false);
            }

            // try some other things
            try
            {
                list1.Logit (NLog.LogLevel.Info, "", "Tester:4: created list:", IdLibrary.LogDocDepth.FULL);

                // "unused" is the default header text, not an item name, so no item should match.
                int savN = list1.FindName ("unused");
                if (savN >= 0) {
                    logger.Info ("Tester: FindName(unused) succeeded, returning false");
                    return (false);
                }

                // Looks up the first item's own name, which must give a valid index to remove.
                savN = list1.FindName (list1[0].NameValue);
                if (savN < 0) {
                    logger.Info ("Tester:5: FindName(list2[0].NameValue) failed, returning false");
                    return (false);
                }
                if (!list1.RemoveAt (savN)) {
                    logger.Info ("Tester:6: list2.RemoveAt(" + savN + ") failed, returning false");
                    return (false);
                }
                list1.Logit (NLog.LogLevel.Info, "", "Tester: After remove, list2:", IdLibrary.LogDocDepth.ONELINER);
            }
            catch (Exception ex)
            {
                logger.Error ("Tester: Build list section got ex: " + ex);
                return (false);
            }


            // be sure we can write to the file and read from the file
            try {
                if (!list1.WriteFile (fileName)) {
                    logger.Info ("Tester:7: list2 WriteFile(" + fileName + ") failed, returning false");
                    return (false);
                }
                // Reading into list2 replaces its contents with those written from list1, so the
                // final log shows list1's state after the removal.
                if (!list2.ReadFile (fileName)) {
                    logger.Info ("Tester:8: ReadFile(" + fileName + ") failed, returning false");
                    return (false);
                }
                list2.Logit (NLog.LogLevel.Info, "", "Tester:9: Read " + fileName + ":", IdLibrary.LogDocDepth.FULL);
            }
            catch (Exception ex)
            {
                logger.Error ("Tester: Read/Write list section got ex: " + ex);
                return (false);
            }
            return (true);
        }


        // provide a static method to build a sample instance
        public static TechList BuildSample (int aValue)
        {
            TechItem fi;
            // Every sample has CurIdx 1 and header "aaa". Values 1 to 3 give three items built
            // from that same sample number; any other value gives three items from sample -1.
            TechList fls = new TechList (new List<TechItem> (), 1, "aaa");
            if (aValue == 1 || aValue == 2 || aValue == 3) {
                fi = TechItem.BuildSample (aValue);
                fls.AddItem (fi);
                fi = TechItem.BuildSample (aValue);
                fls.AddItem (fi);
                fi = TechItem.BuildSample (aValue);
                fls.AddItem (fi);
            } else {
                fi = TechItem.BuildSample (-1);
                fls.AddItem (fi);
                fi = TechItem.BuildSample (-1);
                fls.AddItem (fi);
                fi = TechItem.BuildSample (-1);
                fls.AddItem (fi);
            }
            return (fls);
        }


        //provide a method to update the sample in all items in the TechList
        public bool UpdateSample ()
        {
            logger.Trace ("UpdateSample:1:");
            // Stops at the first item that fails; items updated before it keep their changes.
            foreach (TechItem item in mTheList) {
                if (!item.UpdateSample ()) {
                	return (false);
                }
            }
            return (true);
        }


        // shortcut function to determine which foreign support types might be available for a typical purchase
        public List<string> GetAvailableForeignTypes ()
        {
            List<string> savTypes = new List<string>();

            // Results come in this fixed order. Names missing from the list, or whose item is not
            // introduced or produced, are skipped. Each entry is the category
            // CommodityItem.CatFromName gives for the item's name.
            TechItem fitem = GetName("Arty3");
            if (fitem != null && fitem.IsIntroOrProd()) {
                savTypes.Add(CommodityItem.CatFromName(fitem.NameValue));
            }
            fitem = GetName("Trans3");
            if (fitem != null && fitem.IsIntroOrProd()) {
                savTypes.Add(CommodityItem.CatFromName(fitem.NameValue));
            }
            fitem = GetName("Tankc3");
            if (fitem != null && fitem.IsIntroOrProd()) {
                savTypes.Add(CommodityItem.CatFromName(fitem.NameValue));
            }
            fitem = GetName("Troop3");
            if (fitem != null && fitem.IsIntroOrProd()) {
                savTypes.Add(CommodityItem.CatFromName(fitem.NameValue));
            }
            fitem = GetName("Weapon3");
            if (fitem != null && fitem.IsIntroOrProd()) {
                savTypes.Add(CommodityItem.CatFromName(fitem.NameValue));
            }
            return (savTypes);
        }
        
        // shortcut function to determine which support types might be available for a typical purchase
        public List<string> GetAvailableSupportTypes ()
        {
            // types of support type commodities include:
            //      food
            //      fuel
            //      ammo
            //      bible
            List<string> savTypes = new List<string>();

            // Same pattern as GetAvailableForeignTypes, in the order food, fuel, ammo, bible.
            TechItem fitem = GetName("Food0");
            if (fitem != null && fitem.IsIntroOrProd()) {
                savTypes.Add (CommodityItem.CatFromName(fitem.NameValue));
            }
            fitem = GetName("Fuel0");
            if (fitem != null && fitem.IsIntroOrProd()) {
                savTypes.Add(CommodityItem.CatFromName(fitem.NameValue));
            }
            fitem = GetName("Ammo0");
            if (fitem != null && fitem.IsIntroOrProd()) {
                savTypes.Add(CommodityItem.CatFromName(fitem.NameValue));
            }
            fitem = GetName("Bible0");
            if (fitem != null && fitem.IsIntroOrProd()) {
                savTypes.Add(CommodityItem.CatFromName(fitem.NameValue));
            }
            return (savTypes);
        }
        
        // shortcut function to return a list of all items whose IsIntroOrProd is true
        public List<TechItem> GetAllIntroOrProd ()
        {
            // The returned list is new, but its entries are the stored items.
            List<TechItem> ret = new List<TechItem>();

            foreach (TechItem item in mTheList) {
                if (item.IsIntroOrProd()) {
                    ret.Add (item);
                }
            }
            return (ret);
        }

        // shortcut function to return an IntroOrProd bool given a commodity name
        internal bool IsIntroOrProd (string aName)
        {
            // aName must name an item in the list; for any other name GetName returns null and the
            // next line dereferences it.
            TechItem item = GetName (aName);
            return (item.IsIntroOrProd ());
        }
    }
}
