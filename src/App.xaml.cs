/*
 * Hosts the application: it sets the page as the root visual at startup and reports unhandled
 * exceptions to the browser page when no debugger is attached. It also supplies the factories that
 * add Life and Wall controls to the page's drawing canvas and wrap them in grid cells. The timing
 * periods, the cell size in pixels and the random source here are shared by the rest of the
 * program.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace lifegame
{
    public partial class App : Application
    {
        /// <summary>
        /// Both periods are in milliseconds: the turn period paces generations, and the FPS period
        /// sets how often the frame rate is recomputed.
        /// </summary>
        public const int TIMER_PERIOD_MSEC__TURN = 100;
        public const int TIMER_PERIOD_MSEC__FPS = 3000;
        /// <summary>
        /// Size of one grid cell in pixels, used to convert between cell coordinates and canvas
        /// positions.
        /// </summary>
        public const double DRAWOBJECT_WIDTH = 16;
        public const double DRAWOBJECT_HEIGHT = 16;

        public static readonly Random Randomize = new Random();

        public App()
        {
            this.Startup += this.Application_Startup;
            this.Exit += this.Application_Exit;
            this.UnhandledException += this.Application_UnhandledException;

            this.InitializeComponent();
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            this.RootVisual = new Page();
        }

        private void Application_Exit(object sender, EventArgs e)
        {
        }

        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // With a debugger attached the exception is left unhandled so the debugger sees it;
            // otherwise it is marked handled and reported later through the dispatcher.
            if (!System.Diagnostics.Debugger.IsAttached)
            {
                e.Handled = true;

                Deployment.Current.Dispatcher.BeginInvoke(delegate
                {
                    this.ReportErrorToDOM(e);
                });
            }
        }
        private void ReportErrorToDOM(ApplicationUnhandledExceptionEventArgs e)
        {
            try
            {
                var errorMsg = e.ExceptionObject.Message + e.ExceptionObject.StackTrace;
                // Makes the text fit inside a double-quoted JavaScript string: backslashes are
                // doubled first, double quotes become single quotes and each kind of line break
                // becomes a literal \n.
                errorMsg = errorMsg.Replace("\\", "\\\\").Replace('"', '\'').Replace("\r\n", "\\n")
                                   .Replace("\n", "\\n").Replace("\r", "\\n");

                // Eval raises the error in the hosting page; any failure while reporting is
                // swallowed by the empty catch.
                System.Windows.Browser.HtmlPage.Window.Eval(
                    "throw new Error(\"Unhandled Error in Silverlight 2 Application " + errorMsg + "\");");
            }
            catch (Exception)
            {
            }
        }
    }

    public partial class App : Application
    {
        /// <summary>
        /// Requires the root visual to be a Page, which Application_Startup sets. The control joins
        /// drawSpace and starts hidden, because LGLife begins dead.
        /// </summary>
        public static LGLife CreateLGLife()
        {
            var obj = new Life();
            ((Page)Application.Current.RootVisual).drawSpace.Children.Add(obj);
            return new LGLife(obj);
        }

        public static LGWall CreateLGWall()
        {
            var obj = new Wall();
            ((Page)Application.Current.RootVisual).drawSpace.Children.Add(obj);
            return new LGWall(obj);
        }

        public static void RemoveDrawObject(IDrawing drawObj)
        {
            var drawSpace = ((Page)Application.Current.RootVisual).drawSpace;
            drawSpace.Children.Remove(drawObj as UIElement);
        }

        public static bool RandomBool
        {
            // Next(2) yields 0 or 1, so this is true about half the time.
            get { return 0 == Randomize.Next(2); }
        }
    }
}
