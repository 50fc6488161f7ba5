// Stand-in for the Silverlight 2 runtime, namespace System.Windows.Input: the mouse event arguments.
namespace System.Windows.Input
{
    public class MouseEventArgs : RoutedEventArgs
    {
        private readonly Point _position;

        internal MouseEventArgs(Point position)
        {
            _position = position;
        }

        // The point relative to the element, from the Canvas.Left/Top of it and its parents.
        public Point GetPosition(UIElement relativeTo)
        {
            var offset = ((FrameworkElement)relativeTo).Offset;
            return new Point(_position.X - offset.X, _position.Y - offset.Y);
        }
    }

    public class MouseButtonEventArgs : MouseEventArgs
    {
        internal MouseButtonEventArgs(Point position)
            : base(position)
        {
        }
    }
}
