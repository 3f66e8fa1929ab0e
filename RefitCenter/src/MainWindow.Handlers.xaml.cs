/*
 * Connects the window's controls to the game logic in the rest of this class. The constructor
 * sizes the board control map1 from the zoom level and subscribes to its mouse, scroll, size and
 * drop events. Each handler passes its event args, or the object selected on the board, to an
 * action method through a WglUtility wrapper, which catches and logs exceptions under the handler
 * name and a short description. Menu clicks use the same wrappers with a scenario constant or a
 * fixed argument. mIgnoreEvents is shared with the action methods, which set it around redraws and
 * turns.
 */
using RefitLib;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using WpfGameLib;
using Image = System.Windows.Controls.Image;

namespace RefitCenter
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            // Must run first, because it creates map1, warProgress and the labels that the lines
            // below use.
            InitializeComponent();


            mHelpLine1 = "";
            mHelpLine2 = "";

            // Events are accepted from the start. The action methods set this flag while they
            // redraw or change state, so that nested mouse handlers return early.
            mIgnoreEvents = false;
            warProgress.Visibility = System.Windows.Visibility.Hidden;

            int pixSize = ZoomLevelToPixSize();
            // Passes the single-argument OutofBoundsCheckHandler as the bounds callback. Each cell
            // is twice as wide as it is high, which matches CreateSquareLabel. At zoom level 4 the
            // pixel size is 400, so each cell is 800 by 400.
            map1.Init(OutofBoundsCheckHandler, 3, 3, 3, 3, pixSize*2, pixSize );
            map1.BackgroundBrush = Brushes.DarkBlue;
            map1.OnSizeChanged += Map1_OnSizeChanged;
            map1.OnSdMouseMove += Map1_OnSdMouseMove;
            map1.OnLeftButtonUp += Map1_OnLeftButtonUp;
            map1.OnRightButtonUp += Map1_OnRightButtonUp;
            map1.OnSdMouseLeave += Map1_OnSdMouseLeave;
            map1.OnScrollButton += Map1_OnScrollButton;
            map1.OnSdMouseWheel += Map1_OnSdMouseWheel;
            map1.OnDrop += Map1_OnDrop;
        }

        private void Map1_OnDrop(object sender, DragEventArgs e)
        {
            if (mIgnoreEvents)
            {
                logger.Info("Map1_OnDrop: Ignoring event");
            }
            // Hands the whole DragEventArgs to OnDropAction, which reads the drag payload and the
            // drop target from it.
            WglUtility.Arg1ExceptionLogging(OnDropAction, e, "Map1_OnDrop", "Item dropped");
        }

        private void swapImg_OnDrop(object sender, DragEventArgs e)
        {
            if (mIgnoreEvents)
            {
                logger.Info("swapImg_OnDrop: Ignoring event");
            }
            WglUtility.Arg1ExceptionLogging(OnSwapDropAction, e, "swapImg_OnDrop", "Item dropped");
        }

        private void Map1_OnSizeChanged(object sender, SelectEventArgs e)
        {
            if (mIgnoreEvents)
                logger.Info("Map1_OnSizeChanged: Ignoring event");

            // Resizing redraws every square with the wait cursor shown; see OnSizeChangedAction.
            WpfGameLib.WglUtility.ButtonActionExceptionLogging(OnSizeChangedAction, "Map1_OnSizeChanged", "Size Changed");
        }

        private void Map1_OnScrollButton(object sender, SelectEventArgs e)
        {
            // SelectedObject carries the scroll direction, and OnScrollButtonAction casts it back.
            WglUtility.Arg1ExceptionLogging(OnScrollButtonAction, e.SelectedObject, "Map1_OnScrollButton", "scroll button event" );
        }

        private void Map1_OnSdMouseMove(object sender, SelectEventArgs e)
        {
            WglUtility.Arg1ExceptionLogging(SdMouseMoveAction, e.SelectedObject, "Map1_OnSdMouseMove", "Mouse Move");
        }

        private void Map1_OnSdMouseLeave(object sender, SelectEventArgs e)
        {
            // Skipped while another action runs, so the help text it clears is not overwritten in
            // the middle of a redraw.
            if (mIgnoreEvents)
                return;

            mHelpLine1 = "";
            mHelpLine2 = "";
            // Only mHelpLine1 reaches a label, so this clears the visible help text.
            UpdateHelpLines();
        }

        private void Map1_OnLeftButtonUp(object sender, SelectEventArgs e)
        {
            // SelectedObject carries the display cell under the mouse as a Point.
            WglUtility.Arg1ExceptionLogging(LeftButtonUpAction, e.SelectedObject, "Map1_OnLeftButtonUp", "Mouse Click");
        }

        private void Map1_OnRightButtonUp(object sender, SelectEventArgs e)
        {
            WglUtility.Arg1ExceptionLogging(RightButtonUpAction, e.SelectedObject, "Map1_OnRightButtonUp", "Mouse Click");
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WpfGameLib.WglUtility.ButtonActionExceptionLogging(LoadedAction, "Window_Loaded", "Window loading");
        }

        private void advance_Click(object sender, RoutedEventArgs e)
        {
            WglUtility.Arg1ExceptionLogging(MenuGameAction, Utility.SCEN_ADVANCE, "advance_Click", "menu game start");
        }

        private void camp1938_Click(object sender, RoutedEventArgs e)
        {
            WglUtility.Arg1ExceptionLogging(MenuGameAction, Utility.SCEN_CAMP1938, "camp1938_Click", "menu game start");
        }

        private void camp1941_Click(object sender, RoutedEventArgs e)
        {
            WglUtility.Arg1ExceptionLogging(MenuGameAction, Utility.SCEN_CAMP1941, "camp1941_Click", "menu game start");
        }

        private void anvil_Click(object sender, RoutedEventArgs e)
        {
            WglUtility.Arg1ExceptionLogging(MenuGameAction, Utility.SCEN_ANVIL, "upheaval_Click", "menu game start");
        }

        private void blitzkrieg_Click(object sender, RoutedEventArgs e)
        {
        }

        private void loadGame_Click(object sender, RoutedEventArgs e)
        {
            WglUtility.Arg1ExceptionLogging(LoadGameAction, 1, "loadGame_Click", "menu game load");
        }

        private void saveGame_Click(object sender, RoutedEventArgs e)
        {
            WglUtility.Arg1ExceptionLogging(SaveGameAction, 1, "saveGame_Click", "menu game save");
        }

        private void mnuInstructions_Click(object sender, RoutedEventArgs e)
        {
            WpfGameLib.WglUtility.ButtonActionExceptionLogging(InstructionsAction, "mnuInstructions_Click", "Instructions Menu");
        }

        /// <summary>
        /// The path is relative, so it is resolved against the process's current directory.
        /// </summary>
        private void InstructionsAction()
        {
            Process.Start(@"Web\instructions.htm");
        }

        private void about_Click(object sender, RoutedEventArgs e)
        {
            WpfGameLib.WglUtility.ButtonActionExceptionLogging(AboutAction, "about_Click", "About Menu");
        }

        private void AboutAction()
        {
            AboutWindow win = new AboutWindow();
            win.ShowDialog();
        }

        private void Map1_OnSdMouseWheel(object sender, SelectEventArgs e)
        {
            // The wheel delta arrives boxed. Any other payload becomes null here, and
            // MouseWheelAction then changes nothing, because comparisons with null are false.
            int? delta = e.SelectedObject as int?;
            WglUtility.Arg1ExceptionLogging(MouseWheelAction, delta, "Map1_OnSdMouseWheel", "mouse wheel event");
        }

        private void winBtn_Click(object sender, RoutedEventArgs e)
        {
            // Ends the year as a plain "VICTORY" by calling GameEndCommon directly. This skips
            // GameEnd's strategic evaluation, the victory-list update and its sounds.
            GameEndCommon("VICTORY", "Win Button");
        }

        private void Victory_Click(object sender, RoutedEventArgs e)
        {
            WglUtility.ButtonActionExceptionLogging(VictoryMenuAction, "Victory_Click", "Victory Menu");
        }

        private void VictoryMenuAction()
        {
            // Shown modally, so the main window stays blocked until it closes.
            VictoryProgressWindow win = new VictoryProgressWindow();
            win.ShowDialog();
        }
    }
}
