using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;

using NLog;

using WpfGameLib;

namespace RefitLib {
  /// <summary>
  /// Serializable list of goods with an optional current position. XmlSerializer needs the public
  /// parameterless constructor and the public read/write properties below.
  /// </summary>
  [Serializable]
  public class CommodityList {
    public static string CLASS_NAME = typeof(CommodityList).ToString();
    private static Logger logger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Items added through Set or AddItem are copies, but the indexer, GetItem and the Get* lookups
    /// return the stored objects themselves, so changes made through them change this list.
    /// </summary>
    private List<CommodityItem> mTheList;
    /// <summary>
    /// A value of -1 marks no current item. It is never checked against the list size, so
    /// GetCurrentItem must range-check it.
    /// </summary>
    private int mCurIdx;

    public List<CommodityItem> TheListValue {
      get { return mTheList; }
      set { mTheList = value; }
    }

    public int CurIdxValue {
      get { return mCurIdx; }
      set { mCurIdx = value; }
    }

    /// <summary>
    /// Kept out of the XML. An out-of-range get returns null and an out-of-range set does nothing,
    /// so neither throws.
    /// </summary>
    [XmlIgnoreAttribute]
    public CommodityItem this[int index] {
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
    /// Reset makes sure the list is never null after construction.
    /// </summary>
    public CommodityList() {
      Reset();
    }

    public CommodityList(List<CommodityItem> aTheList, int aCurIdx) {
      Set(aTheList, aCurIdx);
    }

    public CommodityList(CommodityList aItem) {
      Set(aItem);
    }

    //--------------------
    // Setters
    public void Reset() {
      mTheList = new List<CommodityItem>();
      mCurIdx = -1;
    }

    /// <summary>
    /// Copies every item, so later changes to aTheList or its items do not reach this list. A null
    /// aTheList throws, and aCurIdx is stored unchecked.
    /// </summary>
    public void Set(List<CommodityItem> aTheList, int aCurIdx) {
      mTheList = new List<CommodityItem>();
      foreach (CommodityItem x in aTheList) {
        mTheList.Add(new CommodityItem(x));
      }
      mCurIdx = aCurIdx;
    }

    public void Set(CommodityList aFrom) {
      List<CommodityItem> lst = new List<CommodityItem>();
      foreach (CommodityItem x in aFrom.mTheList) {
        lst.Add(new CommodityItem(x));
      }
      mTheList = lst;
      mCurIdx = aFrom.mCurIdx;
    }

    /// <summary>
    /// Stores a copy, so later changes to item do not reach the list.
    /// </summary>
    public void AddItem(CommodityItem item) {
      CommodityItem buf = new CommodityItem(item);
      mTheList.Add(buf);
    }

    public int GetCount() {
      return mTheList.Count;
    }

    /// <summary>
    /// Returns the CommodityItem at index idx on success, null if idx
    /// is out of range.
    /// It does not check for null values.
    /// </summary>
    public CommodityItem GetItem(int idx) {
      if (idx < 0 || idx >= mTheList.Count) return null;
      return mTheList[idx];
    }

    /// <summary>
    /// Returs true on success, false if the index is out of range
    /// </summary>
    public bool RemoveAt(int aIdx) {
      if (aIdx < 0 || aIdx >= mTheList.Count) return false;
      mTheList.RemoveAt(aIdx);
      return true;
    }

    /// <summary>
    /// Non-generic enumerator, so foreach over a CommodityList yields object and each element has
    /// to be cast to CommodityItem.
    /// </summary>
    public IEnumerator GetEnumerator() {
      foreach (object x in mTheList) {
        yield return x;
      }
    }

    /// <summary>
    /// Returns the index of the item with a NameValue of aValue. Returns
    /// -1 if not found.
    /// </summary>
    public int FindName(string aValue) {
      // String equality compares content. With duplicate names the first index wins.
      for (int ii = 0; ii < mTheList.Count; ii++) {
        if (mTheList[ii].NameValue == aValue) return ii;
      }
      return -1;
    }

    /// <summary>
    /// Returns the item with a NameValue of aValue. Returns
    /// null if not found.
    /// </summary>
    public CommodityItem GetName(string aValue) {
      foreach (CommodityItem x in mTheList) {
        if (x.NameValue == aValue) return x;
      }
      return null;
    }
    /// <summary>
    /// Returns the index of the item with a Category of aValue. Returns
    /// -1 if not found.
    /// </summary>
    public int FindCategory(string aValue) {
      // Only the first item of a category is found, even when several share it.
      for (int ii = 0; ii < mTheList.Count; ii++) {
        if (mTheList[ii].Category == aValue) return ii;
      }
      return -1;
    }

    /// <summary>
    /// Returns the item with a Category of aValue. Returns
    /// null if not found.
    /// </summary>
    public CommodityItem GetCategory(string aValue) {
      foreach (CommodityItem x in mTheList) {
        if (x.Category == aValue) return x;
      }
      return null;
    }

    /// <summary>
    /// Returns the index of the item with a AmountValue of aValue. Returns
    /// -1 if not found.
    /// </summary>
    public int FindAmount(int aValue) {
      for (int ii = 0; ii < mTheList.Count; ii++) {
        if (mTheList[ii].AmountValue == aValue) return ii;
      }
      return -1;
    }

    /// <summary>
    /// Returns the item with a AmountValue of aValue. Returns
    /// null if not found.
    /// </summary>
    public CommodityItem GetAmount(int aValue) {
      foreach (CommodityItem x in mTheList) {
        if (x.AmountValue == aValue) return x;
      }
      return null;
    }

    /// <summary>
    /// Returns the index of the item with a MaxValue of aValue. Returns
    /// -1 if not found.
    /// </summary>
    public int FindMax(int aValue) {
      for (int ii = 0; ii < mTheList.Count; ii++) {
        if (mTheList[ii].MaxValue == aValue) return ii;
      }
      return -1;
    }

    /// <summary>
    /// Returns the item with a MaxValue of aValue. Returns
    /// null if not found.
    /// </summary>
    public CommodityItem GetMax(int aValue) {
      foreach (CommodityItem x in mTheList) {
        if (x.MaxValue == aValue) return x;
      }
      return null;
    }

    /// <summary>
    /// Returns the item at index mCurIdx. Returns
    /// null if not available.
    /// </summary>
    public CommodityItem GetCurrentItem() {
      // Also covers the -1 "no current item" value.
      if (mCurIdx < 0 || mCurIdx >= mTheList.Count) return null;
      return mTheList[mCurIdx];
    }

    //--------------------
    // Helper functions.
    public static string ToStringP(CommodityList aValue) {
      if (aValue == null) {
        return "null";
      } else {
        return aValue.ToString();
      }
    }

    public override string ToString() {
      return "mTheList= " + (mTheList == null ? "null" : "(Cnt=" + mTheList.Count + ")") + ", mCurIdx=" + mCurIdx;
    }

    /// <summary>
    /// Logs value with the given logger and LogLevel.
    /// Ignores the request if aLevel is not enabled.
    /// </summary>
    public void Logit(LogLevel aLevel, string aIndent, string aHeader, IdLibrary.LogDocDepth aDepth) {
      string buf = LogitDetailToString(aLevel, aIndent, aHeader, aDepth);
      logger.Log(aLevel, buf);
    }

    /// <summary>
    /// If aLevel is disabled in NLog, returns "".
    /// Otherwise returns with a string representation of this object.
    /// </summary>
    public string LogitDetailToString(LogLevel aLevel, string aIndent, string aHeader, IdLibrary.LogDocDepth aDepth) {
      // Returning early skips building the text when the level would be discarded.
      if (!IdLibrary.WithinLoggerLevel(logger, aLevel)) {
        return "";
      }
      StringBuilder buf = new StringBuilder();
      // ONELINER prints only the header line, with no items.
      if (aDepth == IdLibrary.LogDocDepth.ONELINER) {
        buf.Append(aIndent + aHeader + " CommodityList. CurIdx=" + mCurIdx + ", item count=" + mTheList.Count + ":");
        return buf.ToString();
      }

      buf.AppendLine("");
      buf.AppendLine(aIndent + aHeader + " CommodityList. CurIdx=" + mCurIdx + ", item count=" + mTheList.Count + " (" + aDepth + "):");
      for (int ii = 0; ii < mTheList.Count; ii++) {
        string itemStr;
        // Each item is logged one level less detailed than the list, so DETAIL gives SUMMARY
        // items and SUMMARY gives ONELINER items. FULL passes through unchanged.
        switch (aDepth) {
        case IdLibrary.LogDocDepth.FULL:
          itemStr = mTheList[ii].LogitDetailToString(aLevel, aIndent + "    ", "[" + ii + "]:", aDepth);
          break;
        case IdLibrary.LogDocDepth.SUMMARY:
          itemStr = mTheList[ii].LogitDetailToString(aLevel, aIndent + "    ",
           "[" + ii + "]:", IdLibrary.LogDocDepth.ONELINER);
          break;
        case IdLibrary.LogDocDepth.DETAIL:
          itemStr = mTheList[ii].LogitDetailToString(aLevel, aIndent + "    ",
           "[" + ii + "]:", IdLibrary.LogDocDepth.SUMMARY);
          break;
        default:
          itemStr = "unknown";
          break;
        }
        buf.AppendLine(itemStr);
      }
      buf.Append(aIndent + "    End of CommodityList");
      return buf.ToString();
    }

    //--------------------
    // Serialization routines.

    public string ToXML() {
      try {
        XmlSerializer xser = new XmlSerializer(typeof(CommodityList));
        using (StringWriter textWriter = new IdLibrary.Utf8StringWriter()) {
          xser.Serialize(textWriter, this);
          return textWriter.ToString();
        }
      } catch (Exception exc) {
        logger.Error("ToXML: Exception '" + exc + "'");
        // Callers see a plain Exception, with the serializer error as its InnerException.
        throw new Exception("ToXML", exc);
      }
    }

    /// <summary>
    /// Does not touch this instance and returns a new object. Null or empty input returns null
    /// without throwing.
    /// </summary>
    public CommodityList FromXML(string xml) {
      CommodityList buf = null;
      if (xml != null && xml.Length > 0) {
        try {
          XmlSerializer xser = new XmlSerializer(typeof(CommodityList));
          buf = (CommodityList)xser.Deserialize(new StringReader(xml));
        } catch (Exception exc) {
          logger.Error("FromXML: Got exception '" + exc + "'");
          throw new Exception("FromXML", exc);
        }
      }
      return buf;
    }

    /// <summary>
    /// Any failure is logged at Info and reported only through the false result. StreamWriter
    /// replaces an existing file.
    /// </summary>
    public bool WriteFile(string fileName) {
      try {
        using (StreamWriter sw = new StreamWriter(fileName)) {
          sw.Write(ToXML());
          sw.Close();
        }
      } catch (Exception exc) {
        logger.Info("WriteFile: Got exception '" + exc + "'");
        return false;
      }
      return true;
    }

    /// <summary>
    /// A file that cannot be read or parsed gives false. An empty file makes FromXML return null,
    /// and Set then throws, which also gives false.
    /// </summary>
    public bool ReadFile(string fileName) {
      try {
        string xml;
        using (StreamReader sr = new StreamReader(fileName)) {
          xml = sr.ReadToEnd();
          sr.Close();
        }
        CommodityList buf = FromXML(xml);
        Set(buf);
      } catch (Exception exc) {
        logger.Info("ReadFile: Got exception '" + exc + "'");
        return false;
      }
      return true;
    }

    // Flavor of unit testing.
    public static bool Tester() {
      string fileName = "testCommodity.xml";
      CommodityItem ci1;
      CommodityList cl1, cl2;
      int tmp;

      try {
        logger.Info("");
        // CurIdx 2 on an empty list, so GetCurrentItem returns null until a third item is added.
        cl1 = new CommodityList(new List<CommodityItem>(), 2);
        ci1 = CommodityItem.BuildSample(1);
        cl1.AddItem(ci1);
        logger.Info("Tester:2: 1 item list string=[" + cl1.ToString() + "]");
        // cl2 is a copy, so items added to cl2 do not appear in cl1.
        cl2 = new CommodityList(cl1);
        CommodityItem ci2 = CommodityItem.BuildSample(2);
        cl2.AddItem(ci2);
        CommodityItem ci3 = CommodityItem.BuildSample(3);
        cl2.AddItem(ci3);
        cl2.Logit(LogLevel.Info, "", "Tester:3: List2:", IdLibrary.LogDocDepth.FULL);
      } catch (Exception exc) {
        logger.Error("Tester: Build list section got ex: " + exc);
        return false;
      }
      try {
        cl2.Logit(LogLevel.Info, "", "Tester:4: created list:", IdLibrary.LogDocDepth.FULL);
        tmp = cl2.FindName("unused");
        if (tmp >= 0) {
          logger.Info("Tester: FindName(unused) succeeded, returning false");
          return false;
        }
        // cl2 holds three items here, so index 0 exists and the lookup must find it.
        tmp = cl2.FindName(cl2[0].NameValue);
        if (tmp < 0) {
          logger.Info("Tester:5: FindName(list2[0].NameValue) failed, returning false");
          return false;
        }
        if (!cl2.RemoveAt(tmp)) {
          logger.Info("Tester:6: list2.RemoveAt(" + tmp + ") failed, returning false");
          return false;
        }
        cl2.Logit(LogLevel.Info, "", "Tester: After remove, list2:", IdLibrary.LogDocDepth.ONELINER);
      } catch (Exception exc) {
        logger.Error("Tester: Build list section got ex: " + exc);
        return false;
      }
      try {
        if (!cl2.WriteFile(fileName)) {
          logger.Info("Tester:7: list2 WriteFile(" + fileName + ") failed, returning false");
          return false;
        }
        // Reading into cl1 replaces its items and CurIdx with those of the file.
        if (!cl1.ReadFile(fileName)) {
          logger.Info("Tester:8: ReadFile(" + fileName + ") failed, returning false");
          return false;
        }
        cl1.Logit(LogLevel.Info, "", "Tester:9: Read " + fileName + ":", IdLibrary.LogDocDepth.FULL);
      } catch (Exception exc) {
        logger.Error("Tester: Read/Write list section got ex: " + exc);
        return false;
      }

      return true;
    }

    /// <summary>
    /// Static convenience sample builder.
    /// Builds a CommodityList with 3 items, each of which is
    /// sampled by aValue, or is equal to the default constructor
    /// if aValue is invalid.
    /// </summary>
    public static CommodityList BuildSample(int aValue) {
      // CurIdx 1, so GetCurrentItem returns the second of the three items.
      CommodityList buf = new CommodityList(new List<CommodityItem>(), 1);
      if (aValue == 1 || aValue == 2 || aValue == 3) {
        CommodityItem ci = CommodityItem.BuildSample(aValue);
        buf.AddItem(ci);
        ci = CommodityItem.BuildSample(aValue);
        buf.AddItem(ci);
        ci = CommodityItem.BuildSample(aValue);
        buf.AddItem(ci);
      } else {
        CommodityItem ci = CommodityItem.BuildSample(-1);
        buf.AddItem(ci);
        ci = CommodityItem.BuildSample(-1);
        buf.AddItem(ci);
        ci = CommodityItem.BuildSample(-1);
        buf.AddItem(ci);
      }
      return buf;
    }

    /// <summary>
    /// Removes each category it uses from supportL, so the caller's list shrinks and the same
    /// category is not drawn twice. An empty list adds nothing.
    /// </summary>
    public void AddSupportItems(List<string> supportL) {
      if (supportL.Count < 1) {
        return;
      }
      // This adds a single item to about 84% of the calls.
      int nItemsAdded = Utility.rnd.Next(100) > 15 ? 1 : 0;
      if (nItemsAdded == 0) {
        return;
      }
      // If an item was added, then a second one may be added here
      if (Utility.rnd.Next(100) > 70) {
        nItemsAdded++;
      }
      // With a single entry in supportL, at most one item can be added.
      if (nItemsAdded > supportL.Count) {
        nItemsAdded = supportL.Count;
      }
      // Get an item (category from which to draw) from the supportL
      int supportLIdx = Utility.rnd.Next(supportL.Count);
      // Take the first item of this category
      List<string> options = CommodityItem.ChoicesFromCat(supportL[supportLIdx]);
      string cat = CommodityItem.CatFromName(options[0]);
      // Returning here leaves supportL unchanged and skips any second item.
      if (cat == null) {
        return;
      }
      supportL.RemoveAt(supportLIdx);
      CommodityItem buf = new CommodityItem(options[0], 4, 4, 1, 2, cat);
      mTheList.Add(buf);
      // nItemsAdded == 2 just means that a second item will be added
      if (nItemsAdded > 1) {
        // A second item is only tried when supportL started with at least two entries, so one
        // entry always remains after the removal above.
        supportLIdx = Utility.rnd.Next(supportL.Count);
        options = CommodityItem.ChoicesFromCat(supportL[supportLIdx]);
        cat = CommodityItem.CatFromName(options[0]);
        if (cat == null) {
          return;
        }
        supportL.RemoveAt(supportLIdx);
        buf = new CommodityItem(options[0], 4, 4, 1, 2, cat);
        mTheList.Add(buf);
      }
    }

    /// <summary>
    /// Prunes foreignL in place, leaving only categories this list holds, so the caller's list
    /// changes. An empty commodity list returns before any pruning.
    /// </summary>
    public void ReplaceItemWithForeign(List<string> foreignL) {
      if (mTheList.Count < 1) {
        return;
      }
      // first make sure that all the categories named in foreignL are present, if not remove them
      for (int ix = foreignL.Count - 1; ix >= 0; ix--) {
        if (GetCategory(foreignL[ix]) == null) {
          foreignL.RemoveAt(ix);
        }
      }
      if (foreignL.Count < 1) {
        return;
      }
      // now select a category; modify one in commodity list that has that category to be a foreign item
      int choiceIdx = Utility.rnd.Next(foreignL.Count);
      CommodityItem ci = GetCategory(foreignL[choiceIdx]);
      if(ci == null) {
        return;
      }
      // Only the first item of the chosen category is renamed. Its amounts, limits and category
      // stay as they were.
      ci.NameValue = CommodityItem.ForeignItemForCategory(foreignL[choiceIdx]);
    }

    public bool UpdateSample() {
      logger.Trace("UpdateSample:1:");
      // Stops at the first failure, and the items before it stay updated.
      foreach (CommodityItem x in mTheList) {
        if (!x.UpdateSample()) {
          return false;
        }
      }
      return true;
    }
    /// <summary>
    /// Gives, for example, "3 A, 5 B" for two items, and "" for an empty list.
    /// </summary>
    public string ToDescString() {
      StringBuilder buf = new StringBuilder();
      foreach (CommodityItem x in mTheList) {
        if (buf.Length < 1) {
          buf.Append(x.AmountValue + " " + x.NameValue);
        } else {
          buf.Append(", " + x.AmountValue + " " + x.NameValue);
        }
      }
      return buf.ToString();
    }
  }
}
