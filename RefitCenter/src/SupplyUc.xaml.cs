/*
 * Shows a row of commodity buttons in a grid, each with a square bitmap and an amount label, and
 * lets the user pick one by clicking or drag one out. FillChoices must run before Fill, because it
 * resolves the names into ChoiceL, which Fill then reads. Fill rebuilds the grid from ChoiceL,
 * keeping only items whose matching tech entry has a positive cost. Each button's Tag holds its
 * ChoiceL index, which the click and drag handlers read back. The mouse handlers share startPoint
 * to tell a plain press from a drag.
 */
using RefitLib;
using static RefitLib.Utility;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using WpfGameLib;

namespace RefitCenter
{
	/// <summary>
	/// Interaction logic for SupplyUc.xaml
	/// </summary>
	public partial class SupplyUc : UserControl
	{
		
		/// <summary>
		/// Drag payload stored under the "myFormat" format, pairing the dragged item with its
		/// ChoiceL index.
		/// </summary>
		public class CiIdx
		{

			public CommodityItem Ci { get; set; }
			public int Idx { get; set; }
		}


		List<CommodityItem> ChoiceL;
		public int CurIdx { get; set; }
		public int NumChoices { get; set; }

		public SupplyUc()
		{
			InitializeComponent();
			CurIdx = 0;
			NumChoices = 3;
			ChoiceL = new List<CommodityItem>();
		}

		/// <summary>
		/// Names that aList cannot resolve are skipped, so ChoiceL can be shorter than choices.
		/// </summary>
		public void FillChoices(CommodityList aList, List<string> choices)
		{
			ChoiceL.Clear();
			for (int i = 0; i < choices.Count; i++)
			{
				CommodityItem ci = aList.GetName(choices[i]);
				if (ci != null)
				{
					ChoiceL.Add(ci);
				}
			}
		}

		Point? startPoint;
		public void Fill(CommodityList aHqList, TechList aTechL)
		{
			supplyGr.Children.Clear();
	
			// The ChoiceL index is kept even when earlier items are skipped, so each button's Tag
			// still points at its own ChoiceL entry.
			for (int i = 0; i < ChoiceL.Count; i++)
			{
				TechItem ti = aTechL.GetName(ChoiceL[i].NameValue);
				if ((ti != null) && (ti.CostValue > 0))
				{
					CommodityItem ci = ChoiceL[i];
					AddGridEntry(ci, i, aHqList);
				}
			}
	
		}

		private void AddGridEntry(CommodityItem ci, int i, CommodityList aHqList)
		{
			double rot;
			// Each entry takes two columns, button then label, and two extra columns are skipped
			// from index 4 on: i=3 gives column 6, i=4 gives column 10.
			int col = i*2;
			if (i > 3)
			{
				col += 2;
			}
			BitmapImage bmi = CommodityItem.GetSquareBitmap(ci.NameValue, 40, $"commod_{i}", out rot, false, false);
			if (bmi == null)
			{
				return;
			}
		Rectangle r = RectCanvas.CreateImageRectangle(bmi, $"comrt_{i}", $"comrt_{i}");
			CommodityItem hqCi = aHqList.GetName(ci.NameValue);

			Brush br;
			// Background reflects headquarters stock: missing or under 1 is dark gray, 1 to 9 is
			// goldenrod, and 10 or more is dark green.
			if ((hqCi==null)|| (hqCi.AmountValue<1))
			{
				br = Brushes.DarkGray;
			}
			else if (hqCi.AmountValue < 10)
			{
				br = Brushes.Goldenrod;
			}
			else
			{
				br = Brushes.DarkGreen;
			}
			Button comBt = new Button { Content = r, Tag = i, Background = br };
			comBt.Click += ComBt_Click;

			comBt.DragLeave += comBt_DragLeave;
			comBt.PreviewMouseLeftButtonDown += comBt_PreviewMouseLeftButtonDown;
			comBt.PreviewMouseMove += comBt_PreviewMouseMove;
			comBt.MouseUp += comBt_MouseUp;


			supplyGr.Children.Add(comBt);
			Grid.SetColumn(comBt, col);
			Grid.SetColumnSpan(comBt, 1);
			Grid.SetRow(comBt, 0);
			Grid.SetRowSpan(comBt, 1);


			// Shows the choice item's own amount, not the headquarters amount used for the colour.
			Label lb = new Label { Height = 80, Width = 100, Content = ci.AmountValue.ToString(), FontSize = 24, FontWeight = FontWeights.Bold };
			supplyGr.Children.Add(lb);
			Grid.SetColumn(lb, col+1);
			Grid.SetColumnSpan(lb, 1);
			Grid.SetRow(lb, 0);
			Grid.SetRowSpan(lb, 1);

		}

		void comBt_MouseUp(object sender, MouseButtonEventArgs e)
		{
			// Clearing the start point means a later move cannot start a drag without a fresh
			// press.
			startPoint = null;
		}

		void comBt_PreviewMouseMove(object sender, MouseEventArgs e)
		{
			if (startPoint == null)
			{
				return;
			}
    
			var mousePos = e.GetPosition(null);
			var diff = startPoint.Value - mousePos;
 
			// A drag starts only while the left button is held and the pointer has moved past the
			// system minimum drag distance on either axis.
			if ((e.LeftButton == MouseButtonState.Pressed) 	&& 	
                ((Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance )||
					(Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance )))
			{
				Button bt = sender as Button;
				int? i = bt.Tag as int?;
				if (i!=null)
				{
					CommodityItem ci = ChoiceL[i.Value];

					CiIdx cci = new CiIdx() { Ci = ci, Idx = i.Value };

					DataObject data = new DataObject("myFormat", cci);
					DragDrop.DoDragDrop(bt, data, DragDropEffects.Move);
				}
			}
		}

		public CommodityItem GetItem(string aName)
		{
			// Returns the first entry with that name, or null if none matches.
			return ChoiceL.Find(x => x.NameValue == aName);
		}




		private void comBt_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			startPoint = e.GetPosition(null);

		}

		private void comBt_DragLeave(object sender, DragEventArgs e)
		{
		}

		private void ComBt_Click(object sender, RoutedEventArgs e)
		{
			Button bt = sender as Button;
			if (bt == null)
			{
				return;
			}
			int? dest = bt.Tag as int?;
			if (dest == null)
			{
				return;
			}
			// Stores the clicked index, then rebuilds every entry from the current headquarters
			// and tech lists.
			CurIdx = dest.Value;
			Fill(Work.GetHqList(), Work.CurrentTechL);

		}
	}
}
