/*
 * Serves as a shared static hub for the game library. It holds constants for scenario names, sound
 * access names, the year range and seasons, and process-wide mutable state such as the random
 * source, sound players, working values, the scenario list and the epicenter, kill point and
 * beam-fire markers. The static constructor fills that state the first time any member is touched.
 * Any failure there is shown through ResultBox instead of being thrown, so fields assigned after
 * the failing step keep their default of null. The remaining helpers are pure conversions:
 * shortening strings, triangle and distance geometry, clamping, grouping commodities into rows,
 * and mapping quadrants and seasons.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using NLog;
using CommonLib;
using WpfGameLib;

namespace RefitLib {
	#region === UTILITY STATIC CLASS ===
	public static class Utility {
		#region --- VARIABLES ---

		// ----- Static Variables: Path -----
		public const String PackImagesPath = "pack://application:,,,/images";

		// ----- Static Variables: Scenarios -----
		public const String SCEN_ADVANCE = "Advance";
		public const String SCEN_BLITZ = "Blitz";
		public const String SCEN_SIEGE = "Siege";
		public const String SCEN_CAMP1938 = "camp1938";
		public const String SCEN_CAMP1941 = "camp1941";
		public const String SCEN_ANVIL = "upheaval";

		// ----- Static Variables: Sound ------
		public const String SOUND_BEEP = "Beep";
		public const String SOUND_BELL = "ship2bell";
		public const String SOUND_CHING = "CashRegister";
		public const String SOUND_CHOP = "Chop2";
		public const String SOUND_CHICKEN = "Chickens2";
		public const String SOUND_DEFEAT = "defeat";
		public const String SOUND_BUILD = "BUILD";
		public const String SOUND_RUMBLE = "Rumble";
		public const String SOUND_DIE = "aaaaagh";
		public const String SOUND_FIGHT = "fight3";
		public const String SOUND_OUCH = "ouch3";
		public const String SOUND_ZZZT = "zzzt";
		public const String SOUND_APPLAUSE = "Applause";
		public const String SOUND_YEAH = "yeah";
		public const String PHASER_LINE = "phaserLine";

		public const int START_YEAR = 1936;
		public const int END_YEAR = 1945;

		// ----- General Variables -----
		static private Logger logger = LogManager.GetCurrentClassLogger();
		public const string SaveFileName = @"Scenarios\save.xml";

		public enum Side { WHITE, BLACK, OTHER, UNKNOWN };

		public static System.Random rnd = new System.Random();
		public static SoundManagerList SoundManager;
		public static MediaPlayer SecondSound;
		public static List<SoundPair> SoundPairL;
		public static IndCostList IndCostL;
		public static bool IgnoreEvents = false;
		public static WorkingValues Work;
		public static int ZoomLevel = 3;
		public static AtlantisScenarioList ScenarioList;
		/// <summary>
		/// A null value means no point is currently marked; the static constructor sets both to
		/// null.
		/// </summary>
		public static System.Drawing.Point? KillPoint;
		public static System.Drawing.Point? Epicenter;
		public static String EpiCause;
		public static List<System.Drawing.Point> BeamFireL;

		public static UnitRangeList UnitRange;

		/// <summary>
		/// The numeric values are FAIL = -1, UNDECIDED = 0 and SUCCESS = 1, so a TriState can be
		/// read as a signed outcome.
		/// </summary>
		public enum TriState { FAIL = -1, UNDECIDED, SUCCESS };
		public enum GameEndType { CAMPAIGN_WON, CAMPAIGN_INCONCLUSIVE, WAR_LOST, NONE };
		public enum Quadrant { NORTHWEST, NORTH, NORTHEAST, WEST, CENTER, EAST, SOUTHWEST, SOUTH, SOUTHEAST, RANDOM };
		public enum Direction { NORTH, SOUTH, EAST, WEST, CHECKERBOARD};

		public static List<CommodityItem.RowColumnCommodityLocation> Entries;

		#endregion
		#region --- CONSTRUCTOR ---
		/// <summary>
		/// The steps run in order: unit ranges are built, then victory progress is read into Work,
		/// then the scenario list, markers, commodity entries and sounds are set up. An exception
		/// at any step skips every later step.
		/// </summary>
		static Utility() {
			try {
				// UnitRangeList
				UnitRange = new UnitRangeList();
				UnitRange.BuildRange();

				// Work
				Work = new WorkingValues();
				Utility.Work.ReadVictoryProgress();

				// ScenarioList
				ScenarioList = new AtlantisScenarioList();

				// Epicenter, KillPoint, BeamFire
				Utility.Epicenter = null;
				Utility.KillPoint = null;
				Utility.BeamFireL = new List<System.Drawing.Point>();

				// Entries
				Utility.Entries = CommodityItem.CreateEntryList();

				// SoundManager
				SoundManager = new SoundManagerList();
				SoundPairL = new List<SoundPair>() {
					new SoundPair(SOUND_BELL, @"Sounds/Ship2Bell.wav"),
					new SoundPair(SOUND_CHING, @"Sounds/CashRegister.wav"),
					new SoundPair(SOUND_CHICKEN, @"Sounds/Chickens2.wav"),
					new SoundPair(SOUND_BEEP, @"Sounds/BeepPing.wav"),
					new SoundPair(SOUND_DEFEAT, @"Sounds/defeat.wav"),
					new SoundPair(SOUND_CHOP, @"Sounds/Chop2.wav"),
					new SoundPair(SOUND_BUILD, @"Sounds/BUILD.WAV"),
					new SoundPair(SOUND_RUMBLE, @"Sounds/Rumble.wav"),
					new SoundPair(SOUND_DIE, @"Sounds/aaaaagh.wav"),
					new SoundPair(SOUND_FIGHT, @"Sounds/fight3.wav"),
					new SoundPair(SOUND_OUCH, @"Sounds/ouch3.wav"),
					new SoundPair(SOUND_ZZZT, @"Sounds/zzzt.wav"),
					new SoundPair(SOUND_YEAH, @"Sounds/yeah.wav"),
					new SoundPair(SOUND_APPLAUSE, @"Sounds/Applause.wav")
				};
				List<string> sl;
				// Failing to load some sounds is reported but is not fatal; SoundPairL stays set,
				// so PlaySecondSound can still look names up.
				if(!SoundManager.AddSoundPlayerList(SoundPairL, out sl)) {
					// Both inserts go at index 0, so the header ends up first, followed by a blank
					// line and then the individual errors.
					sl.Insert(0, "");
					sl.Insert(0, "AddSoundPlayerList got errs: ");
					ResultBox.ShowError(sl);
				}
				// This MediaPlayer is separate from SoundManager, so PlaySecondSound has its own
				// player to open files on.
				SecondSound = new MediaPlayer();
			} catch (Exception ex) {
				ResultBox.ShowError(String.Concat("Utility: got ex: ", ex));
			}
		}

		/// <summary>
		/// Finds the pair whose AccessName matches aSound, then opens its file as a relative URI
		/// and plays it. An unknown name shows an error and plays nothing. Each call re-opens
		/// SecondSound, which replaces whatever it had open.
		/// </summary>
		public static void PlaySecondSound( string aSound) {
			SoundPair sp = SoundPairL.Find(x => x.AccessName == aSound);
			if (sp == null) {
				ResultBox.ShowError(String.Concat("Sound '", aSound, "' not found"));
				return;
			}
			SecondSound.Open(new System.Uri(sp.FileName, System.UriKind.Relative));
			SecondSound.Play();
		}
		#endregion

		#region --- GENERAL ---

		/// <summary>
		/// Keeps the first aLen-3 characters and appends "...", so the result is exactly aLen long.
		/// For example, a 60-character value with the default 50 becomes 47 characters plus "...".
		/// When truncation happens, aLen must be at least 3.
		/// </summary>
		public static string ShortString( string aValue, int aLen = 50)
		{
			if (aValue == null) {
				return "<null>";
			}

			if (aValue.Length <= aLen) {
				return aValue;
			} else {
				return aValue.Substring(0, aLen - 3) + "...";
			}
		}

		/// <summary>
		/// Keeps the last aLen-3 characters after a leading "...". For example, with 60 characters
		/// and the default 50, the start is 60-50+3 = 13, and 47 characters are taken.
		/// </summary>
		public static string ShortEndString(string aValue, int aLen = 50)
		{
			if (aValue == null) {
				return "<null>";
			}

			if (aValue.Length <= aLen) {
				return aValue;
			} else {
				return "..." + aValue.Substring(aValue.Length - aLen + 3, aLen - 3);
			}
		}

		public static bool IsPointInTriangle(System.Windows.Point aTri1, System.Windows.Point aTri2, System.Windows.Point aTri3, System.Windows.Point aMousePt)
		{
			return IsPointInTriangle(aTri1.X, aTri1.Y, aTri2.X, aTri2.Y, aTri3.X, aTri3.Y, aMousePt.X, aMousePt.Y);
		}

		/// <summary>
		/// Computes the barycentric weights a, b and c of the point. The point is inside the
		/// triangle, or on its edge, only when all three weights lie in [0,1]. For a collinear
		/// triangle the denominator is 0, so the weights become NaN or infinite and the result is
		/// false.
		/// </summary>
		public static bool IsPointInTriangle(double aTriX1, double aTriY1, double aTriX2, double aTriY2, double aTriX3, double aTriY3, double aPtX, double aPtY)
		{
			// http://mathworld.wolfram.com/TriangleInterior.html    via Math.StackExchange
			double denominator = ((aTriY2 - aTriY3) * (aTriX1 - aTriX3) + (aTriX3 - aTriX2) * (aTriY1 - aTriY3));
			double a = ((aTriY2 - aTriY3) * (aPtX - aTriX3) + (aTriX3 - aTriX2) * (aPtY - aTriY3)) / denominator;
			double b = ((aTriY3 - aTriY1) * (aPtX - aTriX3) + (aTriX1 - aTriX3) * (aPtY - aTriY3)) / denominator;
			double c = 1 - a - b;

			return (0.0 <= a && a <= 1.0) && (0.0 <= b && b <= 1.0) && (0.0 <= c && c <= 1.0);
		}

		public static double GetDistance(System.Drawing.Point point1, System.Drawing.Point point2)
		{
			// The deltas are held as doubles, so the squaring is done in floating point.
			double deltaX = point2.X - point1.X;
			double deltaY = point2.Y - point1.Y;

			return Math.Sqrt((deltaX * deltaX) + (deltaY * deltaY));
		}

		// from  http://stackoverflow.com/questions/3176602/how-to-force-a-number-to-be-in-a-range-in-c#3176625
		public static T Clamp<T>(this T val, T min, T max) where T : IComparable<T> {
			// min is tested first, so when min exceeds max, a value below min returns min.
			if (val.CompareTo(min) < 0) return min;
			else if (val.CompareTo(max) > 0) return max;
			else return val;
		}

		public static string SpaceToUnderscore( string aVal)
		{
			// Hyphens are replaced as well as spaces, so "Heavy-Tank Unit" becomes
			// "Heavy_Tank_Unit".
			return aVal.Replace(' ', '_').Replace('-', '_');
		}

		/// <summary>
		/// Splits the list into rows of aCol items, starting a new row each time the counter j
		/// wraps to 0. For example, 7 items with aCol 3 give rows of 3, 3 and 1. An empty list
		/// gives no rows, and an aCol of 0 or less puts every item in one row.
		/// </summary>
		public static List<List<CommodityItem>> ComListTo2D(CommodityList aComL, int aCol)
		{
			List<List<CommodityItem>> c2 = new List<List<CommodityItem>>();

			int j = 0;
			foreach( CommodityItem ci in aComL) {
				if ( j == 0 ) {
					c2.Add(new List<CommodityItem>());
				}
				c2[c2.Count - 1].Add(ci);
				j++;
				if (j == aCol) {
					j = 0;
				}
			}
			return c2;
		}

		/// <summary>
		/// Diagonal quadrants collapse onto their horizontal direction, and CENTER maps to
		/// CHECKERBOARD. RANDOM and any other value fall to the default, EAST.
		/// </summary>
		public static Direction QuadrantToDirection(Quadrant aQuadrant)
		{
			switch (aQuadrant) {
				case Quadrant.NORTHWEST:
					return Direction.WEST;
				case Quadrant.NORTH:
					return Direction.NORTH;
				case Quadrant.NORTHEAST:
					return Direction.EAST;
				case Quadrant.WEST:
					return Direction.WEST;
				case Quadrant.EAST:
					return Direction.EAST;
				case Quadrant.CENTER:
					return Direction.CHECKERBOARD;
				case Quadrant.SOUTHWEST:
					return Direction.WEST;
				case Quadrant.SOUTH:
					return Direction.SOUTH;
				case Quadrant.SOUTHEAST:
					return Direction.EAST;
				default:
					return Direction.EAST;
			}
		}

		#endregion

		#region --- CONVERT DRAW POINTS ---
		public static System.Drawing.Point ToDrawingPoint(System.Windows.Point? winPoint)
		{
			// Coordinates are cast to int, which truncates toward zero. Null gives Point.Empty,
			// which cannot be told apart from a real (0,0).
			return winPoint.HasValue ? new System.Drawing.Point((int)winPoint.Value.X, (int)winPoint.Value.Y) : System.Drawing.Point.Empty;
		}

		public static System.Windows.Point ToWindowsPoint(System.Drawing.Point? aDrawPt)
		{
			// Null maps to the origin (0,0).
			return aDrawPt.HasValue ? new System.Windows.Point(aDrawPt.Value.X, aDrawPt.Value.Y) : new System.Windows.Point(0, 0);
		}
		#endregion

		#region --- SEASONS ---
		public const int SEASON_SPRING = 0;
		public const int SEASON_SUMMER = 1;
		public const int SEASON_FALL = 2;
		public const int SEASON_WINTER = 3;

		/// <summary>
		/// Only the four season constants, 0 to 3, have names; any other value gives "Unknown".
		/// </summary>
		public static String ToSeasonName(int aSeason)
		{
			switch (aSeason) {
			case SEASON_SPRING : return "Spring";
			case SEASON_SUMMER : return "Summer";
			case SEASON_FALL : return "Fall";
			case SEASON_WINTER : return "Winter";
			default : return "Unknown";
			}
		}
		#endregion
	}

	#endregion
}
