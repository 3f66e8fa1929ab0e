/*
 * A unit carries a screen point, a type, a map area, a list of commodities it holds and a list it
 * should hold. The constructors build fresh point and list objects instead of keeping the caller's
 * references. CreateLocalUnitRect draws the held commodities into an off-screen WPF Grid over a
 * unit picture, turns the grid into a VisualBrush and returns a rectangle painted with it. Both it
 * and UnitGain look up the desired item by the category of each held item and compare the two.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using NLog;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using WpfGameLib;
using System.Windows.Documents;

namespace RefitLib {
  public class Unit {
    public enum UnitType {
      INF = 0,
      TANK = 1,
      ARTY = 2
    }

    public enum Area {
      LOCAL = 0,
      STRATEGIC = 1
    }

    public System.Drawing.Point mScreenLoc;
    public UnitType UType;
    public Area MapArea;
    public CommodityList Commodities;

    /// <summary>
    /// Compared with Commodities by category. Drawing marks a held item red when its name differs
    /// from the desired one, and UnitGain passes the desired name into each gain step.
    /// </summary>
    public CommodityList DesiredCommodities;

    public Unit() {
      this.mScreenLoc = new System.Drawing.Point(0, 0);
      this.UType = UnitType.TANK;
      this.MapArea = Area.LOCAL;
      this.Commodities = new CommodityList();
      this.DesiredCommodities = new CommodityList();
    }

    /// <summary>
    /// Both lists are built from the same aCommodities, so a new unit starts with desired matching
    /// held and no item is drawn red.
    /// </summary>
    public Unit(System.Drawing.Point aScreenLoc, UnitType aType, Area aArea, CommodityList aCommodities) {
      this.mScreenLoc = new System.Drawing.Point(aScreenLoc.X, aScreenLoc.Y);
      this.UType = aType;
      this.MapArea = aArea;
      this.Commodities = new CommodityList(aCommodities);
      this.DesiredCommodities = new CommodityList(aCommodities);
    }

    /// <summary>
    /// Builds new point and list objects from the source, so this unit does not share list
    /// instances with aFrom.
    /// </summary>
    public Unit(Unit aFrom) {
      this.mScreenLoc = new System.Drawing.Point(aFrom.mScreenLoc.X, aFrom.mScreenLoc.Y);
      this.UType = aFrom.UType;
      this.MapArea = aFrom.MapArea;
      this.Commodities = new CommodityList(aFrom.Commodities);
      this.DesiredCommodities = new CommodityList(aFrom.DesiredCommodities);
    }

    /// <summary>
    /// The null-conditional calls print "null" for a missing list instead of throwing.
    /// </summary>
    public override string ToString() {
      return "mScreenLoc=" + this.mScreenLoc.ToString() + ", UType='" +
        this.UType + "', MapArea=" + this.MapArea +
        ", Commod=" + (this.Commodities?.GetCount().ToString() ?? "null") +
        ", DCommod=" + (this.DesiredCommodities?.GetCount().ToString() ?? "null");
    }

    /// <summary>
    /// For every listed type, LOCAL gives "tank" and any other area gives "wood". A value outside
    /// the three enum members falls through to null.
    /// </summary>
    internal static string GetImageBaseNameFromTypeSubType(Area aArea, UnitType aType) {
      switch (aType) {
        case UnitType.TANK: {
            if (aArea == Unit.Area.LOCAL) {
              return "tank";
            } else {
              return "wood";
            }
          }
        case UnitType.INF: {
            if (aArea == Unit.Area.LOCAL) {
              return "tank";
            } else {
              return "wood";
            }
          }
        case UnitType.ARTY: {
            if (aArea == Unit.Area.LOCAL) {
              return "tank";
            } else {
              return "wood";
            }
          }
      }

      return null;
    }

    /// <summary>
    /// The grid has seven rows: one 36-pixel header row and six 44-pixel rows, 36 + 6 × 44 = 300,
    /// which matches gridHeight. Held items are laid out one per row below the header.
    /// </summary>
    public System.Windows.Shapes.Rectangle CreateLocalUnitRect(int aRow, int aCol) {
      Grid grid;
      int rowindx;
      int gridWidth = 600;
      int gridHeight = 300;

      // fixed heights
      int rowh0 = 36;
      int rowh1 = 44;
      grid = new Grid();
      grid.Height = gridHeight;
      grid.Width = gridWidth;
      grid.HorizontalAlignment = HorizontalAlignment.Left;
      grid.VerticalAlignment = VerticalAlignment.Top;

      for (rowindx = 0; rowindx < 7; rowindx++) {
        if (rowindx == 0) {
          grid.RowDefinitions.Add(
            new RowDefinition() { Height = new GridLength(rowh0) });
        } else {
          grid.RowDefinitions.Add(
            new RowDefinition() { Height = new GridLength(rowh1) });
        }
      }

      // Index 1 (42) holds the icons for non-support items and indexes 2–8 hold their seven boxes.
      // Index 10 (42) holds the support icons and indexes 11–16 hold their six boxes.
      List<int> csWidths = new List<int>() { 102, 42, 22, 22, 22, 22, 22, 22, 22, 42, 42, 22, 22, 22, 22, 22, 22, 108 };
      foreach (int csWidth in csWidths) {
        grid.ColumnDefinitions.Add(
          new ColumnDefinition() { Width = new GridLength(csWidth) });
      }

      // No stretch, an absolute viewport the size of the grid and no tiling, so the grid is
      // painted once at its own pixel size.
      VisualBrush vb = RectCanvas.CreateVisualBrush(grid);
      vb.Stretch = Stretch.None;  // dont just keep stretchin
      vb.Viewport = new Rect(0, 0, grid.Width, grid.Height);
      vb.ViewportUnits = BrushMappingMode.Absolute;
      vb.TileMode = TileMode.None;

      // add image
      string imgName = "Images\\inf1_300.png";
      if (this.UType == UnitType.TANK) {
        imgName = "Images\\tank1_300.png";
      } else if (this.UType == UnitType.ARTY) {
        imgName = "Images\\arty1_300.png";
      }

      Rectangle imgUnit = RectCanvas.CreateImageRectangle(
        new BitmapImage(new Uri("pack://application:,,,/" + imgName)), "basert", "basert");
      // Added first and spanning every row and column, so it sits behind the commodity images
      // added later.
      grid.Children.Add(imgUnit);
      Grid.SetColumn(imgUnit, 0);
      Grid.SetColumnSpan(imgUnit, csWidths.Count);
      Grid.SetRow(imgUnit, 0);
      Grid.SetRowSpan(imgUnit, 7);

      // add commodities
      List<string> oPillars = new List<string>();
      List<string> oBags = new List<string>();

      for (int commIndx = 0; commIndx < this.Commodities.GetCount(); commIndx++) {
        // Rows are counted separately for non-support items (pillars) and support items (bags), so
        // each group fills its own column block from row 1 down.
        List<string> curCom = oPillars;
        CommodityItem ci = this.Commodities[commIndx];

        // The desired lookup is used without a null check, so DesiredCommodities needs an item in
        // every category held here.
        bool bRed = this.DesiredCommodities.GetCategory(ci.Category).NameValue != ci.NameValue;
        double scaleResult;
        BitmapImage bi = CommodityItem.GetSquareBitmap(ci.NameValue, 40, "commod_" + commIndx, out scaleResult, false, bRed);
        // An item with no bitmap gets no icon and no boxes, and it does not move its group down a
        // row.
        if (bi != null) {
          Rectangle ri = RectCanvas.CreateImageRectangle(bi, "comrt_" + commIndx, "comrt_" + commIndx);
          int colStart = 2;
          if (ci.IsSupportItem()) {
            oBags.Add(ci.NameValue);
            curCom = oBags;
            colStart = 11;
          } else {
            oPillars.Add(ci.NameValue);
          }

          grid.Children.Add(ri);
          Grid.SetColumn(ri, colStart - 1);
          Grid.SetColumnSpan(ri, 1);
          // The count is read after the add, so the first pillar lands on row 1 and the second on
          // row 2, which keeps the header row free.
          Grid.SetRow(ri, curCom.Count);
          Grid.SetRowSpan(ri, 1);

          // Draws one box per MaxValue step and fills the first AmountValue of them. For example,
          // MaxValue 5 and AmountValue 3 with colStart 2 put filled boxes at columns 2–4 and empty
          // ones at 5–6.
          for (int fillIndx = 0; fillIndx < ci.MaxValue; fillIndx++) {
            BitmapImage bii;
            if (fillIndx < ci.AmountValue) {
              // The number and fillIndx are joined as text: commIndx 1 with fillIndx 3 gives
              // "fill_203".
              bii = CommodityItem.GetSquareBitmap("Filled", 40, "fill_" + (commIndx * 20) + fillIndx, out scaleResult, false, false);
            } else {
              bii = CommodityItem.GetSquareBitmap("Unfilled", 40, "unfill_" + (commIndx * 20) + fillIndx, out scaleResult, false, false);
            }

            if (bii != null) {
              Rectangle rii = RectCanvas.CreateImageRectangle(bii, "fillrt_" + (commIndx * 20) + fillIndx, "fillrt_" + (commIndx * 20) + fillIndx);
              grid.Children.Add(rii);
              Grid.SetColumn(rii, colStart + fillIndx);
              Grid.SetColumnSpan(rii, 1);
              Grid.SetRow(rii, curCom.Count);
              Grid.SetRowSpan(rii, 1);
            }
          }
        }
      }

      // The tag and name carry the caller's row and column, e.g. "bmaptag_2_5", to tell the
      // returned rectangles apart.
      String sName = "bmapname_" + aRow + "_" + aCol;
      String sTag = "bmaptag_" + aRow + "_" + aCol;
      return RectCanvas.CreateImageRectangle(vb, (int)grid.Width, (int)grid.Height, sTag, sName);
    }

    /// <summary>
    /// Sets aMinus to 0, then for each of eight fixed categories that the unit holds, lets the held
    /// item add to the running total and aMinus by reference against the desired item's name.
    /// Categories not held are skipped and add nothing.
    /// </summary>
    public int UnitGain(out int aMinus) {
      int iRet = 0;
      aMinus = 0;

      CommodityItem held;
      // Troop, Weapon, Trans and Tank pass three different tier names. The desired item is used
      // without a null check, as in drawing.
      held = this.Commodities.GetCategory("Troop");
      if (held != null) {
        CommodityItem desired = this.DesiredCommodities.GetCategory(held.Category);
        held.DetermineGain(ref iRet, ref aMinus, "Troop1", "Troop2", "Troop3", desired.NameValue);
      }

      held = this.Commodities.GetCategory("Weapon");
      if (held != null) {
        CommodityItem desired = this.DesiredCommodities.GetCategory(held.Category);
        held.DetermineGain(ref iRet, ref aMinus, "Weapon1", "Weapon2", "Weapon3", desired.NameValue);
      }

      held = this.Commodities.GetCategory("Trans");
      if (held != null) {
        CommodityItem desired = this.DesiredCommodities.GetCategory(held.Category);
        held.DetermineGain(ref iRet, ref aMinus, "Trans1", "Trans2", "Trans3", desired.NameValue);
      }

      held = this.Commodities.GetCategory("Tank");
      if (held != null) {
        CommodityItem desired = this.DesiredCommodities.GetCategory(held.Category);
        held.DetermineGain(ref iRet, ref aMinus, "Tankc1", "Tankc2", "Tankc3", desired.NameValue);
      }

      // Food, Fuel, Ammo and Spiritual pass a single name three times, so every tier argument is
      // the same.
      held = this.Commodities.GetCategory("Food");
      if (held != null) {
        CommodityItem desired = this.DesiredCommodities.GetCategory(held.Category);
        held.DetermineGain(ref iRet, ref aMinus, "Food0", "Food0", "Food0", desired.NameValue);
      }

      held = this.Commodities.GetCategory("Fuel");
      if (held != null) {
        CommodityItem desired = this.DesiredCommodities.GetCategory(held.Category);
        held.DetermineGain(ref iRet, ref aMinus, "Fuel0", "Fuel0", "Fuel0", desired.NameValue);
      }

      held = this.Commodities.GetCategory("Ammo");
      if (held != null) {
        CommodityItem desired = this.DesiredCommodities.GetCategory(held.Category);
        held.DetermineGain(ref iRet, ref aMinus, "Ammo0", "Ammo0", "Ammo0", desired.NameValue);
      }

      held = this.Commodities.GetCategory("Spiritual");
      if (held != null) {
        CommodityItem desired = this.DesiredCommodities.GetCategory(held.Category);
        held.DetermineGain(ref iRet, ref aMinus, "Bible0", "Bible0", "Bible0", desired.NameValue);
      }

      // Holds the sum built up across all the categories that were present.
      return iRet;
    }
  }
}
