/*
 * Shows a date and a grid of production tiles, and keeps running counts of units that the tiles'
 * plus and minus buttons move. The constructor wires the grid's plus and minus events, loads the
 * grid, then pushes the starting counts to every tile. After each click the window updates its
 * counts and pushes them to all tiles again.
 */
using System.Windows;
using System.Windows.Controls;

using RefitLib;

namespace RefitCenter
{
    /// <summary>
    /// Interaction logic for ProdWindow.xaml
    /// </summary>
    public partial class ProdWindow : Window
    {
        public ProdWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The date is shown as given. Both lists go to the grid, which builds one tile per
        /// distinct name.
        /// </summary>
        public ProdWindow(string aDate, CommodityList aProductions, CommodityList aSupply)
        {
            InitializeComponent();

            this.prodUc.OnPlusClicked += ProdUc_OnPlusClicked;
            this.prodUc.OnMinusClicked += ProdUc_OnMinusClicked;

            this.dateLbl.Content = aDate;

            this.prodUc.LoadGrid(aProductions, aSupply);

            this.availLbl.Content = mAvailable.ToString();

            SetAllPlusesMinuses();
        }

        /// <summary>
        /// mAvailable starts at 0, falls by 1 on each plus and rises by 1 on each minus. mDropped
        /// counts minus clicks only and never falls.
        /// </summary>
        private int mAvailable = 0;
        private int mDropped = 0;

        private void ProdUc_OnPlusClicked(object sender, SelectEventArgs e)
        {
            // A click whose selected object is not a factoryUc returns here and leaves both counts
            // unchanged.
            factoryUc fa = e.SelectedObject as factoryUc;
            if (fa == null)
            {
                return;
            }

            fa.AdjustAmt(+1);
            mAvailable -= 1;
            this.availLbl.Content = mAvailable.ToString();

            SetAllPlusesMinuses();
        }
        private void ProdUc_OnMinusClicked(object sender, SelectEventArgs e)
        {
            factoryUc fa = e.SelectedObject as factoryUc;
            if (fa == null)
            {
                return;
            }

            fa.AdjustAmt(-1);

            // Example: from 0, a minus then a plus leaves mDropped at 1 and mAvailable at 0.
            mDropped += 1;
            mAvailable += 1;
            this.availLbl.Content = mAvailable.ToString();

            SetAllPlusesMinuses();
        }

        /// <summary>
        /// Called once after loading and again after each handled click, so every tile gets the
        /// current totals.
        /// </summary>
        private void SetAllPlusesMinuses()
        {
            prodUc.SetAllPluses(mAvailable);
            prodUc.SetAllMinuses(mDropped);
        }
    }

}
