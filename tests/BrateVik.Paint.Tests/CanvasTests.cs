/*
 * Drives the paint program as a user would and checks the resulting pixels. Each test starts a
 * main window and opens a new default 180 by 200 white picture. It then picks tools and options
 * through the tool panel, sends presses, moves and releases to the canvas, and reads canvasImage
 * through reflection. Timed behaviour such as spray, eyedropper holds and colour panel holds
 * relies on Wait, which pumps messages so timers fire. Modal dialogs are answered through Modal.
 * The two Count helpers are public, so other test classes can count colours too.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using BrateVik.Paint;
using Xunit;
using static Program;

public class CanvasTests
{
    static readonly Color White = Color.White;
    static readonly Color Black = Color.Black;

    static Point P(int x, int y)
    {
        return new Point(x, y);
    }

    [Fact]
    public void PenDrawsTheStroke()
    {
        using (MainForm form = Start())
        {
            PaintCanvas canvas = NewPicture(form);
            // Drag moves first to the press point itself, so the stroke runs 10 to 20 to 30 along
            // row 10. The white row beneath shows the pen is one pixel thick.
            Drag(canvas, P(10, 10), P(20, 10), P(30, 10));
            AssertPixel(Black, canvas, 15, 10);
            AssertPixel(Black, canvas, 25, 10);
            AssertPixel(White, canvas, 20, 11);
            Assert.True(canvas.IsLocked());
        }
    }

    [Fact]
    public void BrushPaintsItsShape()
    {
        using (MainForm form = Start())
        {
            PaintCanvas canvas = NewPicture(form);
            // The options grid is picked by row and column: row 0 of 4, column 0 of 3 here.
            Pick(form, Tool.Brush, 0, 4, 0, 3);
            Assert.Equal(BrushShape.RoundLarge, canvas.Shape());
            Drag(canvas, P(40, 40), P(60, 40));
            // The large round brush reaches 3 rows below its stroke but not 5. The small backslash
            // shape, picked next, reaches 1 row below but not 4.
            AssertPixel(Black, canvas, 50, 43);
            AssertPixel(White, canvas, 50, 45);
            Pick(form, Tool.Brush, 3, 4, 2, 3);
            Assert.Equal(BrushShape.BackslashSmall, canvas.Shape());
            Drag(canvas, P(40, 80), P(60, 80));
            AssertPixel(Black, canvas, 50, 81);
            AssertPixel(White, canvas, 50, 84);
        }
    }

    [Fact]
    public void EraserPaintsTheBackgroundColourInItsSize()
    {
        using (MainForm form = Start())
        {
            PaintCanvas canvas = NewPicture(form);
            // Row 2 of 3 draws a solid black rectangle, which gives the eraser something to clear.
            Pick(form, Tool.Rectangle, 2, 3);
            Drag(canvas, P(10, 10), P(90, 90));
            Pick(form, Tool.Eraser, 1, 4);
            Drag(canvas, P(20, 50), P(80, 50));
            // The eraser picked in row 1 of 4 clears rows 47 to 52 around a stroke on row 50,
            // while rows 46 and 53 stay black.
            AssertPixel(White, canvas, 50, 47);
            AssertPixel(White, canvas, 50, 52);
            AssertPixel(Black, canvas, 50, 46);
            AssertPixel(Black, canvas, 50, 53);
        }
    }

    [Fact]
    public void SprayAddsDotsWhileHeld()
    {
        using (MainForm form = Start())
        {
            PaintCanvas canvas = NewPicture(form);
            Pick(form, Tool.Spray, 1, 2);
            // Wait pumps messages for 350 ms, so the 100 ms spray timer can tick several times
            // while the press is held.
            Press(canvas, 50, 50);
            Wait(350);
            Release(canvas, 50, 50);
            int dots = 0;
            for (int x = 30; x <= 70; x++)
            {
                for (int y = 30; y <= 70; y++)
                {
                    if (Pixel(canvas, x, y).ToArgb() == Black.ToArgb())
                    {
                        // Every dot must lie within 11 pixels of the press point.
                        Assert.True(((x - 50) * (x - 50)) + ((y - 50) * (y - 50)) <= 11 * 11);
                        dots++;
                    }
                }
            }
            Assert.InRange(dots, 2, 25 * 4);
            // Waiting after the release must add no dots, because the release stopped the timer.
            Wait(250);
            Assert.Equal(dots, Count(canvas, new Rectangle(30, 30, 41, 41), Black));

            // Holding the eyedropper past its 500 ms pick timer must not spray: the area around
            // its press stays free of black.
            Pick(form, Tool.EyeDropper);
            Press(canvas, 120, 150);
            Wait(600);
            Release(canvas, 120, 150);
            Assert.Equal(0, Count(canvas, new Rectangle(100, 130, 41, 41), Black));
        }
    }

    [Fact]
    public void FillStopsAtTheBorder()
    {
        using (MainForm form = Start())
        {
            PaintCanvas canvas = NewPicture(form);
            // Row 0 of 3 is the outline style, so the inside stays white for the fill.
            Pick(form, Tool.Rectangle, 0, 3);
            Drag(canvas, P(20, 20), P(60, 60));
            canvas.PrimaryColor(Color.Red);
            Pick(form, Tool.Fill);
            // The release is queued with BeginInvoke before the press, so it runs the next time
            // messages are pumped rather than after Press returns.
            canvas.BeginInvoke((Action) (() => Release(canvas, 40, 40)));
            Press(canvas, 40, 40);
            Pick(form, Tool.Line);
            // A buttonless move after switching to Line must leave 100,100 white, which holds only
            // if the queued release has ended the press.
            Call(canvas, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 100, 100, 0));
            AssertPixel(White, canvas, 80, 80);
            AssertPixel(Color.Red, canvas, 21, 21);
            AssertPixel(Color.Red, canvas, 59, 59);
            // The black border at x 20 stops the fill, and x 19, outside it, stays white.
            AssertPixel(Black, canvas, 20, 40);
            AssertPixel(White, canvas, 19, 40);
            AssertPixel(White, canvas, 100, 100);

            Pick(form, Tool.Fill);
            // x 184 lies beyond the 180-pixel-wide picture, and a press there must leave the
            // earlier fill as it was.
            Press(canvas, 184, 100);
            Release(canvas, 184, 100);
            AssertPixel(Color.Red, canvas, 21, 21);
        }
    }

    [Fact]
    public void LineTakesItsWidth()
    {
        using (MainForm form = Start())
        {
            PaintCanvas canvas = NewPicture(form);
            int[] widths = { 1, 2, 3, 4, 5 };
            foreach (int width in widths)
            {
                Pick(form, Tool.Line, width - 1, 5);
                // Each width gets its own row, 20 apart, and a 9-pixel column across x 50 must
                // hold exactly that many black pixels.
                int y = width * 20;
                Drag(canvas, P(10, y), P(40, y), P(80, y));
                Assert.Equal(width, Count(canvas, new Rectangle(50, y - 4, 1, 9), Black));
            }
        }
    }

    [Fact]
    public void RectangleAndEllipseFollowTheFillStyle()
    {
        using (MainForm form = Start())
        {
            PaintCanvas canvas = NewPicture(form);
            // Style 0 leaves the inside white, style 1 fills it with the red secondary colour and
            // style 2 with black. The ellipse's corner at left + 1, 61 lies outside the curve and
            // stays white.
            canvas.SecondaryColor(Color.Red);
            Color[] insides = { White, Color.Red, Black };
            for (int style = 0; style < 3; style++)
            {
                int left = 10 + (style * 50);
                Pick(form, Tool.Rectangle, style, 3);
                Drag(canvas, P(left, 10), P(left + 40, 50));
                AssertPixel(insides[style], canvas, left + 20, 30);
                AssertPixel(Black, canvas, left, 30);
                Pick(form, Tool.Ellipse, style, 3);
                Drag(canvas, P(left, 60), P(left + 40, 100));
                AssertPixel(insides[style], canvas, left + 20, 80);
                AssertPixel(White, canvas, left + 1, 61);
            }
        }
    }

    [Fact]
    public void TextIsTypedOnItsBackground()
    {
        using (MainForm form = Start())
        {
            PaintCanvas canvas = NewPicture(form);
            canvas.SecondaryColor(Color.Red);
            Pick(form, Tool.Text, 0, 2);
            Drag(canvas, P(10, 10));
            // The two backspaces remove Y and then X, leaving M.
            foreach (char key in "MXY\b\b")
            {
                Call(canvas, "OnKeyPress", new KeyPressEventArgs(key));
            }
            Assert.Equal("M", Get<string>(canvas, "textBuffer"));
            // Switching to the pen commits the typed text.
            Pick(form, Tool.Pen);
            Pick(form, Tool.Text, 1, 2);
            Drag(canvas, P(10, 100));
            Call(canvas, "OnKeyPress", new KeyPressEventArgs('M'));
            Pick(form, Tool.Pen);
            Rectangle opaque = Get<Rectangle>(canvas, "textBounds");
            Assert.Equal(new Point(10, 100), opaque.Location);
            // The first text, in row 0's style, has the red secondary colour behind it at 12,12.
            // The second, in row 1's style, leaves no red in its box, though both boxes hold black
            // letters.
            Assert.Equal(Color.Red.ToArgb(), Pixel(canvas, 12, 12).ToArgb());
            Assert.True(Count(canvas, new Rectangle(10, 10, opaque.Width, opaque.Height), Black) > 0);
            Assert.True(Count(canvas, new Rectangle(10, 100, opaque.Width, opaque.Height), Black) > 0);
            Assert.Equal(0, Count(canvas, new Rectangle(10, 100, opaque.Width, opaque.Height), Color.Red));

            Modal(() => Menu(form, "resizeMenuItem_Click"), dialog => {
                Get<NumericUpDown>(dialog, "heightInput").Value = 400;
                dialog.DialogResult = DialogResult.OK;
            });
            // After the picture grows to 400 rows and the view scrolls by 150, a click at client
            // 10,10 opens the box at image 10,160.
            Get<VScrollBar>(canvas, "verticalScrollBar").Value = 150;
            Pick(form, Tool.Text, 0, 2);
            Drag(canvas, P(10, 10));
            Call(canvas, "OnKeyPress", new KeyPressEventArgs('M'));
            Rectangle frame = Get<Rectangle>(canvas, "textBounds");
            Assert.Equal(new Point(10, 160), frame.Location);
            // The box is shifted back by the scroll into client coordinates and shrunk by one
            // pixel on each side. On the painted screen it must show black letters while still
            // being edited.
            frame.Offset(0, -150);
            using (Bitmap screen = new Bitmap(canvas.Width, canvas.Height))
            {
                using (Graphics graphics = Graphics.FromImage(screen))
                {
                    Call(canvas, "OnPaint", new PaintEventArgs(graphics, new Rectangle(Point.Empty, canvas.Size)));
                }
                frame.Inflate(-1, -1);
                Assert.True(Count(screen, frame, Black) > 0);
            }
            // GetCommittedImage must request a repaint that covers the whole text box in client
            // coordinates.
            Rectangle repainted = Rectangle.Empty;
            canvas.Invalidated += (sender, e) => repainted = e.InvalidRect;
            canvas.GetCommittedImage();
            Assert.True(repainted.Contains(frame));
        }
    }

    public static int Count(PaintCanvas canvas, Rectangle area, Color color)
    {
        return Count((Bitmap) Get<Image>(canvas, "canvasImage"), area, color);
    }

    /// <summary>
    /// The area is half-open, so Right and Bottom are not counted. Colours are compared by ARGB
    /// value, because Color equality also compares names and GetPixel never returns a named colour.
    /// </summary>
    public static int Count(Bitmap bitmap, Rectangle area, Color color)
    {
        int count = 0;
        for (int x = area.Left; x < area.Right; x++)
        {
            for (int y = area.Top; y < area.Bottom; y++)
            {
                count += bitmap.GetPixel(x, y).ToArgb() == color.ToArgb() ? 1 : 0;
            }
        }
        return count;
    }

    [Fact]
    public void EyeDropperHeldStillTakesTheBackgroundColour()
    {
        using (MainForm form = Start())
        {
            PaintCanvas canvas = NewPicture(form);
            // The filled rectangle is blue. Holding the eyedropper inside it for 700 ms, past the
            // 500 ms pick timer, must make blue the secondary colour and show it in the colour
            // panel.
            canvas.PrimaryColor(Color.Blue);
            Pick(form, Tool.Rectangle, 2, 3);
            Drag(canvas, P(10, 10), P(50, 50));
            Pick(form, Tool.EyeDropper);
            Press(canvas, 30, 30);
            Wait(700);
            Release(canvas, 30, 30);
            Assert.Equal(Color.Blue.ToArgb(), canvas.SecondaryColor().ToArgb());
            Assert.Equal(Color.Blue.ToArgb(), Get<ColorPicker>(form, "m_colorPanel").BackgroundColor.ToArgb());
        }
    }

    [Fact]
    public void ZoomScrollsAndDrawsAtTheImagePixel()
    {
        using (MainForm form = Start())
        {
            PaintCanvas canvas = NewPicture(form);
            // Row 3 of 4 picks Zoom800, at which the horizontal scroll bar shows. With the bar at
            // 80, a pen stroke from client x 0 to 80 on client row 16 covers image pixels 10 to 19
            // on row 2, and x 9 stays white.
            Pick(form, Tool.Zoom, 3, 4);
            Assert.Equal(ZoomLevel.Zoom800, canvas.Zoom());
            HScrollBar bar = Get<HScrollBar>(canvas, "horizontalScrollBar");
            Assert.True(bar.Visible);
            bar.Value = 80;
            Pick(form, Tool.Pen);
            // Changing tools keeps the zoom level.
            Assert.Equal(ZoomLevel.Zoom800, canvas.Zoom());
            Drag(canvas, P(0, 16), P(80, 16));
            AssertPixel(Black, canvas, 10, 2);
            AssertPixel(Black, canvas, 19, 2);
            AssertPixel(White, canvas, 9, 2);

            Pick(form, Tool.Line);
            Rectangle repainted = Rectangle.Empty;
            canvas.Invalidated += (sender, e) => repainted = e.InvalidRect;
            // The line preview grows to x 72 and shrinks back to 16. The last repaint request must
            // still cover client x 8 to 72 on row 40.
            Drag(canvas, P(8, 40), P(72, 40), P(16, 40));
            Assert.True(repainted.Contains(new Rectangle(8, 40, 64, 1)));
        }
    }

    [Fact]
    public void UndoSwapsAndAgainRedoes()
    {
        using (MainForm form = Start())
        {
            PaintCanvas canvas = NewPicture(form);
            Drag(canvas, P(10, 10), P(30, 10));
            // The first undo removes the stroke, and a second one brings it back.
            Menu(form, "undoMenuItem_Click");
            AssertPixel(White, canvas, 20, 10);
            Menu(form, "undoMenuItem_Click");
            AssertPixel(Black, canvas, 20, 10);
        }
    }

    [Fact]
    public void CutCopyPasteClearAndSelectAll()
    {
        using (MainForm form = Start())
        {
            PaintCanvas canvas = NewPicture(form);
            Pick(form, Tool.Rectangle, 2, 3);
            Drag(canvas, P(10, 10), P(20, 20));
            Pick(form, Tool.Selection);
            Drag(canvas, P(5, 5), P(25, 25));
            // The Edit menu handler decides which items are enabled, and with a selection open,
            // Copy is.
            Menu(form, "m_editMenuItem_Click");
            Assert.True(Get<MenuItem>(form, "m_copyMenuItem").Enabled);
            Menu(form, "copyMenuItem_Click");
            Menu(form, "cutMenuItem_Click");
            AssertPixel(White, canvas, 15, 15);
            // Paste opens the copy at the top-left. Dragging it from 5,5 to 65,65 moves it by 60,
            // carrying the cut rectangle over 70,70, and a press at 150,150, outside it, fixes it
            // there.
            Menu(form, "pasteMenuItem_Click");
            Drag(canvas, P(5, 5), P(35, 35), P(65, 65));
            Press(canvas, 150, 150);
            Release(canvas, 150, 150);
            AssertPixel(Black, canvas, 70, 70);
            AssertPixel(White, canvas, 15, 15);

            // Select All covers the whole 180 by 200 picture, and Clear then wipes the pasted
            // rectangle.
            Menu(form, "selectAllMenuItem_Click");
            Assert.Equal(new Rectangle(0, 0, 180, 200), Get<Rectangle>(canvas, "selectionBounds"));
            Menu(form, "clearMenuItem_Click");
            AssertPixel(White, canvas, 70, 70);
        }
    }

    [Fact]
    public void SelectionMovesAndPastedOneIsCancelled()
    {
        using (MainForm form = Start())
        {
            PaintCanvas canvas = NewPicture(form);
            Pick(form, Tool.Rectangle, 2, 3);
            Drag(canvas, P(10, 10), P(20, 20));
            Pick(form, Tool.Selection);
            Drag(canvas, P(5, 5), P(25, 25));
            // A press inside the new selection drags it 40 to the right, so the black rectangle
            // moves from 10..20 to 50..60 and leaves white behind.
            Drag(canvas, P(10, 10), P(50, 10));
            // Picking the pen fixes the moved selection into the picture.
            Pick(form, Tool.Pen);
            AssertPixel(White, canvas, 15, 15);
            AssertPixel(Black, canvas, 55, 15);

            Pick(form, Tool.Selection);
            Drag(canvas, P(45, 5), P(65, 25));
            Menu(form, "copyMenuItem_Click");
            Menu(form, "pasteMenuItem_Click");
            // The pasted copy is dragged by 100 and then cleared. Its spot at 115,115 is white
            // again, and the original at 55,15 is untouched.
            Drag(canvas, P(5, 5), P(105, 105));
            Menu(form, "clearMenuItem_Click");
            AssertPixel(White, canvas, 115, 115);
            AssertPixel(Black, canvas, 55, 15);
        }
    }

    [Fact]
    public void ResizeKeepsThePictureAndFillsTheNewArea()
    {
        using (MainForm form = Start())
        {
            PaintCanvas canvas = NewPicture(form);
            Drag(canvas, P(10, 10), P(30, 10));
            canvas.SecondaryColor(Color.Red);
            // The picture becomes 250 wide and 120 high. The old stroke stays, and the added area
            // takes the red secondary colour.
            Modal(() => Menu(form, "resizeMenuItem_Click"), dialog => {
                Get<NumericUpDown>(dialog, "widthInput").Value = 250;
                Get<NumericUpDown>(dialog, "heightInput").Value = 120;
                dialog.DialogResult = DialogResult.OK;
            });
            Assert.Equal(new Size(250, 120), canvas.ImageSize());
            AssertPixel(Black, canvas, 20, 10);
            AssertPixel(Color.Red, canvas, 200, 50);
        }
    }

    [Fact]
    public void ClearImageFillsWithTheBackgroundColour()
    {
        using (MainForm form = Start())
        {
            PaintCanvas canvas = NewPicture(form);
            Drag(canvas, P(10, 10), P(30, 10));
            Menu(form, "m_clearImageMenuItem_Click");
            AssertPixel(White, canvas, 20, 10);
        }
    }

    [Fact]
    public void NewAsksToSaveChanges()
    {
        using (MainForm form = Start())
        {
            PaintCanvas canvas = NewPicture(form);
            ColorPicker colours = Get<ColorPicker>(form, "m_colorPanel");
            // A hold on swatch 15 sets the secondary colour, and a tap on swatch 2 sets the
            // primary, so the stroke is drawn in palette[2].
            Press(colours, 49, 22);
            Wait(1200);
            Release(colours, 49, 22);
            Press(colours, 63, 8);
            Release(colours, 63, 8);
            Drag(canvas, P(10, 10), P(30, 10));
            // Cancel keeps the picture. No discards it, clears it to white and unlocks the canvas
            // for new strokes.
            Modal(() => Menu(form, "newMenuItemClick"), dialog => dialog.DialogResult = DialogResult.Cancel);
            AssertPixel(Get<Color[]>(colours, "paletteColors")[2], canvas, 20, 10);
            Modal(() => Menu(form, "newMenuItemClick"), dialog => dialog.DialogResult = DialogResult.No);
            AssertPixel(White, canvas, 20, 10);
            Assert.False(canvas.IsLocked());
            Drag(canvas, P(10, 30), P(30, 30));
            AssertPixel(Black, canvas, 20, 30);
        }
    }

    [Fact]
    public void SaveAsWritesABitmapThatOpensWithTheSamePixels()
    {
        string path = Path.Combine(Path.GetTempPath(), "paint-test.bmp");
        // Any file left from an earlier run is removed first; File.Delete does not throw when the
        // file is missing.
        File.Delete(path);
        using (MainForm form = Start())
        {
            PaintCanvas canvas = NewPicture(form);
            canvas.PrimaryColor(Color.FromArgb(10, 200, 30));
            Drag(canvas, P(10, 10), P(30, 10));
            // The colour must survive the save and reopen exactly: 20,10 reads back as 10,200,30,
            // and 20,11 stays white.
            Modal(() => Menu(form, "SaveAsMenuItem_Click"), FileName(Get<SaveFileDialog>(form, "m_saveFileDialog"), path));
            Modal(() => Menu(form, "newMenuItemClick"), dialog => dialog.DialogResult = DialogResult.No);
            AssertPixel(White, canvas, 20, 10);
            Modal(() => Menu(form, "openMenuItemClick"), FileName(Get<OpenFileDialog>(form, "m_openFileDialog"), path));
            Assert.Equal(new Size(180, 200), canvas.ImageSize());
            AssertPixel(Color.FromArgb(10, 200, 30), canvas, 20, 10);
            AssertPixel(White, canvas, 20, 11);
            Assert.False(canvas.IsLocked());
        }
    }

    [Fact]
    public void OpenOfABadFileSaysSo()
    {
        string path = Path.Combine(Path.GetTempPath(), "paint-test-bad.bmp");
        // The file has a picture's extension but holds plain text.
        File.WriteAllText(path, "not a picture");
        using (MainForm form = Start())
        {
            string message = null;
            Modal(() => Menu(form, "openMenuItemClick"), dialog => {
                FileName(Get<OpenFileDialog>(form, "m_openFileDialog"), path)(dialog);
                // The error box appears only after this answer returns and the open dialog closes.
                // A second timer is therefore left running to catch it, read its msgbox_text and
                // close it.
                Timer later = new Timer();
                later.Interval = 200;
                later.Tick += delegate {
                    // The loop walks a copy of OpenForms rather than the live collection while it
                    // closes one of the forms.
                    foreach (Form open in new System.Collections.ArrayList(Application.OpenForms))
                    {
                        if (!(open is MainForm) && open.Visible)
                        {
                            later.Stop();
                            message = Get<string>(open, "msgbox_text");
                            open.DialogResult = DialogResult.OK;
                        }
                    }
                };
                later.Start();
            });
            Assert.Contains("Can't open file", message);
        }
    }
}
