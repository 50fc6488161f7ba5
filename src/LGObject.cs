/*
 * Defines the grid cells: an abstract cell with a position, an alive flag and an optional drawing,
 * a wall that is always alive and never changes, and a life cell that follows the Game of Life
 * rule. Each cell computes its next state through a FindObjectHandler callback that returns the
 * cell at given coordinates. Position and visibility changes are pushed to the drawing when one is
 * attached.
 */
using System.Windows;

namespace lifegame
{
    /// <summary>
    /// Returns the cell at the given grid coordinates, or null when none is there.
    /// </summary>
    public delegate LGObject FindObjectHandler(int x, int y);

    public interface IDrawing
    {
        void SetPosition(
            int x,
            int y);

        void Visibility(
            bool visibility);
    }

    public abstract class LGObject
    {
        /// <summary>
        /// May be null: the master's previous-generation copies are built without a drawing, so
        /// every drawing call here checks for null first.
        /// </summary>
        protected IDrawing _drawObject;
        protected bool _alive;
        protected int _x;
        protected int _y;

        public abstract void Next(FindObjectHandler FindObject);

        public LGObject()
        {
            // XAMLのエラーを回避するためだけに、呼ぶ予定のないコンストラクター。
        }

        public LGObject(IDrawing drawObject)
        {
            _drawObject = drawObject;
            _alive = false;
        }

        public virtual void DrawSetPosition(int x, int y)
        {
            _x = x;
            _y = y;

            if (_drawObject != null)
            {
                _drawObject.SetPosition(_x, _y);
            }
        }

        /// <summary>
        /// Takes the control off the canvas; setting the field to null makes a second call do
        /// nothing.
        /// </summary>
        public virtual void RemoveDrawObject()
        {
            if (_drawObject != null)
            {
                App.RemoveDrawObject(_drawObject);
                _drawObject = null;
            }
        }

        public virtual void SetAlive(bool alive)
        {
            _alive = alive;

            if(_drawObject != null)
            {
                _drawObject.Visibility(_alive);
            }
        }

        public virtual bool IsAlive
        {
            get { return _alive; }
        }
    }

    public class LGWall : LGObject
    {
        private LGWall()
        {
        }

        public LGWall(IDrawing drawObject)
            : base(drawObject)
        {
            SetAlive(true);
        }

        public override void Next(FindObjectHandler FindObject)
        {
            // 何も変化しない
        }
    }

    public class LGLife : LGObject
    {
        /// <summary>
        /// Walls, empty positions and dead cells all count as not alive.
        /// </summary>
        private static bool IsAroundAliveObject(LGObject obj)
        {
            var life = obj as LGLife;
            return ((life != null) && (life.IsAlive));
        }

        private LGLife()
        {
        }

        public LGLife(IDrawing drawObject)
            : base(drawObject)
        {
            SetAlive(false);
        }

        public override void Next(FindObjectHandler FindObject)
        {
            var nextVal = false;

            var around = 0;
            around += IsAroundAliveObject(FindObject(_x - 1, _y - 1)) ? 1 : 0;
            around += IsAroundAliveObject(FindObject(_x - 1,     _y)) ? 1 : 0;
            around += IsAroundAliveObject(FindObject(_x - 1, _y + 1)) ? 1 : 0;
            around += IsAroundAliveObject(FindObject(    _x, _y - 1)) ? 1 : 0;
            around += IsAroundAliveObject(FindObject(    _x, _y + 1)) ? 1 : 0;
            around += IsAroundAliveObject(FindObject(_x + 1, _y - 1)) ? 1 : 0;
            around += IsAroundAliveObject(FindObject(_x + 1,     _y)) ? 1 : 0;
            around += IsAroundAliveObject(FindObject(_x + 1, _y + 1)) ? 1 : 0;

            // Conway's rule: exactly 3 live neighbours gives life, and 2 keeps the current state;
            // any other count means death. For example, a dead cell with 3 live neighbours is
            // born, and a live cell with 4 dies.
            switch (around)
            {
                case 3:
                    nextVal = true;
                    break;
                case 2:
                    nextVal = _alive;
                    break;
                default:
                    nextVal = false;
                    break;
            }
            SetAlive(nextVal);
        }
    }
}
