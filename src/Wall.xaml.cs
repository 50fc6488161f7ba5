/*
 * Draws a wall cell as a canvas control: grid coordinates are multiplied by the cell size to give
 * its canvas position, and the visibility call shows or collapses it. Walls are created alive, so
 * they are shown.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace lifegame
{
    public partial class Wall : UserControl, IDrawing
    {
        public Wall()
        {
            // Required to initialize variables
            InitializeComponent();
        }

        void IDrawing.SetPosition(int x, int y)
        {
            SetValue(Canvas.LeftProperty, App.DRAWOBJECT_WIDTH * x);
            SetValue(Canvas.TopProperty, App.DRAWOBJECT_HEIGHT * y);
        }

        void IDrawing.Visibility(bool visibility)
        {
            Visibility = visibility ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
