/*
 * Represents one game event: its type, side, year and season, two string arguments, an int
 * argument, display text, parent event name and a completed flag. The constructors and Reset fill
 * the fields through the Set overloads. Logit and LogitDetailToString format the event for NLog.
 * ToXML and FromXML use XmlSerializer, and WriteFile and ReadFile wrap them for files.
 * ProcessGameEvent applies an UPDATE_TECH or ADD_FACTORY event to the shared Utility.Work game
 * state and reports the result as a ResultLine appended to the caller's summary list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml.Serialization;

using CommonLib;

using NLog;

using WpfGameLib;

namespace RefitLib {
  /// <summary>
  /// XmlSerializer writes only the public read/write properties (ETypeValue and so on), not the
  /// private fields or the static members, and it needs the parameterless constructor.
  /// </summary>
  [Serializable]
  public class EventItem {
    public static string CLASS_NAME = typeof(EventItem).ToString();
    private static Logger logger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Only UPDATE_TECH and ADD_FACTORY have an effect in ProcessGameEvent. UNKNOWN is the Reset
    /// default, and UpdateSample also sets it.
    /// </summary>
    public enum EType {
      ADD_SLOT, ADDCONDITIONAL, ADDOBJECTIVE, EXPOSE_SPY,
      MOVE_OBJECTIVE, REMOVE_OBJECTIVE, UPDATE_TECH, ADD_FACTORY, UNKNOWN
    }

    private EType mEType;
    private Utility.Side mESide;
    private string mParentEvent;
    private bool mCompleted;
    private int mYear;
    private int mSeason;
    /// <summary>
    /// In ProcessGameEvent, mStringArg1 is the name looked up (a tech or a commodity). mIntArg2 is
    /// the new tech cost or the production increment.
    /// </summary>
    private string mStringArg1;
    private string mStringArg2;
    private int mIntArg2;
    private string mText;

    public EType ETypeValue {
      get { return mEType; }
      set { mEType = value; }
    }
    public string ParentEventValue {
      get { return mParentEvent; }
      set { mParentEvent = value; }
    }
    public Utility.Side ESideValue {
      get { return mESide; }
      set { mESide = value; }
    }
    public bool CompletedValue {
      get { return mCompleted; }
      set { mCompleted = value; }
    }
    public int YearValue {
      get { return mYear; }
      set { mYear = value; }
    }
    public int SeasonValue {
      get { return mSeason; }
      set { mSeason = value; }
    }
    public string StringArg1Value {
      get { return mStringArg1; }
      set { mStringArg1 = value; }
    }
    public string StringArg2Value {
      get { return mStringArg2; }
      set { mStringArg2 = value; }
    }
    public int IntArg2Value {
      get { return mIntArg2; }
      set { mIntArg2 = value; }
    }
    public string TextValue {
      get { return mText; }
      set { mText = value; }
    }

    public EventItem() {
      Reset();
    }

    /// <summary>
    /// Stores the arguments as given, without any validation.
    /// </summary>
    public EventItem(EType aEType, Utility.Side aESide, bool aCompleted, int aYear, int aSeason, string aStringArg1, string aStringArg2, int aIntArg2, string aText, string aParentEvent) {
      Set(aEType, aESide, aCompleted, aYear, aSeason, aStringArg1, aStringArg2, aIntArg2, aText, aParentEvent);
    }

    public EventItem(EventItem aItem) {
      Set(aItem);
    }

    //--------------------
    // Setters
    public void Reset() {
      // The defaults are an UNKNOWN type, side OTHER, year -1, season 0, IntArg2 -1 and text
      // "unused". These are what BuildSample returns for any value other than 1 to 3.
      mEType = EventItem.EType.UNKNOWN;
      mESide = Utility.Side.OTHER;
      mCompleted = false;
      mYear = -1;
      mSeason = 0;
      mStringArg1 = "";
      mStringArg2 = "";
      mIntArg2 = -1;
      mText = "unused";
      mParentEvent = "";
    }

    public void Set(EType aEType, Utility.Side aESide, bool aCompleted, int aYear, int aSeason, string aStringArg1, string aStringArg2, int aIntArg2, string aText, string aParentEvent) {
      mEType = aEType;
      mESide = aESide;
      mCompleted = aCompleted;
      mYear = aYear;
      mSeason = aSeason;
      mStringArg1 = aStringArg1;
      mStringArg2 = aStringArg2;
      mIntArg2 = aIntArg2;
      mText = aText;
      mParentEvent = aParentEvent;
    }

    /// <summary>
    /// Copies each field from aFrom. A null aFrom throws on the first read, before any field of
    /// this object has changed.
    /// </summary>
    public void Set(EventItem aFrom) {
      mEType = aFrom.mEType;
      mESide = aFrom.mESide;
      mCompleted = aFrom.mCompleted;
      mYear = aFrom.mYear;
      mSeason = aFrom.mSeason;
      mStringArg1 = aFrom.mStringArg1;
      mStringArg2 = aFrom.mStringArg2;
      mIntArg2 = aFrom.mIntArg2;
      mText = aFrom.mText;
      mParentEvent = aFrom.mParentEvent;
    }

    //--------------------
    // Helper functions.
    public static string ToStringP(EventItem aValue) {
      if (aValue == null) {
        return "null";
      } else {
        return aValue.ToString();
      }
    }

    /// <summary>
    /// Lists every field except mParentEvent. The ONELINER log form reuses this string.
    /// </summary>
    public override string ToString() {
      return "mEType=" + mEType + ", mESide=" + mESide + ", mCompleted=" + mCompleted.ToString() + ", mYear=" + mYear + ", mSeason=" + mSeason + ", mStringArg1='" + mStringArg1 + "', mStringArg2='" + mStringArg2 + "', mIntArg2=" + mIntArg2 + ", mText='" + mText + "'";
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
      // Tested first, so no string is built when the level is disabled.
      if (!IdLibrary.WithinLoggerLevel(logger, aLevel)) {
        return "";
      }
      StringBuilder buf = new StringBuilder();
      // Every other depth produces the same multi-line block. Only ONELINER includes IntArg2.
      if (aDepth == IdLibrary.LogDocDepth.ONELINER) {
        buf.Append(aIndent + aHeader + " " + ToString());
        return buf.ToString();
      }

      // FULL, DETAIL, SUMMARY and any other depth all produce this same four-line block, which
      // ends with a newline.
      buf.AppendLine(aIndent + aHeader + " EventItem (" + aDepth + "):");
      buf.AppendLine(aIndent + "    mEType=" + mEType + ", mESide=" + mESide + ", mCompleted=" + mCompleted.ToString());
      buf.AppendLine(aIndent + "    mYear=" + mYear + "mSeason=" + mSeason + ", mStringArg1='" + mStringArg1 + "', mStringArg2='" + mStringArg2 + "', mText='" + mText + "'");
      buf.AppendLine(aIndent + "    End of EventItem");
      return buf.ToString();
    }

    //--------------------
    // Serialization routines.

    public string ToXML() {
      // Any failure is logged and then rethrown, wrapped in an Exception whose message is "ToXML"
      // and which keeps the cause as InnerException.
      try {
        XmlSerializer xser = new XmlSerializer(typeof(EventItem));
        using (StringWriter textWriter = new IdLibrary.Utf8StringWriter()) {
          xser.Serialize(textWriter, this);
          return textWriter.ToString();
        }
      } catch (Exception exc) {
        logger.Error("ToXML: Exception '" + exc + "'");
        throw new Exception("ToXML", exc);
      }
    }

    /// <summary>
    /// Does not read or change this instance. It returns a new EventItem, or null when xml is null
    /// or empty.
    /// </summary>
    public EventItem FromXML(string xml) {
      EventItem buf = null;
      if (xml != null && xml.Length > 0) {
        try {
          XmlSerializer xser = new XmlSerializer(typeof(EventItem));
          buf = (EventItem)xser.Deserialize(new StringReader(xml));
        } catch (Exception exc) {
          logger.Error("FromXML: Got exception '" + exc + "'");
          throw new Exception("FromXML", exc);
        }
      }
      return buf;
    }

    public bool WriteFile(string fileName) {
      try {
        // The StreamWriter creates or truncates the file before ToXML runs, so if serialization
        // throws, the file is left empty and false is returned.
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
    /// Returns false on any failure and leaves this object unchanged. For example, an empty file
    /// makes FromXML return null, and then Set(null) throws before any field is assigned.
    /// </summary>
    public bool ReadFile(string fileName) {
      try {
        string xml;
        using (StreamReader sr = new StreamReader(fileName)) {
          xml = sr.ReadToEnd();
          sr.Close();
        }
        EventItem buf = FromXML(xml);
        Set(buf);
      } catch (Exception exc) {
        logger.Info("ReadFile: Got exception '" + exc + "'");
        return false;
      }
      return true;
    }

    // Flavor of unit testing.
    public static bool Tester() {
      // The file name is relative, so the file goes in the process's current directory.
      string fileName = "testEvent.xml";
      EventItem ei1, ei2, ei3;

      logger.Info("");
      logger.Info("Tester:1:");
      // ei3 copies ei2 and then changes only its type, so the two Logit calls below show the same
      // data apart from the type and the log depth.
      try {
        ei1 = new EventItem();
        ei2 = BuildSample(1);
        ei3 = new EventItem(ei2);
        ei3.ETypeValue = EventItem.EType.ADDOBJECTIVE;
      } catch (Exception exc) {
        logger.Error("Tester: Constructor test got ex: " + exc);
        return false;
      }

      try {
        logger.Info("Tester: ToStringP(fi2)=[" + ToStringP(ei2) + "]");
        logger.Info("");
        ei2.Logit(LogLevel.Info, "", "Tester: Logit without indent:", IdLibrary.LogDocDepth.FULL);
        ei3.Logit(LogLevel.Info, "   ", "Tester: Logit with indent:", IdLibrary.LogDocDepth.ONELINER);
      } catch (Exception exc) {
        logger.Error("Tester: Logit test got ex: " + exc);
        return false;
      }
      try {
        logger.Info("");
        // This round trip writes ei2 and reads the file back into the default ei1. The test fails
        // at the first step that returns false or throws.
        if (!ei2.WriteFile(fileName)) {
          logger.Info("Tester: WriteFile(" + fileName + ") failed, returning false");
          return false;
        }
        if (!ei1.ReadFile(fileName)) {
          logger.Info("Tester: Read " + fileName + " failed, returning false");
          return false;
        }
        ei1.Logit(LogLevel.Info, "", "Tester: Read " + fileName + ":", IdLibrary.LogDocDepth.FULL);
      } catch (Exception exc) {
        logger.Error("Tester: Read/Write test got ex: " + exc);
        return false;
      }

      logger.Info("Tester: tests completed successfully");
      return true;
    }

    /// <summary>
    /// Values 1 to 3 share the type ADDOBJECTIVE, year 1, season 3, IntArg2 2 and empty stringArg2
    /// and parentEvent. They differ only in side, completed flag and the matching stringArg1/text
    /// (aaa, bbb or ccc).
    /// </summary>
    public static EventItem BuildSample(int aValue) {
      logger.Info("BuildSample: aValue='" + aValue + "'");
      EType type = EType.ADDOBJECTIVE;
      Utility.Side side;
      bool iCompleted;
      int year = 1;
      int season = 3;
      string stringArg1;
      string stringArg2 = "";
      int intArg2 = 2;
      string text;
      string parentEvent = "";
      EventItem buf;
      if (aValue == 1) {
        side = Utility.Side.WHITE;
        iCompleted = true;
        stringArg1 = "aaa";
        text = "aaa";
        buf = new EventItem(type, side, iCompleted, year, season, stringArg1, stringArg2, intArg2, text, parentEvent);
      } else if (aValue == 2) {
        side = Utility.Side.BLACK;
        iCompleted = false;
        stringArg1 = "bbb";
        text = "bbb";
        buf = new EventItem(type, side, iCompleted, year, season, stringArg1, stringArg2, intArg2, text, parentEvent);
      } else if (aValue == 3) {
        side = Utility.Side.WHITE;
        iCompleted = false;
        stringArg1 = "ccc";
        text = "ccc";
        buf = new EventItem(type, side, iCompleted, year, season, stringArg1, stringArg2, intArg2, text, parentEvent);
      } else {
        buf = new EventItem();
      }
      return buf;
    }

    /// <summary>
    /// Always returns true, after setting the type to UNKNOWN.
    /// </summary>
    public bool UpdateSample() {
      logger.Info("UpdateSample:1: mEType = UNKNOWN");
      mEType = EType.UNKNOWN;
      return true;
    }

    /// <summary>
    /// aSummaryMsgs comes from a GameEvent; here we process events and update the 
    /// summaryMsgs.
    /// </summary>
    public bool ProcessGameEvent(RectCanvas aCanvas, List<ResultLine> aSummaryMsgs, Action aUpdateSupplyUc) {
      Brush darkGreen = Brushes.DarkGreen;
      Brush red = Brushes.Red;
      // Every type other than the two handled here leaves the state unchanged and adds no message.
      switch (mEType) {
      case EventItem.EType.UPDATE_TECH:
        // The tech is looked up by name in the shared current tech list.
        TechItem ti = Utility.Work.CurrentTechL.GetName(mStringArg1);
        if (ti == null) {
          aSummaryMsgs.Add(new ResultLine(TextValue + " - no " + mStringArg1, red));
          logger.Error("EI.ProcessGameEvent: no tech '" + mStringArg1 + "'");
          return true;
        }
        // The cost is replaced with mIntArg2, not added to it; the message still says "increased
        // to" that value. This branch is the only one that calls aUpdateSupplyUc, and it does so
        // after the change.
        ti.CostValue = mIntArg2;
        aSummaryMsgs.Add(new ResultLine(TextValue + " - increased to " + mIntArg2 , darkGreen));
        aUpdateSupplyUc();
        break;
      case EventItem.EType.ADD_FACTORY:
        // The commodity is always looked up in the WHITE player's list, whatever mESide holds.
        CommodityItem ci = Utility.Work.Players.GetSide(Utility.Side.WHITE).CommoditiesValue.GetName(mStringArg1);
        if (ci == null) {
          aSummaryMsgs.Add(new ResultLine(TextValue + " - no " + mStringArg1, red));
          logger.Error("EI.ProcessGameEvent: no commodity '" + mStringArg1 + "'");
          return true;
        }
        // The production is incremented. For example, Production 3 with mIntArg2 2 becomes 5, and
        // the message reports 5.
        ci.Production += mIntArg2;
        aSummaryMsgs.Add(new ResultLine(TextValue + " - increased to " + ci.Production, darkGreen));
        break;
       }
      return true;
    }
  }
}
