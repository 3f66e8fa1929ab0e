/*
 * Fills mainGrid with one factoryUc tile per distinct commodity name in the production and supply
 * lists. Each tile goes to the row and column of its Utility.Entries entry, or to the next free
 * cell of row 3 if it has none. Each tile's plus and minus clicks are raised again as this
 * control's own events, with the same event args. The owner sends totals to every tile through
 * SetAllPluses and SetAllMinuses, and LoadGrid clears the grid first, so loading again replaces
 * all tiles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;

using RefitLib;

namespace RefitCenter
{
    /// <summary>
    /// Interaction logic for ProductionUc.xaml
    /// </summary>
    public partial class ProductionUc : UserControl
    {
        /// <summary>
        /// Names from aProductions come first, then names found only in aSupply. A name repeated in
        /// either list is added once, so each name gets exactly one tile. Example: productions A, B
        /// and supply B, C give A, B, C.
        /// </summary>
        internal void LoadGrid(CommodityList aProductions, CommodityList aSupply)
        {
            int maxRows = 4;
            int maxCols = 4;   
            int curRow = 0;
            int curCol = 0;
            // spareCol is the next free column of row 3 for names with no entry.
            int spareCol = 0;

            List<string> productions = new List<string>();
            foreach (CommodityItem lItem in aProductions)
            {
                if (!productions.Contains(lItem.NameValue))
                {
                    productions.Add(lItem.NameValue);
                }
            }

            foreach (CommodityItem lItem in aSupply)
            {
                if (!productions.Contains(lItem.NameValue))
                {
                    productions.Add(lItem.NameValue);
                }
            }

            // Sorting fixes the order in which tiles are added, which decides which cell of row 3
            // each name with no entry takes.
            productions.Sort();

            mainGrid.Children.Clear();

            foreach (string name in productions)
            {
                double ratio;
                var entry = Utility.Entries.Find(x => x.Key == name);
                if (entry == null)
                {
                    // Names with no entry take the cells of row 3 in turn, from column 0.
                    curRow = 3;
                    // Example: with sorted names A, B, C and only B having an entry, A goes to row
                    // 3, column 0 and C to row 3, column 1.
                    curCol = spareCol++;
                }
                else
                {
                    curRow = entry.Row;
                    curCol = entry.Col;
                }
                // The third argument joins the name and the row, as "Iron3" for a name Iron placed
                // in row 3.
                BitmapImage bm = CommodityItem.GetSquareBitmap(name, 40, name + curRow, out ratio, false, false);

                CommodityItem produced = aProductions.GetName(name);
                CommodityItem avail = aSupply.GetName(name);
                // A name with no item in aSupply is passed an amount of 0.
                factoryUc puc = new factoryUc(name, produced, avail?.AmountValue ?? 0, bm);
                // The element name records the cell, as fac3_1 for row 3, column 1.
                puc.Name = "fac" + curRow + "_" + curCol;
                puc.HorizontalAlignment = HorizontalAlignment.Center;
                puc.HorizontalContentAlignment = HorizontalAlignment.Center;
                puc.VerticalAlignment = VerticalAlignment.Center;
                puc.VerticalContentAlignment = VerticalAlignment.Center;
                puc.Width = 260;
                puc.Height = 260;
                puc.OnPlusClicked += Puc_OnPlusClicked;
                puc.OnMinusClicked += Puc_OnMinusClicked;

                this.mainGrid.Children.Add(puc);

                // Row and column are attached properties read by mainGrid when it arranges the
                // tile.
                Grid.SetRow(puc, curRow);
                Grid.SetColumn(puc, curCol);

                // Each tile takes its cell from its entry or from row 3, so the advance wraps at the
                // end of the grid and a tile at row 3, column 3 does not stop the later names.
                curCol++;
                if (curCol >= maxCols)
                {
                    curCol = 0;
                    curRow++;
                    if (curRow >= maxRows)
                    {
                        curRow = 0;
                    }
                }
            }
        }

        public event PPlusHandler OnPlusClicked;
        public event PPlusHandler OnMinusClicked;

        private void Puc_OnMinusClicked(object sender, SelectEventArgs e)
        {
            // The tile's args pass through unchanged, so listeners find the tile in
            // e.SelectedObject, not in sender.
            OnMinusClicked?.Invoke(this, e);
        }

        private void Puc_OnPlusClicked(object sender, SelectEventArgs e)
        {
            OnPlusClicked?.Invoke(this, e);
        }

        public ProductionUc()
        {
            InitializeComponent();
        }

        public delegate void PPlusHandler(object sender, SelectEventArgs e);


        /// <summary>
        /// Only factoryUc children are visited, and each gets the same total. SetAllMinuses does
        /// the same with the dropped count.
        /// </summary>
        internal void SetAllPluses(int aAvailable)
        {
            foreach (var item in this.mainGrid.Children)
            {
                factoryUc puc = item as factoryUc;
                if (puc != null)
                {
                    puc.SetPlus(aAvailable);
                }
            }
        }

        internal void SetAllMinuses(int aDropped)
        {
            foreach (var item in this.mainGrid.Children)
            {
                factoryUc puc = item as factoryUc;
                if (puc != null)
                {
                    puc.SetMinus(aDropped);
                }
            }
        }
    }
}
