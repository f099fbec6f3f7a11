using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using BrateVik.Paint;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the program's main window and drives it as a user would: menu handlers, toolbar and
/// tool buttons, pointer events on the canvas, and the dialogs that they open.
/// </summary>
static class Program
{
    const BindingFlags Members = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

    public static MainForm Start()
    {
        DpiScaler.DefaultWidth = 180;
        DpiScaler.DefaultHeight = 200;
        MainForm form = new MainForm();
        form.Show();
        Application.DoEvents();
        return form;
    }

    public static T Get<T>(object target, string field)
    {
        Type type = target.GetType();
        while (type.GetField(field, Members) == null)
        {
            type = type.BaseType;
        }
        return (T) type.GetField(field, Members).GetValue(target);
    }

    public static object Call(object target, string method, params object[] arguments)
    {
        return target.GetType().GetMethod(method, Members).Invoke(target, arguments);
    }

    public static void Menu(MainForm form, string handler)
    {
        Call(form, handler, form, EventArgs.Empty);
    }

    public static PaintCanvas Canvas(MainForm form)
    {
        return Get<PaintCanvas>(form, "m_paintControl");
    }

    /// <summary>File > New, on a picture with nothing to save: a white picture of the default size.</summary>
    public static PaintCanvas NewPicture(MainForm form)
    {
        Menu(form, "newMenuItemClick");
        return Canvas(form);
    }

    public static void Press(Control control, int x, int y)
    {
        Call(control, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
    }

    public static void Release(Control control, int x, int y)
    {
        Call(control, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
    }

    /// <summary>Presses at the first point, moves through the others and releases at the last.</summary>
    public static void Drag(Control control, params Point[] points)
    {
        Press(control, points[0].X, points[0].Y);
        foreach (Point point in points)
        {
            Call(control, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, point.X, point.Y, 0));
        }
        Release(control, points[points.Length - 1].X, points[points.Length - 1].Y);
    }

    /// <summary>
    /// Taps the tool button of that tool, then, when the tool has options, the row (and column)
    /// of the options panel's grid.
    /// </summary>
    public static void Pick(MainForm form, Tool tool, int row = -1, int rows = 1, int column = 0, int columns = 1)
    {
        ToolPanel panel = Get<ToolPanel>(form, "m_leftToolBar");
        foreach (Control control in panel.Controls)
        {
            if (control is ToolButton && ((ToolButton) control).ToolKind == tool)
            {
                Press(control, 2, 2);
                Release(control, 2, 2);
            }
        }
        if (row >= 0)
        {
            PaletteControl options = panel.OptionsPanel;
            Press(options, (options.Width / columns * column) + 1, (options.Height / rows * row) + 1);
        }
    }

    public static Color Pixel(PaintCanvas canvas, int x, int y)
    {
        return ((Bitmap) Get<Image>(canvas, "canvasImage")).GetPixel(x, y);
    }

    public static void AssertPixel(Color expected, PaintCanvas canvas, int x, int y)
    {
        Assert.Equal(expected.ToArgb(), Pixel(canvas, x, y).ToArgb());
    }

    public static void Wait(int milliseconds)
    {
        DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
        while (DateTime.Now < end)
        {
            Application.DoEvents();
            System.Threading.Thread.Sleep(10);
        }
    }

    /// <summary>
    /// Runs the action, which opens a modal dialog; once the dialog is open, answer is given it
    /// and must close it. Answers the form that was handled.
    /// </summary>
    public static Form Modal(Action action, Action<Form> answer)
    {
        Form opened = null;
        Timer timer = new Timer();
        timer.Interval = 100;
        timer.Tick += delegate
        {
            foreach (Form form in Application.OpenForms)
            {
                if (!(form is MainForm) && form.Visible && opened == null)
                {
                    opened = form;
                    timer.Stop();
                    answer(form);
                    return;
                }
            }
        };
        timer.Start();
        try
        {
            action();
        }
        finally
        {
            timer.Dispose();
        }
        Assert.NotNull(opened);
        return opened;
    }

    /// <summary>Answers a file dialog with that file name, as typed and confirmed.</summary>
    public static Action<Form> FileName(FileDialog dialog, string path)
    {
        return delegate
        {
            Get<ComboBox>(dialog, "fileNameComboBox").Text = path;
            Get<Button>(dialog, "openSaveButton").PerformClick();
        };
    }
}
