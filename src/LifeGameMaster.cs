/*
 * Owns the grid of cells and advances it one generation at a time. The grid is a row-major array
 * of LGLife and LGWall objects. A second array holds drawing-less copies for the previous
 * generation. NextStep copies the current alive states into those copies, then lets each cell
 * compute its next state from them. SetWorld builds or resizes the grid and must run before
 * stepping or editing. SetWorldLoop switches between a wrapping grid and one bordered by walls.
 */
using System.Windows;

namespace lifegame
{
    public class LifeGameMaster
    {
        /// <summary>
        /// Current cells, stored at index width * y + x. _prevObjList has the same length and, at
        /// each index, a cell of the same type with no drawing.
        /// </summary>
        protected LGObject[] _objectList;
        protected LGObject[] _prevObjList;

        /// <summary>
        /// When true the grid wraps at its edges and has no walls; when false its outer ring holds
        /// walls.
        /// </summary>
        protected bool _worldLoop;
        protected int _width;
        protected int _height;

        /// <summary>
        /// Returns -1 for coordinates outside the grid. Example: with width 10, cell (3, 2) gives
        /// 10 * 2 + 3 = 23.
        /// </summary>
        public static int GetWorldListIndex(
            int x,
            int y,
            int width,
            int height)
        {
            if ((x < 0) || (width <= x) ||
                (y < 0) || (height <= y))
            {
                return -1;
            }

            return width * y + x;
        }

        public static int GetLoopWorldListIndex(
            int x,
            int y,
            int width,
            int height)
        {
            // Shifts each coordinate by whole widths or heights until it lies inside the grid, so
            // with width 10 an x of -1 becomes 9 and an x of 10 becomes 0.
            while (x < 0)
            {
                x += width;
            }

            while (width <= x)
            {
                x -= width;
            }

            while (y < 0)
            {
                y += height;
            }

            while (height <= y)
            {
                y -= height;
            }

            return GetWorldListIndex(x, y, width, height);
        }

        public LifeGameMaster()
        {
            _width = 0;
            _height = 0;
            _worldLoop = false;
            _objectList = null;
        }

        /// <summary>
        /// Resizes or rebuilds the grid, keeping existing cells and their alive state wherever they
        /// still fit the new size and layout.
        /// </summary>
        public void SetWorld(
            int width,
            int height,
            bool worldLoop)
        {
            // This pass covers the old grid: cells outside the new size lose their canvas control.
            // GetWorldObject still uses the old size and loop mode here, since those fields are
            // updated only at the end.
            for (var worldX = 0; worldX < _width; ++worldX)
            {
                for (var worldY = 0; worldY < _height; ++worldY)
                {
                    var removeObj = default(LGObject);
                    if ((width <= worldX) || (height <= worldY))
                    {
                        removeObj = GetWorldObject(worldX, worldY);
                    }

                    if (removeObj != null)
                    {
                        removeObj.RemoveDrawObject();
                    }
                }
            }

            var newObjectList = new LGObject[width * height];

            for (var worldX = 0; worldX < width; ++worldX)
            {
                for (var worldY = 0; worldY < height; ++worldY)
                {
                    var obj = default(LGObject);
                    // Reuses the old cell at the same coordinates, looked up with the old width
                    // and height; a place beyond the old grid gives -1 and stays null.
                    if (_objectList != null)
                    {
                        var index = GetWorldListIndex(
                                        worldX,
                                        worldY,
                                        _width,
                                        _height);

                        if ((0 <= index) && (index < _objectList.Length))
                        {
                            obj = _objectList[index];
                        }
                    }

                    var removeObj = false;
                    // A cell is dropped when its type no longer fits its place. This covers any
                    // wall in a wrapping grid, a life cell on the border of a walled grid, and a
                    // wall inside one. Example: widening a walled grid from 10 to 12 columns turns
                    // the old right-edge walls at x = 9 into interior cells, so they are replaced
                    // by life cells.
                    if (worldLoop)
                    {
                        if (obj is LGWall)
                        {
                            removeObj = true;
                        }
                    }
                    else
                    {
                        if ((worldX == 0) ||
                            (worldY == 0) ||
                            (worldX == width - 1) ||
                            (worldY == height - 1))
                        {
                            if (obj is LGLife)
                            {
                                removeObj = true;
                            }
                        }
                        else
                        {
                            if ((0 < worldX) && (0 < worldY) &&
                                (worldX < width - 1) && (worldY < height - 1) &&
                                (obj is LGWall))
                            {
                                removeObj = true;
                            }
                        }
                    }

                    if (removeObj)
                    {
                        obj.RemoveDrawObject();
                        obj = null;
                    }

                    // Empty places are filled with walls on the border of a walled grid and with
                    // dead life cells everywhere else.
                    if (obj == null)
                    {
                        if (worldLoop == false)
                        {
                            if ((worldX == 0) ||
                                (worldY == 0) ||
                                (worldX == width - 1) ||
                                (worldY == height - 1))
                            {
                                obj = App.CreateLGWall();
                            }
                            else
                            {
                                obj = App.CreateLGLife();
                            }
                        }
                        else
                        {
                            obj = App.CreateLGLife();
                        }
                    }
                    // Every cell, kept or new, is repositioned, since both its index and its
                    // canvas position depend on the new width.
                    obj.DrawSetPosition(worldX, worldY);

                    newObjectList[GetWorldListIndex(
                                      worldX, 
                                      worldY, 
                                      width, 
                                      height)] = obj;
                }
            }
            _width = width;
            _height = height;
            _worldLoop = worldLoop;
            _objectList = newObjectList;

            // Each shadow entry matches the type of the current cell at that index but has no
            // drawing, so NextStep can copy alive flags into it without touching the screen.
            _prevObjList = new LGObject[_objectList.Length];
            for (var i = 0; i < _prevObjList.Length; ++i)
            {
                if (_objectList[i] is LGLife)
                {
                    _prevObjList[i] = new LGLife(null);
                }
                else if (_objectList[i] is LGWall)
                {
                    _prevObjList[i] = new LGWall(null);
                }
            }
        }

        /// <summary>
        /// Only life cells are changed; walls are skipped here and in the fill and clear methods
        /// below.
        /// </summary>
        public void ResetLifeObject()
        {
            for (var worldX = 0; worldX < _width; ++worldX)
            {
                for (var worldY = 0; worldY < _height; ++worldY)
                {
                    var obj = GetWorldObject(worldX, worldY);
                    if (obj is LGLife)
                    {
                        obj.SetAlive(App.RandomBool);
                    }
                }
            }
        }

        public void FillLifeObject()
        {
            for (var worldX = 0; worldX < _width; ++worldX)
            {
                for (var worldY = 0; worldY < _height; ++worldY)
                {
                    var obj = GetWorldObject(worldX, worldY);
                    if (obj is LGLife)
                    {
                        obj.SetAlive(true);
                    }
                }
            }
        }

        public void ClearLifeObject()
        {
            for (var worldX = 0; worldX < _width; ++worldX)
            {
                for (var worldY = 0; worldY < _height; ++worldY)
                {
                    var obj = GetWorldObject(worldX, worldY);
                    if (obj is LGLife)
                    {
                        obj.SetAlive(false);
                    }
                }
            }
        }
        
        /// <summary>
        /// Only border cells change. In loop mode the walls there are replaced by dead life cells;
        /// otherwise the life cells there are replaced by walls. The matching shadow entry is
        /// swapped too, so both arrays keep the same type at each index.
        /// </summary>
        public void SetWorldLoop(bool worldLoop)
        {
            _worldLoop = worldLoop;

            for (var worldX = 0; worldX < _width; ++worldX)
            {
                for (var worldY = 0; worldY < _height; ++worldY)
                {
                    if ((worldX == 0) || 
                        (worldY == 0) ||
                        (worldX == _width - 1) || 
                        (worldY == _height - 1))
                    {
                        var listIndex = 
                            GetWorldListIndex(
                                worldX, 
                                worldY, 
                                _width, 
                                _height);

                        var obj = _objectList[listIndex];
                        var newObj = default(LGObject);

                        if (_worldLoop && (obj is LGWall))
                        {
                            newObj = App.CreateLGLife();
                            _prevObjList[listIndex] = new LGLife(null);
                        }
                        else if (_worldLoop == false && (obj is LGLife))
                        {
                            newObj = App.CreateLGWall();
                            _prevObjList[listIndex] = new LGWall(null);
                        }

                        if (newObj != null)
                        {
                            // The old control must leave the canvas before the new cell takes its
                            // index, or it would stay drawn with no cell owning it.
                            obj.RemoveDrawObject();
                            newObj.DrawSetPosition(worldX, worldY);
                            _objectList[listIndex] = newObj;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Outside the grid this returns null in walled mode and wraps in loop mode; Page uses it
        /// for mouse edits.
        /// </summary>
        public LGObject GetWorldObject(int x, int y)
        {
            if (_objectList != null)
            {
                var listIndex = _worldLoop
                                ? GetLoopWorldListIndex(x, y, _width, _height)
                                : GetWorldListIndex(x, y, _width, _height);

                if ((0 <= listIndex) && (listIndex < _objectList.Length))
                {
                    return _objectList[listIndex];
                }
            }
            return null;
        }

        /// <summary>
        /// Same lookup on the previous-generation copies; NextStep passes this method as the
        /// neighbour callback.
        /// </summary>
        public LGObject GetPreviousWorldObject(int x, int y)
        {
            if (_prevObjList != null)
            {
                var listIndex = _worldLoop
                                ? GetLoopWorldListIndex(x, y, _width, _height)
                                : GetWorldListIndex(x, y, _width, _height);

                if ((0 <= listIndex) && (listIndex < _prevObjList.Length))
                {
                    return _prevObjList[listIndex];
                }
            }
            return null;
        }

        /// <summary>
        /// Every cell reads its neighbours from the snapshot taken in the first loop. A cell
        /// updated earlier in this pass therefore cannot affect its neighbours until the next step.
        /// This depends on both arrays holding a cell at every index, as SetWorld arranges.
        /// </summary>
        public void NextStep()
        {
            for (var i = 0; i < _prevObjList.Length; ++i)
            {
                _prevObjList[i].SetAlive(_objectList[i].IsAlive);
            }

            foreach (var obj in _objectList)
            {
                obj.Next(GetPreviousWorldObject);
            }
        }
    }
}
