// Stand-in for the Silverlight 2 runtime, namespaces System.Windows.Interop and System.Windows.Browser:
// the plug-in's content area and full screen, and the page's script, whose errors go to standard error.
namespace System.Windows.Interop
{
    public class SilverlightHost
    {
        public Content Content { get; } = new Content();
    }

    public class Content
    {
        private bool _isFullScreen;

        internal double ScreenWidth;
        internal double ScreenHeight;

        // The plug-in's size is the page's, or the screen's in full screen.
        public double ActualWidth => IsFullScreen ? ScreenWidth : ((FrameworkElement)Application.Current.RootVisual).ActualWidth;

        public double ActualHeight => IsFullScreen ? ScreenHeight : ((FrameworkElement)Application.Current.RootVisual).ActualHeight;

        /// <summary>
        /// Silverlight allows full screen only from a user click or key; this stub takes any set.
        /// </summary>
        public bool IsFullScreen
        {
            get { return _isFullScreen; }
            set
            {
                _isFullScreen = value;
                FullScreenChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler FullScreenChanged;
    }
}

namespace System.Windows.Browser
{
    public static class HtmlPage
    {
        public static HtmlWindow Window { get; } = new HtmlWindow();
    }

    public class HtmlWindow
    {
        public object Eval(string code)
        {
            Console.Error.WriteLine(code);
            return null;
        }
    }
}

// Placeholders, so that the using directives of lifegame's files resolve.
namespace System.Windows.Ink
{
    internal class Stroke
    {
    }
}

namespace System.Windows.Media.Animation
{
    internal class Storyboard
    {
    }
}
