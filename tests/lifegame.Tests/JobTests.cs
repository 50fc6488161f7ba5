using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace lifegame.Tests
{
    // Each job run as the host runs it: the app started through the plug-in stand-in, then clicks, the mouse and
    // the dispatcher; what the page shows read as the host's `show` prints it.
    public class JobTests
    {
        /// <summary>
        /// A world row with only its side walls: 1 + 38 + 1 = 40 characters.
        /// </summary>
        private static readonly string Empty = "#" + new string('.', 38) + "#";

        private static string[] Start(double screenWidth = 1024, double screenHeight = 768)
        {
            Plugin.Start<App>(screenWidth, screenHeight);
            return Show();
        }

        private static string[] Show()
        {
            return Host.Show().Split(Environment.NewLine);
        }

        private static string Line(string name)
        {
            return Show().Single(l => l.StartsWith(name));
        }

        private static void Click(string name, string answer)
        {
            Console.SetIn(new StringReader(answer + "\n"));
            Plugin.Click(name);
        }

        /// <summary>
        /// Each cell is hit at its centre at 16 px a cell, so (5, 5) becomes 88, 88; a press and
        /// release there toggles that one cell.
        /// </summary>
        private static void Draw(params (int X, int Y)[] cells)
        {
            foreach (var cell in cells)
            {
                Plugin.Mouse("drawSpace", "down", cell.X * 16 + 8, cell.Y * 16 + 8);
                Plugin.Mouse("drawSpace", "up", cell.X * 16 + 8, cell.Y * 16 + 8);
            }
        }

        private static int Turns()
        {
            // Drops the 11 characters of "turnSpace: " and the word turn; the leading 0 makes an
            // emptied count read 0, and "turnSpace: 12turn" gives "012", so 12.
            return int.Parse("0" + Line("turnSpace: ").Substring(11).Replace("turn", ""));
        }

        [Fact]
        public void StartOpensWalledWorldSeededAtRandom()
        {
            // Rows 0 to 27 are the world; rows 0 and 27 are its top and bottom walls.
            var grid = Start().Take(28).ToArray();

            Assert.Equal(new string('#', 40), grid[0]);
            Assert.Equal(new string('#', 40), grid[27]);
            Assert.All(grid.Skip(1).Take(26), row => Assert.Matches("^#[O.]{38}#$", row));
            Assert.Contains(grid, row => row.Contains('O'));
            Assert.Equal("btnStart enabled", Line("btnStart"));
            Assert.Equal("chkWallWorld checked", Line("chkWallWorld"));
        }

        [Fact]
        public void StepTurnsBlinkerAndCountsTurn()
        {
            Start();
            Click("btnClear", "ok");
            Draw((5, 5), (6, 5), (7, 5));

            Plugin.Click("btnStep");

            // The row of cells 5 to 7 on row 5 turns into column 6 on rows 4 to 6, while rows 3
            // and 7 stay empty.
            var grid = Show();
            var column = "#.....O" + new string('.', 32) + "#";
            Assert.Equal(new[] { Empty, column, column, column, Empty }, grid.Skip(3).Take(5));
            Assert.Equal("turnSpace: 1turn", Line("turnSpace"));

            // Once running, btnStep is disabled and Plugin.Click drops the click; Update runs the
            // dispatcher with no end time, and DateTime <= null is false, so no timer fires either
            // and neither grid nor turn moves.
            Plugin.Click("btnStart");
            Plugin.Click("btnStep");
            Assert.Equal(grid.Take(28), Show().Take(28));
            Assert.Equal("turnSpace: 1turn", Line("turnSpace"));
        }

        [Fact]
        public void StartTurnsEveryTenthOfSecondUntilStop()
        {
            Start();

            Plugin.Click("btnStart");
            Plugin.Wait(3500);

            Assert.Equal(new[] { "btnStart disabled", "btnStop enabled", "btnStep disabled" }, Show().Skip(28).Take(3));
            // 3.5 s of running; the wide range leaves room for slow timers.
            Assert.InRange(Turns(), 11, 40);
            Assert.Matches("^fpsSpace: [0-9]+ fps$", Line("fpsSpace"));

            Plugin.Click("btnStop");
            var turns = Turns();
            // After Stop, 300 ms of dispatcher time adds no turn.
            Plugin.Wait(300);

            Assert.Equal(new[] { "btnStart enabled", "btnStop disabled", "btnStep enabled" }, Show().Skip(28).Take(3));
            Assert.Equal(turns, Turns());
        }

        [Theory]
        [InlineData("btnFill", "^#O{38}#$")]
        [InlineData("btnClear", "^#\\.{38}#$")]
        [InlineData("btnRandom", "^#[O.]{38}#$")]
        public void ConfirmedFillClearRandomSetCellsAndKeepRunning(string button, string row)
        {
            var before = Start();
            // Cancel leaves the whole page, cells and controls, as it was.
            Click(button, "cancel");
            Assert.Equal(before, Show());

            Plugin.Click("btnStart");
            Plugin.Wait(300);
            before = Show();
            // Confirming while the game runs sets the cells by the button's pattern.
            Click(button, "ok");

            var grid = Show();
            Assert.NotEqual(before.Take(28), grid.Take(28));
            Assert.All(grid.Skip(1).Take(26), r => Assert.Matches(row, r));
            // The turn and fps texts are emptied, btnStart stays disabled so the run goes on, and
            // turns count again from there.
            Assert.Equal(new[] { "turnSpace: ", "fpsSpace: " }, grid.Skip(36).Take(2));
            Assert.Equal("btnStart disabled", grid[28]);
            Plugin.Wait(300);
            Assert.True(Turns() > 0);
        }

        [Fact]
        public void WallWorldOffWrapsRoundAndOnBringsWallsBack()
        {
            Start();
            Click("btnClear", "ok");
            Plugin.Click("chkWallWorld");
            // With the walls gone, row 0 holds plain cells.
            Assert.Equal(new string('.', 40), Show()[0]);

            // A glider heading right and down, by the right edge.
            Draw((37, 1), (38, 2), (36, 3), (37, 3), (38, 3));
            // A glider moves one cell right and down every 4 generations, so 12 steps move it 3:
            // (37,1),(38,2),(36,3),(37,3),(38,3) become (40,4),(41,5),(39,6),(40,6),(41,6), which
            // wrap to (0,4),(1,5),(39,6),(0,6),(1,6), the cells checked below.
            for (var i = 0; i < 12; ++i)
            {
                Plugin.Click("btnStep");
            }

            var grid = Show();
            Assert.Equal("O", grid[4].Substring(0, 1));
            Assert.Equal(".O", grid[5].Substring(0, 2));
            Assert.Equal("OO", grid[6].Substring(0, 2));
            Assert.Equal('O', grid[6][39]);

            // Turning it back on rebuilds the walls on every edge.
            Plugin.Click("chkWallWorld");
            grid = Show();
            Assert.Equal(new string('#', 40), grid[0]);
            Assert.All(grid.Skip(1).Take(26), r => Assert.Matches("^#[O.]{38}#$", r));
        }

        [Fact]
        public void FullScreenGrowsWorldKeepingCellsAndReturns()
        {
            Start();
            Click("btnClear", "ok");
            Draw((5, 5));

            Plugin.Click("chkFullScreen");
            var grid = Show();
            Assert.Equal(new string('#', 64), grid[0]);
            Assert.Equal(new string('#', 64), grid[45]);
            Assert.Equal("#....O" + new string('.', 57) + "#", grid[5]);
            Assert.Equal("#" + new string('.', 62) + "#", grid[44]);
            Assert.Equal("btnStart enabled", grid[46]);

            Plugin.Click("chkFullScreen");
            grid = Show();
            Assert.Equal(new string('#', 40), grid[27]);
            Assert.Equal("#....O" + new string('.', 33) + "#", grid[5]);
            Assert.Equal("btnStart enabled", grid[28]);
            var drawSpace = (Canvas)((FrameworkElement)Application.Current.RootVisual).FindName("drawSpace");
            // Back at 40 by 28, drawSpace holds one object per cell plus one more, so none of the
            // full-screen objects are left behind.
            Assert.Equal(40 * 28 + 1, drawSpace.Children.Count);
        }

        [Fact]
        public void MouseTogglesCellsAndCursorFollows()
        {
            Start();
            Click("btnClear", "ok");

            // (40, 40) px is cell (2, 2), shown as the cursor +.
            Plugin.Mouse("drawSpace", "enter", 40, 40);
            Assert.Equal("#.+.", Show()[2].Substring(0, 4));
            Plugin.Mouse("drawSpace", "down", 40, 40);
            // Moving with the button down draws cell (3, 2) at (56, 40); (60, 44) is still cell
            // (3, 2) and does not toggle it back; after the release, moving to cell (4, 2) only
            // moves the cursor.
            Plugin.Mouse("drawSpace", "move", 56, 40);
            Plugin.Mouse("drawSpace", "move", 60, 44);
            Plugin.Mouse("drawSpace", "up", 60, 44);
            Plugin.Mouse("drawSpace", "move", 72, 40);
            Assert.Equal("#.OO+.", Show()[2].Substring(0, 6));

            // (8, 8) is the wall at (0, 0) and (40, 460) falls in row 28, past the world; neither
            // changes a cell, and leaving hides the cursor.
            Plugin.Mouse("drawSpace", "down", 8, 8);
            Plugin.Mouse("drawSpace", "up", 8, 8);
            Plugin.Mouse("drawSpace", "down", 40, 460);
            Plugin.Mouse("drawSpace", "up", 40, 460);
            Plugin.Mouse("drawSpace", "leave", 40, 460);

            var grid = Show();
            Assert.Equal(new string('#', 40), grid[0]);
            Assert.Equal("#.OO.." + new string('.', 33) + "#", grid[2]);
            Assert.DoesNotContain(grid, r => r.Contains('+'));
        }

        [Fact]
        public void ErrorOutOfHandlerIsReportedToPage()
        {
            var error = new StringWriter();
            Console.SetError(error);
            Start(320, 10);

            Plugin.Click("chkFullScreen");
            Plugin.Click("btnStep");

            Assert.StartsWith("throw new Error(\"Unhandled Error in Silverlight 2 Application ", error.ToString());
            Assert.Equal("turnSpace: 1turn", Line("turnSpace"));
        }
    }

    // The rule's branches that the step test's blinker does not take.
    public class RuleTests
    {
        /// <summary>
        /// A live cell with 3 live neighbours lives and with 4 dies; a dead cell with 2 live cells
        /// and 1 live wall stays dead, so the wall is not counted.
        /// </summary>
        [Theory]
        [InlineData(true, 3, 0, true)]
        [InlineData(true, 4, 0, false)]
        [InlineData(false, 2, 1, false)]
        public void LifeCountsOnlyLiveNeighbours(bool alive, int lives, int walls, bool expected)
        {
            // The eight neighbours of (1, 1) in order: the first lives of them are live cells, the
            // next walls are walls set alive, and the rest are dead cells.
            var around = new[] { (0, 0), (1, 0), (2, 0), (0, 1), (2, 1), (0, 2), (1, 2), (2, 2) };
            var life = new LGLife(null);
            life.DrawSetPosition(1, 1);
            life.SetAlive(alive);

            life.Next((x, y) =>
            {
                var i = Array.IndexOf(around, (x, y));
                var neighbour = i < lives || lives + walls <= i ? (LGObject)new LGLife(null) : new LGWall(null);
                neighbour.SetAlive(i < lives + walls);
                return neighbour;
            });

            Assert.Equal(expected, life.IsAlive);
        }
    }
}
