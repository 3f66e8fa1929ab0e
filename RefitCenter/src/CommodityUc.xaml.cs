/*
 * Displays a commodity icon beside an amount label. The icon comes from another Image's source or
 * from an application pack URI, and SetAmount also sets the control's tooltip.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using WpfGameLib;

namespace RefitCenter
{
    public partial class CommodityUc : UserControl
    {
        public CommodityUc() {
            this.InitializeComponent();
        }

        public CommodityUc(Image aImage, string aAmount) {
            this.InitializeComponent();
            this.CIcon.Source = aImage.Source;
            this.CAmt.Content = aAmount;
        }

        public void SetIcon(string aImageRelPath) {
            BitmapImage lImage = new BitmapImage(new Uri("pack://application:,,,/" + aImageRelPath));

            this.CIcon.Source = lImage;
        }

        public void SetAmount(string aAmount, string aToolTip) {
            this.CAmt.Content = aAmount;
            this.ToolTip = aToolTip;
        }
    }
}
