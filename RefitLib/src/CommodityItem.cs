/*
 * Models one commodity held by a unit or country: a name, an amount against a maximum, production,
 * cost and category, plus string constants for every known name and category. Static helpers map
 * between categories and item names, pick a category's foreign item, and compute image paths. The
 * image path runs GetSquareImage → GetSquareBitmap → GetImageRelPath →
 * GetImageBaseNameFromTypeSubType, and a null at any step returns null all the way up. Persistence
 * runs ToXML → WriteFile, and ReadFile → FromXML → Set, which overwrites this instance's values.
 * DetermineGain adds to a caller's running score, and the nested location type holds the rows that
 * ToItemName and ToItemLevel search.
 */
using CommonLib;
using NLog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using WpfGameLib;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

using System.Windows.Media.Imaging;
using System.Windows.Shapes;

using static WpfGameLib.IdLibrary;
using System.Xml.Serialization;

namespace RefitLib {
  /// <summary>
  /// XmlSerializer rebuilds instances through the public parameterless constructor and the public
  /// read/write properties, so any new persisted value needs a public property with both accessors.
  /// </summary>
  [Serializable]
  public class CommodityItem {
    /// <summary>
    /// These seven plain names belong to no category: CatFromName returns null for them, and
    /// ChoicesFromCat never lists them. Only Pop, Filled and Unfilled have an image base name.
    /// </summary>
    public const string COMMOD_POP = "Pop";
    public const string COMMOD_RAW_FOOD = "Raw Food";
    public const string COMMOD_WOOD = "Wood";
    public const string COMMOD_ORE = "Ore";
    public const string COMMOD_YARD = "Repl Yard";
    public const string COMMOD_FILLED = "Filled";
    public const string COMMOD_UNFILLED = "Unfilled";

    /// <summary>
    /// Food, Fuel, Ammo and Spiritual each map to a single "0" item. The other five categories map
    /// to four items, and the trailing digit 0 to 3 of each item matches the image choice that
    /// GetImageRelPath computes for it.
    /// </summary>
    public const string COMMOD_FOOD_CAT = "Food";
    public const string COMMOD_FOOD0 = "Food0";
    public const string COMMOD_FUEL_CAT = "Fuel";
    public const string COMMOD_FUEL0 = "Fuel0";
    public const string COMMOD_AMMO_CAT = "Ammo";
    public const string COMMOD_AMMO0 = "Ammo0";
    public const string COMMOD_SPIR_CAT = "Spiritual";
    public const string COMMOD_SPIR0 = "Bible0";
    public const string COMMOD_TROOP_CAT = "Troop";
    public const string COMMOD_TROOP0 = "Troop0";
    public const string COMMOD_TROOP1 = "Troop1";
    public const string COMMOD_TROOP2 = "Troop2";
    /// <summary>
    /// The "3" items are what ForeignItemForCategory returns, and CreateEntryList has no entry for
    /// them.
    /// </summary>
    public const string COMMOD_TROOP_FOREIGN = "Troop3";

    public const string COMMOD_ARTY_CAT = "Arty";
    public const string COMMOD_ARTY_MORTAR = "Arty0";
    public const string COMMOD_ARTY_FIELD = "Arty1";
    public const string COMMOD_ARTY_ARTY = "Arty2";
    public const string COMMOD_ARTY_FOREIGN = "Arty3";

    // I think these are Car, Light, Heavy, Foreign
    public const string COMMOD_TANK_CAT = "Tank";
    public const string COMMOD_TANK_CAR = "Tankc0";
    public const string COMMOD_TANK_LIGHT = "Tankc1";
    public const string COMMOD_TANK_HEAVY = "Tankc2";
    public const string COMMOD_TANK_FOREIGN = "Tankc3";

    public const string COMMOD_TRANS_CAT = "Trans";
    public const string COMMOD_TRANS_HORSE = "Trans0";
    public const string COMMOD_TRANS_TRUCK = "Trans1";
    public const string COMMOD_TRANS_HALFTRACK = "Trans2";
    public const string COMMOD_TRANS_FOREIGN = "Trans3";

    // I think these are Pistol, Rifle, MG, Foreign
    public const string COMMOD_WEAPON_CAT = "Weapon";
    public const string COMMOD_WEAPON_PISTOL = "Weapon0";
    public const string COMMOD_WEAPON_RIFLE = "Weapon1";
    public const string COMMOD_WEAPON_MG = "Weapon2";
    public const string COMMOD_WEAPON_FOREIGN = "Weapon3";

    private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
    /// <summary>
    /// Type.ToString gives the namespace-qualified name "RefitLib.CommodityItem".
    /// </summary>
    public static string CLASS_NAME = typeof(CommodityItem).ToString();

    // Name of standard commodity, or a Static resource name
    string mName;
    /// <summary>
    /// XmlSerializer reads and writes the private fields through these wrapper properties, so the
    /// element names in the XML are NameValue, AmountValue and MaxValue.
    /// </summary>
    public string NameValue {
      get { return mName; }
      set { mName = value; }
    }
    // Actual amount - how much is there, though it may not be shipped
    int mAmount;
    /// <summary>
    /// Reset sets this to -1 for a blank item. DetermineGain and GetUsedCommodities treat an amount
    /// below MaxValue as not yet full.
    /// </summary>
    public int AmountValue {
      get { return mAmount; }
      set { mAmount = value; }
    }
    // Max number for level - what percentage is filled up
    int mMax;
    public int MaxValue {
      get { return mMax; }
      set { mMax = value; }
    }
    /// <summary>
    /// Production is kept, copied and serialized, but in this class it only appears in text output.
    /// </summary>
    public int Production {
      get; set;
    }
    public int Cost {
      get; set;
    }
    /// <summary>
    /// Set stores this as given. It is not derived from the name, so it can disagree with
    /// CatFromName; BuildSample, for example, pairs the Weapon category with names like "aaa".
    /// </summary>
    public string Category {
      get;
      set;
    }

    /// <summary>
    /// XmlSerializer needs this parameterless constructor. The new item starts with Reset's
    /// placeholder values.
    /// </summary>
    public CommodityItem() {
      Reset();
    }
    public CommodityItem(string aName, int aAmount, int aMax, int aProduction, int aCost, string aCat) {
      Set(aName, aAmount, aMax, aProduction, aCost, aCat);
    }
    /// <summary>
    /// A null argument throws NullReferenceException on the first field read inside Set.
    /// </summary>
    public CommodityItem(CommodityItem aItem) {
      Set(aItem);
    }

    /// <summary>
    /// The placeholder name "unused" and the -1 amount and max mark a blank item. Category becomes
    /// an empty string, not null.
    /// </summary>
    public void Reset() {
      mName = "unused";
      mAmount = -1;
      mMax = -1;
      Production = 0;
      Cost = 0;
      Category = "";
    }
    /// <summary>
    /// Nothing is checked here, so the amount may exceed the max and either value may be negative.
    /// </summary>
    public void Set(string aName, int aAmount, int aMax, int aProduction, int aCost, string aCat) {
      mName = aName;
      mAmount = aAmount;
      mMax = aMax;
      Production = aProduction;
      Cost = aCost;
      Category = aCat;
    }
    /// <summary>
    /// Copies value by value. A null source throws at the first line, before any field changes,
    /// which is what lets ReadFile fail without partly overwriting this instance.
    /// </summary>
    public void Set(CommodityItem aFrom) {
      mName = aFrom.mName;
      mAmount = aFrom.mAmount;
      mMax = aFrom.mMax;
      Production = aFrom.Production;
      Cost = aFrom.Cost;
      Category = aFrom.Category;
    }

    // Need this static version for writing out null.  Similar to the one in Unit.cs
    static public string ToStringP(CommodityItem aValue) {
      if (aValue == null) {
        return "null";
      }
      return aValue.ToString();
    }
    // A Name is an item of this type/subtype.
    // It also has an amount (how much is available), a max (the number to produce a country entirely filled with it. could be 0, originally called maxWorker for the factory), and a production amount (how much is made a night when filled up, meaningless if that passes the max). 
    // Not really using Production right now.
    public override string ToString() {
      // BuildSample(1) renders as "Cat=Weapon: aaa=1/1 (Cost=3, Prod 2)".
      return "Cat=" + Category + ": " + mName + "=" + mAmount + "/" + mMax + " (Cost=" + Cost + ", Prod " + Production + ")";
    }

    /// <summary>
    /// An amount of 3 and a max of 10 give "3/10".
    /// </summary>
    public string ToAmtString() {
      return "" + mAmount + "/" + mMax;
    }

    /// <summary>
    /// When the level is disabled, the built text is empty and NLog discards the call.
    /// </summary>
    public void Logit(NLog.LogLevel aLevel, string aIndent, string aHeader, IdLibrary.LogDocDepth aDepth) {
      string s = LogitDetailToString(aLevel, aIndent, aHeader, aDepth);
      logger.Log(aLevel, s);
    }
    /// <summary>
    /// Returns "" when the level is not enabled, so callers skip building the text. ONELINER gives
    /// one line; every other depth gives a multi-line block.
    /// </summary>
    public string LogitDetailToString(NLog.LogLevel aLevel, string aIndent, string aHeader, IdLibrary.LogDocDepth aDepth) {
      if (!IdLibrary.WithinLoggerLevel(logger, aLevel)) {
        return "";
      }
      StringBuilder s = new StringBuilder();
      if (aDepth == IdLibrary.LogDocDepth.ONELINER) {
        s.Append(aIndent + aHeader + " " + ToString());
        return s.ToString();
      }
      // Every depth other than ONELINER produces the same three lines; the depth value only shows
      // in the header. Body lines get four spaces beyond aIndent.
      s.AppendLine(aIndent + aHeader + " CommodityItem (" + aDepth + "):");
      s.AppendLine(aIndent + "    mName='" + mName + "', mAmount=" + mAmount + "/" + mMax + ", Cost=" + Cost + ", Prod=" + Production);
      s.AppendLine(aIndent + "    End of CommodityItem");
      return s.ToString();
    }

    // Used for Gold Standard
    internal void DetermineGain(ref int gain, ref int minus, string aLevel1Name, string aLevel2Name, string aLevel3Name, string aCorrectName) {
      // Base gain is 4. The level names are checked in order, so only the first match sets 6, 8 or
      // 10.
      int levelGain = 4;
      int subtract = 0;
      // Start with a base value, increased by color level
      int divisor = 1;
      if (this.NameValue == aLevel1Name) { // Yellow
        levelGain = 6;
      }
      else if (this.NameValue == aLevel2Name) { // Orange
        levelGain = 8;
      }
      else if (this.NameValue == aLevel3Name) { // Red (Green is 4)
        levelGain = 10;
      }
      // Each failed condition doubles the divisor: a name other than aCorrectName, or an amount
      // below the max. The divisor can therefore be 1, 2 or 4.
      if (NameValue != aCorrectName) {
        divisor *= 2;
      }
      if (AmountValue < MaxValue) {
        divisor *= 2;
      }
      // Integer division keeps the floor, and the rest goes to minus. For a level-3 name (10) that
      // is both wrong and below max, divisor 4 keeps 2 and adds 8 to minus. For level 2 (8) with
      // divisor 2, it keeps 4 and subtracts 4.
      if (divisor != 1) {
        int kept = levelGain / divisor;
        subtract = levelGain - kept;
        minus = minus + subtract;
        levelGain -= subtract;
      }
      // Together, gain and minus always grow by exactly the starting levelGain (4, 6, 8 or 10).
      // Both ref arguments accumulate across calls.
      gain = gain + levelGain;
    }

    // Read/Write to file

    public string ToXML() {
      // Any serializer failure is logged and rethrown wrapped as "ToXML", with the cause kept as
      // the inner exception. WriteFile catches it and returns false.
      try {
        XmlSerializer serializer = new XmlSerializer(typeof(CommodityItem));
        using (StringWriter sw = new Utf8StringWriter()) {
          serializer.Serialize(sw, this);
          return sw.ToString();
        }
      }
      catch (Exception ex) {
        logger.Error("ToXML: Exception '" + ex + "'");
        throw new Exception("ToXML", ex);
      }
    }
    /// <summary>
    /// Does not read or change this instance; it returns a new object. Null or empty input returns
    /// null without throwing, and malformed XML throws, wrapped as "FromXML".
    /// </summary>
    public CommodityItem FromXML(string xml) {
      CommodityItem result = null;
      if (xml != null && xml.Length > 0) {
        try {
          XmlSerializer serializer = new XmlSerializer(typeof(CommodityItem));
          result = (CommodityItem)serializer.Deserialize(new StringReader(xml));
        }
        catch (Exception ex) {
          logger.Error("FromXML: Got exception '" + ex + "'");
          throw new Exception("FromXML", ex);
        }
      }
      return result;
    }
    /// <summary>
    /// StreamWriter(string) creates the file or overwrites an existing one. All failures, including
    /// wrapped ToXML errors, are logged at Info and reported only as false.
    /// </summary>
    public bool WriteFile(string fileName) {
      try {
        using (StreamWriter sw = new StreamWriter(fileName)) {
          sw.Write(ToXML());
          sw.Close();
        }
      }
      catch (Exception ex) {
        logger.Info("WriteFile: Got exception '" + ex + "'");
        return false;
      }
      return true;
    }
    // This will wipe out any changes of this instance
    public bool ReadFile(string fileName) {
      try {
        string xml;
        using (StreamReader sr = new StreamReader(fileName)) {
          xml = sr.ReadToEnd();
          sr.Close();
        }
        CommodityItem loaded = FromXML(xml);
        Set(loaded);
      }
      catch (Exception ex) {
        logger.Info("ReadFile: Got exception '" + ex + "'");
        return false;
      }
      return true;
    }
    /// <summary>
    /// Runs construction, logging, then a write of fi2 and a read into fi1, using testCommodity.xml
    /// relative to the working directory, and leaves the file there. Success means no step threw or
    /// returned false; the read-back values are logged, not compared.
    /// </summary>
    static public bool Tester() {
      string fileName = "testCommodity.xml";
      logger.Info("");
      logger.Info("Tester:1:");
      CommodityItem fi1, fi2, fi3;
      try {
        fi1 = new CommodityItem();
        fi2 = BuildSample(1);
        // fi3 is a copy, so renaming it to "bbb" leaves fi2 as "aaa".
        fi3 = new CommodityItem(fi2);
        fi3.NameValue = "bbb";
      }
      catch (Exception ex) {
        logger.Error("Tester: Constructor test got ex: " + ex);
        return false;
      }
      try {
        logger.Info("Tester: ToStringP(fi2)=[" + ToStringP(fi2) + "]");
        logger.Info("");
        fi2.Logit(NLog.LogLevel.Info, "", "Tester: Logit without indent:", LogDocDepth.FULL);
        fi3.Logit(NLog.LogLevel.Info, "   ", "Tester: Logit with indent:", LogDocDepth.ONELINER);
      }
      catch (Exception ex) {
        logger.Error("Tester: Logit test got ex: " + ex);
        return false;
      }
      try {
        logger.Info("");
        if (!fi2.WriteFile(fileName)) {
          logger.Info("Tester: WriteFile(" + fileName + ") failed, returning false");
          return false;
        }
        if (!fi1.ReadFile(fileName)) {
          logger.Info("Tester: Read " + fileName + " failed, returning false");
          return false;
        }
        fi1.Logit(NLog.LogLevel.Info, "", "Tester: Read " + fileName + ":", LogDocDepth.FULL);
      }
      catch (Exception ex) {
        logger.Error("Tester: Read/Write test got ex: " + ex);
        return false;
      }
      logger.Info("Tester: tests completed successfully");
      return true;
    }
    // Build instances for testing
    static public CommodityItem BuildSample(int aValue) {
      logger.Info("BuildSample: aValue='" + aValue + "'");
      CommodityItem result;
      int x1;
      int x2;
      int x3 = 2;
      int x4 = 3;
      string x5 = COMMOD_WEAPON_CAT;
      if (aValue == 1) {
        string x0 = "aaa";
        x1 = 1;
        x2 = 1;
        result = new CommodityItem(x0, x1, x2, x3, x4, x5);
      }
      else if (aValue == 2) {
        string x0 = "bbb";
        x1 = 2;
        x2 = 2;
        result = new CommodityItem(x0, x1, x2, x3, x4, x5);
      }
      else if (aValue == 3) {
        string x0 = "ccc";
        x1 = 3;
        x2 = 3;
        result = new CommodityItem(x0, x1, x2, x3, x4, x5);
      }
      else {
        result = new CommodityItem();
      }
      return result;
    }
    // Update sample variables
    public bool UpdateSample() {
      // Changes only the name and always returns true.
      logger.Info("UpdateSample:1: mName = bbb");
      mName = "bbb";
      return true;
    }

    // Used for Bat so don't really need
    internal bool IsSupportItem() {
      // True only for the four single-item categories: ammo, food, fuel and the spiritual item.
      return NameValue == COMMOD_AMMO0
      || NameValue == COMMOD_FOOD0
        || NameValue == COMMOD_FUEL0
      || NameValue == COMMOD_SPIR0
      ;
    }

    // Not used anymore, was used for filling up yard - Item tha are zeros in country are listed
    static public  CommodityList GetUsedCommodities(List<Unit> aUnitL, bool onlyNeeded) {
      // A name is taken from the first qualifying item in unit order, and later items with the
      // same name are skipped even if their amounts differ. The list holds the units' own item
      // objects, not copies. With onlyNeeded false, every item qualifies, whatever its amounts.
      List<CommodityItem> resultL = new List<CommodityItem>();
      foreach (Unit aUnit in aUnitL) {
        foreach (CommodityItem aCom in aUnit.Commodities) {
          // Only count units if there is a need
          if (aCom.AmountValue < aCom.MaxValue
          || !onlyNeeded) {
            if (resultL.Find((x) => { return x.mName == aCom.mName; }) == null) {
              resultL.Add(aCom);
            }
          }
        }
      }
      return new CommodityList(resultL, 0);
    }

    // Categories and items per
    static public List<string> ChoicesFromCat(string aCat) {
      // Builds a new list on each call, so the caller may change it. Items come in digit order 0
      // to 3. An unknown category, including the plain names and null, gives an empty list.
      switch (aCat) {
        case COMMOD_ARTY_CAT:
          return new List<string>() { COMMOD_ARTY_MORTAR, COMMOD_ARTY_FIELD, COMMOD_ARTY_ARTY, COMMOD_ARTY_FOREIGN };
        case COMMOD_FOOD_CAT:
          return new List<string>() { COMMOD_FOOD0 };
        case COMMOD_FUEL_CAT:
          return new List<string>() { COMMOD_FUEL0 };
        case COMMOD_AMMO_CAT:
          return new List<string>() { COMMOD_AMMO0 };
        case COMMOD_SPIR_CAT:
          return new List<string>() { COMMOD_SPIR0 };
        case COMMOD_TROOP_CAT:
          return new List<string>() { COMMOD_TROOP0, COMMOD_TROOP1, COMMOD_TROOP2, COMMOD_TROOP_FOREIGN };
        case COMMOD_WEAPON_CAT:
          return new List<string>() { COMMOD_WEAPON_PISTOL, COMMOD_WEAPON_RIFLE, COMMOD_WEAPON_MG, COMMOD_WEAPON_FOREIGN };
        case COMMOD_TRANS_CAT:
          return new List<string>() { COMMOD_TRANS_HORSE, COMMOD_TRANS_TRUCK, COMMOD_TRANS_HALFTRACK, COMMOD_TRANS_FOREIGN };
        case COMMOD_TANK_CAT:
          return new List<string>() { COMMOD_TANK_CAR, COMMOD_TANK_LIGHT, COMMOD_TANK_HEAVY, COMMOD_TANK_FOREIGN };
      }
      return new List<string>();
    }
    // Category from name
    static public string CatFromName(string aName) {
      // Inverse of ChoicesFromCat: for every name mapped here, ChoicesFromCat of the result
      // contains that name. Plain names such as "Pop" or "Raw Food" return null.
      switch (aName) {
        case COMMOD_ARTY_MORTAR:
        case COMMOD_ARTY_FIELD:
        case COMMOD_ARTY_ARTY:
        case COMMOD_ARTY_FOREIGN:
          return COMMOD_ARTY_CAT;
        case COMMOD_FOOD0:
          return COMMOD_FOOD_CAT;
        case COMMOD_FUEL0:
          return COMMOD_FUEL_CAT;
        case COMMOD_AMMO0:
          return COMMOD_AMMO_CAT;
        case COMMOD_SPIR0:
          return COMMOD_SPIR_CAT;
        case COMMOD_TROOP0:
        case COMMOD_TROOP1:
        case COMMOD_TROOP2:
        case COMMOD_TROOP_FOREIGN:
          return COMMOD_TROOP_CAT;
        case COMMOD_WEAPON_PISTOL:
        case COMMOD_WEAPON_RIFLE:
        case COMMOD_WEAPON_MG:
        case COMMOD_WEAPON_FOREIGN:
          return COMMOD_WEAPON_CAT;
        case COMMOD_TRANS_HORSE:
        case COMMOD_TRANS_TRUCK:
        case COMMOD_TRANS_HALFTRACK:
        case COMMOD_TRANS_FOREIGN:
          return COMMOD_TRANS_CAT;
        case COMMOD_TANK_CAR:
        case COMMOD_TANK_LIGHT:
        case COMMOD_TANK_HEAVY:
        case COMMOD_TANK_FOREIGN:
          return COMMOD_TANK_CAT;
      }
      return null;
    }
    // For supplies
    public string ToExplanation() {
      // Yard and Pop show only the amount. Other items show the max as the produced figure, so
      // "Food0" with amount 5 and max 10 gives "Food0: 5 available, 10 produced".
      if (mName == CommodityItem.COMMOD_YARD || mName == CommodityItem.COMMOD_POP) {
        return mName + ": " + mAmount + " available";
      }
      else {
        return mName + ": " + mAmount + " available, " + mMax + " produced";
      }
    }
    // Used in WPF Images to create Rectangles
    public Rectangle GetSquareImage(int pixSize, string aTypeImgName, out double aOpacity, bool aIsSelected, bool aRdVersion) {
      // The instance overloads pass this item's name to the static versions.
      return GetSquareImage(mName, pixSize, aTypeImgName, out aOpacity, aIsSelected, aRdVersion);
    }
    public static Rectangle GetSquareImage(string aName, int pixSize, string aTypeImgName, out double aOpacity, bool aIsSelected, bool aRdVersion) {
      BitmapImage bi = GetSquareBitmap(aName, pixSize, aTypeImgName, out aOpacity, aIsSelected, aRdVersion);
      // A null bitmap means the name has no image base name, so the caller gets null rather than a
      // rectangle.
      if (bi == null) {
        return null;
      }
      return RectCanvas.CreateImageRectangle(bi, aTypeImgName, aTypeImgName);
    }
    public BitmapImage GetSquareBitmap(int pixSize, string aTypeImgName, out double aOpacity, bool aIsSelected, bool aRdVersion) {
      return GetSquareBitmap(mName, pixSize, aTypeImgName, out aOpacity, aIsSelected, aRdVersion);
    }
    public static BitmapImage GetSquareBitmap(string aName, int pixSize, string aTypeImgName, out double aOpacity, bool aIsSelected, bool aRdVersion) {
      string imagePath = GetImageRelPath(aName, pixSize, out aOpacity, aIsSelected, aRdVersion);
      if (imagePath == null) {
        return null;
      }
      // The WPF application pack URI resolves the relative path against the application's own
      // files, so the path must match a packaged image.
      return new BitmapImage(new Uri("pack://application:,,,/" + imagePath));
    }
    // Choose appropriate image
    // pixSize is "40" or "16"
    // Images are in "Images" relative to where the executable is
    // Name is eg "Food0"
    // 11-29-19 Added isSelected to get names from selected images
    // 11-29-19 Made relative version of this so can use for both paths used and for loading at startup
    public static string GetImageRelPath(string aName, int aSize, out double aOpacity, bool aIsSelected, bool aRdVersion) {
      // The out value is always set to 1.0, whatever the name, so callers get full opacity.
      aOpacity = 1.0f;
      string imageName;
      // Get top, middle, bottom - Heavy, Med, Light
      // 10/5/20 Changed from top, middle, bottom to condition with Middle first
      int choice = 0;
      // The middle item of each four-item category gets 1, the last gets 2 and the foreign item
      // gets 3. Every other name, including "0" items and supplies, keeps 0.
      if (aName == CommodityItem.COMMOD_TROOP1 || aName == CommodityItem.COMMOD_TRANS_TRUCK || aName == CommodityItem.COMMOD_WEAPON_RIFLE || aName == CommodityItem.COMMOD_TANK_LIGHT || aName == CommodityItem.COMMOD_ARTY_FIELD) {
        choice = 1;
      }
      else if (aName == CommodityItem.COMMOD_TROOP2 || aName == CommodityItem.COMMOD_TRANS_HALFTRACK || aName == CommodityItem.COMMOD_WEAPON_MG || aName == CommodityItem.COMMOD_TANK_HEAVY || aName == CommodityItem.COMMOD_ARTY_ARTY) {
        choice = 2;
      }
      else if (aName == CommodityItem.COMMOD_TROOP_FOREIGN || aName == CommodityItem.COMMOD_TANK_FOREIGN || aName == CommodityItem.COMMOD_ARTY_FOREIGN || aName == CommodityItem.COMMOD_TRANS_FOREIGN || aName == CommodityItem.COMMOD_WEAPON_FOREIGN) {
        choice = 3;
      }
      imageName = GetImageBaseNameFromTypeSubType(aName, aRdVersion);
      // The "sel" suffix goes before the choice digit. "Trans1", size 40, selected, rd version
      // gives "Images/transrdsel1_40.png"; unselected, it gives "Images/transrd1_40.png". "Pop" at
      // size 16 gives "Images/village0_16.png".
      if (aIsSelected && imageName != null) {
        imageName += "sel";
      }
      if (imageName == null) {
        return null;
      }
      return "Images/" + imageName + choice + "_" + aSize + ".png";
    }
    // eg. ForeignItemForCategory(CommodityItem.COMMOD_TROOP_CAT)
    public static string ForeignItemForCategory(string aCategory) {
      // Any other category, including Arty, the supply categories, unknown text and null, falls
      // through to the artillery foreign item "Arty3".
      switch (aCategory) {
        case CommodityItem.COMMOD_TROOP_CAT:
          return CommodityItem.COMMOD_TROOP_FOREIGN;
        case CommodityItem.COMMOD_TRANS_CAT:
          return CommodityItem.COMMOD_TRANS_FOREIGN;
        case CommodityItem.COMMOD_WEAPON_CAT:
          return CommodityItem.COMMOD_WEAPON_FOREIGN;
        case CommodityItem.COMMOD_TANK_CAT:
          return CommodityItem.COMMOD_TANK_FOREIGN;
      }
      return CommodityItem.COMMOD_ARTY_FOREIGN;
    }
    // Images have to be deduced from the type (Pop, Ammo0) and the subtype (Light, Medium, Heavy)
    internal static string GetImageBaseNameFromTypeSubType(string aName, bool aRdVersion) {
      string result;
      // The rd flag appends "rd" only for the five four-item categories. Supplies, Pop, Filled and
      // Unfilled ignore it. Raw Food, Wood, Ore, the yard and any unknown name give null, which
      // makes every image helper above return null.
      switch (aName) {
        case COMMOD_POP:
          result = "village";
          break;
        // Ignore the Raw Food type
        case COMMOD_FOOD0:
          result = "food";
          break;
        case COMMOD_FUEL0:
          result = "fuel";
          break;
        case COMMOD_AMMO0:
          result = "ammo";
          break;
        case COMMOD_SPIR0:
          result = "bible";
          break;

        case COMMOD_TROOP0:
        case COMMOD_TROOP1:
        case COMMOD_TROOP2:
        case COMMOD_TROOP_FOREIGN:
          result = aRdVersion ? "trooprd" : "troop";
          break;
        case COMMOD_ARTY_MORTAR:
        case COMMOD_ARTY_FIELD:
        case COMMOD_ARTY_ARTY:
        case COMMOD_ARTY_FOREIGN:
          result = aRdVersion ? "artyrd" : "arty";
          break;
        case COMMOD_FILLED:
          result = "filled";
          break;
        case COMMOD_UNFILLED:
          result = "unfilled";
          break;

        // Ignore the Old Transport type
        case COMMOD_TRANS_HORSE:
        case COMMOD_TRANS_TRUCK:
        case COMMOD_TRANS_HALFTRACK:
        case COMMOD_TRANS_FOREIGN:
          result = aRdVersion ? "transrd" : "trans";
          break;
        case COMMOD_TANK_CAR:
        case COMMOD_TANK_LIGHT:
        case COMMOD_TANK_HEAVY:
        case COMMOD_TANK_FOREIGN:
          result = aRdVersion ? "tankcrd" : "tankc";
          break;
        case COMMOD_WEAPON_PISTOL:
        case COMMOD_WEAPON_RIFLE:
        case COMMOD_WEAPON_MG:
        case COMMOD_WEAPON_FOREIGN:
          result = aRdVersion ? "weaponrd" : "weapon";
          break;
        default:
          result = null;
          break;
      }
      return result;
    }

    /// <summary>
    /// Each row pairs an item key with a level, a display name and a grid row and column. In
    /// CreateEntryList the row always equals the level, and row/column pairs repeat across
    /// categories, so lookups go by Key.
    /// </summary>
    public class RowColumnCommodityLocation {
      public string Key {
        get; set;
      }
      public int Level {
        get; set;
      }
      public string ProdName {
        get; set;
      }
      public int Row {
        get; set;
      }
      public int Col {
        get; set;
      }
      public RowColumnCommodityLocation(string aKey, int aLevel, string aProdName, int aRow, int aCol) {
        Key = aKey;
        Level = aLevel;
        ProdName = aProdName;
        Row = aRow;
        Col = aCol;
      }
      public override string ToString() {
        return "Key='" + Key + "', Level=" + Level + ", ProdName='" + ProdName + "', Row=" + Row + ", Col=" + Col;
      }
    }
    public static string ToItemName(string aType) {
      // Takes the first entry whose Key matches. No match, or a null display name, gives
      // "Unknowns"; an entry like those in CreateEntryList maps "Tankc1" to "Light Tanks".
      var item = Utility.Entries.Find(x => x.Key == aType);
      if(item != null && item.ProdName != null) {
        return item.ProdName;
      }
      return "Unknowns";
    }
    public static int ToItemLevel(string aType) {
      // A missing key returns 0, the same as a real level-0 entry, so callers cannot tell the two
      // apart from the result.
      var item = Utility.Entries.Find(x => x.Key == aType);
      if (item != null) {
        return item.Level;
      }
      return 0;
    }

    /// <summary>
    /// Builds a new table on each call. Keys are unique, and no foreign "3" item or plain name
    /// appears. For the four-item categories, each Level equals the item's trailing digit and its
    /// image choice. Supplies use level 0, with the category as display name except the spiritual
    /// item, which shows as "Morale".
    /// </summary>
    public static List<RowColumnCommodityLocation> CreateEntryList() {
      return new List<RowColumnCommodityLocation>(){
        // dialogStack: Production Troop
        // Strange X's and Y's only used by opportunities, nothing to do with the new ones
        // Key should not be Food0, Fuel0, and Ammo0, the others grow with country and can be produced (eg. COMMOD_ARTY_MORTAR, Arty0)
        new RowColumnCommodityLocation(COMMOD_TROOP0, 0, "Recruits", 0, 0),
        new RowColumnCommodityLocation(COMMOD_TROOP1, 1, "Veterans", 1, 0),
        new RowColumnCommodityLocation(COMMOD_TROOP2, 2, "Elites", 2, 0),
        // dialogStack: Production Artillery
        new RowColumnCommodityLocation(COMMOD_ARTY_MORTAR, 0, "Mortars", 0, 0),
        new RowColumnCommodityLocation(COMMOD_ARTY_FIELD, 1, "Field Guns", 1, 0),
        new RowColumnCommodityLocation(COMMOD_ARTY_ARTY, 2, "Artillery", 2, 0),
        // dialogStack: Production Tanks
        // Level order same as troops, mortars
        new RowColumnCommodityLocation(COMMOD_TANK_CAR, 0, "Armored Cars", 0, 1),
        new RowColumnCommodityLocation(COMMOD_TANK_LIGHT, 1, "Light Tanks", 1, 1),
        new RowColumnCommodityLocation(COMMOD_TANK_HEAVY, 2, "Heavy Tanks", 2, 1),
        // dialogStack: Production Weapons
        new RowColumnCommodityLocation(COMMOD_WEAPON_PISTOL, 0, "Pistols", 0, 2),
        new RowColumnCommodityLocation(COMMOD_WEAPON_RIFLE, 1, "Rifles", 1, 2),
        new RowColumnCommodityLocation(COMMOD_WEAPON_MG, 2, "Machine Guns", 2, 2),
        // dialogStack: Production Transportation
        // Level order same as troops, mortars
        new RowColumnCommodityLocation(COMMOD_TRANS_HORSE, 0, "Horses", 0, 3),
        new RowColumnCommodityLocation(COMMOD_TRANS_TRUCK, 1, "Trucks", 1, 3),
        new RowColumnCommodityLocation(COMMOD_TRANS_HALFTRACK, 2, "Halftracks", 2, 3),
        // Used to have Food0 as Food, Raw Food as Local Food, Fridge name was Food, Fridge key was Food0
        new RowColumnCommodityLocation(COMMOD_FOOD0, 0, COMMOD_FOOD_CAT, 0, 2),
        new RowColumnCommodityLocation(COMMOD_FUEL0, 0, COMMOD_FUEL_CAT, 0, 2),
        new RowColumnCommodityLocation(COMMOD_AMMO0, 0, COMMOD_AMMO_CAT, 0, 2),
        new RowColumnCommodityLocation(COMMOD_SPIR0, 0, "Morale", 0, 2),
      };
    }
  } // public class CommodityItem
}
