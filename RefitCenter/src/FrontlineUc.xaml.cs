/*
 * A user control with the same constructor and setter signatures as CommodityUc, whose SetAmount
 * sets the control's tooltip from the given text.
 */
using System.Windows;
using System.Windows.Controls;
using WpfGameLib;

namespace RefitCenter
{
    public partial class FrontlineUc : UserControl
    {
        public FrontlineUc() {
            this.InitializeComponent();
        }

        public FrontlineUc(Image aImage, string aAmount) {
            this.InitializeComponent();
        }

        public void SetIcon(string aImageRelPath) {
        }

        public void SetAmount(string aAmount, string aToolTip) {
            this.ToolTip = aToolTip;
        }
    }
}
