/*
 * Runs a single-player game on a small board of unit squares, with all shared state in
 * Utility.Work: tech list, event list, supply pool, HQ list, players, board and the yearly victory
 * record. NewGame builds a fresh year, and LoadGameAction restores a save or, for a finished year,
 * starts the next one. Player actions are dropping supplies on a unit, dropping on the HQ swap
 * image, right-clicking a unit to send it away, or left-clicking a square. Each ends with
 * EndTurnActions, which advances turn, month, season and year, brings in units, and tests whether
 * the year has ended. GameEnd turns the year's result into a strategic outcome, and GameEndCommon
 * moves to the next year and saves. The board is drawn by map1.RedrawAllSquares, with DrawSquareGr
 * called for each cell.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Input;
using CommonLib;
using WpfGameLib;
using RefitLib;
using NLog;
using Font = System.Drawing.Font;
using FontFamily = System.Windows.Media.FontFamily;
using MessageBox = CommonLib.ResultBox;
using Point = System.Drawing.Point;
using WglUtility = WpfGameLib.WglUtility;

namespace RefitCenter
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// One NLog logger for the class, shared by all instances.
        /// </summary>
        private static Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Font for the event message boxes shown by EndTurnActions and GameEndCommon.
        /// </summary>
        private Font ReportFont = new Font("Arial", 14, System.Drawing.FontStyle.Bold);
        /// <summary>
        /// Time of the last accepted swap drop. It stays null until the first one and is used to
        /// ignore repeat drops within one second.
        /// </summary>
        private DateTime? mLastSwapDrop = null;
        /// <summary>
        /// Reassigned in CreatePlayers, LoadGameAction and EndTurnActions, always to the WHITE
        /// human player.
        /// </summary>
        private PlayerItem mHumanPlayer;
        /// <summary>
        /// Text for help1Lbl, set from the square under the mouse. Only this line is written to a
        /// label, by UpdateHelpLines.
        /// </summary>
        private string mHelpLine1;
        private string mHelpLine2;
        /// <summary>
        /// Guard against re-entry. Actions set it while they change board state or redraw, and
        /// mouse handlers return early while it is true.
        /// </summary>
        private bool mIgnoreEvents;

        public void NewGame(string aScenario)
        {
            // The scenario name is stored before the switch, so an unknown name is still recorded
            // when the error box is shown.
            Utility.Work.mScenarioName = aScenario;
            Utility.Work.CurrentTechL.Reset();
            Utility.SoundManager.StopAllSounds();
            // Stops any sound left over from a previous game before the new one starts.
            Utility.SecondSound.Close();
            cover.Visibility = System.Windows.Visibility.Hidden;

            Utility.Work.mGameOver = false;
            switch (aScenario)
            {
                // Anvil differs from Advance only in its start origin: the view begins two rows
                // down, at X 0, Y 2.
                case Utility.SCEN_ANVIL:
                    StartAdvanceGame(3, 3, 0, 2, Utility.START_YEAR);
                    break;
                case Utility.SCEN_ADVANCE:
                    StartAdvanceGame(3, 3, 0, 0, Utility.START_YEAR);
                    break;
                case Utility.SCEN_CAMP1938:
                    StartAdvanceGame(3, 3, 0, 0, 1938);
                    break;
                case Utility.SCEN_CAMP1941:
                    StartAdvanceGame(3, 3, 0, 0, 1941);
                    break;
                default:
                    // Returns before the progress bar is shown. The cover has already been hidden.
                    CommonLib.ResultBox.ShowError("Unknown scenario '" + aScenario + "'");
                    return;
            }

            warProgress.Visibility = System.Windows.Visibility.Visible;
        }

        private void StartAdvanceGame(int aNumRows, int aNumCols, int aStartX, int aStartY, int aStartYear)
        {
            // The view origin is set before the board is built, so the first ReloadSquares draws
            // from this position.
            map1.UpperLeftPosition = new Point(aStartX, aStartY);
            SetCommandEnable(aIsEnabled: true, aIncludePass: true);
            // Builds all of the year's game state. The labels and the large line below read from
            // it, so they must come after.
            InitializeAtlUpData(aNumRows, aNumCols, aStartYear);
            SetSeasonYearLabels();
            UpdateEvacuation();
        }

        private void SetSeasonYearLabels()
        {
            // Blitz and Siege note the doubled gain that RightButtonUpAction applies to tanks and
            // to artillery. Every other scenario is labelled "Advance".
            switch (Utility.Work.mScenarioName)
            {
                case Utility.SCEN_BLITZ:
                    camp1Lbl.Content = "Blitz";
                    camp2Lbl.Content = "(Dbl Tank)";
                    break;
                case Utility.SCEN_SIEGE:
                    camp1Lbl.Content = "Siege";
                    camp2Lbl.Content = "(Dbl Arty)";
                    break;
                default:
                    camp1Lbl.Content = "Advance";
                    camp2Lbl.Content = "";
                    break;
            }
            seasonLbl.Content = Utility.ToSeasonName(Utility.Work.mSeason);
            yearLbl.Content = Utility.Work.mYear;
        }

        /// <summary>
        /// Order matters. The tech and event lists must exist before the replay, which changes
        /// CurrentTechL. Players and supplies come after the replay, so their starting amounts use
        /// the replayed tech. The victory list is reset before the year's first entry is added.
        /// </summary>
        private void InitializeAtlUpData(int aNumRows, int aNumCols, int aStartYear)
        {
            CreateTechList();
            CreateEvents();
            // Year, season, month and turn are set before the event replay. The replay uses its own
            // loop counters for the year and season it checks.
            Utility.Work.mYear = aStartYear;
            Utility.Work.mSeason = 0;
            Utility.Work.mMonth = 0;
            Utility.Work.mTurn = 0;
            UpdateStartingTechFromEvents(Utility.Work.Events, aStartYear);
            CreatePlayers(aStartYear);
            CreateSupplies(aStartYear);
            // Clears any record from an earlier game, so GetStrategicProgress judges only this
            // campaign.
            Utility.Work.VictoryProgressL.Reset();

            // DetermineNewUnitType is passed as a callback, so the board's first units are chosen
            // and stocked the same way as units that arrive later.
            Utility.Work.Board.CreateBoard(aNumRows, aNumCols, Utility.ScenarioList.CurrentSetup, DetermineNewUnitType);
            map1.SetBoardSize(aNumRows, aNumCols);
            FillSupplyUcs();
            UpdateHelpLines();
            Utility.Work.mEvacuated = 0;
            SetProgressGoal(aStartYear);
            // The first entry is always labelled "Advance", whatever the scenario. LoadGameAction
            // uses the actual scenario name for later years.
            Utility.Work.VictoryProgressL.AddItem(new VictoryProgressItem(Utility.Work.mYear, "Advance", "In Progress", 0));
            SetProgressMinMax(0, Utility.Work.mProgressGoal);
            // Friendly progress starts at 25 on a bar that runs from 0 to the goal.
            UpdateWarProgress(25, 0);

            ReloadSquares();
        }

        /// <summary>
        /// The goal is 50 in START_YEAR and 100 otherwise, plus 50 for Blitz or Siege, plus a
        /// random 0 to 49. A Blitz game in START_YEAR gets 100 to 149. A Siege year loaded later
        /// gets 150 to 199.
        /// </summary>
        private void SetProgressGoal(int aStartYear)
        {
            if (aStartYear == Utility.START_YEAR)
                Utility.Work.mProgressGoal = 50;
            else
                Utility.Work.mProgressGoal = 100;

            if (Utility.Work.mScenarioName == Utility.SCEN_BLITZ || Utility.Work.mScenarioName == Utility.SCEN_SIEGE)
                Utility.Work.mProgressGoal += 50;

            Utility.Work.mProgressGoal += Utility.rnd.Next(50);
        }

        private void DetermineScenario()
        {
            // Next(4) gives 0 to 3. A 3 gives Siege (one in four), a 2 gives Blitz (one in four),
            // and 0 or 1 gives Advance (one in two).
            int randRoll = Utility.rnd.Next(4);
            if (randRoll > 2)
            {
                Utility.Work.mScenarioName = Utility.SCEN_SIEGE;
            }
            else if (randRoll > 1)
            {
                Utility.Work.mScenarioName = Utility.SCEN_BLITZ;
            }
            else
            {
                Utility.Work.mScenarioName = Utility.SCEN_ADVANCE;
            }
        }

        /// <summary>
        /// Splits the commodity categories over the four supply panels: top has troops and weapons,
        /// bottom has transport and tanks, left has artillery, right has food, fuel, ammo and
        /// spiritual. Each panel gets its choices from the supply pool and its amounts from the HQ
        /// list. Event checks also call this method to refresh the panels after tech changes.
        /// </summary>
        private void FillSupplyUcs()
        {
            CommodityList cl = Utility.Work.GetHqList();

            List<string> choices = CommodityItem.ChoicesFromCat("Troop");
            choices.AddRange(CommodityItem.ChoicesFromCat("Weapon"));
            supplyTopUc.FillChoices(Utility.Work.SupplyCl, choices);
            supplyTopUc.Fill(cl, Utility.Work.CurrentTechL);

            choices = CommodityItem.ChoicesFromCat("Trans");
            choices.AddRange(CommodityItem.ChoicesFromCat("Tank"));
            supplyBottomUc.FillChoices(Utility.Work.SupplyCl, choices);
            supplyBottomUc.Fill(cl, Utility.Work.CurrentTechL);

            choices = CommodityItem.ChoicesFromCat("Arty");
            supplyLeftUc.FillChoices(Utility.Work.SupplyCl, choices);
            supplyLeftUc.Fill(cl, Utility.Work.CurrentTechL);

            choices = CommodityItem.ChoicesFromCat("Food");
            choices.AddRange(CommodityItem.ChoicesFromCat("Fuel"));
            choices.AddRange(CommodityItem.ChoicesFromCat("Ammo"));
            choices.AddRange(CommodityItem.ChoicesFromCat("Spiritual"));
            supplyRightUc.FillChoices(Utility.Work.SupplyCl, choices);
            supplyRightUc.Fill(cl, Utility.Work.CurrentTechL);
        }

        private void CreateTechList()
        {
            // The list is rebuilt for every game and replaces CurrentTechL entirely, so the event
            // replay always starts from these starting values.
            List<TechItem> lst = new List<TechItem>
            {
                new TechItem("Fuel0", "unused", 0),
                new TechItem("Food0", "unused", 0),
                new TechItem("Ammo0", "unused", 0),
                new TechItem("Bible0", "unused", 0),

                new TechItem("Troop0", "unused", 2),
                new TechItem("Troop1", "unused", 0),
                new TechItem("Troop2", "unused", 0),
                new TechItem("Troop3", "unused", 0),

                new TechItem("Arty0", "unused", 0),
                new TechItem("Arty1", "unused", 0),
                new TechItem("Arty2", "unused", 0),
                new TechItem("Arty3", "unused", 0),

                new TechItem("Weapon0", "unused", 2),
                new TechItem("Weapon1", "unused", 0),
                new TechItem("Weapon2", "unused", 0),
                new TechItem("Weapon3", "unused", 0),

                new TechItem("Trans0", "unused", 2),
                new TechItem("Trans1", "unused", 0),
                new TechItem("Trans2", "unused", 0),
                new TechItem("Trans3", "unused", 0),

                new TechItem("Tankc0", "unused", 1),
                new TechItem("Tankc1", "unused", 0),
                new TechItem("Tankc2", "unused", 0),
                new TechItem("Tankc3", "unused", 0),
            };
            Utility.Work.CurrentTechL = new TechList(lst, -1, "unused");
        }

        /// <summary>
        /// Replays events from START_YEAR to the start year: all four seasons of each earlier year,
        /// but only season 0 of the start year itself. A start two years after START_YEAR gives 4 +
        /// 4 + 1 = 9 calls. The messages collected in lines are never shown.
        /// </summary>
        private void UpdateStartingTechFromEvents(EventList aEvents, int aStartYear)
        {
            List<ResultLine> lines = new List<ResultLine>();

            for (int year = Utility.START_YEAR; year <= aStartYear; year++)
            {
                if (year == aStartYear)
                {
                    // The replay passes its own year and season, so it does not depend on the Work
                    // year and season already set by the caller.
                    Utility.Work.Events.CheckEvents(map1.gc, lines, FillSupplyUcs,  year, 0);
                    continue;
                }
                for (int season = 0; season < 4; season++)
                {
                    Utility.Work.Events.CheckEvents(map1.gc, lines, FillSupplyUcs, year, season);
                }
            }
        }

        private void CreateEvents()
        {
            // Rebuilt for every game, like the tech list. CheckEvents is later called with a year
            // and a season index from 0 to 3, both in the replay and during play.
            List<EventItem> lst = new List<EventItem>
            {
                new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1936, 1, "Trans1", null, 1, "Truck tech improved", null),
                new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1936, 2, "Arty0", null, 1, "Mortars introduced", null),
                new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1936, 2, "Weapon3", null, 1, "Foreign weapons introduced", null),
                new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1936, 3, "Tankc0", null, 2, "Armored car tech improved", null),

                new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1937, 0, "Food0", null, 1, "Food introduced", null),
                new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1937, 0, "Troop1", null, 1, "Veteran troop tech introduced", null),
                new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1937, 1, "Arty3", null, 1, "Foreign artillery introduced", null),
                new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1937, 3, "Tankc1", null, 1, "Light tank tech introduced", null),
                new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1937, 1, "Trans3", null, 1, "Foreign transport introduced", null),

                new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1938, 0, "Arty0", null, 2, "Mortars tech improved", null),
                new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1938, 2, "Weapon1", null, 2, "Rifle tech improved", null),
                new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1938, 1, "Troop1", null, 2, "Veteran troop tech improved", null),
                new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1938, 2, "Tankc3", null, 1, "Foreign tanks introduced", null),
                new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1938, 3, "Ammo0", null, 1, "Ammo introduced", null),

                new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1939, 0, "Arty1", null, 1, "Field guns introduced", null),
                new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1939, 1, "Trans1", null, 2, "Truck tech improved", null),
                new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1939, 2, "Troop3", null, 1, "Foreign troops introduced", null),
                new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1939, 3, "Weapon2", null, 1, "Machine gun tech introduced", null),

                new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1940, 0, "Arty1", null, 2, "Field guns tech improved", null),
                new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1940, 3, "Troop2", null, 1, "Elite troop tech introduced", null),
                new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1940, 3, "Fuel0", null, 1, "Fuel introduced", null),

                new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1941, 0, "Arty2", null, 1, "Artillery introduced", null),
                new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1941, 2, "Troop2", null, 2, "Elite troop tech improved", null),
                new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1941, 2, "Trans2", null, 1, "Halftrack tech introduced", null),
                new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1941, 3, "Tankc1", null, 2, "Light tank tech improved", null),

                new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1942, 0, "Tankc2", null, 1, "Heavy tank tech introduced", null),
                new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1942, 3, "Bible0", null, 1, "Spiritual needs introduced", null),

                new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1943, 1, "Trans2", null, 2, "Halftrack tech improved", null),
                new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1943, 3, "Bible0", null, 2, "Spiritual needs improved", null),

                new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1944, 3, "Tankc2", null, 2, "Heavy tank tech improved", null),
                new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1944, 0, "Arty2", null, 2, "Artillery tech improved", null),
            };
            Utility.Work.Events = new EventList(lst, -1);
        }

        public void UpdateWarProgress(int aFriendlyProgress, int aAllyProgress)
        {
            // Both values are stored, but only the friendly value moves the bar. Callers always
            // pass 0 for the ally. The bar's range coerces the shown value to between Minimum and
            // Maximum; the stored value is not limited.
            Utility.Work.mFriendlyProgress = aFriendlyProgress;
            Utility.Work.mAllyProgress = aAllyProgress;
            warProgress.Value = Utility.Work.mFriendlyProgress;
        }

        public void SetProgressMinMax(int aMin, int aMax)
        {
            warProgress.Maximum = aMax;
            warProgress.Minimum = aMin;
        }

        private void CreateSupplies(int aStartYear)
        {
            // A new, separate supply pool. aDoReset is false, so it gets half the base amounts. In
            // START_YEAR the first-year bonus is 10, so a cost-2 tech gives 35, halved to 17.
            Utility.Work.SupplyCl = new CommodityList();
            DoYearBaseProduction(Utility.Work.SupplyCl, Utility.Work.CurrentTechL, aStartYear, false, true);
        }

        // Runs every season to do some extra production and taking away.
        public void DoSeasonProduction(CommodityList aComL, TechList aTechL, int aYear)
        {
            CommodityItem ci;

            // Two per year since START_YEAR. Two years later this is 4, so the loss below is 14
            // and each gain is 12.
            int ydiff = (aYear - Utility.START_YEAR) * 2;

            // The index is drawn over the introduced techs, so only those can lose or gain stock.
            var techL = aTechL.GetAllIntroOrProd();
            // Commodities missing from aComL are skipped. A loss is also skipped when the stock is
            // already 0, and a loss never takes stock below 0.
            int randIdx = Utility.rnd.Next(techL.Count);
            ci = aComL.GetName(techL[randIdx].NameValue);
            if (ci != null && ci.AmountValue > 0)
            {
                ci.AmountValue -= 10 + ydiff;
                if (ci.AmountValue < 0)
                    ci.AmountValue = 0;
            }

            // Three separate draws, so one commodity can gain more than once in a season.
            for (int lv = 0; lv < 3; lv++)
            {
                randIdx = Utility.rnd.Next(techL.Count);
                ci = aComL.GetName(techL[randIdx].NameValue);
                if (ci != null)
                {
                    ci.AmountValue += 8 + ydiff;
                }
            }
        }

        public void DoYearBaseProduction(CommodityList aComL, TechList aTechL, int aYear, bool aDoReset, bool aIsFirstYear)
        {
            int idx, baseAmount;
            CommodityItem ci;

            // The bonus is two per year since START_YEAR, plus 10 in a first year. A first year
            // two years after START_YEAR gives 14.
            int ydiff = (aYear - Utility.START_YEAR) * 2;
            if (aIsFirstYear)
            {
                ydiff = ydiff + 10;
            }

            for (idx = 0; idx < aTechL.GetCount(); idx++)
            {
                TechItem ti = aTechL[idx];
                baseAmount = GetBaseAmount(ydiff, ti);
                // The halving also applies to items created below, so a pool filled without reset
                // starts at half the base amount.
                if (!aDoReset)
                    baseAmount = baseAmount / 2;

                ci = aComL.GetName(ti.NameValue);
                if (ci == null)
                {
                    // Missing commodities are created with a 999 cap and take their category from
                    // the tech name. With aDoReset they are overwritten, so the HQ list restarts
                    // at full base amounts; otherwise the amount is added on top.
                    ci = new CommodityItem(ti.NameValue, baseAmount, 999, 1, idx + 1,
                        CommodityItem.CatFromName(ti.NameValue));
                    aComL.AddItem(ci);
                }
                else if (aDoReset)
                {
                    ci.AmountValue = baseAmount;
                }
                else
                {
                    ci.AmountValue += baseAmount;
                }
            }
        }

        /// <summary>
        /// Maps the tech's cost to a yearly amount: 1 gives 2 plus the bonus, 2 gives 25 plus the
        /// bonus, and any other cost, including 0, gives nothing. With the first-year bonus of 10,
        /// these are 12 and 35.
        /// </summary>
        private int GetBaseAmount(int yearBonus, TechItem ti)
        {
            int baseAmount = 0;
            if (ti.CostValue == 1)
                baseAmount = 2 + yearBonus;
            else if (ti.CostValue == 2)
                baseAmount = 25 + yearBonus;
            else
                baseAmount = 0;

            return baseAmount;
        }

        private void CreatePlayers(int aStartYear)
        {
            // An existing list is reset rather than replaced, so anything holding a reference to
            // Utility.Work.Players still sees the new game.
            if (Utility.Work.Players != null)
            {
                Utility.Work.Players.Reset();
            }
            else
                Utility.Work.Players = new PlayerList();

            CommodityList cl = new CommodityList();
            // The human's own commodities are reset to full base amounts, not halved like the
            // shared supply pool.
            DoYearBaseProduction(cl, Utility.Work.CurrentTechL, aStartYear, true, true);
            PlayerItem pi = new PlayerItem(Utility.Side.WHITE, "Human", cl);
            Utility.Work.Players.AddItem(pi);
            mHumanPlayer = Utility.Work.Players[Utility.Work.Players.GetCount() - 1];
        }

        private void LoadedAction()
        {
            // On startup the cover hides the board until a game is started or loaded.
            cover.Visibility = System.Windows.Visibility.Visible;
        }

        private void MenuGameAction(object arg1)
        {
            // The argument is one of the Utility scenario constants passed by the menu handlers.
            // Anything that is not a string stops here.
            string aScenario = arg1 as string;
            if (aScenario == null)
            {
                MessageBox.ShowError("Unidentified scenario");
                return;
            }
            NewGame(aScenario);
        }

        private void LoadGameAction(object arg1)
        {
            if (!File.Exists(Utility.SaveFileName))
            {
                Utility.SoundManager.StartSound(Utility.SOUND_BEEP);
                MessageBox.ShowError(@"No 'Scenarios\save.xml' file to read in");
                return;
            }

            // ReadFile replaces the Work state. Everything below reads the loaded values, not
            // those of the previous game.
            if (!Utility.Work.ReadFile(Utility.SaveFileName, false))
            {
                Utility.SoundManager.StartSound(Utility.SOUND_BEEP);
                MessageBox.ShowError("LoadGameAction: Read Scenarios\\save.xml failed");
                return;
            }

            // A finished save holds the next year already, because GameEndCommon advanced the year
            // before saving. So loading it starts that year as a new campaign year.
            if (Utility.Work.mGameOver)
            {
                // An empty record gives null, which is treated the same as a war that is over.
                VictoryProgressItem lastProgressItem = Utility.Work.VictoryProgressL.GetCount() > 0
                    ? Utility.Work.VictoryProgressL[Utility.Work.VictoryProgressL.GetCount() - 1]
                    : null;
                if (lastProgressItem == null || lastProgressItem.IsWarOver())
                {
                    MessageBox.ShowError("Your war is over.\r\n\r\nStart a new one.");
                    return;
                }
                Utility.Work.mGameOver = false;

                // Each continued year gets a random scenario and a new goal. The goal uses the
                // loaded year, so it is 100 to 199 unless that year is START_YEAR.
                DetermineScenario();
                SetProgressGoal(Utility.Work.mYear);
                // Restarting the turn and month counts resets the unit arrival and month timing for
                // the new year.
                Utility.Work.mTurn = 0;
                Utility.Work.mMonth = 0;
                SetProgressMinMax(0, Utility.Work.mProgressGoal);
                UpdateWarProgress(25, 0);
                Utility.Work.VictoryProgressL.AddItem(new VictoryProgressItem(Utility.Work.mYear, Utility.Work.mScenarioName, "In Progress", 0));
                // The board is rebuilt with the loaded row and column counts, with new units from
                // DetermineNewUnitType.
                Utility.Work.Board.CreateBoard(Utility.Work.Board.Squares.Count, Utility.Work.Board.Squares[0].Count,
                    Utility.ScenarioList.CurrentSetup, DetermineNewUnitType);
                CommodityList hqList = Utility.Work.GetHqList();
                // The HQ list restarts at full base amounts for the new year, and the supply pool
                // is topped up by half amounts.
                DoYearBaseProduction(hqList, Utility.Work.CurrentTechL, Utility.Work.mYear, true, false);
                DoYearBaseProduction(Utility.Work.SupplyCl, Utility.Work.CurrentTechL, Utility.Work.mYear, false, false);
            }

            cover.Visibility = System.Windows.Visibility.Hidden;
            FillSupplyUcs();
            UpdateHelpLines();
            SetProgressMinMax(0, Utility.Work.mProgressGoal);
            warProgress.Visibility = System.Windows.Visibility.Visible;
            // Restores the saved friendly progress. For a continued year this is the 25 just set
            // above.
            UpdateWarProgress(Utility.Work.mFriendlyProgress, 0);
            ReloadSquares();

            // The human is taken to be the first player, matching CreatePlayers.
            mHumanPlayer = Utility.Work.Players[0];

            SetSeasonYearLabels();
            UpdateEvacuation();
        }

        private void SaveGameAction(object arg1)
        {
            // Copies the bottom panel's choice count into Work before writing, so it is included
            // in the save.
            Utility.Work.mNumChoices = supplyBottomUc.NumChoices;
            if (!Utility.Work.WriteFile(Utility.SaveFileName))
            {
                Utility.SoundManager.StartSound(Utility.SOUND_BEEP);
                MessageBox.ShowError("saveGame_Click: Write save.xml failed");
                return;
            }

            // Also shown when GameEndCommon saves at the end of a year, before the game-over box.
            MessageBox.Show("Success", "Game saved successfully");

        }

        private void MouseWheelAction(object arg1)
        {
            int? delta = arg1 as int?;

            // The board point under the mouse is taken before zooming, so the view can be centred
            // on it afterwards.
            Point? mousePos = map1.GetBoardPtFromMousePosition();

            // Zoom stays between 1 and 4. At a limit, or with a null or zero delta, nothing
            // changes and nothing is redrawn.
            if (delta > 0 && Utility.ZoomLevel < 4)
            {
                Utility.ZoomLevel++;
            }
            else if (delta < 0 && Utility.ZoomLevel > 1)
            {
                Utility.ZoomLevel--;
            }
            else
            {
                return;
            }

            map1.SetNumberVisibleRowsCols();
            if (mousePos != null)
            {
                // Centres the view on the remembered point, clamped only at 0. The point (5,4)
                // with 6 visible columns and 4 visible rows gives the origin (2,2).
                int midCols = map1.NumVisibleCols / 2;
                int midRows = map1.NumVisibleRows / 2;
                int x = (mousePos?.X - midCols) ?? 0;
                if (x < 0)
                    x = 0;
                int y = (mousePos?.Y - midRows) ?? 0;
                if (y < 0)
                    y = 0;
                map1.UpperLeftPosition = new Point(x, y);
            }

            WaitCursorReloadSquares();
        }

        private void OnDropAction(object arg1)
        {
            DragEventArgs e = arg1 as DragEventArgs;
            if (e == null)
                return;

            // Only drags from a supply panel carry "myFormat", with a SupplyUc.CiIdx payload.
            if (e.Data.GetDataPresent("myFormat"))
            {
                if (!(e.Source is Rectangle rect))
                    return;

                // The target rectangle's name must end in _row_col. Names that do not give row -1,
                // and the drop is then ignored.
                GetBoardRcFromName(rect.Name, out int boardR, out int boardC);

                if (boardR < 0)
                    return;

                SupplyUc.CiIdx ciIdx = e.Data.GetData("myFormat") as SupplyUc.CiIdx;
                MoveSupplies(ciIdx.Ci, ciIdx.Idx, boardR, boardC);
                ReloadSquares();
                // Any drop on a valid square ends a turn, even if MoveSupplies moved nothing.
                EndTurnActions();
            }
        }

        private void OnSwapDropAction(object arg1)
        {
            // Starts at over an hour, so the first swap drop always passes the one-second check.
            TimeSpan ts = new TimeSpan(1, 1, 1);
            if (mLastSwapDrop != null)
            {
                ts = DateTime.Now - (DateTime)mLastSwapDrop;
            }

            if (mIgnoreEvents || ts < new TimeSpan(0, 0, 1))
            {
                return;
            }

            DragEventArgs e = arg1 as DragEventArgs;
            if (e == null)
            {
                return;
            }

            // The time is recorded before the drop is handled, so even a drop that moves nothing
            // starts a new one-second window. The early returns above come before the guard is
            // set, so they never leave it true.
            mLastSwapDrop = DateTime.Now;
            mIgnoreEvents = true;

            if (e.Data.GetDataPresent("myFormat"))
            {
                if (e.Data.GetData("myFormat") is SupplyUc.CiIdx ciIdx)
                {
                    int itemLevel = CommodityItem.ToItemLevel(ciIdx.Ci.NameValue);
                    int val;
                    // Level 1 items move 6, level 2 move 5, and any other level moves 7. The
                    // amount is then capped by the HQ stock.
                    switch (itemLevel)
                    {
                        case 1:
                            val = 6;
                            break;
                        case 2:
                            val = 5;
                            break;
                        default:
                            val = 7;
                            break;
                    }

                    // Moves stock from the HQ entry with the same name into the dragged item. If
                    // the level-2 HQ entry has 3, all 3 move and it drops to 0.
                    CommodityItem ci = Utility.Work.GetHqList().GetName(ciIdx.Ci.NameValue);
                    if (ci != null && ci.AmountValue > 0)
                    {
                        val = Math.Min(val, ci.AmountValue);
                        ci.AmountValue = ci.AmountValue - val;
                        ciIdx.Ci.AmountValue += val;
                        FillSupplyUc(ciIdx.Ci.NameValue);
                        EndTurnActions();
                    }
                    else
                    {
                        // No HQ stock means no transfer and no turn is used.
                        Utility.PlaySecondSound(Utility.SOUND_ZZZT);
                    }
                }
            }

            mIgnoreEvents = false;
        }

        /// <summary>
        /// Refreshes only the first panel that holds the named item, checked in the order top,
        /// bottom, left, right. If no panel holds it, nothing is refreshed.
        /// </summary>
        private void FillSupplyUc(string aNameValue)
        {
            CommodityItem ci = supplyTopUc.GetItem(aNameValue);
            CommodityList hqList = Utility.Work.GetHqList();
            if (ci != null)
            {
                supplyTopUc.Fill(hqList, Utility.Work.CurrentTechL);
            }
            else if (supplyBottomUc.GetItem(aNameValue) != null)
            {
                supplyBottomUc.Fill(hqList, Utility.Work.CurrentTechL);
            }
            else if (supplyLeftUc.GetItem(aNameValue) != null)
            {
                supplyLeftUc.Fill(hqList, Utility.Work.CurrentTechL);
            }
            else if (supplyRightUc.GetItem(aNameValue) != null)
            {
                supplyRightUc.Fill(hqList, Utility.Work.CurrentTechL);
            }
        }

        private void GetBoardRcFromName(string name, out int boardR, out int boardC)
        {
            boardR = -1;
            boardC = -1;
            // Uses the last two parts, so extra underscores before them do not matter. "rect_2_1"
            // gives row 2, column 1. Fewer than two parts, or a part that is not a number, leaves
            // both at -1.
            string[] parts = name.Split(new char[] {'_'});
            if (parts.Length < 2)
            {
                return;
            }

            string rstr = parts[parts.Length - 2];
            string cstr = parts[parts.Length - 1];

            if (!int.TryParse(rstr, out int r) || !int.TryParse(cstr, out int c))
                return;

            boardR = r;
            boardC = c;
        }

        private void MoveSupplies(CommodityItem aCommodity, int aIdx, int aBoardR, int aBoardC)
        {
            Square sq = Utility.Work.Board.GetSquare(aBoardR, aBoardC);
            if (sq == null)
            {
                return;
            }

            Unit unit = sq.mUnit;
            // The unit holds one slot per category. If it has no slot for the dragged category,
            // nothing moves and the panel is not refreshed.
            CommodityItem destCi = unit.Commodities.GetCategory(aCommodity.Category);
            if (destCi == null)
                return;
            // When the slot holds a different item, its stock goes back to the supply pool under
            // its own name, with a zero entry created if needed. The slot is then renamed to the
            // dragged item and emptied.
            if (aCommodity.NameValue != destCi.NameValue)
            {
                CommodityItem trash = Utility.Work.SupplyCl.TheListValue.Find(x=> x.NameValue == destCi.NameValue && x.Category == destCi.Category);
                if (trash == null)
                {
                    Utility.Work.SupplyCl.AddItem(new CommodityItem(destCi.NameValue, 0, 999, 0, 0, destCi.Category));
                    trash = Utility.Work.SupplyCl[Utility.Work.SupplyCl.GetCount() - 1];
                }
                trash.AmountValue = trash.AmountValue + destCi.AmountValue;
                destCi.AmountValue = 0;
                destCi.NameValue = aCommodity.NameValue;
            }

            // Moves the smaller of the slot's free space and the dragged stock. A slot with cap 20
            // holding 5, with 30 dragged, takes 15.
            int amt = destCi.MaxValue - destCi.AmountValue;
            if (aCommodity.AmountValue < amt)
                amt = aCommodity.AmountValue;
            if (amt > 0)
            {
                destCi.AmountValue += amt;
                aCommodity.AmountValue -= amt;
                ReloadSquares();
            }

            // The dragged item's panel is refreshed even when nothing moved.
            FillSupplyUc(aCommodity.NameValue);
        }

        private void OnSizeChangedAction()
        {
            // Mouse events are blocked while the whole board is redrawn at the new size.
            mIgnoreEvents = true;
            WaitCursorReloadSquares();
            mIgnoreEvents = false;
        }

        private void OnScrollButtonAction(object arg1)
        {
            SquareDisplayBoardUc.ScrollType? stype = arg1 as SquareDisplayBoardUc.ScrollType?;
            if (stype == null)
            {
                return;
            }

            // The step and the edge test come from one calculation, so the move below is the step
            // that was checked. A refused scroll beeps and the view stays where it is.
            if (!OutofBoundsCheckHandler((SquareDisplayBoardUc.ScrollType)stype, out int xdir, out int ydir))
            {
                Console.Beep();
                return;
            }

            mIgnoreEvents = true;
            map1.UpperLeftPosition = new Point(map1.UpperLeftPosition.X + xdir, map1.UpperLeftPosition.Y + ydir);
            WaitCursorReloadSquares();
            mIgnoreEvents = false;
        }

        private void SdMouseMoveAction(object arg1)
        {
            // The handler does not check the flag, so this method does, and it does not update
            // help text during an action or a redraw.
            if (mIgnoreEvents)
                return;

            mIgnoreEvents = true;

            Point? displayPos = arg1 as Point?;
            // A cell outside the board clears the help text, and the flag is released on that path
            // too.
            if (!SetFromDisplayPos(displayPos, out int displayRow, out int displayCol, out int boardRow, out int boardCol,
                out Square sq))
            {
                logger.Info("SdMouseMoveAction:1: SetFromBoardPos failed, setting help1 to ''");
                mHelpLine1 = "";
                mHelpLine2 = "";
                UpdateHelpLines();
                mIgnoreEvents = false;
                return;
            }

            sq.SetHelpLines(out string line1, out string line2);

            mHelpLine1 = line1;
            mHelpLine2 = line2;
            UpdateHelpLines();

            mIgnoreEvents = false;
        }

        /// <summary>
        /// Left click only ends a turn, and only on a board square.
        /// </summary>
        private void LeftButtonUpAction(object arg1)
        {
            if (Utility.Work.mGameOver)
            {
                return;
            }

            // Each exit path below clears the guard. EndTurnActions also clears it when the year
            // ends.
            mIgnoreEvents = true;
            if (!SetFromDisplayPos(arg1 as Point?, out int displayRow, out int displayCol, out int boardRow, out int boardCol,
                out Square sq))
            {
                mIgnoreEvents = false;
                return;
            }

            EndTurnActions();

            mIgnoreEvents = false;
        }

        private void RightButtonUpAction(object arg1)
        {
            if (Utility.Work.mGameOver)
            {
                return;
            }

            mIgnoreEvents = true;
            if (!SetFromDisplayPos(arg1 as Point?, out int displayRow, out int displayCol, out int boardRow, out int boardCol,
                out _))
            {
                mIgnoreEvents = false;
                return;
            }

            // The square is looked up again from the board coordinates that SetFromDisplayPos
            // already resolved.
            Square sq = Utility.Work.Board.GetSquare(boardRow, boardCol);
            if (sq == null)
            {
                MessageBox.ShowError("Board Square " + boardRow + "," + boardCol + " not found");
                mIgnoreEvents = false;
                return;
            }

            if (sq.mUnit == null)
            {
                mIgnoreEvents = false;
                return;
            }

            // The gain is taken before the unit is removed from the square.
            int lgain = sq.mUnit.UnitGain(out int disperse);
            Unit.UnitType unitType = sq.mUnit.UType;
            sq.mUnit = null;
            // The share chooses the sound: above 0.9, above 0.5, or anything lower. A gain of 8
            // with 2 dispersed gives 0.8. If both are 0, the share is NaN and both tests fail, so
            // the last sound plays. The share uses the gain before any doubling.
            double gainShare = (lgain * 1.0) / (lgain + disperse);
            if (gainShare > 0.9)
            {
                Utility.SoundManager.StartSound(Utility.SOUND_YEAH);
            }
            else if (gainShare > 0.5)
            {
                Utility.SoundManager.StartSound(Utility.SOUND_CHOP);
            }
            else
            {
                Utility.SoundManager.StartSound(Utility.SOUND_CHICKEN);
            }

            ReloadSquares();
            // Blitz doubles the gain from tanks and Siege doubles the gain from artillery, as the
            // scenario labels show.
            if (Utility.Work.mScenarioName == Utility.SCEN_BLITZ && unitType == Unit.UnitType.TANK)
            {
                lgain = lgain * 2;
            }
            else if (Utility.Work.mScenarioName == Utility.SCEN_SIEGE && unitType == Unit.UnitType.ARTY)
            {
                lgain = lgain * 2;
            }

            UpdateWarProgress(Utility.Work.mFriendlyProgress + lgain, 0);

            EndTurnActions();
            mIgnoreEvents = false;
        }

        private void EndTurnActions()
        {
            int gain = 1;
            // Next(10) of 8 or 9 is a one-in-five chance each turn to lose 2 to 9 progress.
            if (Utility.rnd.Next(10) >= 8)
            {
                UpdateWarProgress(Utility.Work.mFriendlyProgress - (Utility.rnd.Next(8) + 2), 0);
                Utility.PlaySecondSound(Utility.SOUND_OUCH);
            }

            if (gain != 0)
            {
                ReloadSquares();
            }

            string reason;
            List<Utility.GameEndType> endTypes = Utility.Work.GetGameEndTypes();
            // When the year ends, the turn counter and the calendar do not advance. GameEnd takes
            // over instead.
            if (Utility.Work.Board.IsGameEnding(endTypes, out Utility.GameEndType endType, out reason))
            {
                GameEnd(endType, reason);
                mIgnoreEvents = false;
                return;
            }

            Utility.Work.mTurn++;
            // New units arrive every 3 turns, every 2 in season 1, and every 4 in season 3.
            int turnsPerArrival = 3;
            if (Utility.Work.mSeason == 1)
            {
                turnsPerArrival = 2;
            }
            else if (Utility.Work.mSeason == 3)
            {
                turnsPerArrival = 4;
            }

            if (Utility.Work.mTurn % turnsPerArrival == 0)
            {
                BringInNewUnit();
            }

            // The month goes up every 12 turns, and a season ends on its second month, so a season
            // is 24 turns. At turn 12 the month becomes 1. At turn 24 it passes 1, goes back to 0
            // and the season advances, with season production and refreshed panels.
            if (Utility.Work.mTurn != 0 && (Utility.Work.mTurn % 12) == 0) // 3* 4
            {
                Utility.Work.mMonth++;
                if (Utility.Work.mMonth > 1)
                {
                    Utility.Work.mMonth = 0;
                    Utility.Work.mSeason++;
                    DoSeasonProduction(Utility.Work.GetHqList(), Utility.Work.CurrentTechL, Utility.Work.mYear);
                    Utility.PlaySecondSound(Utility.SOUND_CHING);
                    FillSupplyUcs();
                    // Season 4 wraps to season 0 of the next year.
                    if (Utility.Work.mSeason >= 4)
                    {
                        Utility.Work.mSeason = 0;
                        Utility.Work.mYear++;
                    }
                }

                // The month is 0 here only just after a season change, so events are checked once
                // per season, for the new season and year. Their messages are shown only if there
                // are any.
                if (Utility.Work.mTurn != 0 && Utility.Work.mMonth == 0)
                {
                    List<ResultLine> rLines = new List<ResultLine>();
                    Utility.Work.Events.CheckEvents(map1.gc, rLines, FillSupplyUcs, Utility.Work.mYear, Utility.Work.mSeason);
                    if (rLines.Count > 0)
                    {
                        MessageBox.ShowF("Messages", rLines, ReportFont, false, System.Windows.Forms.MessageBoxButtons.OK, null);
                    }
                }
            }

            mHumanPlayer = Utility.Work.Players.GetSide(Utility.Side.WHITE);
            SetSeasonYearLabels();
        }

        private void BringInNewUnit()
        {
            int row, col;
            CommodityList cl = new CommodityList();
            // Picks a random empty square. When the board is full, no unit arrives this turn.
            DetermineBoardEntryLocation(out row, out col);
            if (row < 0)
                return;
            // Fills cl with the new unit's commodities as a side effect, so it must run before the
            // Unit is built.
            Unit.UnitType unitType = DetermineNewUnitType(cl);
            Unit newUnit = new Unit(new Point(col * 150, row * 150), unitType, Unit.Area.LOCAL, cl);
            Utility.Work.Board.Squares[row][col].mUnit = newUnit;
            ReloadSquares();
        }

        private Unit.UnitType DetermineNewUnitType(CommodityList cl)
        {
            // The unit type comes from a range item chosen from the current tech. A new item is
            // built from each of the range's commodities, so the range's own list is not changed
            // here.
            UnitRangeItem ri = Utility.UnitRange.SelectRangeItemFromList(Utility.Work.CurrentTechL);
            Unit.UnitType uType = ri.UTypeValue;

            List<string> choices = Utility.Work.CurrentTechL.GetAvailableForeignTypes();
            List<string> supports = Utility.Work.CurrentTechL.GetAvailableSupportTypes();

            foreach (CommodityItem item in ri.CommoditiesValue)
            {
                cl.AddItem(new CommodityItem(item));
            }

            // Next(100) above 60 is 39 in 100. When foreign types are available, that is the
            // chance of switching to foreign items.
            if (choices.Count > 0 && Utility.rnd.Next(100) > 60)
            {
                cl.ReplaceItemWithForeign(choices);
            }

            cl.AddSupportItems(supports);
            // Next(100) above 5 is 94 in 100. Each item hit this way is scaled to 30 to 79
            // percent, truncated. An amount of 20 with a roll of 10 gives 0.40 × 20 = 8.
            foreach (CommodityItem item in cl)
            {
                
                if (Utility.rnd.Next(100) > 5)
                {
                    double mult = (Utility.rnd.Next(50) + 30) / (100.0);
                    item.AmountValue = (int)(mult * item.AmountValue);
                }

            }
            return uType;
        }

        /// <summary>
        /// Every empty square is equally likely. If there are none, both outputs are -1.
        /// </summary>
        private void DetermineBoardEntryLocation(out int aR, out int aC)
        {
            List<Square> lst = new List<Square>();
            for (int r = 0; r < Utility.Work.Board.Squares.Count; r++)
            {
                var row = Utility.Work.Board.Squares[r];
                for (int c = 0; c < row.Count; c++)
                {
                    if (row[c].mUnit == null)
                        lst.Add(row[c]);
                }
            }

            if (lst.Count < 1)
            {
                aR = -1;
                aC = -1;
                return;
            }

            int idx = Utility.rnd.Next(lst.Count);
            aR = lst[idx].Row;
            aC = lst[idx].Col;
        }

        private void GameEnd(Utility.GameEndType aEndType, string reason)
        {
            // Passes 3, so GetStrategicProgress judges three years in a row. The result becomes
            // the current year's entry in the victory record.
            string strategic = GetStrategicProgress(3, aEndType, Utility.Work.VictoryProgressL);
            Utility.Work.VictoryProgressL.UpdateYearStatus(Utility.Work.mYear, strategic);
            // Applause for the strong outcomes, a bell for a plain VICTORY, and the defeat sound
            // for everything else, including Harsh Armistice, Inconclusive and Wreckage.
            if (strategic == "Advantage" || strategic == "Won the War" || strategic == "Favorable Armistice")
            {
                Utility.PlaySecondSound(Utility.SOUND_APPLAUSE);
            }
            else if (strategic == "VICTORY")
            {
                Utility.PlaySecondSound(Utility.SOUND_BELL);
            }
            else
            {
                Utility.PlaySecondSound(Utility.SOUND_DEFEAT);
            }
            GameEndCommon(strategic, reason);
        }

        /// <summary>
        /// Turns the year's result into a result string. WAR_LOST gives "Wreckage". A win after
        /// aInARow-1 earlier wins gives "Advantage", or "Won the War" once "Advantage" is on
        /// record. Repeated "Inconclusive" years before a defeat give "DEFEAT". From 1945, a win
        /// gives an armistice or "Won the War" and anything else gives "DEFEAT".
        /// </summary>
        private string GetStrategicProgress(int aInARow, Utility.GameEndType aEndType,
            VictoryProgressList aVictoryProgressL)
        {
            if (aEndType == Utility.GameEndType.WAR_LOST)
                return "Wreckage";

            if (aEndType == Utility.GameEndType.CAMPAIGN_WON)
            {
                int cnt = aVictoryProgressL.GetCount();
                // GameEnd passes 3, so it never takes this branch or the two-year branch for
                // inconclusive years.
                if (aInARow == 2 && cnt > 1 && aVictoryProgressL[cnt - 2].ResultValue == "VICTORY")
                {
                    if (aVictoryProgressL.GetResult("Advantage") != null)
                        return "Won the War";
                    return "Advantage";
                }

                if (aInARow == 3 && cnt > 2)
                {
                    // The last entry is this year's, added when the year started, so these are the
                    // two years before it. VICTORY, VICTORY and then a win gives "Advantage". Two
                    // more plain victories are then needed for "Won the War", because "Advantage"
                    // is not "VICTORY".
                    VictoryProgressItem v2 = aVictoryProgressL[cnt - 2];
                    VictoryProgressItem v3 = aVictoryProgressL[cnt - 3];
                    bool adv = aVictoryProgressL.GetResult("Advantage") != null;
                    if (v2.ResultValue == "VICTORY" && v3.ResultValue == "VICTORY")
                    {
                        if (adv)
                            return "Won the War";
                        return "Advantage";
                    }

                    if (Utility.Work.mYear >= Utility.END_YEAR)
                    {
                        if (aEndType == Utility.GameEndType.CAMPAIGN_WON)
                        {
                            if (adv)
                                return "Favorable Armistice";

                            return "Harsh Armistice";
                        }
                        // Cannot be reached, because this block only runs for CAMPAIGN_WON.
                        return "DEFEAT";
                    }
                }

                // Any other win is a plain VICTORY, including every win with fewer than three
                // entries on record.
                return "VICTORY";
            }

            // Three inconclusive years in a row give DEFEAT. Otherwise this case, and any other
            // end type, goes on to the year test below.
            if (aEndType == Utility.GameEndType.CAMPAIGN_INCONCLUSIVE)
            {
                int cnt = aVictoryProgressL.GetCount();
                if (aInARow == 2 && cnt > 1 && aVictoryProgressL[cnt - 2].ResultValue == "Inconclusive")
                {
                    return "DEFEAT";
                }

                if (aInARow == 3 && cnt > 2)
                {
                    VictoryProgressItem v2 = aVictoryProgressL[cnt - 2];
                    VictoryProgressItem v3 = aVictoryProgressL[cnt - 3];
                    if (v2.ResultValue == "Inconclusive" && v3.ResultValue == "Inconclusive")
                    {
                        return "DEFEAT";
                    }
                }
            }

            if (aEndType == Utility.GameEndType.CAMPAIGN_WON && (Utility.Work.mYear >= Utility.END_YEAR))
            {
                return "Won the War";
            }

            // From END_YEAR on, a year that is not won counts as defeat.
            if (Utility.Work.mYear >= Utility.END_YEAR)
                return "DEFEAT";

            return "Inconclusive";
        }

        /// <summary>
        /// Marks the game over. It applies all four seasons' events for the year, moves to next
        /// year's season 0, applies its events and saves, so Load Game continues from the next
        /// year. The cover then hides the board.
        /// </summary>
        private void GameEndCommon(string aStrategic, string reason)
        {
            // Set first, so UpdateEvacuation below shows GAME OVER and the save records a finished
            // year.
            Utility.Work.mGameOver = true;
            List<ResultLine> lines = new List<ResultLine>();
            for (int i = 0; i < 4; i++)
            {
                Utility.Work.Events.CheckEvents(map1.gc, lines, FillSupplyUcs, Utility.Work.mYear, i);
            }

            // The year moves on before the save, so a saved finished game already holds the next
            // year and the tech of its season 0.
            Utility.Work.mYear++;
            Utility.Work.mSeason = 0;
            Utility.Work.Events.CheckEvents(map1.gc, lines, FillSupplyUcs, Utility.Work.mYear, 0);
            if (lines.Count > 0)
            {
                MessageBox.ShowF("Messages", lines, ReportFont, false, System.Windows.Forms.MessageBoxButtons.OK, null);
            }

            // The save includes the advanced year and the tech after the replay, which
            // LoadGameAction relies on to continue.
            SaveGameAction(null);
            List<ResultLine> results = EndGameHeaderLines(aStrategic, reason);

            UpdateEvacuation();
            MessageBox.Show("Game over", results, null, true, System.Windows.Forms.MessageBoxButtons.OK, new Font("Arial", 24));

            cover.Visibility = System.Windows.Visibility.Visible;
            // With the bar hidden and the cover shown, the board stays hidden until Load Game or a
            // new game.
            warProgress.Visibility = System.Windows.Visibility.Hidden;
        }

        private List<ResultLine> EndGameHeaderLines(string aStrategic, string reason)
        {
            CommonLib.ResultBox.CenterState center = CommonLib.ResultBox.CenterState.Center;
            List<ResultLine> lines;
            // The message text is chosen from the outcome string. The first line is the end
            // reason, in blue for good results, orchid for Inconclusive, and dark red for losses.
            // The default covers "DEFEAT" and any other string. Outcomes that continue the war
            // tell the player to Load Game.
            switch (aStrategic)
            {
                case "Won the War":
                    lines = new List<ResultLine>
                    {
                        new ResultLine(reason, System.Drawing.Brushes.Blue, center),
                        new ResultLine(),
                        new ResultLine("Our enemies are been sufficiently beaten. They surrendered unconditionally!", System.Drawing.Brushes.Black, center),
                        new ResultLine(),
                        new ResultLine("Your war is over.", System.Drawing.Brushes.Black, center),
                        new ResultLine(),
                    };
                    break;
                case "Favorable Armistice":
                    lines = new List<ResultLine>
                    {
                        new ResultLine(reason, System.Drawing.Brushes.Blue, center),
                        new ResultLine(),
                        new ResultLine("Our enemies are worn down enough to accept an Armistice favorable to us!", System.Drawing.Brushes.Black, center),
                        new ResultLine(),
                        new ResultLine("Your war is over.", System.Drawing.Brushes.Black, center),
                        new ResultLine(),
                    };
                    break;
                case "Harsh Armistice":
                    lines = new List<ResultLine>
                    {
                        new ResultLine(reason, System.Drawing.Brushes.Blue, center),
                        new ResultLine(),
                        new ResultLine("Both sides are battered and bruised.", System.Drawing.Brushes.Black, center),
                        new ResultLine("The Armistice is harsh to us, but we survived.", System.Drawing.Brushes.Black, center),
                        new ResultLine(),
                        new ResultLine("Your war is over.", System.Drawing.Brushes.Black, center),
                        new ResultLine(),
                    };
                    break;
                case "Advantage":
                    lines = new List<ResultLine>
                    {
                        new ResultLine(reason, System.Drawing.Brushes.Blue, center),
                        new ResultLine(),
                        new ResultLine("One enemy surrendered! We have the advantage now.", System.Drawing.Brushes.Black, center),
                        new ResultLine(),
                        new ResultLine("Click Load Game to start the next year.", System.Drawing.Brushes.Black, center),
                        new ResultLine(),
                    };
                    break;
                case "VICTORY":
                    lines = new List<ResultLine>
                    {
                        new ResultLine(reason, System.Drawing.Brushes.Blue, center),
                        new ResultLine(),
                        new ResultLine("They have broken off and retreated.", System.Drawing.Brushes.Black, center),
                        new ResultLine(),
                        new ResultLine("Click Load Game to start the next year.", System.Drawing.Brushes.Black, center),
                        new ResultLine(),
                    };
                    break;
                case "Inconclusive":
                    lines = new List<ResultLine>
                    {
                        new ResultLine(reason, System.Drawing.Brushes.DarkOrchid, center),
                        new ResultLine(),
                        new ResultLine("Winter closes down the year's operations.", System.Drawing.Brushes.Black, center),
                        new ResultLine(),
                        new ResultLine("Click Load Game to start the next year.", System.Drawing.Brushes.Black, center),
                        new ResultLine(),
                    };
                    break;
                case "Wreckage":
                    lines = new List<ResultLine>
                    {
                        new ResultLine(reason, System.Drawing.Brushes.DarkRed, center),
                        new ResultLine(),
                        new ResultLine("Our leaders have surrendered and the Refit Center is wreckage.", System.Drawing.Brushes.Black, center),
                        new ResultLine(),
                        new ResultLine(),
                    };
                    break;
                default:
                    lines = new List<ResultLine>
                    {
                        new ResultLine(reason, System.Drawing.Brushes.DarkRed, center),
                        new ResultLine(),
                        new ResultLine("Without at least occasional successes, the war effort has collapsed.", System.Drawing.Brushes.Black, center),
                        new ResultLine(),
                        new ResultLine("Our leaders have surrendered and the Refit Center is wreckage.", System.Drawing.Brushes.Black, center),
                        new ResultLine(),
                        new ResultLine(),
                    };
                    break;
            }
            return lines;
        }

        /// <summary>
        /// The form map1 takes as its callback. It uses the same test and throws the steps away.
        /// </summary>
        private bool OutofBoundsCheckHandler(SquareDisplayBoardUc.ScrollType aStype)
        {
            int xdir = 0, ydir = 0;
            return OutofBoundsCheckHandler(aStype, out xdir, out ydir);
        }

        /// <summary>
        /// Scroll step per button: a fifth of the visible rows or columns but at least one, or half
        /// for the double buttons. It returns false when the view has already passed the edge in
        /// that direction.
        /// The view can still go one step past the edge, since the step itself is not clamped.
        /// </summary>
        private bool OutofBoundsCheckHandler(SquareDisplayBoardUc.ScrollType aStype, out int xdir, out int ydir)
        {
            xdir = 0;
            ydir = 0;
            int qcols = Math.Max(1, map1.NumVisibleCols / 5);
            int hcols = map1.NumVisibleCols / 2;
            int qrows = Math.Max(1, map1.NumVisibleRows / 5);
            int hrows = map1.NumVisibleRows / 2;

            if (aStype == SquareDisplayBoardUc.ScrollType.UP_RIGHT_DOUBLE ||
                aStype == SquareDisplayBoardUc.ScrollType.DOWN_RIGHT_DOUBLE)
                xdir = hcols;
            else if (aStype == SquareDisplayBoardUc.ScrollType.UP_LEFT_DOUBLE ||
                     aStype == SquareDisplayBoardUc.ScrollType.DOWN_LEFT_DOUBLE)
                xdir = -hcols;
            else if (aStype == SquareDisplayBoardUc.ScrollType.RIGHT ||
                     aStype == SquareDisplayBoardUc.ScrollType.UP_RIGHT1 ||
                     aStype == SquareDisplayBoardUc.ScrollType.UP_RIGHT2 ||
                     aStype == SquareDisplayBoardUc.ScrollType.DOWN_RIGHT1 ||
                     aStype == SquareDisplayBoardUc.ScrollType.DOWN_RIGHT2)
                xdir = qcols;

            else if (aStype == SquareDisplayBoardUc.ScrollType.LEFT ||
                     aStype == SquareDisplayBoardUc.ScrollType.UP_LEFT1 ||
                     aStype == SquareDisplayBoardUc.ScrollType.UP_LEFT2 ||
                     aStype == SquareDisplayBoardUc.ScrollType.DOWN_LEFT1 ||
                     aStype == SquareDisplayBoardUc.ScrollType.DOWN_LEFT2)
                xdir = -qcols;

            if (aStype == SquareDisplayBoardUc.ScrollType.UP_RIGHT_DOUBLE ||
                aStype == SquareDisplayBoardUc.ScrollType.UP_LEFT_DOUBLE)
                ydir = -hrows;

            else if (aStype == SquareDisplayBoardUc.ScrollType.DOWN_LEFT_DOUBLE ||
                     aStype == SquareDisplayBoardUc.ScrollType.DOWN_RIGHT_DOUBLE)
                ydir = hrows;

            else if (aStype == SquareDisplayBoardUc.ScrollType.DOWN ||
                     aStype == SquareDisplayBoardUc.ScrollType.DOWN_LEFT1 ||
                     aStype == SquareDisplayBoardUc.ScrollType.DOWN_LEFT2 ||
                     aStype == SquareDisplayBoardUc.ScrollType.DOWN_RIGHT1 ||
                     aStype == SquareDisplayBoardUc.ScrollType.DOWN_RIGHT2)
                ydir = qrows;

            else if (aStype == SquareDisplayBoardUc.ScrollType.UP ||
                     aStype == SquareDisplayBoardUc.ScrollType.UP_LEFT1 ||
                     aStype == SquareDisplayBoardUc.ScrollType.UP_LEFT2 ||
                     aStype == SquareDisplayBoardUc.ScrollType.UP_RIGHT1 ||
                     aStype == SquareDisplayBoardUc.ScrollType.UP_RIGHT2)
                ydir = -qrows;

            // Diagonal types set both steps, and the test is made per axis, so one axis past its
            // edge refuses the whole move. With 10 columns, 5 visible and origin X 5, the step is
            // 1: 5 > 5 fails, so the move is allowed to X 6, and the next one is refused.
            if (xdir > 0 && map1.UpperLeftPosition.X > map1.NumCols - map1.NumVisibleCols ||
                xdir < 0 && map1.UpperLeftPosition.X < 0 ||
                ydir > 0 && map1.UpperLeftPosition.Y > map1.NumRows - map1.NumVisibleRows ||
                ydir < 0 && map1.UpperLeftPosition.Y < 0)
                return false;
            return true;
        }

        private void WaitCursorReloadSquares()
        {
            // The finally block restores the normal cursor even if the redraw throws.
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                ReloadSquares();
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Point here is System.Drawing.Point, with X as the column and Y as the row. Every output
        /// starts at -1 or null. The method returns false when there is no position or no board
        /// square at the converted point.
        /// </summary>
        private bool SetFromDisplayPos(Point? aDisplayPos, out int aDisplayRow, out int aDisplayCol, out int aBoardRow,
            out int aBoardCol, out Square sq)
        {
            aDisplayRow = -1;
            aDisplayCol = -1;
            aBoardRow = -1;
            aBoardCol = -1;
            sq = null;
            if (aDisplayPos == null)
                return false;
            Point displayPt = aDisplayPos.Value;
            aDisplayRow = displayPt.Y;
            aDisplayCol = displayPt.X;

            Point boardPt = map1.DisplayToBoardCoord(aDisplayRow, aDisplayCol);

            aBoardCol = boardPt.X;
            aBoardRow = boardPt.Y;
            sq = Utility.Work.Board.GetSquare(aBoardRow, aBoardCol);
            if (sq == null)
                return false;

            return true;
        }

        private void UpdateHelpLines()
        {
            // Writes only when the text changes, so repeated mouse moves over one square do not
            // reset the label.
            if (mHelpLine1 != ((string)help1Lbl.Content))
            {
                help1Lbl.Content = mHelpLine1;
            }
        }

        private string GetSquareLabelName(int aRow, int aCol)
        {
            // Must match the names used when labels are created, because DrawSquare removes them
            // by name.
            return "Lbl" + aRow + "_" + aCol;
        }

        private string GetSquareTypeImageName(int aRow, int aCol)
        {
            return "TypeImage" + aRow + "_" + aCol;
        }

        private int ZoomLevelToPixSize()
        {
            // Levels 1 to 3 all give 300 and level 4 gives 400. Any other value also gives 300.
            switch (Utility.ZoomLevel)
            {
                case 1:
                    return 300;
                case 2:
                    return 300;
                case 3:
                    return 300;
                case 4:
                    return 400;
            }

            return 300;
        }

        private void UpdateEvacuation()
        {
            int goal =  Utility.ScenarioList.IslandSizeValue;
            string msg = "Click and drag a supply to a unit to fill";
            if (Utility.Work.mGameOver)
            {
                msg = msg + " --- GAME OVER";
            }


            // Turns green only when the evacuated count is greater than the island size from the
            // scenario list. A new game starts it at 0.
            Brush myColor = Utility.Work.mEvacuated > goal ? Brushes.Green : Brushes.Black;

            SetLargeLine(msg, myColor);
        }

        private void SetLargeLine(string aText, Brush aBrush)
        {
            largeLbl.Content = aText;
            largeLbl.Foreground = aBrush;
        }

        private void SetCommandEnable(bool aIsEnabled, bool aIncludePass, Visibility aVisibility = Visibility.Visible)
        {
        }

        private void ReloadSquares()
        {
            // Every cell goes through DrawSquareGr, so drawing changes belong there.
            map1.RedrawAllSquares(DrawSquareGr);
        }

        public void DrawSquareGr(RectCanvas aRc, int aRow, int aCol, int aDrawRow, int aDrawCol, bool aClearExisting)
        {
            int pix = ZoomLevelToPixSize();
            // Cells outside the visible area get a dark slate filler label, placed by grid row and
            // column.
            if (map1.DrawCoordIsOffScreen(aDrawRow, aDrawCol))
            {
                Label l = CreateSquareLabel("hold_" + aDrawRow + "_" + aDrawCol, pix, FontWeights.Normal, Brushes.DarkSlateBlue, 1.0);
                aRc.Children.Add(l);
                Grid.SetColumn(l, aDrawCol);
                Grid.SetRow(l, aDrawRow);

                return;
            }

            Square sq = Utility.Work.Board.GetSquare(aRow, aCol);
            if (sq == null)
                return;
            double opacity = 1.0;
            // An empty square draws nothing. A unit's rectangle is placed at fixed offsets of 600
            // per draw column and 300 per draw row.
            if (sq.mUnit != null)
            {
                var rect = sq.mUnit.CreateLocalUnitRect(aRow, aCol);
                if (rect != null)
                {
                    rect.Opacity = opacity;
                    aRc.AddShapeToCanvas(rect, aDrawCol*600, aDrawRow*300, 0, out string errmsg);
                }
            }
        }

        public void oldDrawSquareGr(Grid aGr, int aRow, int aCol, int aDrawRow, int aDrawCol, bool aClearExisting)
        {
            int pix = ZoomLevelToPixSize();
            if (map1.DrawCoordIsOffScreen(aDrawRow, aDrawCol))
            {
                Label l = CreateSquareLabel("hold_" + aDrawRow + "_" + aDrawCol, pix, FontWeights.Normal, Brushes.DarkSlateBlue, 1.0);
                aGr.Children.Add(l);
                Grid.SetColumn(l, aDrawCol);
                Grid.SetRow(l, aDrawRow);

                return;
            }

            Square sq = Utility.Work.Board.GetSquare(aRow, aCol);
            // Uses a Grid instead of a canvas. A missing square gets a dark blue filler label
            // instead of being skipped.
            if (sq == null)
            {
                Label l = CreateSquareLabel("hold_" + aDrawRow + "_" + aDrawCol, pix, FontWeights.Normal, Brushes.DarkBlue, 1.0);
                aGr.Children.Add(l);
                Grid.SetColumn(l, aDrawCol);
                Grid.SetRow(l, aDrawRow);

                return;
            }

            double opacity = 1.0;
            var rect = sq.mUnit.CreateLocalUnitRect(aRow, aCol);
            if (rect != null)
            {
                rect.Opacity = opacity;
                aGr.Children.Add(rect);
                Grid.SetColumn(rect, aDrawCol);
                Grid.SetRow(rect, aDrawRow);
            }
        }

        private Label CreateSquareLabel(string aName, int pixSize, FontWeight aFontWeight, Brush aBackground,
            double aOpacity)
        {
            // Width is twice the height, matching the cell shape set when map1 is initialised.
            Label result = new Label
            {
                Name = aName,
                Content = "",
                FontSize = 8,
                Width = pixSize * 2,
                Height = pixSize,
                FontWeight = aFontWeight,
                Padding = new Thickness(0.0, 0.0, 0.0, 0.0),
                Background = aBackground,
                Opacity = aOpacity,
            };
            return result;
        }

        public void DrawSquare(RectCanvas aGc, int aRow, int aCol, int aDrawRow, int aDrawCol, bool aClearExisting)
        {
            if (map1.DrawCoordIsOffScreen(aDrawRow, aDrawCol))
            {
                return;
            }

            Square sq = Utility.Work.Board.GetSquare(aRow, aCol);
            if (sq == null)
                return;
            string errMsg;

            int localPixSize = ZoomLevelToPixSize();
            // Removes the old label and type image by name before redrawing, so repeated draws do
            // not stack shapes.
            if (aClearExisting)
            {
                string itemName = GetSquareLabelName(aRow, aCol);
                aGc.RemoveLabelByName(itemName);
                itemName = GetSquareTypeImageName(aRow, aCol);
                aGc.RemoveShapeByName(itemName);
            }

            // Position is the draw cell times the zoom pixel size, so at zoom 4 draw cell (1,2) is
            // at x 800, y 400.
            int x = aDrawCol * localPixSize;
            int y = aDrawRow * localPixSize;
            double opacity;
            Rectangle rect = sq.GetSquareImage(localPixSize,GetSquareTypeImageName(aRow, aCol), out opacity);
            if (rect != null)
            {
                rect.Opacity = opacity;
                if (!aGc.AddShapeToCanvas(rect, x, y, 1, out errMsg))
                {
                    logger.Error("DrawSquare: Failed to add rect='" + rect.Name + " to gc at x=" + x + ",y=" + y +
                                 ", errmsg=" + errMsg);
                }
            }
        }

        private BitmapImage CreateBoardBitmap()
        {
            // Truncates the control's size to whole pixels. The bitmap is blank apart from a 2 × 2
            // red mark at (110,110).
            int w = (int) map1.ActualWidth;
            int h = (int) map1.ActualHeight;
            var bmp = new System.Drawing.Bitmap(w, h);

            bmp.SetPixel(110, 110, System.Drawing.Color.Red);
            bmp.SetPixel(110, 111, System.Drawing.Color.Red);
            bmp.SetPixel(111, 110, System.Drawing.Color.Red);
            bmp.SetPixel(111, 111, System.Drawing.Color.Red);
            return ToBitmapImage(bmp);
        }

        private System.Drawing.Bitmap BitmapImage2Bitmap(BitmapImage bitmapImage)
        {
            using (MemoryStream outStream = new MemoryStream())
            {
                BmpBitmapEncoder enc = new BmpBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create(bitmapImage));
                enc.Save(outStream);
                // Bitmap(Stream) needs its stream to stay open, so a second copy is made that
                // stays valid after the using block disposes the stream.
                var bmp = new System.Drawing.Bitmap(outStream);
                return new System.Drawing.Bitmap(bmp);
            }
        }

        public static BitmapImage ToBitmapImage(System.Drawing.Bitmap bitmap)
        {
            using (MemoryStream memory = new MemoryStream())
            {
                bitmap.Save(memory, System.Drawing.Imaging.ImageFormat.Png);
                // Rewinds the stream so the decoder reads the PNG from the start.
                memory.Position = 0;
                BitmapImage bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = memory;
                // OnLoad reads the whole stream during EndInit, so the stream can be disposed
                // afterwards. Freeze makes the image read-only and usable from other threads.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();
                bitmapImage.Freeze();
                return bitmapImage;
            }
        }
    }
}
