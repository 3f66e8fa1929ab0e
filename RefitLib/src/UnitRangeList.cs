/*
 * Holds an ordered list of UnitRangeItem entries, along with a current index and a header string,
 * and keeps it as XML on disk. Items are copied on the way in through UnitRangeItem's copy
 * constructor, but the indexer, GetItem and the search methods return the stored references.
 * Logging, XML conversion and file reading and writing form one chain: ReadFile reads text,
 * FromXML builds a new list and Set copies that list into this object. BuildRange fills the list
 * with a fixed table. SelectRangeItemFromList then makes a weighted random pick among entries
 * whose commodities a TechList reports as introduced or produced.
 */
using NLog;

using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.IO;

using System.Xml.Serialization;

using WpfGameLib;
using static WpfGameLib.IdLibrary;

namespace RefitLib {
   /// <summary>
   /// XmlSerializer writes the public read/write properties and needs the public parameterless
   /// constructor to rebuild an object.
   /// </summary>
   [Serializable()]
   public class UnitRangeList {
      /// <summary>
      /// Holds the full type name, including the RefitLib namespace.
      /// </summary>
      public static string CLASS_NAME = typeof(UnitRangeList).ToString();
      private static Logger logger = LogManager.GetCurrentClassLogger();

      /// <summary>
      /// Reset, Set and BuildRange replace this list with a new one rather than clearing it.
      /// Callers that kept the old list through TheListValue do not see those changes.
      /// </summary>
      List<UnitRangeItem>	mTheList;
      /// <summary>
      /// Reset sets this to -1, meaning no current item. Nothing else here range-checks it, so
      /// GetCurrentItem checks it on every read and returns null when it is out of range.
      /// </summary>
      int				mCurIdx;
      string mHeader;

      /// <summary>
      /// These properties are what XmlSerializer round-trips. Unlike Set, the TheListValue setter
      /// stores the given list itself without copying its items.
      /// </summary>
      public List<UnitRangeItem> TheListValue { get { return mTheList; } set { mTheList = value; } }
      public int CurIdxValue { get { return mCurIdx; } set { mCurIdx = value; } }
      public string HeaderValue { get { return mHeader; } set { mHeader = value; } }

      /// <summary>
      /// An out-of-range read returns null, and an out-of-range write is silently ignored, so the
      /// indexer can never grow the list; use AddItem for that.
      /// </summary>
      [XmlIgnore]
      public UnitRangeItem this[int index] {
         get {
            if (index < 0 || index >= mTheList.Count) {
               return null;
            }
            return mTheList[index];
         }
         set {
            if (index < 0 || index >= mTheList.Count) {
               return;
            }
            mTheList[index] = value;
         }
      }

      /// <summary>
      /// Gives an empty list, index -1 and header "unused"; XmlSerializer also uses this
      /// constructor before filling the properties.
      /// </summary>
      public UnitRangeList() { Reset(); }
      /// <summary>
      /// Goes through Set, so the new object holds copies of the given items, not the caller's
      /// objects.
      /// </summary>
      public UnitRangeList(List<UnitRangeItem> aTheList,
              int aCurIdx, string aHeader) {
         Set(aTheList, aCurIdx, aHeader);
      }
      /// <summary>
      /// Goes through Set(UnitRangeList), so a null aItem throws NullReferenceException.
      /// </summary>
      public UnitRangeList(UnitRangeList aItem) { Set(aItem); }

      public void Reset() {
         mTheList = new List<UnitRangeItem>();
         mCurIdx = -1;
         mHeader = "unused";
      }

      /// <summary>
      /// mTheList is replaced before the loop runs. A null aTheList therefore throws after the list
      /// is already emptied, leaving the old index and header in place.
      /// </summary>
      public void Set(List<UnitRangeItem> aTheList, int aCurIdx, string aHeader) {
         mTheList = new List<UnitRangeItem>();
         foreach (UnitRangeItem aItem in aTheList) {
            mTheList.Add(new UnitRangeItem(aItem));
         }
         mCurIdx = aCurIdx;
         mHeader = aHeader;
      }

      public void Set(UnitRangeList aFrom) {
         // The copy is built before mTheList is replaced, so a null aFrom throws with this object
         // unchanged.
         List<UnitRangeItem> lst = new List<UnitRangeItem>();
         foreach (UnitRangeItem aItem in aFrom.mTheList) {
            lst.Add(new UnitRangeItem(aItem));
         }
         mTheList = lst;
         mCurIdx = aFrom.mCurIdx;
         mHeader = aFrom.mHeader;
      }

      /// <summary>
      /// The copy means later changes to the caller's item do not reach the stored entry.
      /// </summary>
      public void AddItem(UnitRangeItem item) {
         UnitRangeItem itemC = new UnitRangeItem(item);
         mTheList.Add(itemC);
      }

      public int GetCount() { return mTheList.Count; }

      /// <summary>
      /// Same bounds rule as the indexer getter: null for an index below 0 or at or past the count.
      /// </summary>
      public UnitRangeItem GetItem(int idx) {
         if (idx < 0 || idx >= mTheList.Count) {
            return null;
         }
         return mTheList[idx];
      }

      /// <summary>
      /// On success, every later item shifts down one place. mCurIdx is not adjusted, so it may now
      /// name a different item.
      /// </summary>
      public bool RemoveAt(int aIdx) {
         if (aIdx < 0 || aIdx >= mTheList.Count) {
            return false;
         }
         mTheList.RemoveAt(aIdx);
         return true;
      }

      /// <summary>
      /// Lets foreach run directly over a UnitRangeList. The underlying List enumerator throws
      /// InvalidOperationException if the list is changed during the loop.
      /// </summary>
      public IEnumerator GetEnumerator() {
         foreach (UnitRangeItem x in mTheList) {
            yield return x;
         }
      }

      /// <summary>
      /// Returns the index of the first item with this type, or -1; GetType below returns that same
      /// item, or null.
      /// </summary>
      public int FindType(UnitRangeItem.UnitType aValue) {
         for (int ii = 0; ii < mTheList.Count; ++ii) {
            if (mTheList[ii].TypeValue == aValue) {
               return ii;
            }
         }
         return -1;
      }

      /// <summary>
      /// This overloads object.GetType() by taking a parameter, so the parameterless GetType()
      /// still returns the runtime Type.
      /// </summary>
      public UnitRangeItem GetType(UnitRangeItem.UnitType aValue) {
         foreach (UnitRangeItem aItem in mTheList) {
            if (aItem.TypeValue == aValue) {
               return aItem;
            }
         }
         return null;
      }

      /// <summary>
      /// Matches on FromNumberValue and returns the first hit's index, or -1 when none matches or
      /// the list is empty.
      /// </summary>
      public int FindFromNumber(int aValue) {
         for (int ii = 0; ii < mTheList.Count; ++ii) {
            if (mTheList[ii].FromNumberValue == aValue) {
               return ii;
            }
         }
         return -1;
      }

      public UnitRangeItem GetFromNumber(int aValue) {
         foreach (UnitRangeItem aItem in mTheList) {
            if (aItem.FromNumberValue == aValue) {
               return aItem;
            }
         }
         return null;
      }

      /// <summary>
      /// Matches on ToNumberValue with the same first-hit and -1 rules as FindFromNumber.
      /// </summary>
      public int FindToNumber(int aValue) {
         for (int ii = 0; ii < mTheList.Count; ++ii) {
            if (mTheList[ii].ToNumberValue == aValue) {
               return ii;
            }
         }
         return -1;
      }

      public UnitRangeItem GetToNumber(int aValue) {
         foreach (UnitRangeItem aItem in mTheList) {
            if (aItem.ToNumberValue == aValue) {
               return aItem;
            }
         }
         return null;
      }

      /// <summary>
      /// Compares with CommodityList's == operator, so whether two separately built lists match
      /// depends on how that type defines equality.
      /// </summary>
      public int FindCommodities(CommodityList aValue) {
         for (int ii = 0; ii < mTheList.Count; ++ii) {
            if (mTheList[ii].CommoditiesValue == aValue) {
               return ii;
            }
         }
         return -1;
      }

      public UnitRangeItem GetCommodities(CommodityList aValue) {
         foreach (UnitRangeItem aItem in mTheList) {
            if (aItem.CommoditiesValue == aValue) {
               return aItem;
            }
         }
         return null;
      }

      /// <summary>
      /// A value of -1 after Reset, or an index left past the end after RemoveAt, both yield null
      /// here.
      /// </summary>
      public UnitRangeItem GetCurrentItem() {
         if (mCurIdx < 0 || mCurIdx >= mTheList.Count) {
            return null;
         }
         return mTheList[mCurIdx];
      }

      /// <summary>
      /// Gives "null" for a null argument instead of throwing.
      /// </summary>
      public static string ToStringP(UnitRangeList aValue) {
         if (aValue == null) { return "null"; }
         return aValue.ToString();
      }

      /// <summary>
      /// Reports only the item count, not the items; use LogitDetailToString for item contents.
      /// </summary>
      public override string ToString() {
         return "mTheList= " + (mTheList == null ? "null" :
            "(Cnt=" + mTheList.Count + ")") + ", mCurIdx=" + mCurIdx + ", mHeader='" + mHeader + "'";
      }

      /// <summary>
      /// Builds the text first. When aLevel is disabled, an empty string is passed to logger.Log,
      /// which then drops it.
      /// </summary>
      public void Logit(LogLevel aLevel, string aIndent, string aHeader, LogDocDepth aDepth) {
         string doc = LogitDetailToString(aLevel, aIndent, aHeader, aDepth);
         logger.Log(aLevel, doc);
      }

      public string LogitDetailToString(LogLevel aLevel, string aIndent, string aHeader, LogDocDepth aDepth) {
         // Returns "" early so no text is built when the logger would discard it anyway.
         if (!IdLibrary.WithinLoggerLevel(logger, aLevel)) { return ""; }
         StringBuilder  s = new StringBuilder();
         // ONELINER writes only the one summary line with no leading newline.
         if (aDepth == LogDocDepth.ONELINER) {
            s.Append(aIndent + aHeader + " UnitRangeList. CurIdx=" + mCurIdx
                  + ", item count=" + mTheList.Count + ":");
            return s.ToString();
         }
         // The leading newline makes the multi-line block start on its own line inside the single
         // log message.
         s.AppendLine();
         s.AppendLine(aIndent + aHeader + " UnitRangeList. CurIdx=" + mCurIdx
                  + ", item count=" + mTheList.Count + " (" + aDepth + "):");
         int	ii;
         // Each item is logged one level shallower: FULL stays FULL, DETAIL becomes SUMMARY and
         // SUMMARY becomes ONELINER. Any other depth prints "unknown" per item.
         for (ii = 0; ii < mTheList.Count; ++ii) {
            string  rr;
            switch (aDepth) {
            case LogDocDepth.FULL:
               // Each item is indented four more spaces and labelled with its index, for example
               // "[0]:".
               rr = mTheList[ii].LogitDetailToString(aLevel, aIndent + "    ", "[" + ii + "]:", aDepth);
               break;
            case LogDocDepth.DETAIL:
               rr = mTheList[ii].LogitDetailToString(aLevel, aIndent + "    ", "[" + ii + "]:", LogDocDepth.SUMMARY);
               break;
            case LogDocDepth.SUMMARY:
               rr = mTheList[ii].LogitDetailToString(aLevel, aIndent + "    ", "[" + ii + "]:", LogDocDepth.ONELINER);
               break;
            default:
               rr = "unknown";
               break;
            }
            s.AppendLine(rr);
         }
         // The header comes after the items, closing the block together with the end marker.
         s.AppendLine(aIndent + "        mHeader='" + mHeader + "'");
         s.Append(aIndent + "    End of UnitRangeList");
         return s.ToString();
      }

      // Produce file blob as xml.
      public string ToXML() {
         // Any failure is logged and rethrown wrapped in an Exception with message "ToXML", with
         // the real cause as InnerException.
         try {
            // Serializes TheListValue, CurIdxValue and HeaderValue; the getter-only items and
            // methods are not written.
            XmlSerializer  serializer = new XmlSerializer(typeof(UnitRangeList));
            using (StringWriter sw = new Utf8StringWriter()) {
               serializer.Serialize(sw, this);
               return sw.ToString();
            }
         } catch (Exception xcp) {
            logger.Error("ToXML: Exception '" + xcp + "'");
            throw new Exception("ToXML", xcp);
         }
      }

      // Rebuild this object from xml in debug log.
      public UnitRangeList FromXML(string xml) {
         // Returns a new object and leaves this one untouched, so a caller must apply the result
         // with Set, as ReadFile does.
         UnitRangeList  bup = null;
         // Null or empty xml returns null instead of throwing; malformed xml throws a wrapped
         // Exception with message "FromXML".
         if (xml != null && xml.Length > 0) {
            try {
               XmlSerializer ser = new XmlSerializer(typeof(UnitRangeList));
               bup = (UnitRangeList)ser.Deserialize(new StringReader(xml));
            } catch (Exception xcp) {
               logger.Error("FromXML: Got exception '" + xcp + "'");
               throw new Exception("FromXML", xcp);
            }
         }
         return bup;
      }

      /// <summary>
      /// Returns false rather than throwing. The StreamWriter creates or truncates the file before
      /// ToXML runs, so a serialization failure can leave an empty file.
      /// </summary>
      public bool WriteFile(string fileName) {
         try {
            using (StreamWriter  sw = new StreamWriter(fileName)) {
               sw.Write(ToXML());
               sw.Close();
            }
         } catch (Exception xcp) {
            logger.Info("WriteFile: Got exception '" + xcp + "'");
            return false;
         }
         return true;
      }

      /// <summary>
      /// Returns false on any failure from opening, reading, parsing or applying the file. It logs
      /// at Info level, like WriteFile.
      /// </summary>
      public bool ReadFile(string fileName) {
         try {
            string xml;
            using (StreamReader  sr = new StreamReader(fileName)) {
               xml = sr.ReadToEnd();
               sr.Close();
            }
            // bup is a fresh object; Set then copies its items into this one.
            UnitRangeList  bup = FromXML(xml);
            // An empty file makes FromXML return null, so Set throws and false is returned with
            // this object unchanged.
            Set(bup);
         } catch (Exception xcp) {
            logger.Info("ReadFile: Got exception '" + xcp + "'");
            return false;
         }
         return true;
      }

      /// <summary>
      /// Self-test that builds lists, searches, removes, writes testUnitRange.xml in the current
      /// directory and reads it back. It returns false at the first failed check or exception.
      /// </summary>
      public static bool Tester() {
         string		fileName = "testUnitRange.xml";
         UnitRangeList  list1;
         UnitRangeItem  elm;
         UnitRangeList  list2;
         UnitRangeItem  elm2;
         UnitRangeItem  elm3;
         int	idx;
         // Build several lists.
         try {
            logger.Info("");
            // Index 2 is past the single item added next, so GetCurrentItem on list1 would return
            // null here.
            list1 = new UnitRangeList(new List<UnitRangeItem>(), 2, "bbb");
            elm = UnitRangeItem.BuildSample(1);
            list1.AddItem(elm);
            logger.Info("Tester:2: 1 item list string=[" + list1.ToString() + "]");
            // list2 starts as a copy of list1's one item, then gains two more, giving three.
            list2 = new UnitRangeList(list1);
            elm2 = UnitRangeItem.BuildSample(2);
            list2.AddItem(elm2);
            elm3 = UnitRangeItem.BuildSample(3);
            list2.AddItem(elm3);
            list2.Logit(LogLevel.Info, "", "Tester:3: List2:", LogDocDepth.FULL);
         } catch (Exception xcp) {
            logger.Error("Tester: Build list section got ex: " + xcp);
            return false;
         }
         // Logit list of 3 itesm.
         try {
            list2.Logit(LogLevel.Info, "", "Tester:4: created list:", LogDocDepth.FULL);
            // The check treats finding HORSEINF as failure, so it relies on the sample items for
            // 1, 2 and 3 not using that type.
            idx = list2.FindType(UnitRangeItem.UnitType.HORSEINF);
            if (idx >= 0) {
               logger.Info("Tester: FindType(-1) succeeded, returning false");
               return false;
            }
            // Searching for the first item's own type must hit at index 0 at the latest. Removing
            // it then leaves list2 with two items.
            idx = list2.FindType(list2[0].TypeValue);
            if (idx < 0) { logger.Info("Tester:5: FindType(list2[0].TypeValue) failed, returning false"); return false; }
            if (!list2.RemoveAt(idx)) {
               logger.Info("Tester:6: list2.RemoveAt(" + idx + ") failed, returning false");
               return false;
            }
            list2.Logit(LogLevel.Info, "", "Tester: After remove, list2:", LogDocDepth.ONELINER);
         } catch (Exception xcp) {
            logger.Error("Tester: Build list section got ex: " + xcp);
            return false;
         }
         // WriteFile list.
         try {
            if (!list2.WriteFile(fileName)) {
               logger.Info("Tester:7: list2 WriteFile(" + fileName + ") failed, returning false");
               return false;
            }
            // Reading into list1 replaces its one item with list2's two, and it takes list2's
            // index 2 and header "bbb".
            if (!list1.ReadFile(fileName)) {
               logger.Info("Tester:8: ReadFile(" + fileName + ") failed, returning false");
               return false;
            }
            list1.Logit(LogLevel.Info, "", "Tester:9: Read " + fileName + ":", LogDocDepth.FULL);
         } catch (Exception xcp) {
            logger.Error("Tester: Read/Write list section got ex: " + xcp);
            return false;
         }

         return true;
      }

      /// <summary>
      /// The three items are built from the same sample value; values other than 1, 2 or 3 fall
      /// back to sample -1. The list gets index 1 and header "aaa".
      /// </summary>
      public static UnitRangeList BuildSample(int aValue) {
         UnitRangeItem  elm;
         UnitRangeList  theR = new UnitRangeList(new List<UnitRangeItem>(), 1, "aaa");
         if (aValue == 1 || aValue == 2 || aValue == 3) {
            elm = UnitRangeItem.BuildSample(aValue);
            theR.AddItem(elm);
            elm = UnitRangeItem.BuildSample(aValue);
            theR.AddItem(elm);
            elm = UnitRangeItem.BuildSample(aValue);
            theR.AddItem(elm);
         } else {
            elm = UnitRangeItem.BuildSample(-1);
            theR.AddItem(elm);
            elm = UnitRangeItem.BuildSample(-1);
            theR.AddItem(elm);
            elm = UnitRangeItem.BuildSample(-1);
            theR.AddItem(elm);
         }
         return theR;
      }

      /// <summary>
      /// Stops at the first item whose update fails. Items before it stay updated, and the rest are
      /// not touched.
      /// </summary>
      public bool UpdateSample() {
         logger.Trace("UpdateSample:1:");
         foreach (UnitRangeItem aItem in mTheList) {
            if (!aItem.UpdateSample()) { return false; }
         }
         return true;
      }

      // currently hard coded at initialization.
      public void BuildRange() {
         // Replaces the whole list but leaves mCurIdx and mHeader as they were. Entry order
         // matters, because the Find and Get methods return the first match and
         // SelectRangeItemFromList walks the weights in this order.
         mTheList = new List<UnitRangeItem> {
            new UnitRangeItem(UnitRangeItem.UnitType.PARADE, Unit.UnitType.INF, 1, new List<CommodityItem> {
               new CommodityItem("Troop0", 6, 6, 0, 0, "Troop")
            }),
            new UnitRangeItem(UnitRangeItem.UnitType.CAVALRY, Unit.UnitType.INF, 2, new List<CommodityItem> {
               new CommodityItem("Troop0", 6, 6, 0, 0, "Troop"),
               new CommodityItem("Trans0", 5, 5, 0, 0, "Trans")
            }),
            new UnitRangeItem(UnitRangeItem.UnitType.CAVALRY2, Unit.UnitType.INF, 3, new List<CommodityItem> {
               new CommodityItem("Troop1", 6, 6, 0, 0, "Troop"),
               new CommodityItem("Trans0", 5, 5, 0, 0, "Trans")
               }),
            new UnitRangeItem(UnitRangeItem.UnitType.RECON, Unit.UnitType.TANK, 2, new List<CommodityItem> {
               new CommodityItem("Troop0", 4, 6, 0, 0, "Troop"),
               new CommodityItem("Tankc0", 2, 4, 0, 0, "Tank")
            }),
            new UnitRangeItem(UnitRangeItem.UnitType.FOOTINF, Unit.UnitType.INF, 2, new List<CommodityItem> {
               new CommodityItem("Troop0", 6, 6, 0, 0, "Troop" ),
               new CommodityItem("Weapon0", 4, 4, 0, 0, "Weapon")
            }),
            new UnitRangeItem(UnitRangeItem.UnitType.RIFLEINF, Unit.UnitType.INF, 3, new List<CommodityItem> {
               new CommodityItem("Troop0", 6, 6, 0, 0, "Troop" ),
               new CommodityItem("Weapon1", 4, 4, 0, 0, "Weapon")
            }),
            new UnitRangeItem(UnitRangeItem.UnitType.MGINF, Unit.UnitType.INF, 4, new List<CommodityItem> {
               new CommodityItem("Troop1", 6, 6, 0, 0, "Troop" ),
               new CommodityItem("Weapon2", 4, 4, 0, 0, "Weapon")
            }),
            new UnitRangeItem(UnitRangeItem.UnitType.MORTARINF, Unit.UnitType.ARTY, 2, new List<CommodityItem> {
               new CommodityItem("Troop0", 6, 6, 0, 0, "Troop"),
               new CommodityItem("Arty0", 4, 4, 0, 0, "Arty"),
            }),
            new UnitRangeItem(UnitRangeItem.UnitType.HORSEMORTAR, Unit.UnitType.ARTY, 2, new List<CommodityItem> {
               new CommodityItem("Troop0", 6, 6, 0, 0, "Troop" ),
               new CommodityItem("Arty0", 4, 4, 0, 0, "Arty"),
               new CommodityItem("Trans0", 5, 5, 0, 0, "Trans")
            }),
            new UnitRangeItem(UnitRangeItem.UnitType.HORSEFIELD, Unit.UnitType.ARTY, 2, new List<CommodityItem> {
               new CommodityItem("Troop0", 6, 6, 0, 0, "Troop" ),
               new CommodityItem("Arty1", 4, 4, 0, 0, "Arty"),
               new CommodityItem("Trans0", 5, 5, 0, 0, "Trans")
            }),
            new UnitRangeItem(UnitRangeItem.UnitType.TRUCK_MORTAR, Unit.UnitType.ARTY, 2, new List<CommodityItem> {
               new CommodityItem("Troop0", 6, 6, 0, 0, "Troop" ),
               new CommodityItem("Arty0", 4, 4, 0, 0, "Arty"),
               new CommodityItem("Trans1", 5, 5, 0, 0, "Trans")
            }),
            new UnitRangeItem(UnitRangeItem.UnitType.TRUCK_FIELD, Unit.UnitType.ARTY, 2, new List<CommodityItem> {
               new CommodityItem("Troop1", 6, 6, 0, 0, "Troop" ),
               new CommodityItem("Arty1", 4, 4, 0, 0, "Arty"),
               new CommodityItem("Trans1", 5, 5, 0, 0, "Trans")
            }),
            new UnitRangeItem(UnitRangeItem.UnitType.TRUCK_ARTY, Unit.UnitType.ARTY, 2, new List<CommodityItem> {
               new CommodityItem("Troop1", 6, 6, 0, 0, "Troop" ),
               new CommodityItem("Arty2", 4, 4, 0, 0, "Arty"),
               new CommodityItem("Trans1", 5, 5, 0, 0, "Trans")
            }),
            new UnitRangeItem(UnitRangeItem.UnitType.HORSEINF, Unit.UnitType.INF, 3, new List<CommodityItem> {
               new CommodityItem("Troop0", 6, 6, 0, 0, "Troop" ),
               new CommodityItem("Weapon0", 4, 4, 0, 0, "Weapon"),
               new CommodityItem("Trans0", 5, 5, 0, 0, "Trans")
            }),
            new UnitRangeItem(UnitRangeItem.UnitType.HORSERIFLE, Unit.UnitType.INF, 4, new List<CommodityItem> {
               new CommodityItem("Troop0", 6, 6, 0, 0, "Troop" ),
               new CommodityItem("Weapon1", 4, 4, 0, 0, "Weapon"),
               new CommodityItem("Trans0", 5, 5, 0, 0, "Trans")
            }),
            new UnitRangeItem(UnitRangeItem.UnitType.HORSERIFLE2, Unit.UnitType.INF, 5, new List<CommodityItem> {
               new CommodityItem("Troop1", 6, 6, 0, 0, "Troop" ),
               new CommodityItem("Weapon1", 4, 4, 0, 0, "Weapon"),
               new CommodityItem("Trans0", 5, 5, 0, 0, "Trans")
            }),
            new UnitRangeItem(UnitRangeItem.UnitType.RECCE, Unit.UnitType.TANK, 3, new List<CommodityItem> {
               new CommodityItem("Troop1", 6, 6, 0, 0, "Troop"),
               new CommodityItem("Tankc0", 4, 4, 0, 0, "Tank")
            }),
            new UnitRangeItem(UnitRangeItem.UnitType.LIGHTTANK, Unit.UnitType.TANK, 4, new List<CommodityItem> {
               new CommodityItem("Troop1", 6, 6, 0, 0, "Troop"),
               new CommodityItem("Tankc1", 4, 4, 0, 0, "Tank")
            }),
            new UnitRangeItem(UnitRangeItem.UnitType.LICHTE, Unit.UnitType.TANK, 5, new List<CommodityItem> {
               new CommodityItem("Troop2", 6, 6, 0, 0, "Troop"),
               new CommodityItem("Tankc1", 4, 4, 0, 0, "Tank")
            }),
            new UnitRangeItem(UnitRangeItem.UnitType.TRUCKINF, Unit.UnitType.INF, 4, new List<CommodityItem> {
               new CommodityItem("Troop0", 6, 6, 0, 0, "Troop"),
               new CommodityItem("Weapon0", 4, 4, 0, 0, "Weapon"),
               new CommodityItem("Trans1", 4, 4, 0, 0, "Trans")
            }),
            new UnitRangeItem(UnitRangeItem.UnitType.TRUCKRIFLE, Unit.UnitType.INF, 5, new List<CommodityItem> {
               new CommodityItem("Troop0", 6, 6, 0, 0, "Troop"),
               new CommodityItem("Weapon1", 4, 4, 0, 0, "Weapon"),
               new CommodityItem("Trans1", 4, 4, 0, 0, "Trans")
            }),
            new UnitRangeItem(UnitRangeItem.UnitType.MOTORIZED, Unit.UnitType.INF, 5, new List<CommodityItem> {
               new CommodityItem("Troop1", 6, 6, 0, 0, "Troop" ),
               new CommodityItem("Weapon1", 4, 4, 0, 0, "Weapon"),
               new CommodityItem("Trans1", 4, 4, 0, 0, "Trans")
            }),
            new UnitRangeItem(UnitRangeItem.UnitType.MOTORIZED2, Unit.UnitType.INF, 6, new List<CommodityItem> {
               new CommodityItem("Troop2", 6, 6, 0, 0, "Troop" ),
               new CommodityItem("Weapon1", 4, 4, 0, 0, "Weapon"),
               new CommodityItem("Trans1", 4, 4, 0, 0, "Trans")
            }),
            new UnitRangeItem(UnitRangeItem.UnitType.MOTORIZEDMG, Unit.UnitType.INF, 7, new List<CommodityItem> {
               new CommodityItem("Troop2", 6, 6, 0, 0, "Troop" ),
               new CommodityItem("Weapon2", 4, 4, 0, 0, "Weapon"),
               new CommodityItem("Trans1", 4, 4, 0, 0, "Trans")
            }),
            new UnitRangeItem(UnitRangeItem.UnitType.HALFTRACKS, Unit.UnitType.INF, 6, new List<CommodityItem> {
               new CommodityItem("Troop1", 6, 6, 0, 0, "Troop" ),
               new CommodityItem("Weapon1", 4, 4, 0, 0, "Weapon"),
               new CommodityItem("Trans2", 4, 4, 0, 0, "Trans")
            }),
            new UnitRangeItem(UnitRangeItem.UnitType.HEAVYTANK, Unit.UnitType.TANK, 7, new List<CommodityItem> {
               new CommodityItem("Troop1", 6, 6, 0, 0, "Troop"),
               new CommodityItem("Tankc2", 4, 4, 0, 0, "Tank")
            }),
            new UnitRangeItem(UnitRangeItem.UnitType.TRACK_FIELD, Unit.UnitType.ARTY, 2, new List<CommodityItem> {
               new CommodityItem("Troop1", 6, 6, 0, 0, "Troop" ),
               new CommodityItem("Arty1", 4, 4, 0, 0, "Arty"),
               new CommodityItem("Trans2", 5, 5, 0, 0, "Trans")
            }),
            new UnitRangeItem(UnitRangeItem.UnitType.TRACK_ARTY, Unit.UnitType.ARTY, 2, new List<CommodityItem> {
               new CommodityItem("Troop2", 6, 6, 0, 0, "Troop" ),
               new CommodityItem("Arty2", 4, 4, 0, 0, "Arty"),
               new CommodityItem("Trans2", 5, 5, 0, 0, "Trans")
            }),
            new UnitRangeItem(UnitRangeItem.UnitType.TRACKMG, Unit.UnitType.INF, 7, new List<CommodityItem> {
               new CommodityItem("Troop1", 6, 6, 0, 0, "Troop" ),
               new CommodityItem("Weapon2", 4, 4, 0, 0, "Weapon"),
               new CommodityItem("Trans2", 4, 4, 0, 0, "Trans")
            }),
            new UnitRangeItem(UnitRangeItem.UnitType.SCHWERE, Unit.UnitType.TANK, 8, new List<CommodityItem> {
               new CommodityItem("Troop2", 6, 6, 0, 0, "Troop"),
               new CommodityItem("Tankc2", 4, 4, 0, 0, "Tank")
            }),
            new UnitRangeItem(UnitRangeItem.UnitType.MECHANIZED, Unit.UnitType.INF, 8, new List<CommodityItem> {
               new CommodityItem("Troop2", 4, 6, 0, 0, "Troop" ),
               new CommodityItem("Weapon2", 2, 4, 0, 0, "Weapon"),
               new CommodityItem("Trans2", 1, 2, 0, 0, "Trans")
            })
         };
      }

      /// <summary>
      /// Keeps only items whose every commodity name passes aTechL.IsIntroOrProd; an item with no
      /// commodities always passes. It then picks one at random with chance proportional to its
      /// ToNumberValue.
      /// </summary>
      public UnitRangeItem SelectRangeItemFromList(TechList aTechL) {
         List<UnitRangeItem>  theItems = new List<UnitRangeItem>();
         int  totRange = 0;
         foreach (UnitRangeItem item in mTheList) {
            bool introduced = true;
            foreach (CommodityItem commod in item.CommoditiesValue) {
               if (!aTechL.IsIntroOrProd(commod.NameValue)) {
                  introduced = false;
                  break;
               }
            }
            if (introduced) {
               theItems.Add(item);
               // totRange sums the weights of eligible items only. For example, eligible weights
               // 2, 3 and 5 give 10.
               totRange += item.ToNumberValue;
            }
         }
         // The draw is walked against the weights in list order. With weights 2, 3, 5 and a draw
         // of 6: 6 is not below 2, leaving 4; 4 is not below 3, leaving 1; 1 is below 5, so the
         // third item is returned.
         int  selectedItem = Utility.rnd.Next(totRange);
         foreach (UnitRangeItem item in theItems) {
            // An item whose ToNumberValue is 0 can never satisfy this test, so it is never picked
            // by the walk.
            if (selectedItem < item.ToNumberValue) {
               return item;
            }
            selectedItem -= item.ToNumberValue;
         }
         // Reached only when no weight absorbs the draw, for example when every eligible weight is
         // 0. With no eligible items, theItems is empty and this index throws
         // ArgumentOutOfRangeException.
         return theItems[0];
      }
   }
}
