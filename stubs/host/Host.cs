// Stand-in for the Silverlight plug-in in a browser page: starts lifegame.App on a screen of the given size
// (default 1024 768), then takes one command a line from standard input (see README.md) and raises Exit at its end.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using lifegame;

public static class Host
{
    public static void Main(string[] args)
    {
        var screen = args.Length == 2 ? args.Select(a => double.Parse(a, CultureInfo.InvariantCulture)).ToArray() : new[] { 1024.0, 768.0 };
        Plugin.Start<App>(screen[0], screen[1]);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (words.FirstOrDefault())
            {
                case "click":
                    Plugin.Click(words[1]);
                    break;
                case "mouse":
                    Plugin.Mouse(words[1], words[2], double.Parse(words[3], CultureInfo.InvariantCulture), double.Parse(words[4], CultureInfo.InvariantCulture));
                    break;
                case "wait":
                    Plugin.Wait(int.Parse(words[1]));
                    break;
                case "show":
                    Console.Write(Show());
                    break;
            }
        }
        Plugin.Exit();
    }

    // The draw space a line per row of cells (# wall, O live cell, + cursor, . nothing; later children cover
    // earlier ones), then a line per control of controlRoot.
    public static string Show()
    {
        var page = (FrameworkElement)Application.Current.RootVisual;
        var drawSpace = (Canvas)page.FindName("drawSpace");
        var width = (int)(drawSpace.ActualWidth / App.DRAWOBJECT_WIDTH);
        var height = (int)(drawSpace.ActualHeight / App.DRAWOBJECT_HEIGHT);
        var rows = Enumerable.Range(0, height).Select(y => new StringBuilder(new string('.', width))).ToArray();

        foreach (var child in drawSpace.Children.Where(c => c.Visibility == Visibility.Visible))
        {
            var x = (int)((double)child.GetValue(Canvas.LeftProperty) / App.DRAWOBJECT_WIDTH);
            var y = (int)((double)child.GetValue(Canvas.TopProperty) / App.DRAWOBJECT_HEIGHT);
            if (x < width && y < height)
            {
                rows[y][x] = child is Wall ? '#' : child is Life ? 'O' : '+';
            }
        }

        var text = new StringBuilder();
        foreach (var row in rows)
        {
            text.AppendLine(row.ToString());
        }
        foreach (var control in ((Canvas)page.FindName("controlRoot")).Children.Cast<FrameworkElement>())
        {
            text.AppendLine(control switch
            {
                CheckBox box => box.Name + (box.IsChecked == true ? " checked" : " unchecked"),
                Control button => button.Name + (button.IsEnabled ? " enabled" : " disabled"),
                _ => control.Name + ": " + ((TextBlock)control).Text
            });
        }
        return text.ToString();
    }
}
