/*
 * Holds a grid cell's row, column and optional unit, and turns a unit's area and type into a WPF
 * image. Image lookup runs from the instance methods into static overloads: GetSquareImage calls
 * GetSquareBitmap, which calls GetImageRelPath, which builds a relative path from the unit's base
 * image name. A null at any stage is passed up as null, meaning there is no image. Opacity is
 * passed back through each layer and is always 1.0.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using NLog;
using CommonLib;
using System.Windows.Shapes;

namespace RefitLib {
  public class Square {
    public int Row;
    public int Col;
    public Unit mUnit;

    public Square() {
      mUnit = null;
      Row = 0;
      Col = 0;
    } // Square

    public Square(int aRow, int aCol, Unit aUnit) {
      if (aUnit != null) {
        // Stores a new Unit built from aUnit instead of keeping the caller's object.
        mUnit = new Unit(aUnit);
      } else {
        mUnit = null;
      }
      Row = aRow;
      Col = aCol;
    } // Square
    public override string ToString() {
      return "[R" + Row + ",C" + Col + "] Unit=" + (mUnit?.ToString() ?? "null");
    }

    public void SetHelpLines(out string aHelp1, out string aHelp2) {
      aHelp1 = "[" + CoordStr() + "] " + (mUnit?.ToString() ?? "No unit present");
      aHelp2 = "";
    }

    public string CoordStr() {
      return "R" + Row + ",C" + Col;
    } // CoordStr

    // Return as rel path (String) and opacity as out param.
    public string GetImageRelPath(int aSize, out double aOpacity) {
      // Set before the null check so the out parameter is assigned on both paths.
      aOpacity = 1.0;
      if (mUnit == null) {
        return null;
      } else {
        return GetImageRelPath(mUnit.MapArea, mUnit.UType, aSize, out aOpacity);
      }
    } // GetImageRelPath
    // Return as rel path (String) and opacity as out param.
    public static string GetImageRelPath(Unit.Area aArea, Unit.UnitType aType, int aSize, out double aOpacity) {
      string lRelPath = null;
      aOpacity = 1.0;
      // Fixed at 1, so the path always names the first frame: base name B with size 32 gives
      // "Images/B1_32.png".
      int animStage = 1;

      lRelPath = Unit.GetImageBaseNameFromTypeSubType(aArea, aType);
      // A null base name means this area and type have no image, and callers read null as no unit.
      if (lRelPath == null) {
        return null;
      }

      lRelPath = $"Images/{lRelPath}{animStage}_{aSize}.png";

      return lRelPath;
    } // GetImageRelPath

    public Rectangle GetSquareImage(int pixSize, string aTypeImgName, out double aOpacity) {
      // mUnit must be non-null here, because its MapArea and UType are read with no guard.
      return GetSquareImage(mUnit.MapArea, mUnit.UType, pixSize, aTypeImgName, out aOpacity);
    }
    // Create unit image as bitmap
    public BitmapImage GetSquareBitmap(int pixSize, string aTypeImgName, out double aOpacity) {
      return GetSquareBitmap(mUnit.MapArea, mUnit.UType, pixSize, aTypeImgName, out aOpacity);
    }
    public static BitmapImage GetSquareBitmap(Unit.Area aArea, Unit.UnitType aType, int pixSize, string aTypeImgName, out double aOpacity) {
      string relPath = GetImageRelPath(aArea, aType, pixSize, out aOpacity);
      if (relPath == null) {
        // There is no unit.
        return null;
      }
      // The pack URI loads the relative path as a resource of the application.
      return new BitmapImage(new Uri("pack://application:,,,/" + relPath));
    }

    public static Rectangle GetSquareImage(Unit.Area aArea, Unit.UnitType aType, int pixSize, string aTypeImgName, out double aOpacity) {
      BitmapImage bmpImage = GetSquareBitmap(aArea, aType, pixSize, aTypeImgName, out aOpacity);

      if (bmpImage == null) {
        // There is no unit.
        return null;
      }
      // aTypeImgName plays no part in finding the bitmap and is used only here, in both name
      // arguments.
      return WpfGameLib.RectCanvas.CreateImageRectangle(bmpImage, aTypeImgName, aTypeImgName);
    }
  } // Square

}
