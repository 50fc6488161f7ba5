/*
 * Runs the user interface: it owns the LifeGameMaster and advances it on a turn timer or with the
 * step button. It shows the turn count and a frame rate measured over fixed windows. The grid is
 * sized from the drawing canvas whenever the canvas resizes, and the first resize also records the
 * page's size and randomizes the cells. Mouse clicks and drags toggle cells, and full-screen mode
 * resizes the drawing area to whole cells. The fill, clear and random buttons reset the counters
 * after an OK/Cancel confirmation.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace lifegame
{
    public partial class Page : UserControl
    {
        /// <summary>
        /// Page size taken on the first canvas resize; restored when leaving full screen.
        /// </summary>
        private double? _originalWidth;
        private double? _originalHeight;

        private DispatcherTimer _timerTurn;
        private DispatcherTimer _timerFps;
        private DateTime _fpsTimeStart;
        /// <summary>
        /// Turns completed since _fpsTimeStart, reset each time the frame rate is shown.
        /// </summary>
        private long _fpsFrameCount;

        private long _totalTurnCount;
        private bool _started;
        private LifeGameMaster _master;

        private Cursor _cursor;
        /// <summary>
        /// True between a left press on the canvas and its release; while set, entering a new cell
        /// toggles it.
        /// </summary>
        private bool _drawSpaceLButtonDown;

        public Page()
        {
            InitializeComponent();
            
            _master = new LifeGameMaster();
            _totalTurnCount = 0;
            
            _timerTurn = new DispatcherTimer();
            _timerFps  = new DispatcherTimer();

            _timerTurn.Tick += TimerCallbackTurn;
            _timerFps.Tick  += TimerCallbackFpsCalc;

            // TimeSpan(days, hours, minutes, seconds, milliseconds): 100 ms between turns and 3000
            // ms between frame-rate updates.
            _timerTurn.Interval = new TimeSpan(
                0,
                0,
                0,
                0, 
                App.TIMER_PERIOD_MSEC__TURN);

            _timerFps.Interval = new TimeSpan(
                0, 
                0, 
                0, 
                0, 
                App.TIMER_PERIOD_MSEC__FPS);

            // Puts the timers and buttons into the stopped state before anything runs.
            Stop();
   
            fpsSpace.Text = "";
            turnSpace.Text = "";
            chkWallWorld.IsChecked = true;
            chkFullScreen.IsChecked = false;

            btnStart.Focus();

            Application.Current.Host.Content.FullScreenChanged += 
                new EventHandler(root_FullScreenChange);

            _cursor = new Cursor();
            drawSpace.Children.Add(_cursor);

            _drawSpaceLButtonDown = false;
        }

        protected void Start()
        {
            _started = true;

            _fpsFrameCount = 0;
            _fpsTimeStart = DateTime.Now;
            _timerTurn.Start();
            _timerFps.Start();

            btnStart.IsEnabled = false;
            btnStop.IsEnabled = true;
            btnStep.IsEnabled = false;

            btnStop.Focus();
        }

        protected void Stop()
        {
            _started = false;

            _timerFps.Stop();
            _timerTurn.Stop();

            btnStart.IsEnabled = true;
            btnStop.IsEnabled = false;
            btnStep.IsEnabled = true;

            btnStart.Focus();
        }

        private void TimerCallbackTurn(object o, EventArgs e)
        {
            // The timer is paused while a generation is computed and restarted afterwards, so the
            // 100 ms wait counts from the end of each step.
            _timerTurn.Stop();
            
            _master.NextStep();

            ++_fpsFrameCount;
            ++_totalTurnCount;

            turnSpace.Text = _totalTurnCount + "turn";

            _timerTurn.Start();
        }

        private void TimerCallbackFpsCalc(object o, EventArgs e)
        {
            _timerFps.Stop();
            
            // Turns per second over the last window; for example, 27 turns over 3.0 seconds shows
            // 9 fps.
            var fps = (int)(_fpsFrameCount / DateTime.Now.Subtract(_fpsTimeStart).TotalSeconds);
            
            fpsSpace.Text = fps.ToString() + " fps";

            _fpsFrameCount = 0;
            _fpsTimeStart = DateTime.Now;
            
            _timerFps.Start();
        }

        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            Start();
        }

        private void btnStop_Click(object sender, RoutedEventArgs e)
        {
            Stop();
        }

        private void btnStep_Click(object sender, RoutedEventArgs e)
        {
            // Manual stepping only works while stopped, matching the button being disabled during
            // a run.
            if (_started == false)
            {
                _master.NextStep();
                ++_totalTurnCount;

                turnSpace.Text = _totalTurnCount + "turn";
            }
        }        

        private void chkWallWorld_Click(object sender, RoutedEventArgs e)
        {
            // A checked box means walls are on, so the loop flag is the opposite of the checked
            // state.
            _master.SetWorldLoop(!chkWallWorld.IsChecked.Value);
        }

        /// <summary>
        /// The grid gets as many whole cells as fit, so a 640 by 480 canvas gives 40 by 30 cells.
        /// Later resizes keep cell states where SetWorld can reuse them; only the first call
        /// randomizes.
        /// </summary>
        private void drawSpace_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var firstCall = false;
            if ((_originalWidth == null) ||
                (_originalHeight == null))
            {
                // These are the page's own sizes, not the canvas's, because they are used to
                // restore the page layout.
                _originalWidth = ActualWidth;
                _originalHeight = ActualHeight;

                firstCall = true;
            }

            _master.SetWorld(
                (int)(drawSpace.ActualWidth / App.DRAWOBJECT_WIDTH),
                (int)(drawSpace.ActualHeight / App.DRAWOBJECT_HEIGHT),
                !chkWallWorld.IsChecked.Value);

            if (firstCall)
            {
                _master.ResetLifeObject();
            }
        }

        private void chkFullScreen_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Host.Content.IsFullScreen =
                    chkFullScreen.IsChecked.Value;
        }

        private void root_FullScreenChange(object sender, EventArgs e)
        {
            if (Application.Current.Host.Content.IsFullScreen)
            {
                Width = Application.Current.Host.Content.ActualWidth;
                Height = Application.Current.Host.Content.ActualHeight;
                
                drawRoot.Width = Application.Current.Host.Content.ActualWidth;
                
                // The drawing area gets the screen height left above the control bar, rounded down
                // to whole cells: 800 - 40 = 760 becomes 47 * 16 = 752. The control bar is then
                // placed directly below it.
                var drawRootHeight =
                    Application.Current.Host.Content.ActualHeight -
                    controlRoot.Height;
                
                drawRootHeight = (int)(drawRootHeight / App.DRAWOBJECT_HEIGHT) * App.DRAWOBJECT_HEIGHT;
                drawRoot.Height = drawRootHeight;
                controlRoot.SetValue(Canvas.TopProperty, drawRootHeight);
            }
            else
            {
                Width = _originalWidth.Value;
                Height = _originalHeight.Value;

                drawRoot.Width = _originalWidth.Value;
                drawRoot.Height = _originalHeight.Value - controlRoot.Height;
                controlRoot.SetValue(
                    Canvas.TopProperty,
                    _originalHeight.Value - controlRoot.Height);
            }
        }

        private void drawSpace_MouseEnter(object sender, MouseEventArgs e)
        {
            // Running the move handler on entry shows the cursor at once and, with the button
            // held, toggles the entered cell.
            drawSpace_MouseMove(sender, e);
        }

        private void drawSpace_MouseLeave(object sender, MouseEventArgs e)
        {
            _cursor.Hide();
        }

        private void drawSpace_MouseMove(object sender, MouseEventArgs e)
        {
            var point = e.GetPosition(drawSpace);
            // Points beyond drawRoot's width or height are ignored.
            if ((point.X < 0) || (drawRoot.Width <= point.X) ||
                (point.Y < 0) || (drawRoot.Height <= point.Y))
            {
                return;
            }

            var pointX = (int)(point.X / App.DRAWOBJECT_WIDTH);
            var pointY = (int)(point.Y / App.DRAWOBJECT_HEIGHT);

            // Nothing more happens while the pointer stays in the same cell, so a drag toggles
            // each cell once per entry rather than on every move.
            if (_cursor.SetPosition(pointX, pointY) == false)
            {
                return;
            }

            if (_drawSpaceLButtonDown)
            {
                // Walls and positions with no cell give null after the cast and are left alone.
                var life = _master.GetWorldObject(pointX, pointY) as LGLife;
                if (life != null)
                {
                    life.SetAlive(!life.IsAlive);
                }
            }
        }

        private void drawSpace_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var point = e.GetPosition(drawSpace);
            if ((point.X < 0) || (drawRoot.Width <= point.X) ||
                (point.Y < 0) || (drawRoot.Height <= point.Y))
            {
                return;
            }

            var pointX = (int)(point.X / App.DRAWOBJECT_WIDTH);
            var pointY = (int)(point.Y / App.DRAWOBJECT_HEIGHT);

            var life = _master.GetWorldObject(pointX, pointY) as LGLife;
            if (life != null)
            {
                life.SetAlive(!life.IsAlive);
            }

            _drawSpaceLButtonDown = true;
            // Capturing the mouse keeps move and button-up events arriving even when the pointer
            // leaves the canvas, so the drag flag is cleared on release.
            drawSpace.CaptureMouse();
        }

        private void drawSpace_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _drawSpaceLButtonDown = false;
            drawSpace.ReleaseMouseCapture();
        }

        private void btnFill_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBoxResult.Cancel == MessageBox.Show(
                    "現在の状態は破棄されます。\r\nよろしいですか？",
                    "ライフゲーム",
                    MessageBoxButton.OKCancel))
            {
                return;
            }

            // The run is stopped while cells change and restarted afterwards; Start also resets
            // the frame count and window start.
            var wasStarted = _started; 
            if(wasStarted)
            {
                Stop();
            }
            
            _master.FillLifeObject();
            
            fpsSpace.Text = "";
            turnSpace.Text = "";
            _totalTurnCount = 0;

            if(wasStarted)
            {
                Start();
            }
        }

        /// <summary>
        /// Same flow as btnFill_Click, but every life cell is set dead.
        /// </summary>
        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            if( MessageBoxResult.Cancel == MessageBox.Show(
                    "現在の状態は破棄されます。\r\nよろしいですか？",
                    "ライフゲーム",
                    MessageBoxButton.OKCancel))
            {
                return;
            }

            var wasStarted = _started; 
            if(wasStarted)
            {
                Stop();
            }

            _master.ClearLifeObject();

            fpsSpace.Text = "";
            turnSpace.Text = "";
            _totalTurnCount = 0;

            if(wasStarted)
            {
                Start();
            }
        }

        /// <summary>
        /// Same flow again, giving each life cell a random state.
        /// </summary>
        private void btnRandom_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBoxResult.Cancel == MessageBox.Show(
                    "現在の状態は破棄されます。\r\nよろしいですか？",
                    "ライフゲーム",
                    MessageBoxButton.OKCancel))
            {
                return;
            }

            var wasStarted = _started;
            if(wasStarted)
            {
                Stop();
            }

            _master.ResetLifeObject();

            fpsSpace.Text = "";
            turnSpace.Text = "";
            _totalTurnCount = 0;
            
            if(wasStarted)
            {
                Start();
            }
        }
    }
}
