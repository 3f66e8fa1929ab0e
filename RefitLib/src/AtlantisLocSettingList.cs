using NLog;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using WpfGameLib;
using static WpfGameLib.IdLibrary;

namespace RefitLib
{
    /// <summary>
    /// Ordered building orders with a current position. foreach works through the GetEnumerator
    /// pattern. Because the class does not implement IEnumerable, XmlSerializer writes it as an
    /// ordinary object with its four properties; implementing IEnumerable would make it serialize
    /// as a collection.
    /// </summary>
    [Serializable()]
    public class AtlantisLocSettingList
    {
        private List<AtlantisLocSettingItem> mTheList;
        /// <summary>
        /// Returns the live list, so callers' changes alter this object directly.
        /// </summary>
        public List<AtlantisLocSettingItem> TheListValue { get => mTheList; set => mTheList = value; }

        /// <summary>
        /// Starts at -1 (no current item). Nothing here keeps it in range when items are added or
        /// removed. Example: with mCurIdx 2, RemoveAt(0) makes the item formerly at index 3
        /// current.
        /// </summary>
        private int mCurIdx;
        public int CurIdxValue { get => mCurIdx; set => mCurIdx = value; }

        private string mDescription;
        public string DescriptionValue { get => mDescription; set => mDescription = value; }

        private int mIslandSize;
        public int IslandSizeValue { get => mIslandSize; set => mIslandSize = value; }

        /// <summary>
        /// Unlike List&lt;T&gt;, an out-of-range get returns null and an out-of-range set is
        /// silently ignored. Both return or replace the stored reference, not a copy.
        /// </summary>
        [XmlIgnore]
        public AtlantisLocSettingItem this[int index]
        {
            get
            {
                if (index < 0 || index >= mTheList.Count)
                {
                    return null;
                }
                return mTheList[index];
            }
            set
            {
                if (index < 0 || index >= mTheList.Count)
                {
                    return;
                }
                mTheList[index] = value;
            }
        }

        public AtlantisLocSettingList()
        {
            Reset();
        }

        public AtlantisLocSettingList(List<AtlantisLocSettingItem> aTheList, int aCurIdx, string aDescription, int aIslandSize)
        {
            Set(aTheList, aCurIdx, aDescription, aIslandSize);
        }
        public AtlantisLocSettingList(AtlantisLocSettingList aItem)
        {
            Set(aItem);
        }

        public void Reset()
        {
            mTheList = new List<AtlantisLocSettingItem>();
            mCurIdx = -1;
            mDescription = "unused";
            mIslandSize = -1;
        }

        /// <summary>
        /// Deep-copies every item, so later changes to aTheList or its items do not reach this
        /// list. A null list or a null entry throws. aCurIdx is stored without checking it against
        /// the count.
        /// </summary>
        public void Set(List<AtlantisLocSettingItem> aTheList, int aCurIdx, string aDescription, int aIslandSize)
        {
            mTheList = new List<AtlantisLocSettingItem>();
            foreach (AtlantisLocSettingItem ent in aTheList)
            {
                mTheList.Add(new AtlantisLocSettingItem(ent));
            }
            mCurIdx = aCurIdx;
            mDescription = aDescription;
            mIslandSize = aIslandSize;
        }
        /// <summary>
        /// aFrom must not be null. The copy is built before mTheList is replaced, so a throw here
        /// leaves this list as it was.
        /// </summary>
        public void Set(AtlantisLocSettingList aFrom)
        {
            List<AtlantisLocSettingItem> lst = new List<AtlantisLocSettingItem>();
            foreach (AtlantisLocSettingItem ent in aFrom.mTheList)
            {
                lst.Add(new AtlantisLocSettingItem(ent));
            }
            mTheList = lst;
            mCurIdx = aFrom.mCurIdx;
            mDescription = aFrom.mDescription;
            mIslandSize = aFrom.mIslandSize;
        }

        /// <summary>
        /// Stores a copy, so the caller can reuse or change item afterwards. A null item throws in
        /// the copy constructor.
        /// </summary>
        public void AddItem(AtlantisLocSettingItem item)
        {
            // Including this for ease of debug later.
            AtlantisLocSettingItem lc = new AtlantisLocSettingItem(item);
            mTheList.Add(lc);
        }
        public int GetCount()
        {
            return mTheList.Count;
        }
        /// <summary>
        /// Returns the stored reference; changes made to it change the list.
        /// </summary>
        public AtlantisLocSettingItem GetItem(int idx)
        {
            if (idx < 0 || idx >= mTheList.Count)
            {
                return null;
            }
            return mTheList[idx];
        }
        /// Removes an instance from list at idx.
        public bool RemoveAt(int aIdx)
        {
            // Leaves mCurIdx untouched, so the current item can shift or fall out of range.
            if (aIdx < 0 || aIdx >= mTheList.Count ) { return false; }
            mTheList.RemoveAt(aIdx);
            return true;
        }
        public IEnumerator GetEnumerator()
        {
            foreach (var obj in mTheList)
            {
                yield return obj;
            }
        }


        /// <summary>
        /// Return index that matched quadrant. (-1) if none.
        /// </summary>
        /// <param name="aValue">The search value.</param>
        /// <returns>found idx. (-1) if none.</returns>
        public int FindQuadrant(Utility.Quadrant aValue)
        {
            for (int i = 0; i < mTheList.Count; i++)
            {
                if (mTheList[i].QuadrantValue == aValue)
                {
                    return i;
                }
            }
            return -1;
        } // eom
        /// Return  mTheList entity that matches quadrant.
        /// <param name="aValue">The search value.</param>
        public AtlantisLocSettingItem GetQuadrant(Utility.Quadrant aValue)
        {
            foreach (AtlantisLocSettingItem ent in mTheList)
            {
                if (ent.QuadrantValue == aValue)
                {
                    return ent;
                }
            }
            return null;
        }


        /// Return index that matched industry. (-1) if none.
        public int FindIndustry(string aValue)
        {
            for (int i = 0; i < mTheList.Count; i++)
            {
                if (mTheList[i].IndustryValue == aValue)
                {
                    return i;
                }
            }
            return -1;
        } // eom
        /// Return mTheList entity that matches industry.
        public AtlantisLocSettingItem GetIndustry(string aValue)
        {
            foreach (AtlantisLocSettingItem ent in mTheList)
            {
                if (ent.IndustryValue == aValue)
                {
                    return ent;
                }
            }
            return null;
        }

        /// Return index that matched level. (-1) if none.
        public int FindLevel(int aValue)
        {
            for (int i = 0; i < mTheList.Count; i++)
            {
                if (mTheList[i].LevelValue == aValue)
                {
                    return i;
                }
            }
            return -1;
        } // eom
        /// Return mTheList entity that matches level.
        public AtlantisLocSettingItem GetLevel(int aValue)
        {
            foreach (AtlantisLocSettingItem ent in mTheList)
            {
                if (ent.LevelValue == aValue)
                {
                    return ent;
                }
            }
            return null;
        }


        /// Return index that matched subType. (-1) if none.
        public int FindSubType(string aValue)
        {
            for (int i = 0; i < mTheList.Count; i++)
            {
                if (mTheList[i].SubTypeValue == aValue)
                {
                    return i;
                }
            }
            return -1;
        } // eom
        /// Return mTheList entity that matches subType.
        public AtlantisLocSettingItem GetSubType(string aValue)
        {
            foreach (AtlantisLocSettingItem ent in mTheList)
            {
                if (ent.SubTypeValue == aValue)
                {
                    return ent;
                }
            }
            return null;
        }

        /// <summary>
        /// Return the current item. mCurIdx must be set properly for the result of this to be valid.
        /// May return null.
        /// </summary>
        /// <returns>ref to mTheList[mCurIdx] or null</returns>
        public AtlantisLocSettingItem GetCurrentItem()
        {
            if (mCurIdx < 0 || mCurIdx >= mTheList.Count)
            {
                return null;
            }
            return mTheList[mCurIdx];
        } // eom


        public static string ToStringP(AtlantisLocSettingList aValue)
        {
            if (aValue == null)
            {
                return "null";
            }
            return aValue.ToString();
        }
        public override string ToString()
        {
            return "mTheList= " + (mTheList == null ? "null" : "(Cnt=" + mTheList.Count + ")") +
                ", mCurIdx=" + mCurIdx + ", mDescription='" + mDescription + "', mIslandSize=" + mIslandSize;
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

            if (aDepth == LogDocDepth.ONELINER)
            {
                s.Append(aIndent + aHeader + " AtlantisLocSettingList. CurIdx=" + mCurIdx + ", item count=" + mTheList.Count + ":");
                return s.ToString();
            }

            // Starts the block on its own line below the log prefix.
            s.AppendLine();
                s.AppendLine(aIndent + aHeader + " AtlantisLocSettingList. CurIdx=" + mCurIdx + ", item count=" + mTheList.Count + " (" + aDepth + "):");
            for (int i = 0; i < mTheList.Count; i++)
            {
                string logStr;

                switch (aDepth)
                {
                    case LogDocDepth.FULL: // Let next level handle it.
                        logStr = mTheList[i].LogitDetailToString(aLevel, aIndent + "    ", "[" + i + "]:", aDepth);
                        break;
                    case LogDocDepth.DETAIL:
                        logStr = mTheList[i].LogitDetailToString(aLevel, aIndent + "    ", "[" + i + "]:", LogDocDepth.SUMMARY);
                        break;
                    case LogDocDepth.SUMMARY:
                        logStr = mTheList[i].LogitDetailToString(aLevel, aIndent + "    ", "[" + i + "]:", LogDocDepth.ONELINER);
                        break;
                    default:
                        logStr = "unknown";
                        break;
                }
                // Non-ONELINER item text already ends in a newline, so FULL output has a blank line
                // after each item.
                s.AppendLine(logStr);
            }
            s.AppendLine(aIndent + "        mDescription='" + mDescription + "', mIslandSize=" + mIslandSize);

            // Append rather than AppendLine, so the block ends without a trailing newline.
            s.Append(aIndent + "    End of AtlantisLocSettingList");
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
                XmlSerializer xs = new XmlSerializer(typeof(AtlantisLocSettingList));
                using (StringWriter stringWriter = new IdLibrary.Utf8StringWriter())
                {
                    xs.Serialize(stringWriter, this);
                    return stringWriter.ToString();
                }
            }
            catch (Exception ex)
            {
                logger.Error("ToXML: Exception '" + ex + "'");
                throw new Exception("ToXML", ex);
            }
        } // eom


        /// <summary>
        /// Reads the string xml and returns an AtlantisLocSettingList object.
        /// </summary>
        public AtlantisLocSettingList FromXML(string xml)
        {
            AtlantisLocSettingList outObj = null;
            if (xml != null && xml.Length > 0)
            {
                try
                {
                    XmlSerializer deserializer = new XmlSerializer(typeof(AtlantisLocSettingList));
                    outObj = (AtlantisLocSettingList)deserializer.Deserialize(new StringReader(xml));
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

                AtlantisLocSettingList alss = FromXML(xmlStr);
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

        public static string CLASS_NAME = (typeof(AtlantisLocSettingList)).ToString();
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
            AtlantisLocSettingList cut3;
            AtlantisLocSettingList cut4;
            AtlantisLocSettingItem fii;
            string fileName = "testAtlantisLocSetting.xml";
            if (true)
            {
                try
                {
                    logger.Info("");
                    List<AtlantisLocSettingItem> lis2 = new List<AtlantisLocSettingItem>();
                    cut4 = new AtlantisLocSettingList(lis2, 2, "bbb", 2);
                    // Add a non null
                    AtlantisLocSettingItem fi1 = AtlantisLocSettingItem.BuildSample(1);
                    cut4.AddItem(fi1);
                    logger.Info("Tester:2: 1 item list string=[" + cut4.ToString() + "]");

                    // cut3 is a deep copy: the two items added next go only to cut3, leaving cut4
                    // with one item.
                    cut3 = new AtlantisLocSettingList(cut4);
                    AtlantisLocSettingItem fi2 = AtlantisLocSettingItem.BuildSample(2);
                    cut3.AddItem(fi2);
                    fii = AtlantisLocSettingItem.BuildSample(3);
                    cut3.AddItem(fii);
                    cut3.Logit(LogLevel.Info, "", "Tester:3: List2:", LogDocDepth.FULL);
                }
                catch (Exception ex)
                {
                    logger.Error("Tester: Build list section got ex: " + ex);
                    return false;
                }

                // ==== Test not part of regression test.
                try
                {
                    cut3.Logit(LogLevel.Info, "", "Tester:4: created list:", LogDocDepth.FULL);
                    int idx3 = cut3.FindQuadrant(Utility.Quadrant.NORTHEAST);
                    if (idx3 >= 0)
                    {
                        logger.Info("Tester: FindQuadrant(unused) succeeded, returning false");
                        return false;
                    }
                    idx3 = cut3.FindQuadrant(cut3[0].QuadrantValue);
                    if (idx3 < 0)
                    {
                        logger.Info("Tester:5: FindQuadrant(list2[0].QuadrantValue) failed, returning false");
                        return false;
                    }
                    if (!cut3.RemoveAt(idx3))
                    {
                        logger.Info("Tester:6: list2.RemoveAt(" + idx3 + ") failed, returning false");
                        return false;
                    }
                    cut3.Logit(LogLevel.Info, "", "Tester: After remove, list2:", LogDocDepth.ONELINER);
                }
                catch (Exception ex)
                {
                    logger.Error("Tester: Build list section got ex: " + ex);
                    return false;
                }

                try
                {
                    if (!cut3.WriteFile(fileName))
                    {
                        logger.Info("Tester:7: list2 WriteFile(" + fileName + ") failed, returning false");
                        return false;
                    }
                    // Reading replaces cut4's contents with what cut3 wrote, after its removal.
                    if (!cut4.ReadFile(fileName))
                    {
                        logger.Info("Tester:8: ReadFile(" + fileName + ") failed, returning false");
                        return false;
                    }
                    cut4.Logit(LogLevel.Info, "", "Tester:9: Read " + fileName + ":", LogDocDepth.FULL);
                }
                catch (Exception ex)
                {
                    logger.Error("Tester: Read/Write list section got ex: " + ex);
                    return false;
                }
            }
            return true;
        } // eom Tester


        /// <summary>
        /// Build a list of instances to use for testing.
        /// </summary>
        /// <param name="aValue">Caseing sets.</param>
        /// <returns></returns>
        public static AtlantisLocSettingList BuildSample(int aValue)
        {
            AtlantisLocSettingItem inst;
            AtlantisLocSettingList list = new AtlantisLocSettingList(new List<AtlantisLocSettingItem>(), 1, "aaa", 1);
            if (aValue == 1 || aValue == 2 || aValue == 3)
            {
                inst = AtlantisLocSettingItem.BuildSample(aValue);
                list.AddItem(inst);
                inst = AtlantisLocSettingItem.BuildSample(aValue);
                list.AddItem(inst);
                inst = AtlantisLocSettingItem.BuildSample(aValue);
                list.AddItem(inst);
            }
            else
            {
                inst = AtlantisLocSettingItem.BuildSample(-1);
                list.AddItem(inst);
                inst = AtlantisLocSettingItem.BuildSample(-1);
                list.AddItem(inst);
                inst = AtlantisLocSettingItem.BuildSample(-1);
                list.AddItem(inst);
            }
            return list;
        } // eof BuildSample

        /// <summary>
        /// Modify a sample instance to render it different from the one that was read from a file.
        /// </summary>
        /// <returns></returns>
        public bool UpdateSample()
        {
            // Moves every item to EAST and stops at the first item reporting false.
            logger.Trace("UpdateSample:1:");
            foreach (AtlantisLocSettingItem item in mTheList)
            {
                if (!item.UpdateSample())
                {
                    return false;
                }
            }
            return true;
        }  // eom (UpdateSample)


        /// <summary>
        /// Return index of the first instance matching search params. (-1) if not present.
        /// </summary>
        public int FindIndustryQuad(string aIndustry, Utility.Quadrant aQuadrant, int aLevel)
        {
            for (int i = 0; i < mTheList.Count; i++)
            {
                AtlantisLocSettingItem math = mTheList[i];
                if (math.IndustryValue == aIndustry &&
                    math.QuadrantValue == aQuadrant &&
                    math.LevelValue == aLevel)
                {
                    return i;
                }
            }
            return -1;
        } // eom FindIndustryQuad

    } // eoc (AtlantisLocSettingList)
} // eon
