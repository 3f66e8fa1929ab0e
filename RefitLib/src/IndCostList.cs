/*
 * Keeps an ordered list of IndCostItem entries, a current index and a header string, and offers
 * index-checked access, first-match lookups by one field or by a combination of fields,
 * depth-controlled logging and XML round-tripping. Set and AddItem store new IndCostItem instances
 * built with the item copy constructor, never the caller's references. Loading a file goes
 * ReadFile, then FromXML, which builds a separate instance, then Set, which copies that instance
 * into this one. Tester runs a build, find, remove, write and read sequence against a file in the
 * working directory.
 */
using CommonLib;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml.Serialization;
using WpfGameLib;
using static WpfGameLib.IdLibrary;

namespace RefitLib
{
    // A list of IndCostItems with selection
    [Serializable]
    public class IndCostList // NOT Derived from CheckedList<BuildingDescItem>
    {
        private List<IndCostItem> mTheList;
        /// <summary>
        /// Selected position, -1 after Reset. It is stored as given and RemoveAt does not shift it,
        /// so it is range-checked each time GetCurrentItem reads it.
        /// </summary>
        private int mCurIdx;
        private string mHeader;

        /// <summary>
        /// These public read/write properties are what XmlSerializer writes and restores. The list
        /// getter and setter hand over the live list, not a copy.
        /// </summary>
        public List<IndCostItem> TheListValue { get => mTheList; set => mTheList = value; }
        public int CurIdxValue { get => mCurIdx; set => mCurIdx = value; }
        public string HeaderValue { get => mHeader; set => mHeader = value; }

        /// <summary>
        /// Out-of-range indexes read as null and writes to them are dropped. With 3 items, this[3]
        /// gives null and this[-1] = x changes nothing.
        /// </summary>
        [XmlIgnore()]
        public IndCostItem this[int index]
        {
            get
            {
                if ((index < 0) || (index >= mTheList.Count))
                {
                    return null;
                }

                return mTheList[index];
            }
            set
            {
                if ((index < 0) || (index >= mTheList.Count))
                {
                    return;
                }

                mTheList[index] = value;
            }
        }


        public IndCostList()
        {
            // Starts empty with no selection and header "unused".
            Reset();
        }

        public IndCostList(List<IndCostItem> aTheList, int aCurIdx, string aHeader)
        {
            // Copies each item of aTheList, so later adds or removes on the caller's list do not
            // reach this one.
            Set(aTheList, aCurIdx, aHeader);
        }

        // Copy constructor
        public IndCostList(IndCostList aItem)
        {
            Set(aItem);
        }

        public void Reset()
        {
            mTheList = new List<IndCostItem>();
            mCurIdx = -1;
            mHeader = "unused";
        }

        /// <summary>
        /// A null aTheList throws at the foreach. aCurIdx is kept without checking it against the
        /// list's count.
        /// </summary>
        public void Set(List<IndCostItem> aTheList, int aCurIdx, string aHeader)
        {
            mTheList = new List<IndCostItem>();
            foreach (IndCostItem Item in aTheList)
            {
                mTheList.Add(new IndCostItem(Item));
            }
            mCurIdx = aCurIdx;
            mHeader = aHeader;
        }

        //Copy constructor
        public void Set(IndCostList aFrom)
        {
            // ReadFile also uses this to take over a freshly read list. A null aFrom throws, which
            // ReadFile reports as false, before mTheList is replaced.
            List<IndCostItem> lst = new List<IndCostItem>();
            foreach (IndCostItem Item in aFrom.mTheList)
            {
                lst.Add(new IndCostItem(Item));
            }
            // The new list is swapped in only after every copy is built, so Set(this) works and an
            // exception while copying leaves this list unchanged.
            mTheList = lst;
            mCurIdx = aFrom.mCurIdx;
            mHeader = aFrom.mHeader;
        }

        /// <summary>
        /// Appends a copy. There is no duplicate check, so adding the same item twice gives two
        /// separate entries.
        /// </summary>
        public void AddItem(IndCostItem item)
        {
            IndCostItem LocalItem = new IndCostItem(item);
            mTheList.Add(LocalItem);
        }

        public int GetCount()
        {
            return mTheList.Count;
        }

        /// <summary>
        /// Same bounds rule as the indexer getter: null for a negative index or one at or past
        /// Count.
        /// </summary>
        public IndCostItem GetItem(int idx)
        {
            if ((idx < 0) || (idx >= mTheList.Count))
            {
                return null;
            }
            return mTheList[idx];
        }

        /// <summary>
        /// Returns false for an out-of-range index. Otherwise later items move down one place,
        /// while mCurIdx stays the same number.
        /// </summary>
        public bool RemoveAt(int aIdx)
        {
            if ((aIdx < 0) || (aIdx >= mTheList.Count))
            {
                return false;
            }

            mTheList.RemoveAt(aIdx);
            return true;
        }

        #region Non CheckedList Routines
        /// <summary>
        /// foreach works on this class through this public GetEnumerator, without any interface.
        /// Items are yielded lazily from the live list, so adding or removing during the loop makes
        /// List&lt;T&gt;'s enumerator throw.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            foreach (object Item in mTheList)
            {
                yield return Item;
            }
        }

        /// <summary>
        /// Each Find method scans from index 0 and returns the first match's index or -1. Its
        /// paired Get method returns the item or null. The string compare is ordinal and
        /// case-sensitive. With "Farm" at indexes 1 and 3, FindIndType("Farm") gives 1.
        /// </summary>
        public int FindIndType(string aValue)
        {
            for (int Idx = 0; Idx < mTheList.Count; Idx++)
            {
                if (mTheList[Idx].IndTypeValue == aValue)
                {
                    return Idx;
                }
            }

            return -1;
        }

        public IndCostItem GetIndType(string aValue)
        {
            foreach (IndCostItem Item in mTheList)
            {
                if (Item.IndTypeValue == aValue)
                {
                    return Item;
                }
            }

            return null;
        }

        /// <summary>
        /// Same first-match scan as FindIndType, on the subtype string.
        /// </summary>
        public int FindSubType(string aValue)
        {
            for (int Idx = 0; Idx < mTheList.Count; Idx++)
            {
                if (mTheList[Idx].SubTypeValue == aValue)
                {
                    return Idx;
                }
            }

            return -1;
        }

        public IndCostItem GetSubType(string aValue)
        {
            foreach (IndCostItem Item in mTheList)
            {
                if (Item.SubTypeValue == aValue)
                {
                    return Item;
                }
            }

            return null;
        }

        /// <summary>
        /// Integer equality. Several items often share a level, and only the first is returned.
        /// </summary>
        public int FindLevel(int aValue)
        {
            for (int Idx = 0; Idx < mTheList.Count; Idx++)
            {
                if (mTheList[Idx].LevelValue == aValue)
                {
                    return Idx;
                }
            }

            return -1;
        }

        public IndCostItem GetLevel(int aValue)
        {
            foreach (IndCostItem Item in mTheList)
            {
                if (Item.LevelValue == aValue)
                {
                    return Item;
                }
            }

            return null;
        }


        /// <summary>
        /// The Food, Wood and Ore cost lookups match an exact cost value, first hit only, by the
        /// same scan.
        /// </summary>
        public int FindFoodCost(int aValue)
        {
            for (int Idx = 0; Idx < mTheList.Count; Idx++)
            {
                if (mTheList[Idx].FoodCostValue == aValue)
                {
                    return Idx;
                }
            }

            return -1;
        }

        public IndCostItem GetFoodCost(int aValue)
        {
            foreach (IndCostItem Item in mTheList)
            {
                if (Item.FoodCostValue == aValue)
                {
                    return Item;
                }
            }

            return null;
        }

        public int FindWoodCost(int aValue)
        {
            for (int Idx = 0; Idx < mTheList.Count; Idx++)
            {
                if (mTheList[Idx].WoodCostValue == aValue)
                {
                    return Idx;
                }
            }

            return -1;
        }

        public IndCostItem GetWoodCost(int aValue)
        {
            foreach (IndCostItem Item in mTheList)
            {
                if (Item.WoodCostValue == aValue)
                {
                    return Item;
                }
            }

            return null;
        }

        public int FindOreCost(int aValue)
        {
            for (int Idx = 0; Idx < mTheList.Count; Idx++)
            {
                if (mTheList[Idx].OreCostValue == aValue)
                {
                    return Idx;
                }
            }

            return -1;
        }

        public IndCostItem GetOreCost(int aValue)
        {
            foreach (IndCostItem Item in mTheList)
            {
                if (Item.OreCostValue == aValue)
                {
                    return Item;
                }
            }

            return null;
        }

        /// <summary>
        /// Null both for no selection (-1) and for an index left past the end, for example after
        /// RemoveAt shrinks the list.
        /// </summary>
        public IndCostItem GetCurrentItem()
        {
            if ((mCurIdx < 0) || (mCurIdx >= mTheList.Count))
            {
                return null;
            }

            return mTheList[mCurIdx];
        }
        #endregion


        #region ToStringMethods

        /// <summary>
        /// Null-safe wrapper, so callers can format a possibly null list without checking.
        /// </summary>
        public static string ToStringP(IndCostList aValue)
        {
            if (aValue == null) return "null";
            return aValue.ToString();
        }

        /// <summary>
        /// Gives only the item count, not the items. Use LogitDetailToString for item contents.
        /// </summary>
        public override string ToString()
        {
            return "mTheList= " + (mTheList == null ? "null" : "(Cnt=" + mTheList.Count + ")") +
                ", mCurIdx=" + mCurIdx +
                ", mHeader='" + mHeader + "'";
        }

        public void Logit(NLog.LogLevel aLevel, string aIndent, string aHeader, LogDocDepth aDepth)
        {
            string LogString = LogitDetailToString(aLevel, aIndent, aHeader, aDepth);
            logger.Log(aLevel, LogString);
        }

        /// <summary>
        /// Returns an empty string, without building anything, when aLevel is below what the logger
        /// emits. ONELINER gives only the summary line, ending in ":" and without items.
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
                LogBuilder.Append(aIndent + aHeader + " IndCostList. CurIdx=" + mCurIdx + ", item count=" + mTheList.Count + ":");
                return LogBuilder.ToString();
            }

            // The leading empty line makes the multi-line block start on its own line after the
            // logger's prefix.
            LogBuilder.AppendLine();
            LogBuilder.AppendLine(aIndent + aHeader + " IndCostList. CurIdx=" + mCurIdx + ", item count=" + mTheList.Count + " (" + aDepth + "):");

            for (int Idx = 0; Idx < mTheList.Count; Idx++)
            {
                string LogLine;
                // Each list depth maps to a child depth. FULL stays the same,
                // DETAIL gives items SUMMARY, and SUMMARY gives one brief
                // line per item. Any other depth prints "unknown" for each item.
                switch (aDepth)
                {
                    case LogDocDepth.FULL:
                        LogLine = mTheList[Idx].LogitDetailToString(aLevel, aIndent + "    ", "[" + Idx + "]:", LogDocDepth.FULL);
                        break;
                    case LogDocDepth.DETAIL:
                        LogLine = mTheList[Idx].LogitDetailToString(aLevel, aIndent + "    ", "[" + Idx + "]:", LogDocDepth.SUMMARY);
                        break;
                    case LogDocDepth.SUMMARY:
                        LogLine = mTheList[Idx].LogitDetailToString(aLevel, aIndent + "    ", "[" + Idx + "]:", LogDocDepth.ONELINER);
                        break;

                    default:
                        LogLine = "unknown";
                        break;
                }
                LogBuilder.AppendLine(LogLine);
            }

            // The header is printed after the items with a deeper indent than the item lines.
            LogBuilder.AppendLine(aIndent + "        mHeader='" + mHeader + "'");
            LogBuilder.Append(aIndent + "    End of IndCostList");

            return LogBuilder.ToString();
        }

        #endregion

        #region XML Serialization routines

        /// <summary>
        /// Any serializer failure is logged and rethrown as an Exception with message "ToXML" and
        /// the original as InnerException. WriteFile turns that into false.
        /// </summary>
        public string ToXML()
        {
            try
            {
                XmlSerializer xmls = new XmlSerializer(typeof(IndCostList));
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
        /// Leaves this instance untouched and returns a new one. A null or empty string returns
        /// null without throwing. For example, an empty file reaches ReadFile as "", gives null
        /// here, and ReadFile returns false.
        /// </summary>
        public IndCostList FromXML(string xml)
        {
            IndCostList LocalCopy = null;
            if ((xml != null) && (xml.Length > 0))
            {
                try
                {
                    XmlSerializer xmlS = new XmlSerializer(typeof(IndCostList));
                    LocalCopy = (IndCostList)xmlS.Deserialize(new StringReader(xml));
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
        /// Creates or overwrites fileName. Any failure, including the wrapped ToXML exception, is
        /// logged at Info level and returned as false, not thrown.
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
        /// All reading and parsing happens before Set, and Set replaces the list only after it has
        /// copied every item, so when this returns false the list keeps its old contents.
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
                IndCostList LocalCopy = FromXML(xml);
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

        #region Test Code
        /// <summary>
        /// Returns true only if every stage passes. The first failure logs and returns false. The
        /// test file is written relative to the current working directory and left in place.
        /// </summary>
        public static bool Tester()
        {
            string TestFileName = "testIndCost.xml";

            IndCostItem MyObj1;

            // Build a list I'll add to a new list
            IndCostList List1;
            IndCostList List2;
            try
            {
                logger.Info("");
                // CurIdx 2 on a one-item list means GetCurrentItem on List1 returns null at this
                // point.
                List1 = new IndCostList(new List<IndCostItem>(), 2, "bbb");
                MyObj1 = IndCostItem.BuildSample(1);
                List1.AddItem(MyObj1);
                logger.Info("Tester:2: 1 item list string=[" + List1.ToString() + "]");

                // Now create a second one I'll add to and copy back to list1
                List2 = new IndCostList(List1);

                IndCostItem MyObj2 = IndCostItem.BuildSample(2);
                List2.AddItem(MyObj2);

                IndCostItem MyObj3 = IndCostItem.BuildSample(3);
                List2.AddItem(MyObj3);
                List2.Logit(NLog.LogLevel.Info, "", "Tester:3: List2:", LogDocDepth.FULL);
            }
            catch (Exception ex)
            {
                logger.Error("Tester: Build list section got ex: " + ex);
                return false;
            }

            // First test the simple operations
            try
            {
                List2.Logit(NLog.LogLevel.Info, "", "Tester:4: created list:", LogDocDepth.FULL);

                // Passes only if no sample item has the type "unused".
                int Idx = List2.FindIndType("unused");
                if (Idx >= 0)
                {
                    logger.Info("Tester: FindIndType(unused) succeeded, returning false");
                    return false;
                }

                // Item 0 matches its own type, so the search always returns 0 here. Removing it
                // leaves List2 with 2 items.
                Idx = List2.FindIndType(List2[0].IndTypeValue);
                if (Idx < 0)
                {
                    logger.Info("Tester:5: FindIndType(list2[0].IndTypeValue) failed, returning false");
                    return false;
                }
                else if (!List2.RemoveAt(Idx))
                {
                    logger.Info("Tester:6: list2.RemoveAt(" + Idx + ") failed, returning false");
                    return false;
                }

                List2.Logit(NLog.LogLevel.Info, "", "Tester: After remove, list2:", LogDocDepth.ONELINER);
            }
            catch (Exception ex)
            {
                logger.Error("Tester: Build list section got ex: " + ex);
                return false;
            }

            // Now try to write out
            try
            {
                if (!List2.WriteFile(TestFileName))
                {
                    logger.Info("Tester:7: list2 WriteFile(" + TestFileName + ") failed, returning false");
                    return false;
                }
                else if (!List1.ReadFile(TestFileName))
                {
                    logger.Info("Tester:8: ReadFile(" + TestFileName + ") failed, returning false");
                    return false;
                }
                List1.Logit(NLog.LogLevel.Info, "", "Tester:9: Read " + TestFileName + ":", LogDocDepth.FULL);
            }
            catch (Exception ex)
            {
                logger.Error("Tester: Read/Write list section got ex: " + ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds three items from the same IndCostItem sample, with CurIdx 1 and header "aaa".
        /// Values 1 to 3 pick that sample. Any other value, for example 5, uses
        /// IndCostItem.BuildSample(-1) three times.
        /// </summary>
        public static IndCostList BuildSample(int aValue)
        {
            IndCostItem MyObj;

            // Build the other list
            IndCostList Localist = new IndCostList(new List<IndCostItem>(), 1, "aaa");
            if ((aValue == 1) || (aValue == 2) || (aValue == 3))
            {
                MyObj = IndCostItem.BuildSample(aValue);
                Localist.AddItem(MyObj);

                MyObj = IndCostItem.BuildSample(aValue);
                Localist.AddItem(MyObj);

                MyObj = IndCostItem.BuildSample(aValue);
                Localist.AddItem(MyObj);
            }
            else
            {
                MyObj = IndCostItem.BuildSample(-1);
                Localist.AddItem(MyObj);

                MyObj = IndCostItem.BuildSample(-1);
                Localist.AddItem(MyObj);

                MyObj = IndCostItem.BuildSample(-1);
                Localist.AddItem(MyObj);
            }

            return Localist;
        }

        /// <summary>
        /// Updates items in order and stops at the first one that returns false. Items before it
        /// stay updated and items after it are not touched.
        /// </summary>
        public bool UpdateSample()
        {
            logger.Trace("UpdateSample:1:");

            foreach (IndCostItem Item in mTheList)
            {
                if (!Item.UpdateSample())
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// List.Find returns the first item matching all three keys, or null when none match.
        /// </summary>
        public IndCostItem GetCombo(string aIndType, string aSubType, int aLevel)
        {
            return mTheList.Find(x => ((x.IndTypeValue == aIndType) &&
                                       (x.SubTypeValue == aSubType) &&
                                       (x.LevelValue == aLevel)));
        }

        /// <summary>
        /// Ignores subtype. When a type has several subtypes at one level, the earliest in list
        /// order is returned.
        /// </summary>
        public IndCostItem GetCombo(string aIndType, int aLevel)
        {
            return mTheList.Find(x => ((x.IndTypeValue == aIndType) &&
                                       (x.LevelValue == aLevel)));
        }
        #endregion

        /// <summary>
        /// Full type name, "RefitLib.IndCostList". The field is public static and not readonly, so
        /// any code can reassign it.
        /// </summary>
        public static string CLASS_NAME = typeof(IndCostList).ToString();
        /// <summary>
        /// One NLog logger per class, named after the class, shared by all instances and by the
        /// static Tester and BuildSample.
        /// </summary>
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
    }
}
