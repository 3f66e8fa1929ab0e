/*
 * Shows a scrollable window onto a larger board of equal-sized squares, with scroll buttons around
 * the edge. The host calls Init first, so the square sizes, board size and scroll-check handler
 * are set before any drawing or mouse lookup. Mouse positions are measured in control pixels and
 * turned into display cells. The host receives them through events whose SelectEventArgs payload
 * is a nullable display point, a wheel delta, a ScrollType or null. Redraws walk the visible
 * window from UpperLeftPosition and hand each square to a host callback with both board and
 * display coordinates. After each redraw or scroll click, the handler is asked which scroll
 * buttons should stay enabled.
 */
using System;
using System.Drawing;
using System.Windows.Controls;
using System.Windows.Input;
using CommonLib;
using WpfGameLib;
using NLog;
using System.Windows;
using System.Windows.Shapes;


namespace RefitCenter
{
    public partial class SquareDisplayBoardUc : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Each value except NONE pairs one-to-one with a named scroll button through
        /// ButtonToScrollType and ScrollTypeToButton. NONE has no button, so the enable pass skips
        /// it, and it is also the result for a button name that isn't matched.
        /// </summary>
        public enum ScrollType
        {
            NONE,
            UP_LEFT_DOUBLE,
            UP_LEFT1,
            UP_LEFT2,
            UP,
            UP_RIGHT1,
            UP_RIGHT2,
            UP_RIGHT_DOUBLE,
            LEFT,
            RIGHT,
            DOWN_LEFT1,
            DOWN_LEFT2,
            DOWN_LEFT_DOUBLE,
            DOWN,
            DOWN_RIGHT1,
            DOWN_RIGHT2,
            DOWN_RIGHT_DOUBLE
        }


        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Host callback that returns true when a scroll in the given direction is allowed; its
        /// answer becomes that button's IsEnabled. A null handler makes WouldBeOutOfBounds hide
        /// every scroll button instead.
        /// </summary>
        private System.Func<ScrollType, bool> mOutofBoundsCheckHandler;

        /// <summary>
        /// Pixel size of one square, used as the divisor both for mouse-to-cell lookup and for the
        /// visible row and column counts.
        /// </summary>
        private int mSquareWidth, mSquareHeight;

        /// <summary>
        /// Full board size; GetDisplayRCByMousePosition uses these, not the visible counts, as its
        /// upper bounds.
        /// </summary>
        public int NumCols { get; private set; }
        public int NumRows { get; private set; }
        /// <summary>
        /// Set by Init, but the full redraws and SetNumberVisibleRowsCols replace them with values
        /// derived from the control's actual size.
        /// </summary>
        public int NumVisibleCols { get; private set; }
        public int NumVisibleRows { get; private set; }

        /// <summary>
        /// Board coordinate shown in display cell (0,0), with X as column and Y as row. Nothing in
        /// this class moves it after Init; a scroll click only raises OnScrollButton.
        /// </summary>
        public System.Drawing.Point UpperLeftPosition { get; set; }

        /// <summary>
        /// Passes straight through to the background label, so it stores no brush of its own.
        /// </summary>
        public System.Windows.Media.Brush BackgroundBrush
        {
            get
            {
                return BackgroundLbl.Background;
            }
            set
            {
                BackgroundLbl.Background = value;
            }
        }

        /// <summary>
        /// Only the four gc mouse handlers are attached here; the remaining handlers in this class
        /// are not subscribed in this constructor.
        /// </summary>
        public SquareDisplayBoardUc()
        {
            InitializeComponent();
            gc.MouseLeave += Gc_MouseLeave;
            gc.MouseMove += Gc_MouseMove;
            gc.MouseLeftButtonUp += Gc_MouseLeftButtonUp;
            gc.MouseRightButtonUp += Gc_MouseRightButtonUp;
        }

        /// <summary>
        /// The canvas is sized for the whole board, not just the window: for example 40 columns of
        /// 32 px give a width of 1280. The view starts at board (0,0), and the closing bounds check
        /// sets the scroll buttons for that start.
        /// </summary>
        public void Init(System.Func<ScrollType, bool> aOutofBoundsCheckHandler, int aNumCols, int aNumRows, int aNumVisibleCols, int aNumVisibleRows, int aSquareWidth, int aSquareHeight)
        {
            NumCols = aNumCols;
            NumRows = aNumRows;
            NumVisibleCols = aNumVisibleCols;
            NumVisibleRows = aNumVisibleRows;
            this.mSquareWidth = aSquareWidth;
            this.mSquareHeight = aSquareHeight;
            this.gc.Width = (NumCols * this.mSquareWidth);
            this.gc.Height = (NumRows * this.mSquareHeight);
            mOutofBoundsCheckHandler = aOutofBoundsCheckHandler;
            UpperLeftPosition = new System.Drawing.Point(0, 0);
            WouldBeOutOfBounds();
        }

        /// <summary>
        /// Reads the live mouse position, finds the display cell, then adds UpperLeftPosition. Y is
        /// passed first because DisplayToBoardCoord takes the row first. Example: display column 2,
        /// row 3 with the upper left at (10,5) gives board (12,8). The result is null when the
        /// pointer is off the board.
        /// </summary>
        internal System.Drawing.Point? GetBoardPtFromMousePosition()
        {
            System.Drawing.Point p = RefitLib.Utility.ToDrawingPoint(GetMousePosition());
            System.Drawing.Point? dPt = GetDisplayRCByMousePosition(p);
            if (!dPt.HasValue)
            {
                return null;
            }
            return DisplayToBoardCoord(dPt.Value.Y, dPt.Value.X);
        }

        /// <summary>
        /// Except for OnDrop, every event here carries a SelectEventArgs, and each one puts a
        /// different type of value in SelectedObject, so subscribers must cast to match.
        /// </summary>
        public event MouseMoveHandler OnSdMouseMove;
        public delegate void MouseMoveHandler(object sender, SelectEventArgs e);

        public event MouseLeaveHandler OnSdMouseLeave;
        public delegate void MouseLeaveHandler(object sender, SelectEventArgs e);

        public event SizeChangeHandler OnSizeChanged;
        public delegate void SizeChangeHandler(object sender, SelectEventArgs e);

        public event DropHandler OnDrop;
        public delegate void DropHandler(object sender, DragEventArgs e);

        public event MouseWheelHandler OnSdMouseWheel;
        public delegate void MouseWheelHandler(object sender, SelectEventArgs e);

        public event LeftButtonUpHandler OnLeftButtonUp;
        public delegate void LeftButtonUpHandler(object sender, SelectEventArgs e);

        public event RightButtonUpHandler OnRightButtonUp;
        public delegate void RightButtonUpHandler(object sender, SelectEventArgs e);

        public event ScrollButtonHandler OnScrollButton;
        public delegate void ScrollButtonHandler(object sender, SelectEventArgs e);

        private void mainGrid_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            // The wheel delta is passed as a boxed int, keeping its sign, with no conversion to
            // rows.
            OnSdMouseWheel?.Invoke(this, new SelectEventArgs(e.Delta));
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Carries no payload; subscribers read the new size from the control themselves.
            OnSizeChanged?.Invoke(this, new SelectEventArgs(null));
        }

        private void mainGrid_Drop(object sender, System.Windows.DragEventArgs e)
        {
            // The drag arguments are forwarded unchanged. Data without "myFormat" has already been
            // refused by the DragEnter and DragOver checks.
            OnDrop?.Invoke(this, e);
        }

        private void Gc_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // The position is taken relative to the whole control, not to gc, because the cell
            // lookup subtracts the corner button's size. The action runs through
            // WglUtility.Arg1ExceptionLogging with that point as its only argument.
            WglUtility.Arg1ExceptionLogging(MouseMoveAction, e.GetPosition(this), "Gc_MouseMove", "Mouse Move");
        }

        private void MouseMoveAction(object arg1)
        {
            // The as-cast to a nullable Point turns an argument of any other type into null. That
            // case shows an error and raises no event.
            System.Windows.Point? check = arg1 as System.Windows.Point?;
            if (!check.HasValue)
            {
                ResultBox.ShowError($"MouseMoveAction: null argument");
                return;
            }
            System.Drawing.Point p = RefitLib.Utility.ToDrawingPoint(check);
            // dPt is null when the pointer lies outside the board, and the event is still raised
            // so listeners see that null.
            System.Drawing.Point? dPt = GetDisplayRCByMousePosition(p);
            OnSdMouseMove?.Invoke(this, new SelectEventArgs(dPt));
        }

        private void Gc_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Raised with a null payload, the same value a move off the board produces.
            OnSdMouseLeave?.Invoke(this, new SelectEventArgs(null));
        }

        private void Gc_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Goes through the same pixel-to-cell path as mouse move, so OnLeftButtonUp also gets
            // a display cell (not a board cell), or null.
            WglUtility.Arg1ExceptionLogging(LeftButtonUpAction, e.GetPosition(this), "Gc_MouseLeftButtonUp", "Left Mouse Click");
        }

        private void LeftButtonUpAction(object arg1)
        {
            System.Windows.Point? check = arg1 as System.Windows.Point?;
            if (!check.HasValue)
            {
                ResultBox.ShowError($"LeftButtonUpAction: null argument");
                return;
            }

            System.Drawing.Point p = RefitLib.Utility.ToDrawingPoint(check);
            System.Drawing.Point? dPt = GetDisplayRCByMousePosition(p);
            // The payload is a display cell; a subscriber that needs the board cell must call
            // DisplayToBoardCoord, or GetBoardPtFromMousePosition.
            OnLeftButtonUp?.Invoke(this, new SelectEventArgs(dPt));
        }

        private void Gc_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Mirrors the left-button path, with its own action and labels.
            WglUtility.Arg1ExceptionLogging(RightButtonUpAction, e.GetPosition(this), "Gc_MouseRightButtonUp", "Right Mouse Click");
        }

        private void RightButtonUpAction(object arg1)
        {
            System.Windows.Point? check = arg1 as System.Windows.Point?;
            if (!check.HasValue)
            {
                ResultBox.ShowError($"RightButtonUpAction: null argument");
                return;
            }

            System.Drawing.Point p = RefitLib.Utility.ToDrawingPoint(check);
            System.Drawing.Point? dPt = GetDisplayRCByMousePosition(p);
            // As with the left button, the payload is a display cell, or null off the board.
            OnRightButtonUp?.Invoke(this, new SelectEventArgs(dPt));
        }

        private void ScrollButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // A click from a non-Button sender shows an error and leaves the bounds check unrun.
            ScrollType st = ScrollType.NONE;
            Button caller = sender as Button;
            if (caller == null)
            {
                ResultBox.ShowError($"ScrollButton: Unknown caller.");
                return;
            }

            st = ButtonToScrollType(caller);
            // The event is raised before the bounds check, so the enable state reflects whatever
            // the subscriber changed in response. A button name that isn't matched sends
            // ScrollType.NONE.
            OnScrollButton?.Invoke(this, new SelectEventArgs(st));
            WouldBeOutOfBounds();
        }

        private void WouldBeOutOfBounds()
        {
            // Without a handler there is nothing to decide with, so all scroll buttons are hidden.
            // Nothing in this class makes them visible again later.
            if (mOutofBoundsCheckHandler == null)
            {
                AllScrollButtonsVisible(false);
                return;
            }

            // Every enum value is asked in turn; NONE maps to no button and is skipped. For
            // example, a handler that returns false for UP while the view is at row 0 leaves
            // upScroll disabled.
            foreach (ScrollType stEnum in Enum.GetValues(typeof(ScrollType)))
            {
                Button btn = ScrollTypeToButton(stEnum);
                if (btn != null)
                {
                    btn.IsEnabled = mOutofBoundsCheckHandler(stEnum);
                }
            }
        }

        /// <summary>
        /// Matching is on the element's Name, exact and case-sensitive, so renaming a button in the
        /// markup silently turns its clicks into NONE.
        /// </summary>
        private ScrollType ButtonToScrollType(Button aBtn)
        {
            ScrollType st = ScrollType.NONE;
            switch (aBtn.Name)
            {
                case "upleftScrollDouble":
                    st = ScrollType.UP_LEFT_DOUBLE;
                    break;
                case "upleftScroll1":
                    st = ScrollType.UP_LEFT1;
                    break;
                case "upleftScroll2":
                    st = ScrollType.UP_LEFT2;
                    break;
                case "upScroll":
                    st = ScrollType.UP;
                    break;
                case "uprightScrollDouble":
                    st = ScrollType.UP_RIGHT_DOUBLE;
                    break;
                case "uprightScroll1":
                    st = ScrollType.UP_RIGHT1;
                    break;
                case "uprightScroll2":
                    st = ScrollType.UP_RIGHT2;
                    break;
                case "leftScroll":
                    st = ScrollType.LEFT;
                    break;
                case "rightScroll":
                    st = ScrollType.RIGHT;
                    break;
                case "downleftScrollDouble":
                    st = ScrollType.DOWN_LEFT_DOUBLE;
                    break;
                case "downleftScroll1":
                    st = ScrollType.DOWN_LEFT1;
                    break;
                case "downleftScroll2":
                    st = ScrollType.DOWN_LEFT2;
                    break;
                case "downScroll":
                    st = ScrollType.DOWN;
                    break;
                case "downrightScrollDouble":
                    st = ScrollType.DOWN_RIGHT_DOUBLE;
                    break;
                case "downrightScroll1":
                    st = ScrollType.DOWN_RIGHT1;
                    break;
                case "downrightScroll2":
                    st = ScrollType.DOWN_RIGHT2;
                    break;
            }
            return st;
        }

        /// <summary>
        /// The inverse of ButtonToScrollType; NONE, and any value not listed, returns null.
        /// </summary>
        private Button ScrollTypeToButton(ScrollType st)
        {
            switch (st)
            {
                case ScrollType.UP_LEFT_DOUBLE:
                    return upleftScrollDouble;
                case ScrollType.UP_LEFT1:
                    return upleftScroll1;
                case ScrollType.UP_LEFT2:
                    return upleftScroll2;
                case ScrollType.UP:
                    return upScroll;
                case ScrollType.UP_RIGHT1:
                    return uprightScroll1;
                case ScrollType.UP_RIGHT2:
                    return uprightScroll2;
                case ScrollType.UP_RIGHT_DOUBLE:
                    return uprightScrollDouble;
                case ScrollType.LEFT:
                    return leftScroll;
                case ScrollType.RIGHT:
                    return rightScroll;
                case ScrollType.DOWN_LEFT1:
                    return downleftScroll1;
                case ScrollType.DOWN_LEFT2:
                    return downleftScroll2;
                case ScrollType.DOWN_LEFT_DOUBLE:
                    return downleftScrollDouble;
                case ScrollType.DOWN:
                    return downScroll;
                case ScrollType.DOWN_RIGHT1:
                    return downrightScroll1;
                case ScrollType.DOWN_RIGHT2:
                    return downrightScroll2;
                case ScrollType.DOWN_RIGHT_DOUBLE:
                    return downrightScrollDouble;
            }
            return null;
        }

        private void AllScrollButtonsVisible(bool aValue)
        {
            // Hidden keeps each button's layout space, so the board area doesn't shift when the
            // buttons disappear.
            downleftScroll1.Visibility = aValue ? Visibility.Visible : Visibility.Hidden;
            downleftScroll2.Visibility = aValue ? Visibility.Visible : Visibility.Hidden;
            downleftScrollDouble.Visibility = aValue ? Visibility.Visible : Visibility.Hidden;
            leftScroll.Visibility = aValue ? Visibility.Visible : Visibility.Hidden;
            upleftScrollDouble.Visibility = aValue ? Visibility.Visible : Visibility.Hidden;
            upleftScroll1.Visibility = aValue ? Visibility.Visible : Visibility.Hidden;
            upleftScroll2.Visibility = aValue ? Visibility.Visible : Visibility.Hidden;
            upScroll.Visibility = aValue ? Visibility.Visible : Visibility.Hidden;
            downrightScrollDouble.Visibility = aValue ? Visibility.Visible : Visibility.Hidden;
            downrightScroll1.Visibility = aValue ? Visibility.Visible : Visibility.Hidden;
            downrightScroll2.Visibility = aValue ? Visibility.Visible : Visibility.Hidden;
            rightScroll.Visibility = aValue ? Visibility.Visible : Visibility.Hidden;
            uprightScrollDouble.Visibility = aValue ? Visibility.Visible : Visibility.Hidden;
            uprightScroll1.Visibility = aValue ? Visibility.Visible : Visibility.Hidden;
            uprightScroll2.Visibility = aValue ? Visibility.Visible : Visibility.Hidden;
            downScroll.Visibility = aValue ? Visibility.Visible : Visibility.Hidden;
        }

        public RectCanvas GetRectCanvas()
        {
            // Gives callers direct access to the drawing canvas, including the children the redraw
            // methods clear.
            return gc;
        }

        public bool RedrawAllSquares(System.Windows.Shapes.Rectangle aRect)
        {
            // Replaces everything on the canvas with the single rectangle given; the result is
            // always true.
            this.gc.Children.Clear();
            this.gc.AddRect(aRect, 0, 0, 0, out _);
            return true;
        }

        public bool RedrawAllSquares(Action<RectCanvas, int, int, int, int, bool> aDrawSquare)
        {
            double w = this.ActualWidth;
            double h = this.ActualHeight;
            // Before layout, the actual size is zero, so the method returns true without touching
            // the canvas or the visible counts.
            if (w == 0.0 || h == 0.0)
            {
                return true;
            }

            // Adding one covers a partly shown square. A height of 500 with 32 px squares gives
            // 15.6 + 1, which is truncated to 16 rows.
            this.NumVisibleRows = (int)((h / mSquareHeight) + 1);
            this.NumVisibleCols = (int)((w / mSquareWidth) + 1);

            this.gc.Children.Clear();

            int startY = this.UpperLeftPosition.Y;
            int startX = this.UpperLeftPosition.X;

            // The loops run over board coordinates from the upper left and don't clamp to NumRows
            // or NumCols, so the callback can receive indexes past the board edge.
            for (int r = startY; r < startY + this.NumVisibleRows; r++)
            {
                for (int c = startX; c < startX + this.NumVisibleCols; c++)
                {
                    DrawBoardSquare(aDrawSquare, this.gc, r, c, false);
                }
            }

            // Update button enable
            WouldBeOutOfBounds();
            return true;
        }
        //generates a grid populated with all the squares we need and returns the grid
        public bool RedrawAllSquares(out System.Windows.Controls.Grid gr, Action<Grid, int, int, int, int, bool> aDrawSquare)
        {
            // Assigned before the size check so the out parameter always holds a Grid, an empty
            // one when the control has no size yet.
            gr = new Grid();
            double w = this.ActualWidth;
            double h = this.ActualHeight;
            if (w == 0.0 || h == 0.0)
            {
                return true;
            }
            // Uses the same count formula as the canvas redraw, including the extra partly shown
            // square.
            this.SetNumberVisibleRowsCols();
            gr = new Grid()
            {
                Height = h,
                Width = w,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                VerticalAlignment = System.Windows.VerticalAlignment.Top,
            };

            // Fixed-pixel rows and columns, one per visible square, so the callback can place each
            // square by its display row and column.
            for (int i = 0; i < this.NumVisibleRows; i++)
            {
                gr.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(mSquareHeight) });
            }
            for (int i = 0; i < this.NumVisibleCols; i++)
            {
                gr.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(mSquareWidth) });
            }

            int startY = this.UpperLeftPosition.Y;
            int startX = this.UpperLeftPosition.X;

            // Board coordinates again; DrawBoardSquare turns them into display indexes that match
            // the grid rows and columns above.
            for (int r = startY; r < startY + this.NumVisibleRows; r++)
            {
                for (int c = startX; c < startX + this.NumVisibleCols; c++)
                {
                    DrawBoardSquare(aDrawSquare, gr, r, c, false);
                }
            }
            // Keeps the scroll buttons in step with the current position, as the canvas redraw
            // does.
            WouldBeOutOfBounds();
            return true;
        }

        //sets the number of visible rows and columns asociated with this controll
        public void SetNumberVisibleRowsCols()
        {
            // ActualWidth and ActualHeight are zero before layout, which gives counts of 1 here.
            double w = this.ActualWidth;
            double h = this.ActualHeight;
            this.NumVisibleRows = (int)((h / mSquareHeight) + 1);
            this.NumVisibleCols = (int)((w / mSquareWidth) + 1);
        }

        /// <summary>
        /// Both ranges are inclusive and in board coordinates, and existing content is marked for
        /// clearing so the callback can replace those squares. Nothing limits the range to the
        /// visible window; the callback can test the display indexes with DrawCoordIsOffScreen.
        /// </summary>
        public void RedrawGroupSquares(Action<RectCanvas, int, int, int, int, bool> aDrawSquare, int aSBoardX, int aSBoardY, int aEBoardX, int aEBoardY)
        {
            for (int r = aSBoardY; r <= aEBoardY; r++)
            {
                for (int c = aSBoardX; c <= aEBoardX; c++)
                {
                    DrawBoardSquare(aDrawSquare, this.gc, r, c, true);
                }
            }
        }

        private void DrawBoardSquare(Action<RectCanvas, int, int, int, int, bool> aDrawSquare, RectCanvas gc, int r, int c, bool aClearExisting)
        {
            // Display index = board index minus the upper left. Board row 8, column 12 with the
            // upper left at (10,5) reach the callback as display row 3, column 2.
            aDrawSquare(gc, r, c, r - this.UpperLeftPosition.Y, c - this.UpperLeftPosition.X, aClearExisting);
        }

        private void DrawBoardSquare(Action<System.Windows.Controls.Grid, int, int, int, int, bool> aDrawSquare, Grid gc, int r, int c, bool aClearExisting)
        {
            // Same arithmetic for the Grid overload.
            aDrawSquare(gc, r, c, r - this.UpperLeftPosition.Y, c - this.UpperLeftPosition.X, aClearExisting);
        }

        public System.Windows.Point GetMousePosition()
        {
            // Measured from the whole control, like the mouse events, since the cell lookup takes
            // off the corner button's size.
            return Mouse.GetPosition(this);
        }
        //get the display column and row of the cell the mouse is currently in
        public System.Drawing.Point? GetDisplayRCByMousePosition(System.Drawing.Point p)
        {
            // The cell area starts past the corner button, so its width and height are taken off
            // first. With a 20 px button and 32 px squares, x = 100 gives 80 / 32 = 2.5, truncated
            // to column 2. The int cast truncates toward zero, so a point within one square left
            // of or above the cell area still yields 0.
            int c = (int)((p.X - upleftScrollDouble.ActualWidth) / mSquareWidth);
            int r = (int)((p.Y - upleftScrollDouble.ActualHeight) / mSquareHeight);
            // The range is checked against the whole board size, not the visible counts.
            if (c < 0 || c >= NumCols || r < 0 || r >= NumRows)
            {
                return null;
            }

            return new System.Drawing.Point(c, r);
        }

        //convert display coordinates to board coordinates using the dimensions of the current board
        //and the upper left position of the current board view
        public System.Drawing.Point DisplayToBoardCoord(int aDisplayR, int aDisplayC)
        {
            // The parameters take the row first, but the returned Point holds the column in X and
            // the row in Y.
            return new System.Drawing.Point((aDisplayC + this.UpperLeftPosition.X), (aDisplayR + this.UpperLeftPosition.Y));
        }

        //convert board coordinates to display coordinates using the dimensions of the current board
        //and the upper left position of the current board view
        public System.Drawing.Point BoardToDisplayCoord(int aBoardR, int aBoardC)
        {
            // The exact inverse of DisplayToBoardCoord; results may be negative or beyond the
            // window for squares out of view.
            return new System.Drawing.Point((aBoardC - this.UpperLeftPosition.X), (aBoardR - this.UpperLeftPosition.Y));
        }

        public void SetSquareSize(int pixSize)
        {
            // Width and height both get the same value. The canvas size isn't changed and nothing
            // is redrawn, so a redraw must follow.
            this.mSquareWidth = pixSize;
            this.mSquareHeight = pixSize;
        }

        public void SetBoardSize(int aNumRows, int aNumCols)
        {
            // Only the counts change; gc keeps the size Init gave it.
            this.NumRows = aNumRows;
            this.NumCols = aNumCols;
        }

        /// <summary>
        /// Given a DrawCoordinates (visible Cols and Rows) it will return if it is off screen or not
        /// </summary>
        public bool DrawCoordIsOffScreen(int aDrawRow, int aDrawCol)
        {
            // The drawing loops stop below NumVisibleRows and NumVisibleCols, so those indexes,
            // larger ones and negative ones are off screen.
            return (aDrawRow < 0 || aDrawRow >= this.NumVisibleRows) || (aDrawCol < 0 || aDrawCol >= this.NumVisibleCols);
        }

        private void mainGrid_DragEnter(object sender, DragEventArgs e)
        {
            // Data without "myFormat", or a drag that starts from this same grid, is refused
            // before it can reach Drop. DragOver applies the same refusal at every move.
            if (!e.Data.GetDataPresent("myFormat") || sender == e.Source)
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
        }

        private void mainGrid_DragOver(object sender, DragEventArgs e)
        {
            mainGrid_DragEnter(sender, e);
            GetBoardPtFromMousePosition();
        }
    }

    public class SelectEventArgs : EventArgs
    {
        /// <summary>
        /// An untyped payload whose real type depends on which event raised it.
        /// </summary>
        public object SelectedObject { get; set; }

        public SelectEventArgs(object selectedObject)
        {
            this.SelectedObject = selectedObject;
        }
    }
}
