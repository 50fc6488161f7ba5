/*
 * Marks the grid cell under the mouse pointer, placing itself on the canvas in whole-cell steps
 * and remembering the last cell so moves within one cell can be detected.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace lifegame
{
    public partial class Cursor : UserControl
    {
        private int? _positionX;
        private int? _positionY;

        public Cursor()
        {
            InitializeComponent();
            _positionX = null;
            _positionY = null;
        }

        /// <summary>
        /// Clearing the stored cell makes the next SetPosition call always count as a move.
        /// </summary>
        public void Hide()
        {
            Visibility = Visibility.Collapsed;
            _positionX = null;
            _positionY = null;
        }

        public bool SetPosition(int positionX, int positionY)
        {
            if (Visibility == Visibility.Collapsed)
            {
                Visibility = Visibility.Visible;
            }

            // Returns false when the pointer stays in the same cell; Page relies on this to toggle
            // each cell only once per entry during a drag.
            if ((_positionX == positionX) && (_positionY == positionY))
            {
                return false;
            }

            _positionX = positionX;
            _positionY = positionY;

            SetValue(
                Canvas.LeftProperty,
                _positionX * App.DRAWOBJECT_WIDTH);

            SetValue(
                Canvas.TopProperty,
                _positionY * App.DRAWOBJECT_HEIGHT);

            return true;
        }
    }
}
