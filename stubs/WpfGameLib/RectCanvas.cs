// Stands in for the author's WpfGameLib library, which is not available: a Canvas that places
// and removes the game's shapes, holding only the members that RefitCenter and RefitLib call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace WpfGameLib {
	public class RectCanvas : Canvas {
		/// <summary>A rectangle the size of the image, filled with it.</summary>
		public static Rectangle CreateImageRectangle(BitmapSource aImage, string aTag, string aName) {
			Rectangle rect = new Rectangle {
				Width = aImage.Width,
				Height = aImage.Height,
				Fill = new ImageBrush(aImage),
				Tag = aTag,
				Name = aName
			};
			return rect;
		}

		public static Rectangle CreateImageRectangle(Brush aFill, int aWidth, int aHeight, string aTag, string aName) {
			return new Rectangle { Width = aWidth, Height = aHeight, Fill = aFill, Tag = aTag, Name = aName };
		}

		/// <summary>
		/// An element that is in no window is never laid out, so it is measured and arranged here
		/// at its own size; otherwise the brush would paint nothing.
		/// </summary>
		public static VisualBrush CreateVisualBrush(Visual aVisual) {
			if (aVisual is UIElement element) {
				element.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
				element.Arrange(new Rect(element.DesiredSize));
			}
			return new VisualBrush(aVisual);
		}

		public bool AddShapeToCanvas(Shape aShape, int aX, int aY, int aZ, out string aErrMsg) {
			try {
				SetLeft(aShape, aX);
				SetTop(aShape, aY);
				SetZIndex(aShape, aZ);
				Children.Add(aShape);
			} catch (Exception ex) {
				aErrMsg = ex.Message;
				return false;
			}
			aErrMsg = "";
			return true;
		}

		public bool AddRect(Rectangle aRect, int aX, int aY, int aZ, out string aErrMsg) {
			return AddShapeToCanvas(aRect, aX, aY, aZ, out aErrMsg);
		}

		public void RemoveShapeByName(string aName) {
			RemoveByName<Shape>(aName);
		}

		public void RemoveLabelByName(string aName) {
			RemoveByName<Label>(aName);
		}

		private void RemoveByName<T>(string aName) where T : FrameworkElement {
			List<T> found = Children.OfType<T>().Where(x => x.Name == aName).ToList();
			foreach (T element in found) {
				Children.Remove(element);
			}
		}
	}
}
