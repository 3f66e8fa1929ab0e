/*
 * Checks RefitLib game rules on small hand-built objects: loading a missing or empty save, the
 * gain from releasing a unit, the yearly victory record, which results end the war, which
 * technologies are offered, and the units a new board starts with. Each test builds its own data,
 * so none depends on another.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using RefitLib;
using Xunit;

namespace RefitLib.Tests
{
    public class RulesTests
    {
        [Fact]
        public void LoadGameFailsOnAMissingOrEmptySave()
        {
            // A random name in the temp folder gives a file that does not exist yet. The first
            // ReadFile sees a missing save, and the second sees an empty one after it is written,
            // and both must return false.
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Assert.False(new WorkingValues().ReadFile(path, false));
            File.WriteAllText(path, "");
            Assert.False(new WorkingValues().ReadFile(path, false));
            File.Delete(path);
        }

        /// <summary>
        /// Builds an INF unit at (0,0) with 6 of 6 Troop1 and aWeaponAmount of a maximum 4 Weapon2.
        /// </summary>
        private static Unit TroopAndWeaponUnit(int aWeaponAmount)
        {
            CommodityList cargo = new CommodityList();
            cargo.AddItem(new CommodityItem("Troop1", 6, 6, 0, 0, "Troop"));
            cargo.AddItem(new CommodityItem("Weapon2", aWeaponAmount, 4, 0, 0, "Weapon"));
            return new Unit(new Point(0, 0), Unit.UnitType.INF, Unit.Area.LOCAL, cargo);
        }

        [Fact]
        public void ReleasingAUnitGainsFullyOnlyForFullSlotsOfTheWantedItems()
        {
            // Troop1 is worth 6 and Weapon2 8; a wrong item or a part-filled slot halves its worth.
            Assert.Equal((14, 0), (TroopAndWeaponUnit(4).UnitGain(out int minus), minus));

            Unit wrongItem = TroopAndWeaponUnit(4);
            // Renaming the troop slot through GetCategory changes the unit's own cargo. The gain
            // drops from 14 to 12, and the out value becomes 4.
            wrongItem.Commodities.GetCategory("Troop").NameValue = "Troop2";
            Assert.Equal((4 + 8, 4), (wrongItem.UnitGain(out minus), minus));

            // With only 2 of 4 Weapon2 the slot is part-filled, so the total is 6 + 4 = 10, with 4
            // in the out value.
            Assert.Equal((6 + 4, 4), (TroopAndWeaponUnit(2).UnitGain(out minus), minus));
        }

        [Fact]
        public void VictoryHistoryRecordsOneResultAYear()
        {
            // Recording 1938 again replaces its result instead of adding an entry. The count stays
            // 2, 1938 reads Victory, 1939 keeps index 1, and a result that no year holds gives
            // null.
            VictoryProgressList history = new VictoryProgressList();
            history.UpdateYearStatus(1938, VictoryProgressItem.RESULT_INPROGRESS);
            history.UpdateYearStatus(1939, VictoryProgressItem.RESULT_INPROGRESS);
            history.UpdateYearStatus(1938, VictoryProgressItem.RESULT_VICTORY);

            Assert.Equal(2, history.GetCount());
            Assert.Equal(1938, history.GetResult(VictoryProgressItem.RESULT_VICTORY).YearValue);
            Assert.Equal(1939, history[1].YearValue);
            Assert.Null(history.GetResult(VictoryProgressItem.RESULT_DEFEAT));
        }

        [Fact]
        public void OnlyTheFiveFinalResultsEndTheWar()
        {
            string[] over = { VictoryProgressItem.RESULT_DEFEAT, VictoryProgressItem.RESULT_WRECKAGE,
                VictoryProgressItem.RESULT_WARWIN, VictoryProgressItem.RESULT_ARMISTICE,
                VictoryProgressItem.RESULT_HARSH_ARMISTICE };
            string[] goingOn = { VictoryProgressItem.RESULT_VICTORY, VictoryProgressItem.RESULT_ADVANTAGE,
                VictoryProgressItem.RESULT_INCONCLUSIVE, VictoryProgressItem.RESULT_INPROGRESS };
            // Each result doubles as the assert message, so a failure names the misjudged result.
            foreach (string result in over)
            {
                Assert.True(new VictoryProgressItem(1940, "Advance", result, 0).IsWarOver(), result);
            }
            foreach (string result in goingOn)
            {
                Assert.False(new VictoryProgressItem(1940, "Advance", result, 0).IsWarOver(), result);
            }
        }

        [Fact]
        public void TechListOffersOnlyWhatHasBeenIntroduced()
        {
            // Only intro and prod items count, so Trans3 and Fuel0 drop out. Arty3 gives the
            // foreign type Arty and Food0 the support type Food. Troop0 is in neither type list
            // but is still among the introduced or produced items, which keep list order.
            TechList techL = new TechList(new List<TechItem> {
                new TechItem("Arty3", "unused", TechItem.AVAIL_INTRO),
                new TechItem("Trans3", "unused", TechItem.AVAIL_NONE),
                new TechItem("Food0", "unused", TechItem.AVAIL_PROD),
                new TechItem("Fuel0", "unused", TechItem.AVAIL_NONE),
                new TechItem("Troop0", "unused", TechItem.AVAIL_PROD),
            }, -1, "unused");

            Assert.Equal(new List<string> { "Arty" }, techL.GetAvailableForeignTypes());
            Assert.Equal(new List<string> { "Food" }, techL.GetAvailableSupportTypes());
            Assert.Equal(new[] { "Arty3", "Food0", "Troop0" }, techL.GetAllIntroOrProd().ConvertAll(x => x.NameValue));
        }

        [Fact]
        public void NewBoardHasTheThreeStartingUnitsInTheFirstColumn()
        {
            Unit.UnitType[] types = { Unit.UnitType.INF, Unit.UnitType.TANK, Unit.UnitType.ARTY };
            int made = 0;
            GameBoard board = new GameBoard();
            // The callback runs once per starting unit and advances the captured counter, so row 0
            // gets INF with 1 Troop0, row 1 TANK with 2, and row 2 ARTY with 3.
            board.CreateBoard(3, 3, new AtlantisScenarioItem(), cargo => {
                cargo.AddItem(new CommodityItem("Troop0", made + 1, 6, 0, 0, "Troop"));
                return types[made++];
            });

            for (int row = 0; row < 3; row++)
            {
                Unit unit = board.GetSquare(row, 0).mUnit;
                Assert.Equal(types[row], unit.UType);
                Assert.Equal(row + 1, unit.Commodities.GetName("Troop0").AmountValue);
                Assert.Null(board.GetSquare(row, 1).mUnit);
                Assert.Null(board.GetSquare(row, 2).mUnit);
            }
            // Squares outside the 3 by 3 board, on either axis, give null rather than throwing.
            Assert.Null(board.GetSquare(-1, 0));
            Assert.Null(board.GetSquare(3, 0));
            Assert.Null(board.GetSquare(0, 3));
        }
    }
}
