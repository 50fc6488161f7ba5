// Stand-in for the Silverlight plug-in's part in a browser page, used by stubs/host and the tests: it starts the
// application, passes on clicks and the mouse, runs the dispatcher and lays the page out after each of them.
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;

namespace System.Windows
{
    public static class Plugin
    {
        // The start-up sequence: a new application, Startup, then the first layout of its RootVisual.
        public static T Start<T>(double screenWidth, double screenHeight)
            where T : Application, new()
        {
            Deployment.Current = new Deployment();
            var app = new T();
            app.Host.Content.ScreenWidth = screenWidth;
            app.Host.Content.ScreenHeight = screenHeight;
            Application.Raise(app.OnStartup);
            Update();
            return app;
        }

        // A disabled control takes no click.
        public static void Click(string name)
        {
            var button = (ButtonBase)Find(name);
            if (button.IsEnabled)
            {
                Application.Raise(button.OnClick);
            }
            Update();
        }

        // action: enter, move, down, up or leave, at x,y px of the page.
        public static void Mouse(string name, string action, double x, double y)
        {
            var element = (UIElement)Find(name);
            Application.Raise(() => element.OnMouse(action, new MouseButtonEventArgs(new Point(x, y))));
            Update();
        }

        public static void Wait(int milliseconds)
        {
            Deployment.Current.Dispatcher.Run(DateTime.Now.AddMilliseconds(milliseconds));
            Update();
        }

        public static void Exit()
        {
            Application.Current.OnExit();
        }

        private static object Find(string name)
        {
            return ((FrameworkElement)Application.Current.RootVisual).FindName(name);
        }

        // A layout pass, SizeChanged where a size changed, then the dispatcher's queued work.
        private static void Update()
        {
            var resized = new List<FrameworkElement>();
            ((FrameworkElement)Application.Current.RootVisual).Arrange(0, 0, new Point(), resized);
            foreach (var element in resized)
            {
                Application.Raise(element.OnSizeChanged);
            }
            Deployment.Current.Dispatcher.Run(null);
        }
    }
}
