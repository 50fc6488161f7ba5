// Stand-in for the Silverlight 2 runtime, namespaces System.Windows.Controls and System.Windows.Shapes:
// only the elements that lifegame and its views use.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace System.Windows.Controls
{
    /// <summary>
    /// Elements here only hold state and raise events; unlike Silverlight, which throws when an
    /// element that already has a parent is added elsewhere, this collection accepts it.
    /// </summary>
    public class UIElementCollection : Collection<UIElement>
    {
    }

    public class Panel : FrameworkElement
    {
        public UIElementCollection Children { get; } = new UIElementCollection();

        internal override IEnumerable<UIElement> Items => Children;
    }

    public class Canvas : Panel
    {
        public static readonly DependencyProperty LeftProperty = new DependencyProperty(0.0);
        public static readonly DependencyProperty TopProperty = new DependencyProperty(0.0);
    }

    public class Border : FrameworkElement
    {
        public UIElement Child { get; set; }

        internal override IEnumerable<UIElement> Items => new[] { Child };
    }

    public class Control : FrameworkElement
    {
        public bool IsEnabled { get; set; } = true;

        public bool Focus()
        {
            return IsEnabled;
        }
    }

    public class UserControl : Control
    {
        protected internal UIElement Content { get; set; }

        internal override IEnumerable<UIElement> Items => new[] { Content };
    }

    public class ButtonBase : Control
    {
        public event EventHandler<RoutedEventArgs> Click;

        internal virtual void OnClick()
        {
            Click?.Invoke(this, new RoutedEventArgs());
        }
    }

    public class Button : ButtonBase
    {
    }

    public class CheckBox : ButtonBase
    {
        public bool? IsChecked { get; set; } = false;

        // A click toggles the box before Click is raised.
        internal override void OnClick()
        {
            IsChecked = !IsChecked;
            base.OnClick();
        }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; } = "";
    }
}

namespace System.Windows.Shapes
{
    public class Rectangle : FrameworkElement
    {
    }
}
