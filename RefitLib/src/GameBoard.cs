using System;
using System.Collections.Generic;
using System.Drawing;
using CommonLib;
using static RefitLib.Utility;

namespace RefitLib
{
	public class GameBoard
	{
		public List<List<Square>> Squares;

		public GameBoard ()
		{
			Squares = new List<List<Square>> ();
		}
			
		/// <summary>
		/// The copy gets new row lists but shares the same Square objects, so changing a square's
		/// unit shows in both boards.
		/// </summary>
		public GameBoard (GameBoard aFrom)
			: this ()
		{
			if ((aFrom != null) && (aFrom.Squares != null)) {
				foreach (List<Square> vl in aFrom.Squares) {
					List<Square> copyRow = new List<Square> ();
					foreach (Square to in vl) {
						copyRow.Add (to);
					}
					Squares.Add (copyRow);
				}
			}
		}

		public void CreateBoard (int aNumRows, int aNumCols, AtlantisScenarioItem aScenario, Func<CommodityList, Unit.UnitType> aDetermineUnit)
		{
			Squares = new List<List<Square>> ();
			for (int row = 0; row < aNumRows; row++) {
				List<Square> rowList = new List<Square> ();
				Squares.Add (rowList);
				for (int col = 0; col < aNumCols; col++) {
					rowList.Add (new Square (row, col, null));
				}
			}

			// Put the main units on the board
			for (int unitCounter = 0; unitCounter < 3; unitCounter++) {
				CommodityList cList = new CommodityList ();
				// The callback receives the new empty CommodityList and may fill it before it
				// becomes the unit's cargo.
				Unit.UnitType unitType = aDetermineUnit(cList);
				// Unit n (0 to 2) goes in column 0 of row n at point ((n+1)*150, (n+1)*150), for
				// example (450, 450) for the third. Fewer than three rows, or zero columns, throws
				// ArgumentOutOfRangeException.
				Squares [unitCounter] [0].mUnit = new Unit (new Point ((unitCounter + 1) * 150, (unitCounter + 1) * 150), unitType, Unit.Area.LOCAL, cList);
			}
		}

		/// <summary>
		/// Determines if we think the fight we just finished might be the last fight of the game,
		/// and returns an EndType if so.
		/// </summary>
		/// <returns><c>true</c>, if the game is ending, <c>false</c> otherwise.</returns>
		/// <param name="aEndConditions">The game end conditions that apply for the current game</param>
		/// <param name="aEndType">Out parameter that is set to a valid game end if we think we should end.</param>
		public bool IsGameEnding (List<GameEndType> aEndConditions, out GameEndType aEndType, out string reason)
		{
			// Conditions are checked in list order, and the first one met wins, so ordering sets
			// priority when several hold at once.
			foreach (GameEndType end in aEndConditions) {
				if (FulfilledEndCondition (end, out reason)) {
					aEndType = end;
					return true;
				}
			}

			reason = null;
			aEndType = GameEndType.NONE;
			return false;
		}

		/// <summary>
		/// Gets all the units on the game board
		/// </summary>
		/// <returns>the units, as a list.</returns>
		public List<Unit> GetAllUnits ()
		{
			List<Unit> units = new List<Unit> ();
			foreach (List<Square> row in Squares) {
				foreach (Square sq in row) {
					if (sq.mUnit != null) {
						units.Add (sq.mUnit);
					}
				}
			}
			return units;
		}

		/// <summary>
		/// Determines if the ending conditions have been met.
		/// </summary>
		/// <returns><c>true</c>, if ending condition encountered, <c>false</c> otherwise.</returns>
		/// <param name="geType">Game End Type to evaluate.</param>
		private bool FulfilledEndCondition (GameEndType geType, out string reason)
		{
			reason = null;

			switch (geType) {
			case GameEndType.WAR_LOST:
				if (Work.mFriendlyProgress < 1) {
					reason = "The enemy conquered us!";
					return true;
				}
				return false;

			case GameEndType.CAMPAIGN_WON:
				if (Work.mFriendlyProgress >= Work.mProgressGoal) {
					reason = "We won the " + Work.mYear + " campaign!";
					return true;
				}
				return false;

			case GameEndType.CAMPAIGN_INCONCLUSIVE:
				// Campaigns don't necessarily have set numbers of fights.
				if (Work.mSeason == 3) {
					reason = "The " + Work.mYear + " campaign ended inconclusively.";
					return true;
				}
				return false;
			}

			// A type with no case here, such as NONE, never ends the game.
			return false;		// should never end up here.
		}

		public Square GetSquare (int sqRow, int sqCol)
		{
			// Out-of-range indices return null instead of throwing, and rows may differ in length
			// once squares are removed.
			if (sqRow < 0 || sqRow >= Squares.Count) {
				return null;
			}
			List<Square> row = Squares [sqRow];
			if (sqCol < 0 || sqCol >= row.Count) {
				return null;
			}
			return row [sqCol];
		}

		public void Remove (Square aSq)
		{
			foreach (List<Square> vl in Squares) {
				foreach (Square to in vl) {
					// Remove runs inside the foreach over this row, so the break is required:
					// continuing to enumerate a list changed mid-loop throws
					// InvalidOperationException. Other rows are still scanned, and matching is by
					// reference.
					if (to == aSq) {
						vl.Remove (aSq);
						break;
					}
				}
			}
		}
	}
}
