/*
 * Shows one commodity's production row: its name with unit cost, the current production count and
 * the available supply. Its buttons raise OnPlusClicked or OnMinusClicked carrying the control
 * itself, AdjustAmt changes the count and writes it to the shared CommodityItem, and SetPlus and
 * SetMinus enable the buttons.
 */
using System.Windows;

using System.Windows.Controls;


using System.Windows.Media.Imaging;
using WpfGameLib;
using RefitLib;

namespace RefitCenter
{
    public partial class factoryUc : UserControl
    {
        private CommodityItem ProdI;
        private int SupplyAvailable { get; set; }
        private int FacAvailable { get; set; }

        public event PlusHandler OnPlusClicked;
        public event PlusHandler OnMinusClicked;
        public delegate void PlusHandler(object sender, SelectEventArgs e);

        public factoryUc() {
            this.InitializeComponent();
        }


        public factoryUc(string aName, CommodityItem aProdI, int aSupplyAvailable, BitmapImage aImage) {
                      this.InitializeComponent();
            this.ProdI = aProdI;
            // A null item shows cost 0 and starts the count at 0.
            int lCost = ProdI?.Cost ?? 0;
            int lProd = ProdI?.Production ?? 0;
            this.nameLbl.Content = CommodityItem.ToItemName(aName) + " (" + lCost + " ea)";
            this.FacAvailable = lProd;
            this.facCountLbl.Content = FacAvailable;
            this.SupplyAvailable = aSupplyAvailable;

            this.availLbl.Content = aSupplyAvailable.ToString() + " Available";
            this.unitImg.Source = aImage;
        }

        internal void SetPlus(int aAvailable) {
            this.upBtn.IsEnabled = aAvailable > 0;
        }

        /// <summary>
        /// aAmt is a signed change: a count of 3 with -1 becomes 2, which is shown in the label and
        /// stored as the item's Production.
        /// </summary>
        internal void AdjustAmt(int aAmt) {
            this.FacAvailable += aAmt;
            this.facCountLbl.Content = FacAvailable;
            ProdI.Production = FacAvailable;
        }

        internal void SetMinus(int aDropped) {
            // Enabled only with a positive count and aDropped of 0; for example, count 2 with
            // aDropped 1 disables it.
            this.downBtn.IsEnabled = FacAvailable > 0 && aDropped == 0;
        }

        private void upBtn_Click(object sender, RoutedEventArgs e) {
            OnPlusClicked?.Invoke(this, new SelectEventArgs(this));

        }

        private void downBtn_Click(object sender, RoutedEventArgs e) {
            OnMinusClicked?.Invoke(this, new SelectEventArgs(this));
        }
    }
}
