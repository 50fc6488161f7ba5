// Stand-in for the Silverlight 2 runtime, namespace System.Windows: only what lifegame and its views use.
// It does the runtime's real work where the code relies on it and draws nothing.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Xml.Linq;

namespace System.Windows
{
    /// <summary>
    /// Layout, naming and input are imitated with no drawing. Arrange sizes an element only from
    /// its Width/Height or from its parent, so a Canvas child without a size gets 0 by 0, where
    /// Silverlight sizes it to its content. LoadComponent sets only x:Name, Canvas.Left/Top,
    /// events, and properties that convert from text, and passes over the rest of the XAML.
    /// </summary>
    public enum Visibility
    {
        Visible,
        Collapsed
    }

    public enum MessageBoxButton
    {
        OKCancel = 1
    }

    public enum MessageBoxResult
    {
        OK = 1,
        Cancel = 2
    }

    public record struct Point(double X, double Y);

    public class RoutedEventArgs : EventArgs
    {
    }

    public class SizeChangedEventArgs : RoutedEventArgs
    {
    }

    public class StartupEventArgs : EventArgs
    {
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex)
        {
            ExceptionObject = ex;
        }

        public Exception ExceptionObject { get; }

        public bool Handled { get; set; }
    }

    public sealed class DependencyProperty
    {
        internal DependencyProperty(object defaultValue)
        {
            DefaultValue = defaultValue;
        }

        internal object DefaultValue { get; }
    }

    public class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> _values = new Dictionary<DependencyProperty, object>();

        public void SetValue(DependencyProperty dp, object value)
        {
            _values[dp] = value;
        }

        public object GetValue(DependencyProperty dp)
        {
            return _values.TryGetValue(dp, out var value) ? value : dp.DefaultValue;
        }
    }

    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }

        public event EventHandler<MouseEventArgs> MouseEnter;
        public event EventHandler<MouseEventArgs> MouseLeave;
        public event EventHandler<MouseEventArgs> MouseMove;
        public event EventHandler<MouseButtonEventArgs> MouseLeftButtonDown;
        public event EventHandler<MouseButtonEventArgs> MouseLeftButtonUp;

        public bool CaptureMouse()
        {
            return true;
        }

        public void ReleaseMouseCapture()
        {
        }

        internal void OnMouse(string action, MouseButtonEventArgs e)
        {
            switch (action)
            {
                case "enter":
                    MouseEnter?.Invoke(this, e);
                    break;
                case "move":
                    MouseMove?.Invoke(this, e);
                    break;
                case "leave":
                    MouseLeave?.Invoke(this, e);
                    break;
                case "down":
                    MouseLeftButtonDown?.Invoke(this, e);
                    break;
                case "up":
                    MouseLeftButtonUp?.Invoke(this, e);
                    break;
            }
        }
    }

    public class FrameworkElement : UIElement
    {
        private double _width = double.NaN;
        private double _height = double.NaN;

        internal Dictionary<string, object> NameScope;
        internal Point Offset;

        public string Name { get; set; }

        // Below 0 throws, as in Silverlight.
        public double Width
        {
            get { return _width; }
            set { _width = value < 0 ? throw new ArgumentException("Width must not be negative.") : value; }
        }

        public double Height
        {
            get { return _height; }
            set { _height = value < 0 ? throw new ArgumentException("Height must not be negative.") : value; }
        }

        public double ActualWidth { get; private set; }

        public double ActualHeight { get; private set; }

        public event EventHandler<SizeChangedEventArgs> SizeChanged;

        public object FindName(string name)
        {
            return NameScope != null && NameScope.TryGetValue(name, out var found) ? found : null;
        }

        internal virtual IEnumerable<UIElement> Items => Enumerable.Empty<UIElement>();

        // The layout pass: a size is Width/Height, else what the parent (Border, UserControl) gives; a Canvas gives nothing.
        internal void Arrange(double width, double height, Point parentOffset, List<FrameworkElement> resized)
        {
            width = double.IsNaN(Width) ? width : Width;
            height = double.IsNaN(Height) ? height : Height;
            if (width != ActualWidth || height != ActualHeight)
            {
                resized.Add(this);
            }
            ActualWidth = width;
            ActualHeight = height;
            Offset = new Point(
                parentOffset.X + (double)GetValue(Canvas.LeftProperty),
                parentOffset.Y + (double)GetValue(Canvas.TopProperty));

            foreach (var child in Items.OfType<FrameworkElement>())
            {
                child.Arrange(this is Panel ? 0 : width, this is Panel ? 0 : height, Offset, resized);
            }
        }

        internal void OnSizeChanged()
        {
            SizeChanged?.Invoke(this, new SizeChangedEventArgs());
        }
    }

    public class Application
    {
        private static readonly XNamespace XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";

        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }

        public UIElement RootVisual { get; set; }

        public SilverlightHost Host { get; } = new SilverlightHost();

        public event EventHandler<StartupEventArgs> Startup;
        public event EventHandler Exit;
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        // Reads the view "/ASSEMBLY;component/FILE" into the component: elements, properties, names, handlers, children.
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            var parts = resourceLocator.OriginalString.TrimStart('/').Split(";component/");
            using var stream = Assembly.Load(parts[0]).GetManifestResourceStream(parts[1]);
            var names = new Dictionary<string, object>();
            Build(component, XElement.Load(stream), component, names);
            if (component is FrameworkElement root)
            {
                root.NameScope = names;
            }
        }

        private static object Build(object element, XElement xml, object component, Dictionary<string, object> names)
        {
            element ??= Activator.CreateInstance(
                typeof(Application).Assembly.GetTypes().First(t => t.IsPublic && t.Name == xml.Name.LocalName));
            var type = element.GetType();

            // Attributes that name no property or event (colours, fonts, text on buttons) only paint: skipped.
            foreach (var attribute in xml.Attributes())
            {
                var name = attribute.Name.LocalName;
                if (attribute.Name == XamlNamespace + "Name")
                {
                    ((FrameworkElement)element).Name = attribute.Value;
                    names[attribute.Value] = element;
                }
                else if (name == "Canvas.Left" || name == "Canvas.Top")
                {
                    ((DependencyObject)element).SetValue(
                        name == "Canvas.Left" ? Canvas.LeftProperty : Canvas.TopProperty,
                        double.Parse(attribute.Value, CultureInfo.InvariantCulture));
                }
                else if (type.GetEvent(name) is EventInfo e)
                {
                    e.AddEventHandler(element, Delegate.CreateDelegate(e.EventHandlerType, component, attribute.Value));
                }
                else if (type.GetProperty(name) is PropertyInfo p)
                {
                    var valueType = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                    p.SetValue(element, valueType.IsEnum
                        ? Enum.Parse(valueType, attribute.Value)
                        : Convert.ChangeType(attribute.Value, valueType, CultureInfo.InvariantCulture));
                }
            }

            foreach (var child in xml.Elements().Select(x => (UIElement)Build(null, x, component, names)))
            {
                switch (element)
                {
                    case Panel panel:
                        panel.Children.Add(child);
                        break;
                    case Border border:
                        border.Child = child;
                        break;
                    case UserControl userControl:
                        userControl.Content = child;
                        break;
                }
            }
            return element;
        }

        // An exception out of a handler goes to UnhandledException; if not handled there, it goes on.
        internal static void Raise(Action handler)
        {
            try
            {
                handler();
            }
            catch (Exception ex)
            {
                var e = new ApplicationUnhandledExceptionEventArgs(ex);
                Current.UnhandledException?.Invoke(Current, e);
                if (!e.Handled)
                {
                    // Silverlight does not throw an unhandled exception back into the caller but
                    // hands it to the plug-in's error reporting, while this stub rethrows it.
                    throw;
                }
            }
        }

        internal void OnStartup()
        {
            Startup?.Invoke(this, new StartupEventArgs());
        }

        internal void OnExit()
        {
            Exit?.Invoke(this, EventArgs.Empty);
        }
    }

    public class Deployment
    {
        public static Deployment Current { get; internal set; } = new Deployment();

        public Dispatcher Dispatcher { get; } = new Dispatcher();
    }

    // Shows the message on standard output and takes the answer from the next line of standard input.
    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageText, string caption, MessageBoxButton button)
        {
            Console.WriteLine(caption + ": " + messageText + " [OK/Cancel]");
            return string.Equals(Console.ReadLine()?.Trim(), "ok", StringComparison.OrdinalIgnoreCase)
                ? MessageBoxResult.OK
                : MessageBoxResult.Cancel;
        }
    }
}
