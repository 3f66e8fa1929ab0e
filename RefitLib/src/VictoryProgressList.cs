/*
 * Keeps an ordered list of VictoryProgressItem entries together with a current index, and offers
 * bounds-checked access, first-match lookups by field, NLog output and XML persistence. Set, the
 * constructors and AddItem store copies made with the VictoryProgressItem copy constructor, while
 * the indexer setter, TheListValue and UpdateYearStatus work on the stored objects directly.
 * Saving runs WriteFile, then ToXML, then XmlSerializer over the public TheListValue and
 * CurIdxValue properties. Loading runs ReadFile, then FromXML, then Set, which copies the loaded
 * list into this instance. Tester runs build, lookup, removal, write and read in that order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;

using NLog;

using WpfGameLib;
using static WpfGameLib.IdLibrary;

namespace RefitLib
{
  [Serializable]
  public class VictoryProgressList
  {
    /// <summary>
    /// Starts with an empty list and index -1, so GetCurrentItem returns null until CurIdxValue is
    /// set to a valid position.
    /// </summary>
    public VictoryProgressList() { Reset(); }

    /// <summary>
    /// Deep-copies the items through Set, and aCurIdx is stored without a range check; a null
    /// aTheList throws in Set's foreach.
    /// </summary>
    public VictoryProgressList(List<VictoryProgressItem> aTheList, int aCurIdx)
    { Set(aTheList, aCurIdx); }

    /// <summary>
    /// Copy constructor: the new list holds copies of aItem's entries, so later edits to either
    /// list do not reach the other.
    /// </summary>
    public VictoryProgressList(VictoryProgressList aItem)
    { Set(aItem); }

    /// <summary>
    /// The setter keeps the given list reference itself without copying it, unlike Set;
    /// XmlSerializer writes and reads the list through this property.
    /// </summary>
    public List<VictoryProgressItem> TheListValue { get { return mTheList; } set { mTheList = value; } }
    /// <summary>
    /// Never checked against the list size; an out-of-range value only makes GetCurrentItem return
    /// null.
    /// </summary>
    public int CurIdxValue { get { return mCurIdx; } set { mCurIdx = value; } }

    /// <summary>
    /// Out-of-range reads give null and out-of-range writes are dropped silently; with 3 items,
    /// this[3] returns null. The setter stores the given object without copying it.
    /// </summary>
    [XmlIgnore()]
    public VictoryProgressItem this[int index]
    {
      get {
        if ((index < 0) || (index >= mTheList.Count)) { return null; }
        return mTheList[index]; }
      set {
        if ((index < 0) || (index >= mTheList.Count)) { return; }
        mTheList[index] = value; }
    }

    public void Reset() { mTheList = new List<VictoryProgressItem>(); mCurIdx = -1; }

    /// <summary>
    /// Builds a fresh list of copies, so later changes to aTheList or its items do not affect this
    /// list.
    /// </summary>
    public void Set(List<VictoryProgressItem> aTheList, int aCurIdx)
    {
      mTheList = new List<VictoryProgressItem>();
      foreach( VictoryProgressItem x in aTheList)
      {
        mTheList.Add(new VictoryProgressItem(x));
      }
      mCurIdx = aCurIdx;
    }

    public void Set(VictoryProgressList aFrom)
    {
      // A null aFrom throws here, before mTheList is replaced.
      List<VictoryProgressItem> lst = new List<VictoryProgressItem>();
      // Copying into the local lst before replacing mTheList keeps Set(this) working; assigning a
      // new empty list first would leave the loop iterating that empty list and lose every item.
      foreach( VictoryProgressItem x in aFrom.mTheList)
      {
        lst.Add(new VictoryProgressItem(x));
      }
      mTheList = lst;
      mCurIdx = aFrom.mCurIdx;
    }

    /// <summary>
    /// Stores a copy, so changing item afterwards does not change the list; mCurIdx is left as is.
    /// </summary>
    public void AddItem(VictoryProgressItem item)
    {
      VictoryProgressItem x = new VictoryProgressItem(item);
      mTheList.Add(x);
    }

    public int GetCount() { return mTheList.Count; }

    public VictoryProgressItem GetItem(int idx)
    {
      if ((idx < 0) || (idx >= mTheList.Count)) { return null; }
      return mTheList[idx]; 
    }

    /// <summary>
    /// mCurIdx is not adjusted. With 3 items and mCurIdx 1, RemoveAt(0) makes the former third item
    /// current, and RemoveAt(2) leaves mCurIdx pointing past the end.
    /// </summary>
    public bool RemoveAt(int aIdx)
    {
      if ((aIdx < 0) || (aIdx >= mTheList.Count)){ return false; }
      mTheList.RemoveAt(aIdx);
      return true;
    }

    /// <summary>
    /// Lets foreach run over the list directly; it yields the stored items, not copies, and
    /// changing the list mid-loop makes the List enumerator throw.
    /// </summary>
    public IEnumerator GetEnumerator()
    {
      foreach (VictoryProgressItem x in mTheList)
      {
        yield return x;
      }
    }

    /// <summary>
    /// Each Find/Get pair scans from the start and stops at the first match, so duplicates after it
    /// are never returned; Find gives -1 and Get gives null when nothing matches.
    /// </summary>
    public int FindYear(int aValue)
    {
      for (int i = 0; i < mTheList.Count; i++)
      {
        if (mTheList[i].YearValue == aValue)
        { return i; }
      }
      return -1;
    }

    public VictoryProgressItem GetYear(int aValue)
    {
      foreach (VictoryProgressItem x in mTheList)
      {
        if (x.YearValue == aValue)
        {
          return x;
        }
      }
      return null;
    }

    /// <summary>
    /// String == compares ordinally and is case-sensitive; a null aValue matches only items whose
    /// field is null.
    /// </summary>
    public int FindCampaign(string aValue)
    {
      for (int i = 0; i < mTheList.Count; i++)
      {
        if (mTheList[i].CampaignValue == aValue)
        { return i; }
      }
      return -1;
    }

    public VictoryProgressItem GetCampaign(string aValue)
    {
      foreach (VictoryProgressItem x in mTheList)
      {
        if (x.CampaignValue == aValue)
        {
          return x;
        }
      }
      return null;
    }

    public int FindResult(string aValue)
    {
      for (int i = 0; i < mTheList.Count; i++)
      {
        if (mTheList[i].ResultValue == aValue)
        { return i; }
      }
      return -1;
    }

    public VictoryProgressItem GetResult(string aValue)
    {
      foreach (VictoryProgressItem x in mTheList)
      {
        if (x.ResultValue == aValue)
        {
          return x;
        }
      }
      return null;
    }

    public int FindTbd(int aValue)
    {
      for (int i = 0; i < mTheList.Count; i++)
      {
        if (mTheList[i].TbdValue == aValue)
        { return i; }
      }
      return -1;
    }

    public VictoryProgressItem GetTbd(int aValue)
    {
      foreach (VictoryProgressItem x in mTheList)
      {
        if (x.TbdValue == aValue)
        {
          return x;
        }
      }
      return null;
    }

    public VictoryProgressItem GetCurrentItem()
    {
      if ((mCurIdx < 0)||(mCurIdx >= mTheList.Count)){ return null; }
      return mTheList[mCurIdx];
    }

    /// <summary>
    /// Null-safe wrapper for building log strings from a reference that may be null.
    /// </summary>
    public static string ToStringP(VictoryProgressList aValue)
    {
      if (aValue==null) { return "null"; }
      return aValue.ToString();
    }
    /// <summary>
    /// Reports only the item count, not the items themselves.
    /// </summary>
    public override string ToString()
    {
      string s;

      s = "mTheList= " + ((mTheList==null)?"null":"(Cnt=" + mTheList.Count + ")");
      s = s + ", mCurIdx=" + mCurIdx;
      return s;
    }

    public void Logit(NLog.LogLevel aLevel, string aIndent, string aHeader, LogDocDepth aDepth)
    {
      string s = LogitDetailToString(aLevel, aIndent, aHeader, aDepth);
      // LogitDetailToString returns an empty string when the level is disabled, and NLog filters
      // that call by the same level.
      logger.Log(aLevel, s);
    }

    public string LogitDetailToString(NLog.LogLevel aLevel, string aIndent, string aHeader, LogDocDepth aDepth)
    {
      if (!(IdLibrary.WithinLoggerLevel(logger, aLevel))) { return ""; }
      StringBuilder sb = new StringBuilder();
      // ONELINER writes only the header line and no items.
      if (aDepth == LogDocDepth.ONELINER)
      {
        sb.Append(aIndent + aHeader + " VictoryProgressList. "
          + "CurIdx=" + mCurIdx + ", item count=" + mTheList.Count + ":");
        return sb.ToString();
      }

      // The leading blank line starts the multi-line block on its own line after the log prefix.
      sb.AppendLine();
      sb.AppendLine(aIndent + aHeader + " VictoryProgressList. CurIdx=" + mCurIdx 
        + ", item count=" + mTheList.Count + " (" + aDepth + "):");
      string s;
      for (int idx = 0; idx < mTheList.Count; idx++)
      {
        // Items are logged one level shallower than the list: FULL stays FULL, DETAIL becomes
        // SUMMARY, and SUMMARY becomes ONELINER. Any other depth logs "unknown" for each item.
        switch (aDepth)
        {
          case LogDocDepth.FULL:
            // Items are indented four spaces and labelled with their index, e.g. "[0]:".
            s = mTheList[idx].LogitDetailToString(aLevel, aIndent + "    ", "[" + idx + "]:", aDepth);
            break;
          case LogDocDepth.DETAIL:
            s = mTheList[idx].LogitDetailToString(aLevel, aIndent + "    ", "[" + idx + "]:", LogDocDepth.SUMMARY);
            break;
          case LogDocDepth.SUMMARY:
            s = mTheList[idx].LogitDetailToString(aLevel, aIndent + "    ", "[" + idx + "]:", LogDocDepth.ONELINER);
            break;
          default:
            s = "unknown";
            break;
        }
        sb.AppendLine(s);
      }
      sb.Append(aIndent + "    End of VictoryProgressList");
      return sb.ToString();
    }

    /// <summary>
    /// Any failure is logged and rethrown wrapped in an Exception with message "ToXML", keeping the
    /// original as the inner exception.
    /// </summary>
    public string ToXML()
    {
      try
      {
        XmlSerializer xmlser = new XmlSerializer(typeof(VictoryProgressList));
        using (StringWriter writer = new Utf8StringWriter())
        {
          xmlser.Serialize(writer, this);
          return writer.ToString();
        }
      }
      catch (Exception e)
      {
        logger.Error("ToXML: Exception '" + e + "'");
        throw new Exception("ToXML", e);
      }
    }

    /// <summary>
    /// Does not use this instance; it returns a new object, or null when xml is null or empty.
    /// </summary>
    public VictoryProgressList FromXML(string xml)
    {
      VictoryProgressList item = null;
      if ((xml != null) && (xml.Length > 0))
      {
        try
        {
          XmlSerializer xmlser = new XmlSerializer(typeof(VictoryProgressList));
          item = (VictoryProgressList)xmlser.Deserialize(new StringReader(xml));
        }
        catch (Exception e)
        {
          logger.Error("FromXML: Got exception '" + e + "'");
          throw new Exception("FromXML", e);
        }
      }
      return item;
    }

    /// <summary>
    /// Overwrites an existing file; any exception, including one from ToXML, is logged at Info and
    /// turned into false.
    /// </summary>
    public bool WriteFile(string fileName)
    {
      try
      {
        using (System.IO.StreamWriter sw1 = new System.IO.StreamWriter(fileName))
        {
          sw1.Write(this.ToXML());
          sw1.Close();
        }
      }
      catch (Exception e)
      {
        logger.Info("WriteFile: Got exception '" + e + "'");
        return false;
      }
      return true;
    }

    /// <summary>
    /// This list changes only after both reading and parsing succeed. An empty file makes FromXML
    /// return null, and Set(null) then throws, which returns false and leaves the list unchanged.
    /// </summary>
    public bool ReadFile(string fileName)
    {
      try
      {
        string xml;
        using (System.IO.StreamReader sr1 = new System.IO.StreamReader(fileName))
        {
          xml = sr1.ReadToEnd();
          sr1.Close();
        }
        VictoryProgressList loaded = FromXML(xml);
        this.Set(loaded);
      }
      catch (Exception e)
      {
        logger.Info("ReadFile: Got exception '" + e + "'");
        return false;
      }
      return true;
    }

    /// <summary>
    /// Writes testFile in the current directory and leaves it there; any failing step logs and
    /// returns false.
    /// </summary>
    public static bool Tester()
    {
      string testFile = "testVictoryProgress.xml";
      VictoryProgressItem x1, x2, x3;
      VictoryProgressList list1, list2;
      int idx;

      try
      {
        logger.Info("");
        // list1 starts with mCurIdx 2 while it holds a single item, so its current item is null.
        list1 = new VictoryProgressList(new List<VictoryProgressItem>(), 2);
        x1 = VictoryProgressItem.BuildSample(1);
        list1.AddItem(x1);
        logger.Info("Tester:2: 1 item list string=[" + list1.ToString() + "]");

        // list2 copies list1's one item and then gains two more, giving three items.
        list2 = new VictoryProgressList(list1);
        x2 = VictoryProgressItem.BuildSample(2);
        list2.AddItem(x2);
        x3 = VictoryProgressItem.BuildSample(3);
        list2.AddItem(x3);
        list2.Logit(NLog.LogLevel.Info, "", "Tester:3: List2:", LogDocDepth.FULL);
      }
      catch (Exception e)
      {
        logger.Error("Tester: Build list section got ex: " + e);
        return false;
      }
      try
      {
        // Test Remove, and FindXXX methods
        // remove 2nd item, after checking FindYear with bad and good year
        list2.Logit(NLog.LogLevel.Info, "", "Tester:4: created list:", LogDocDepth.FULL);
        idx = list2.FindYear(-1);
        if (idx >= 0)
        {
          logger.Info("Tester: FindYear(-1) succeeded, returning false");
          return false;
        }
        // list2[0] exists because list2 holds three items, so this lookup returns index 0 and that
        // item is removed next.
        idx = list2.FindYear(list2[0].YearValue);
        if (idx < 0)
        {
          logger.Info("Tester:5: FindYear(list2[0].YearValue) failed, returning false");
          return false;
        }
        if (!list2.RemoveAt(idx))
        {
          logger.Info("Tester:6: list2.RemoveAt(" + idx + ") failed, returning false");
          return false;
        }
        list2.Logit(NLog.LogLevel.Info, "", "Tester: After remove, list2:", LogDocDepth.ONELINER);
      }
      catch (Exception e)
      {
        logger.Error("Tester: Build list section got ex: " + e);
        return false;
      }
      try
      {
        if (!list2.WriteFile(testFile))
        {
          logger.Info("Tester:7: list2 WriteFile(" + testFile + ") failed, returning false");
          return false;
        }
        // Reading replaces list1's single item with list2's two remaining items and sets mCurIdx
        // from the file.
        if (!list1.ReadFile(testFile))
        {
          logger.Info("Tester:8: ReadFile(" + testFile + ") failed, returning false");
          return false;
        }
        list1.Logit(NLog.LogLevel.Info, "", "Tester:9: Read " + testFile + ":", LogDocDepth.FULL);
      }
      catch (Exception e)
      {
        logger.Error("Tester: Read/Write list section got ex: " + e);
        return false;
      }
      return true;
    }

    // BuildSample builds a sample list of 3 items. 
    // mode: 1=sample, 2=sample2, 3=sample3 else: items built from sample -1
    public static VictoryProgressList BuildSample(int aValue)
    {
      VictoryProgressItem x;
      // mCurIdx 1 makes the second of the three items current.
      VictoryProgressList item = new VictoryProgressList(new List<VictoryProgressItem>(), 1);
      // All three items are built from the same sample number, so they start out alike.
      if ((aValue == 1) || (aValue == 2) || (aValue == 3))
      {
        x = VictoryProgressItem.BuildSample(aValue);
        item.AddItem(x);
        x = VictoryProgressItem.BuildSample(aValue);
        item.AddItem(x);
        x = VictoryProgressItem.BuildSample(aValue);
        item.AddItem(x);
      }
      else
      {
        x = VictoryProgressItem.BuildSample(-1);
        item.AddItem(x);
        x = VictoryProgressItem.BuildSample(-1);
        item.AddItem(x);
        x = VictoryProgressItem.BuildSample(-1);
        item.AddItem(x);
      }
      return item;
    } // End of BuildSample

    /// <summary>
    /// Stops at the first item whose update fails; items before it stay updated.
    /// </summary>
    public bool UpdateSample()
    {
      logger.Trace("UpdateSample:1:");
      foreach (VictoryProgressItem x in mTheList)
      {
        if (!x.UpdateSample())
        {
          return false;
        }
      }
      return true;
    }

    // UpdateYearStatus updates the result for a year. 
    // 1) finds first one with matching year, or adds it if not already in list.
    // 2) just updates result value.
    public void UpdateYearStatus(int aYear, string aResult)
    {
      // Only the first item with a matching year is changed.
      VictoryProgressItem item = this.mTheList.Find(x => (x.YearValue == aYear));
      if (item != null)
      {
        item.ResultValue = aResult;
        return;
      }
      // The new item is added directly rather than copied, and mCurIdx is not changed.
      this.mTheList.Add(new VictoryProgressItem(aYear, "???", aResult, 0));
    }

    /// <summary>
    /// Holds the fully qualified type name, "RefitLib.VictoryProgressList".
    /// </summary>
    public static string CLASS_NAME = typeof(VictoryProgressList).ToString();
    /// <summary>
    /// One logger, named after this class, shared by all instances and by the static methods.
    /// </summary>
    private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
    private List<VictoryProgressItem> mTheList;
    private int mCurIdx;

  } // End of class VictoryProgressList 
} // End of namespace RefitLib
