/*
 * Checks the main window's layout and the controls around the canvas. It covers the menus and
 * panels shown at start, the toolbar buttons that hide and show the side panels, and the About
 * box. It also covers the colour panel's tap, hold and double-tap, the wiring from tool buttons
 * and options to the canvas, the options panel's grid hit testing and the help launcher. Like the
 * canvas tests, it works through the Program helpers, reading private fields by name and answering
 * dialogs with Modal.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BrateVik.Paint;
using Xunit;
using static Program;

public class MainFormTests
{
    [Fact]
    public void StartShowsMenusToolbarToolPanelCanvasAndColourPanel()
    {
        using (MainForm form = Start())
        {
            Assert.Equal(new[] { "File", "Edit", "Image", "Help" }, form.Menu.MenuItems.Cast<MenuItem>().Select(item => item.Text));
            Assert.Equal(2, Get<ToolBar>(form, "m_toolBar").Buttons.Count);
            ToolPanel panel = Get<ToolPanel>(form, "m_leftToolBar");
            // Twelve tool buttons are expected, with the options panel among the tool panel's
            // controls.
            Assert.Equal(12, panel.Controls.OfType<ToolButton>().Count());
            Assert.Contains(panel.OptionsPanel, panel.Controls.Cast<Control>());
            Assert.True(Canvas(form).Visible);
            Assert.True(Get<ColorPicker>(form, "m_colorPanel").Visible);
            Assert.Equal(Tool.Pen, Canvas(form).CurrentTool());
            // Every pixel of the 180 by 200 start picture is white.
            Assert.Equal(180 * 200, CanvasTests.Count(Canvas(form), new Rectangle(0, 0, 180, 200), Color.White));
            Assert.False(Canvas(form).IsLocked());
        }
    }

    [Fact]
    public void ToolbarButtonsHideAndShowThePanels()
    {
        using (MainForm form = Start())
        {
            ToolBar toolBar = Get<ToolBar>(form, "m_toolBar");
            PaintCanvas canvas = Canvas(form);
            foreach (ToolBarButton button in toolBar.Buttons)
            {
                // Each button is unpushed and its click handler called, which hides both panels.
                // The canvas then fills everything below the toolbar.
                button.Pushed = false;
                Call(toolBar, "OnButtonClick", new ToolBarButtonClickEventArgs(button));
            }
            Assert.False(Get<ToolPanel>(form, "m_leftToolBar").Visible);
            Assert.False(Get<ColorPicker>(form, "m_colorPanel").Visible);
            Assert.Equal(Rectangle.FromLTRB(0, toolBar.Bottom, form.ClientSize.Width, form.ClientSize.Height), canvas.Bounds);

            foreach (ToolBarButton button in toolBar.Buttons)
            {
                button.Pushed = true;
                Call(toolBar, "OnButtonClick", new ToolBarButtonClickEventArgs(button));
            }
            ToolPanel panel = Get<ToolPanel>(form, "m_leftToolBar");
            ColorPicker colours = Get<ColorPicker>(form, "m_colorPanel");
            Assert.True(panel.Visible && colours.Visible);
            // Pushed again, the tool panel runs down the left side to the colour panel's top, and
            // the canvas takes the rest beside it. The colour panel ends at the client area's
            // bottom.
            Assert.Equal(Rectangle.FromLTRB(0, toolBar.Bottom, panel.Width, colours.Top), panel.Bounds);
            Assert.Equal(Rectangle.FromLTRB(panel.Width, toolBar.Bottom, form.ClientSize.Width, colours.Top), canvas.Bounds);
            Assert.Equal(form.ClientSize.Height, colours.Bottom);
        }
    }

    [Fact]
    public void AboutOpensWithTheLogo()
    {
        using (MainForm form = Start())
        {
            Form about = Modal(() => Menu(form, "m_aboutMenuItem_Click"), dialog => {
                Assert.NotNull(Get<PictureBox>(dialog, "pictureBox1").Image);
                dialog.Close();
            });
            Assert.IsType<AboutForm>(about);
        }
    }

    [Fact]
    public void ColourPanelTapHoldAndDoubleTap()
    {
        using (MainForm form = Start())
        {
            ColorPicker colours = Get<ColorPicker>(form, "m_colorPanel");
            PaintCanvas canvas = Canvas(form);
            // palette is the array read here once, so the later checks of palette[2] see the
            // dialog's colour only if it is written into this same array.
            Color[] palette = Get<Color[]>(colours, "paletteColors");
            // Swatch 2 of the top row, and swatch 15 below it.
            Press(colours, 63, 8);
            Release(colours, 63, 8);
            // A tap sets the primary colour. The 1.1 s wait separates it from the next press,
            // since a quick tap followed by a press at the same swatch opens the colour dialog
            // below.
            Assert.Equal(palette[2], canvas.PrimaryColor());
            Wait(1100);

            // Holding for 1.2 s sets the secondary colour and leaves the primary alone.
            Press(colours, 49, 22);
            Wait(1200);
            Release(colours, 49, 22);
            Assert.Equal(palette[15], canvas.SecondaryColor());
            Assert.Equal(palette[2], canvas.PrimaryColor());

            Color chosen = Color.FromArgb(10, 20, 30);
            // A tap and then an immediate press open the colour dialog modally. OK puts the chosen
            // colour into slot 2 and makes it the primary.
            Press(colours, 63, 8);
            Release(colours, 63, 8);
            Modal(() => Press(colours, 63, 8), dialog => {
                ((CustomColorDialog) dialog).SelectedColor = chosen;
                dialog.DialogResult = DialogResult.OK;
            });
            Assert.Equal(chosen.ToArgb(), canvas.PrimaryColor().ToArgb());
            Assert.Equal(chosen.ToArgb(), palette[2].ToArgb());
            Wait(1100);

            // The first tap already makes swatch 15 primary, and Cancel in the dialog keeps its
            // palette entry unchanged.
            Press(colours, 49, 22);
            Release(colours, 49, 22);
            Modal(() => Press(colours, 49, 22), dialog => {
                ((CustomColorDialog) dialog).SelectedColor = Color.Red;
                dialog.DialogResult = DialogResult.Cancel;
            });
            Assert.Equal(palette[15], canvas.PrimaryColor());
            Assert.NotEqual(Color.Red.ToArgb(), palette[15].ToArgb());
        }
    }

    [Fact]
    public void ToolButtonAndOptionReachTheCanvas()
    {
        using (MainForm form = Start())
        {
            // Row 3 of 4 of the eraser options is ExtraLarge, and row 2 of 3 of the ellipse
            // options is Filled.
            Pick(form, Tool.Eraser, 3, 4);
            Assert.Equal(Tool.Eraser, Canvas(form).CurrentTool());
            Assert.Equal(EraserSize.ExtraLarge, Canvas(form).BrushSize());
            Pick(form, Tool.Ellipse, 2, 3);
            Assert.Equal(Tool.Ellipse, Canvas(form).CurrentTool());
            Assert.Equal(FillStyle.Filled, Canvas(form).Fill());
        }
    }

    [Fact]
    public void OptionsPanelHitTestingFollowsEachToolsGrid()
    {
        // At 42 by 64 and with no form, the brush grid is 3 columns of 14 and 4 rows of 16. Index
        // i is pressed one pixel inside column i % 3, row i / 3, so index 4 lands at 15,17, and
        // the shapes must follow the enum's order.
        PaletteControl options = new PaletteControl();
        options.Size = new Size(42, 64);
        options.SetMode(Tool.Brush);
        BrushShape[] shapes = (BrushShape[]) Enum.GetValues(typeof(BrushShape));
        for (int index = 0; index < 12; index++)
        {
            Press(options, (index % 3 * 14) + 1, (index / 3 * 16) + 1);
            Assert.Equal(shapes[index], options.GetBrushShape());
        }
        // For spray, the top-left corner gives Small and the top-right Medium; both lower corners
        // give Large.
        options.SetMode(Tool.Spray);
        Press(options, 1, 1);
        Assert.Equal(SprayDensityLevel.Small, options.GetSprayDensity());
        Press(options, 40, 1);
        Assert.Equal(SprayDensityLevel.Medium, options.GetSprayDensity());
        Press(options, 40, 40);
        Assert.Equal(SprayDensityLevel.Large, options.GetSprayDensity());
        Press(options, 1, 40);
        Assert.Equal(SprayDensityLevel.Large, options.GetSprayDensity());
    }

    [Fact]
    public void HelpTopicsStartsTheViewer()
    {
        using (MainForm form = Start())
        {
            // The help menu handler runs first. The launcher must then report success for the help
            // page and failure for a missing program.
            Menu(form, "m_helpMenuItem_Click");
            Assert.True(ProcessLauncher.LaunchPegHelper(@"\Windows\painthelp.htm#Main_Contents"));
            Assert.False(ProcessLauncher.StartProcess(@"\Windows\missing.exe", "", null));
        }
    }
}
