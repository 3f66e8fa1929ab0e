/*
 * Turns a list of commodity names into a grid of colored image buttons with amount labels, and
 * lets each button be dragged out as a drop payload. FillChoices must run before Fill, because
 * Fill draws only what FillChoices resolved. Each button's Tag is its index in the choice list,
 * and both the click and drag paths use it to find the item. A click records that index in CurIdx
 * and redraws the grid.
 */
using System;
using System.Collections.Generic;
using RefitLib;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using WpfGameLib;

namespace RefitCenter
{
	/// <summary>
	/// Interaction logic for SideSupplyUc.xaml
	/// </summary>
	public partial class SideSupplyUc : UserControl
	{
		private List<CommodityItem> ChoiceL;
		public int CurIdx { get; set; }
		public int NumChoices { get; set; }

		public SideSupplyUc()
		{
			InitializeComponent();
			CurIdx = 0;
			NumChoices = 3;
			ChoiceL = new List<CommodityItem>();
		}

		/// <summary>
		/// Clearing first makes each call replace the choices; names not found in aList are dropped
		/// and the rest keep their order.
		/// </summary>
		public void FillChoices(CommodityList aList, List<string> choices)
		{
			ChoiceL.Clear();
			for (var i = 0; i < choices.Count; i++)
			{
				var ci = aList.GetName(choices[i]);
				if (ci != null)
					ChoiceL.Add(ci);
			}
		}

		/// <summary>
		/// Only choices whose tech entry exists with a cost above zero are drawn; skipped ones
		/// still use up their index, so rows leave gaps.
		/// </summary>
		public void Fill(CommodityList aHqList, TechList aTechL)
		{
			supplyGr.Children.Clear();
			for (var i = 0; i < ChoiceL.Count; i++)
			{
				var ti = aTechL.GetName(ChoiceL[i].NameValue);
				if (ti is not { CostValue: > 0 })
					continue;
				var ci = ChoiceL[i];
				AddGridEntry(ci, i, aHqList);
			}

		}

		private void AddGridEntry(CommodityItem ci, int i, CommodityList aHqList)
		{
			var colIdx = 1;
			// Each entry takes every second row, so index 0 goes to row 1 and index 2 to row 5.
			var rowIdx = i * 2 + 1;

			var img = CommodityItem.GetSquareBitmap(ci.NameValue, 40, "commod_" + i,
				out var factor, false, false);
			if (img == null)
				return;
			var rc = RectCanvas.CreateImageRectangle(img, "comrt_" + i, "comrt_" + i);
			var hqCi = aHqList.GetName(ci.NameValue);
			Brush br;
			// The background shows HQ stock: dark gray when the item is missing or below 1,
			// goldenrod from 1 to 9 (for example 5), and dark green at 10 or more.
			if (hqCi == null || hqCi.AmountValue < 1)
				br = Brushes.DarkGray;
			else if (hqCi.AmountValue < 10)
				br = Brushes.Goldenrod;
			else
				br = Brushes.DarkGreen;

			var comBt = new Button
				{Content = rc, Tag = i, Background = br};
			comBt.Click += ComBt_Click;
			comBt.DragLeave += comBt_DragLeave;
			comBt.PreviewMouseLeftButtonDown += comBt_PreviewMouseLeftButtonDown;
			comBt.PreviewMouseMove += comBt_PreviewMouseMove;
			comBt.MouseUp += comBt_MouseUp;
			supplyGr.Children.Add(comBt);
			Grid.SetColumn(comBt, colIdx);
			Grid.SetColumnSpan(comBt, 1);
			Grid.SetRow(comBt, rowIdx);
			Grid.SetRowSpan(comBt, 1);

			// The label shows the choice's own amount, not the HQ amount used for the color.
			var amtLab = new Label
			{
				Height = 80, Width = 100,
				Content = ci.AmountValue.ToString(),
				FontSize = 24,
				FontWeight = FontWeights.Bold
			};
			supplyGr.Children.Add(amtLab);
			Grid.SetColumn(amtLab, colIdx + 1);
			Grid.SetColumnSpan(amtLab, 1);
			Grid.SetRow(amtLab, rowIdx);
			Grid.SetRowSpan(amtLab, 1);


		}

		/// <summary>
		/// This is set on left button down and cleared on mouse up, and a drag can start only while
		/// it is set.
		/// </summary>
		private Point? startPoint;
		private void comBt_MouseUp(object sender, MouseButtonEventArgs e)
		{
			startPoint = null;
		}

		private void comBt_PreviewMouseMove(object sender, MouseEventArgs e)
		{
			if (startPoint == null)
				return;
			var mousePoint = e.GetPosition(null);
			var diff = startPoint.Value - mousePoint;
			// A drag starts once the pointer, with the left button held, moves past the system
			// minimum drag distance on either axis.
			if (e.LeftButton == MouseButtonState.Pressed &&
			    (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance ||
			     Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance))
			{
				var bt = sender as Button;
				if (bt is not { Tag: int })
					return;
				var idx = (int) bt.Tag;
				var ci = ChoiceL[idx];
				var item = new SupplyUc.CiIdx {Ci = ci, Idx = idx};
				// The payload pairs the item with its index under a custom format name that a drop
				// target must ask for.
				var data = new DataObject("myFormat", item);
				DragDrop.DoDragDrop(bt, data, DragDropEffects.Move);
			}

		}

		public CommodityItem GetItem(string aName)
		{
			return ChoiceL.Find(x => (x.NameValue == aName));
		}

		private void comBt_PreviewMouseLeftButtonDown(object sender,
			MouseButtonEventArgs e)
		{
			startPoint = e.GetPosition(null);
		}

		private void comBt_DragLeave(object sender, DragEventArgs e)
		{
		}

		private void ComBt_Click(object sender, RoutedEventArgs e)
		{
			var btn = sender as Button;
			if (btn == null)
				return;
			if (btn.Tag is not int)
				return;
			var idx = (int)btn.Tag;
			CurIdx = idx;
			Fill(Utility.Work.GetHqList(), Utility.Work.CurrentTechL);
		}


	}
}
