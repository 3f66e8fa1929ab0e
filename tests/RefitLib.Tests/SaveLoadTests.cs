/*
 * Saves a WorkingValues with a value in each part of the game state and reads it back into a fresh
 * WorkingValues. It then checks that each part survives: the date and progress fields, the HQ
 * commodities, the board, the technology list, the events and the victory history.
 */
using System.Collections.Generic;
using System.IO;
using RefitLib;
using Xunit;

namespace RefitLib.Tests
{
    public class SaveLoadTests
    {
        [Fact]
        public void WriteFileThenReadFileRestoresTheGame()
        {
            WorkingValues saved = new WorkingValues();
            saved.mYear = 1939;
            saved.mSeason = 2;
            saved.mMonth = 1;
            saved.mTurn = 7;
            saved.mFriendlyProgress = 42;
            saved.mScenarioName = "camp1938";
            CommodityList hq = new CommodityList();
            hq.AddItem(new CommodityItem("Troop1", 5, 9, 1, 2, "Troop"));
            saved.Players.AddItem(new PlayerItem(Utility.Side.WHITE, "Player 1", hq));
            // The callback returns TANK with 3 Tankc2 for every starting unit, so each
            // first-column square holds the same cargo. Row 2 is the one checked below.
            saved.Board.CreateBoard(3, 3, new AtlantisScenarioItem(), cargo => {
                cargo.AddItem(new CommodityItem("Tankc2", 3, 4, 0, 0, "Tank"));
                return Unit.UnitType.TANK;
            });
            saved.CurrentTechL.AddItem(new TechItem("Arty3", "Arty", TechItem.AVAIL_INTRO));
            saved.Events.AddItem(new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, true, 1939, 1, "Arty3", "", 2, "Guns", ""));
            saved.VictoryProgressL.UpdateYearStatus(1938, VictoryProgressItem.RESULT_VICTORY);

            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Assert.True(saved.WriteFile(path));
            WorkingValues read = new WorkingValues();
            Assert.True(read.ReadFile(path, false));
            // The file is deleted before the comparisons, so every assert below checks only what
            // ReadFile restored into the new object.
            File.Delete(path);

            Assert.Equal((1939, 2, 1, 7, 42, "camp1938"), (read.mYear, read.mSeason, read.mMonth, read.mTurn, read.mFriendlyProgress, read.mScenarioName));
            CommodityItem troop = read.GetHqList().GetName("Troop1");
            Assert.Equal((5, 9), (troop.AmountValue, troop.MaxValue));
            Unit unit = read.Board.GetSquare(2, 0).mUnit;
            Assert.Equal(Unit.UnitType.TANK, unit.UType);
            Assert.Equal(3, unit.Commodities.GetName("Tankc2").AmountValue);
            // The availability given to the TechItem constructor is read back through CostValue.
            Assert.Equal(TechItem.AVAIL_INTRO, read.CurrentTechL.GetName("Arty3").CostValue);
            Assert.True(read.Events[0].CompletedValue);
            Assert.Equal(VictoryProgressItem.RESULT_VICTORY, read.VictoryProgressL.GetYear(1938).ResultValue);
        }
    }
}
