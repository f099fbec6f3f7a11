/*
 * Draws a small option panel for the current tool mode and handles clicks on it. The panel is a
 * grid of cells, one per choice: the chosen cell is filled in the selection colour, and each cell
 * shows a preview glyph in either the normal or the selected item colour. OnPaint and OnMouseDown
 * both switch on mode and split the client area with the same integer divisions, so clicking a
 * painted cell picks the choice drawn there. The Set methods store a value and repaint. A click
 * stores the value for the active mode, repaints and calls the handlers added through AddChanged.
 * ResetDefaults changes the stored values without repainting or notifying anyone.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

/// <summary>
/// Keeps one stored choice per tool, plus the mode that decides which of them is shown and which
/// one a click changes. The choices for tools that are not shown keep their values while other
/// modes are active.
/// </summary>
public class PaletteControl : Control
{
    /// <summary>
    /// Handlers called by OnMouseDown after a click that reaches a tool case. It is null until
    /// AddChanged adds a handler, which is why the call site tests it before invoking.
    /// </summary>
    private System.EventHandler changed;
    /// <summary>
    /// Tool.Pen has no case in OnPaint or OnMouseDown, so in this mode the panel paints nothing
    /// and ignores clicks.
    /// </summary>
    private Tool mode = Tool.Pen;
    /// <summary>
    /// Each choice field below is read by only one case of OnPaint and written by only one case of
    /// OnMouseDown. Rectangle and Ellipse are the exception, since both use fillStyle.
    /// </summary>
    private FillStyle fillStyle = FillStyle.Outline;
    private BrushShape brushShape = BrushShape.RoundMedium;
    /// <summary>
    /// The field starts as Medium but ResetDefaults sets Large, so a new panel and a reset panel
    /// highlight different rows.
    /// </summary>
    private EraserSize eraserSize = EraserSize.Medium;
    private SprayDensityLevel sprayDensity = SprayDensityLevel.Small;
    private LineThickness lineThickness = LineThickness.Width1;
    private ZoomLevel zoom = ZoomLevel.Zoom100;
    private TextBackground textBackground = TextBackground.Opaque;
    /// <summary>
    /// selectionColor fills the chosen cell. itemColor draws glyphs and outlines. selectedItemColor
    /// draws the glyph of the chosen cell so it stands out on the highlight, and also fills both
    /// Text-mode sample boxes. fillColor paints the filled shape previews and the opaque text
    /// background sample.
    /// </summary>
    private Color selectionColor = Color.Blue;
    private Color itemColor = Color.Black;
    private Color fillColor = Color.Silver;
    private Color selectedItemColor = Color.White;
    /// <summary>
    /// The cast keeps only the low 32 bits of the tick count. This one instance goes to every
    /// RandomPointsInCircle call, so each paint draws from one advancing sequence instead of
    /// reseeding.
    /// </summary>
    private Random random = new Random((int) DateTime.Now.Ticks);
    /// <summary>
    /// Gap in pixels between a cell edge and its highlight. The Line, Rectangle/Ellipse and Text
    /// glyphs use three times this value (6 pixels) as their side margin.
    /// </summary>
    private int inset = 2;

    public PaletteControl()
    {
    }

    /// <summary>
    /// Splits the client area into equal cells with integer division and returns one of them. For
    /// example, with Width 50 and Height 100, CellBounds(3, 4, 2, 3) gives cellWidth 16 and
    /// cellHeight 25, so it returns (32, 75, 16, 25). The leftover pixels on the right and bottom,
    /// here columns 48 and 49, belong to no cell. OnMouseDown repeats these divisions inline, so
    /// the two must stay in step.
    /// </summary>
    protected Rectangle CellBounds(int columns, int rows, int column, int row)
    {
        int cellHeight = this.Height / rows;
        int cellWidth = this.Width / columns;
        return new Rectangle(column * cellWidth, row * cellHeight, cellWidth, cellHeight);
    }

    public Tool GetMode()
    {
        return this.mode;
    }

    /// <summary>
    /// Only repaints. It does not call changed, so handlers hear only about choices made by
    /// clicking. Each Set method below follows the same pattern.
    /// </summary>
    public void SetMode(Tool value)
    {
        this.mode = value;
        this.Invalidate();
    }

    public FillStyle GetFillStyle()
    {
        return this.fillStyle;
    }

    /// <summary>
    /// The value is not range checked. A value matching no case in OnPaint simply leaves no cell
    /// highlighted.
    /// </summary>
    public void SetFillStyle(FillStyle value)
    {
        this.fillStyle = value;
        this.Invalidate();
    }

    public BrushShape GetBrushShape()
    {
        return this.brushShape;
    }

    public void SetBrushShape(BrushShape value)
    {
        this.brushShape = value;
        this.Invalidate();
    }

    public EraserSize GetEraserSize()
    {
        return this.eraserSize;
    }

    public void SetEraserSize(EraserSize value)
    {
        this.eraserSize = value;
        this.Invalidate();
    }

    public TextBackground GetTextBackground()
    {
        return this.textBackground;
    }

    public void SetTextBackground(TextBackground value)
    {
        this.textBackground = value;
        this.Invalidate();
    }

    public SprayDensityLevel GetSprayDensity()
    {
        return this.sprayDensity;
    }

    public void SetSprayDensity(SprayDensityLevel value)
    {
        this.sprayDensity = value;
        this.Invalidate();
    }

    public LineThickness GetLineThickness()
    {
        return this.lineThickness;
    }

    public void SetLineThickness(LineThickness value)
    {
        this.lineThickness = value;
        this.Invalidate();
    }

    public ZoomLevel GetZoom()
    {
        return this.zoom;
    }

    public void SetZoom(ZoomLevel value)
    {
        this.zoom = value;
        this.Invalidate();
    }

    /// <summary>
    /// The frame is drawn first. The switch then fills the selected cell's highlight, and
    /// afterwards draws every cell's glyph on top of it. That order matters: glyphs drawn before
    /// the highlight would be covered by it. Every case works out its cells from the current Width
    /// and Height, so resizing the control rescales the grid on the next paint.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
        // OnPaintBackground is empty, so this Clear is the only thing that erases the previous
        // frame. Without it, old highlights and spray dots would build up.
        e.Graphics.Clear(this.BackColor);
        using (Pen framePen = new Pen(SystemColors.WindowText))
        {
            // The rectangle is one pixel smaller than the control because a one-pixel pen outline
            // covers its right and bottom edge pixels. A full-size rectangle would put those two
            // edges just outside the visible area.
            e.Graphics.DrawRectangle(framePen, new Rectangle(0, 0, this.Width - 1, this.Height - 1));
        }
        // These locals are shared by several cases. cell is reassigned first to a grid cell and
        // then to a glyph rectangle inside that cell.
        Brush selectionBrush;
        int size;
        Rectangle cell;
        // The grid for each tool is Brush 3x4, Eraser 1x4, Spray two halves over one full-width
        // half, Line 1x5, Rectangle/Ellipse 1x3, Zoom 1x4 and Text 1x2.
        switch (this.mode)
        {
            // Three columns, large to small, by four rows: round, square, slash and backslash. Row
            // and column order must match the nested switch in OnMouseDown.
            case Tool.Brush:
                selectionBrush = new SolidBrush(this.selectionColor);
                try
                {
                    // If brushShape matches none of the twelve values, cell stays empty and
                    // FillRectangle gets a negative size (-4 by -4 with inset 2), so no highlight
                    // is drawn.
                    cell = new Rectangle();
                    if (this.brushShape == BrushShape.RoundLarge)
                    {
                        cell = this.CellBounds(3, 4, 0, 0);
                    }
                    else if (this.brushShape == BrushShape.RoundMedium)
                    {
                        cell = this.CellBounds(3, 4, 1, 0);
                    }
                    else if (this.brushShape == BrushShape.RoundSmall)
                    {
                        cell = this.CellBounds(3, 4, 2, 0);
                    }
                    else if (this.brushShape == BrushShape.SquareLarge)
                    {
                        cell = this.CellBounds(3, 4, 0, 1);
                    }
                    else if (this.brushShape == BrushShape.SquareMedium)
                    {
                        cell = this.CellBounds(3, 4, 1, 1);
                    }
                    else if (this.brushShape == BrushShape.SquareSmall)
                    {
                        cell = this.CellBounds(3, 4, 2, 1);
                    }
                    else if (this.brushShape == BrushShape.SlashLarge)
                    {
                        cell = this.CellBounds(3, 4, 0, 2);
                    }
                    else if (this.brushShape == BrushShape.SlashMedium)
                    {
                        cell = this.CellBounds(3, 4, 1, 2);
                    }
                    else if (this.brushShape == BrushShape.SlashSmall)
                    {
                        cell = this.CellBounds(3, 4, 2, 2);
                    }
                    else if (this.brushShape == BrushShape.BackslashLarge)
                    {
                        cell = this.CellBounds(3, 4, 0, 3);
                    }
                    else if (this.brushShape == BrushShape.BackslashMedium)
                    {
                        cell = this.CellBounds(3, 4, 1, 3);
                    }
                    else if (this.brushShape == BrushShape.BackslashSmall)
                    {
                        cell = this.CellBounds(3, 4, 2, 3);
                    }
                    // The inset is taken from all four sides here, unlike most other tools. With
                    // the 16 by 25 cells from the CellBounds example, RoundMedium's cell (16, 0,
                    // 16, 25) gives a highlight of (18, 2, 12, 21).
                    e.Graphics.FillRectangle(selectionBrush, new Rectangle(cell.X + this.inset, cell.Y + this.inset, cell.Width - (this.inset * 2), cell.Height - (this.inset * 2)));
                }
                finally
                {
                    selectionBrush.Dispose();
                }
                using (Brush itemBrush = new SolidBrush(this.itemColor))
                {
                    using (Brush selectedBrush = new SolidBrush(this.selectedItemColor))
                    {
                        // Each glyph is a size-by-size square centred in its cell. In a 16 by 25
                        // cell, a size of 7 starts (16 - 7) / 2 = 4 pixels in and (25 - 7) / 2 = 9
                        // pixels down, so the first glyph sits at (4, 9, 7, 7).
                        size = 7;
                        cell = this.CellBounds(3, 4, 0, 0);
                        cell = new Rectangle(cell.X + ((cell.Width - size) / 2), cell.Y + ((cell.Height - size) / 2), size, size);
                        if (this.brushShape == BrushShape.RoundLarge)
                        {
                            e.Graphics.FillEllipse(selectedBrush, cell);
                        }
                        else
                        {
                            e.Graphics.FillEllipse(itemBrush, cell);
                        }
                        size = 5;
                        cell = this.CellBounds(3, 4, 1, 0);
                        cell = new Rectangle(cell.X + ((cell.Width - size) / 2), cell.Y + ((cell.Height - size) / 2), size, size);
                        if (this.brushShape == BrushShape.RoundMedium)
                        {
                            e.Graphics.FillEllipse(selectedBrush, cell);
                        }
                        else
                        {
                            e.Graphics.FillEllipse(itemBrush, cell);
                        }
                        // The small round glyph uses size 2, while the small square, slash and
                        // backslash glyphs use 3. Odd leftovers round down in the centring
                        // division, so each glyph sits at most half a pixel left of and above the
                        // true centre.
                        size = 2;
                        cell = this.CellBounds(3, 4, 2, 0);
                        cell = new Rectangle(cell.X + ((cell.Width - size) / 2), cell.Y + ((cell.Height - size) / 2), size, size);
                        if (this.brushShape == BrushShape.RoundSmall)
                        {
                            e.Graphics.FillEllipse(selectedBrush, cell);
                        }
                        else
                        {
                            e.Graphics.FillEllipse(itemBrush, cell);
                        }
                        size = 7;
                        cell = this.CellBounds(3, 4, 0, 1);
                        cell = new Rectangle(cell.X + ((cell.Width - size) / 2), cell.Y + ((cell.Height - size) / 2), size, size);
                        if (this.brushShape == BrushShape.SquareLarge)
                        {
                            e.Graphics.FillRectangle(selectedBrush, cell);
                        }
                        else
                        {
                            e.Graphics.FillRectangle(itemBrush, cell);
                        }
                        size = 5;
                        cell = this.CellBounds(3, 4, 1, 1);
                        cell = new Rectangle(cell.X + ((cell.Width - size) / 2), cell.Y + ((cell.Height - size) / 2), size, size);
                        if (this.brushShape == BrushShape.SquareMedium)
                        {
                            e.Graphics.FillRectangle(selectedBrush, cell);
                        }
                        else
                        {
                            e.Graphics.FillRectangle(itemBrush, cell);
                        }
                        size = 3;
                        cell = this.CellBounds(3, 4, 2, 1);
                        cell = new Rectangle(cell.X + ((cell.Width - size) / 2), cell.Y + ((cell.Height - size) / 2), size, size);
                        if (this.brushShape == BrushShape.SquareSmall)
                        {
                            e.Graphics.FillRectangle(selectedBrush, cell);
                        }
                        else
                        {
                            e.Graphics.FillRectangle(itemBrush, cell);
                        }
                        // The pens are created here because only the slash and backslash rows draw
                        // lines. The round and square rows use the brushes above.
                        using (Pen itemPen = new Pen(this.itemColor))
                        {
                            using (Pen selectedPen = new Pen(this.selectedItemColor))
                            {
                                size = 7;
                                cell = this.CellBounds(3, 4, 0, 2);
                                cell = new Rectangle(cell.X + ((cell.Width - size) / 2), cell.Y + ((cell.Height - size) / 2), size, size);
                                if (this.brushShape == BrushShape.SlashLarge)
                                {
                                    // A slash runs from the top-right corner of the glyph square
                                    // to its bottom-left corner. With size 7 the line spans 8
                                    // pixels each way, because DrawLine includes both end points.
                                    e.Graphics.DrawLine(selectedPen, cell.X + cell.Width, cell.Y, cell.X, cell.Y + cell.Height);
                                }
                                else
                                {
                                    e.Graphics.DrawLine(itemPen, cell.X + cell.Width, cell.Y, cell.X, cell.Y + cell.Height);
                                }
                                size = 5;
                                cell = this.CellBounds(3, 4, 1, 2);
                                cell = new Rectangle(cell.X + ((cell.Width - size) / 2), cell.Y + ((cell.Height - size) / 2), size, size);
                                if (this.brushShape == BrushShape.SlashMedium)
                                {
                                    e.Graphics.DrawLine(selectedPen, cell.X + cell.Width, cell.Y, cell.X, cell.Y + cell.Height);
                                }
                                else
                                {
                                    e.Graphics.DrawLine(itemPen, cell.X + cell.Width, cell.Y, cell.X, cell.Y + cell.Height);
                                }
                                size = 3;
                                cell = this.CellBounds(3, 4, 2, 2);
                                cell = new Rectangle(cell.X + ((cell.Width - size) / 2), cell.Y + ((cell.Height - size) / 2), size, size);
                                if (this.brushShape == BrushShape.SlashSmall)
                                {
                                    e.Graphics.DrawLine(selectedPen, cell.X + cell.Width, cell.Y, cell.X, cell.Y + cell.Height);
                                }
                                else
                                {
                                    e.Graphics.DrawLine(itemPen, cell.X + cell.Width, cell.Y, cell.X, cell.Y + cell.Height);
                                }
                                size = 7;
                                cell = this.CellBounds(3, 4, 0, 3);
                                cell = new Rectangle(cell.X + ((cell.Width - size) / 2), cell.Y + ((cell.Height - size) / 2), size, size);
                                if (this.brushShape == BrushShape.BackslashLarge)
                                {
                                    // A backslash runs from the top-left corner to the
                                    // bottom-right corner, the mirror of the slash rows above.
                                    e.Graphics.DrawLine(selectedPen, cell.X, cell.Y, cell.X + cell.Width, cell.Y + cell.Height);
                                }
                                else
                                {
                                    e.Graphics.DrawLine(itemPen, cell.X, cell.Y, cell.X + cell.Width, cell.Y + cell.Height);
                                }
                                size = 5;
                                cell = this.CellBounds(3, 4, 1, 3);
                                cell = new Rectangle(cell.X + ((cell.Width - size) / 2), cell.Y + ((cell.Height - size) / 2), size, size);
                                if (this.brushShape == BrushShape.BackslashMedium)
                                {
                                    e.Graphics.DrawLine(selectedPen, cell.X, cell.Y, cell.X + cell.Width, cell.Y + cell.Height);
                                }
                                else
                                {
                                    e.Graphics.DrawLine(itemPen, cell.X, cell.Y, cell.X + cell.Width, cell.Y + cell.Height);
                                }
                                size = 3;
                                cell = this.CellBounds(3, 4, 2, 3);
                                cell = new Rectangle(cell.X + ((cell.Width - size) / 2), cell.Y + ((cell.Height - size) / 2), size, size);
                                if (this.brushShape == BrushShape.BackslashSmall)
                                {
                                    e.Graphics.DrawLine(selectedPen, cell.X, cell.Y, cell.X + cell.Width, cell.Y + cell.Height);
                                }
                                else
                                {
                                    e.Graphics.DrawLine(itemPen, cell.X, cell.Y, cell.X + cell.Width, cell.Y + cell.Height);
                                }
                            }
                        }
                    }
                }
                break;

            // One column of four rows, from Small at the top to ExtraLarge at the bottom, in the
            // same order as the row switch in OnMouseDown.
            case Tool.Eraser:
                {
                    Brush activeBrush = new SolidBrush(this.selectionColor);
                    try
                    {
                        switch (this.eraserSize)
                        {
                            case EraserSize.Small:
                                cell = this.CellBounds(1, 4, 0, 0);
                                // Only the top is inset, so the highlight runs to the bottom edge
                                // of its cell. With 25-pixel rows, Medium's cell (0, 25, W, 25)
                                // gives a highlight of (2, 27, W - 4, 23), which ends at 50. The
                                // next row's highlight would start at 52, so rows stay 2 pixels
                                // apart instead of 4.
                                e.Graphics.FillRectangle(activeBrush, new Rectangle(cell.X + this.inset, cell.Y + this.inset, cell.Width - (this.inset * 2), cell.Height - this.inset));
                                break;

                            case EraserSize.Medium:
                                cell = this.CellBounds(1, 4, 0, 1);
                                e.Graphics.FillRectangle(activeBrush, new Rectangle(cell.X + this.inset, cell.Y + this.inset, cell.Width - (this.inset * 2), cell.Height - this.inset));
                                break;

                            case EraserSize.Large:
                                cell = this.CellBounds(1, 4, 0, 2);
                                e.Graphics.FillRectangle(activeBrush, new Rectangle(cell.X + this.inset, cell.Y + this.inset, cell.Width - (this.inset * 2), cell.Height - this.inset));
                                break;

                            case EraserSize.ExtraLarge:
                                cell = this.CellBounds(1, 4, 0, 3);
                                e.Graphics.FillRectangle(activeBrush, new Rectangle(cell.X + this.inset, cell.Y + this.inset, cell.Width - (this.inset * 2), cell.Height - this.inset));
                                break;
                        }
                    }
                    finally
                    {
                        activeBrush.Dispose();
                    }
                    using (Brush itemBrush = new SolidBrush(this.itemColor))
                    {
                        using (Brush selectedBrush = new SolidBrush(this.selectedItemColor))
                        {
                            // The drawn square sizes 4, 6, 8 and 10 are only previews. The Small,
                            // Medium, Large and ExtraLarge values are what gets stored. The +1 moves
                            // each square one pixel down to offset the top-only inset of the
                            // highlight.
                            size = 4;
                            cell = this.CellBounds(1, 4, 0, 0);
                            cell = new Rectangle(cell.X + ((cell.Width - size) / 2), cell.Y + ((cell.Height - size) / 2) + 1, size, size);
                            if (this.eraserSize == EraserSize.Small)
                            {
                                e.Graphics.FillRectangle(selectedBrush, cell);
                            }
                            else
                            {
                                e.Graphics.FillRectangle(itemBrush, cell);
                            }
                            size = 6;
                            cell = this.CellBounds(1, 4, 0, 1);
                            cell = new Rectangle(cell.X + ((cell.Width - size) / 2), cell.Y + ((cell.Height - size) / 2) + 1, size, size);
                            if (this.eraserSize == EraserSize.Medium)
                            {
                                e.Graphics.FillRectangle(selectedBrush, cell);
                            }
                            else
                            {
                                e.Graphics.FillRectangle(itemBrush, cell);
                            }
                            size = 8;
                            cell = this.CellBounds(1, 4, 0, 2);
                            cell = new Rectangle(cell.X + ((cell.Width - size) / 2), cell.Y + ((cell.Height - size) / 2) + 1, size, size);
                            if (this.eraserSize == EraserSize.Large)
                            {
                                e.Graphics.FillRectangle(selectedBrush, cell);
                            }
                            else
                            {
                                e.Graphics.FillRectangle(itemBrush, cell);
                            }
                            size = 10;
                            cell = this.CellBounds(1, 4, 0, 3);
                            cell = new Rectangle(cell.X + ((cell.Width - size) / 2), cell.Y + ((cell.Height - size) / 2) + 1, size, size);
                            if (this.eraserSize == EraserSize.ExtraLarge)
                            {
                                e.Graphics.FillRectangle(selectedBrush, cell);
                            }
                            else
                            {
                                e.Graphics.FillRectangle(itemBrush, cell);
                            }
                        }
                    }
                }
                break;

            // The top half is split into left and right quarters for Small and Medium, and the
            // full-width bottom half is Large. OnMouseDown makes the same split.
            case Tool.Spray:
                {
                    // With an odd size such as Width 51 and Height 81, leftArea is (0, 0, 25, 40),
                    // rightArea is (25, 0, 25, 40) and bottomArea is (0, 40, 51, 40). Pixel column
                    // 50 in the top half and pixel row 80 fall outside every area.
                    Rectangle leftArea = new Rectangle(0, 0, this.Width / 2, this.Height / 2);
                    Rectangle rightArea = new Rectangle(this.Width / 2, 0, this.Width / 2, this.Height / 2);
                    Rectangle bottomArea = new Rectangle(0, this.Height / 2, this.Width, this.Height / 2);
                    using (Brush activeBrush = new SolidBrush(this.selectionColor))
                    {
                        switch (this.sprayDensity)
                        {
                            case SprayDensityLevel.Small:
                                // As in the Eraser rows, only the top edge is inset. In the
                                // example above, Small's highlight is (2, 2, 21, 38).
                                e.Graphics.FillRectangle(activeBrush, new Rectangle(leftArea.X + this.inset, leftArea.Y + this.inset, leftArea.Width - (this.inset * 2), leftArea.Height - this.inset));
                                break;

                            case SprayDensityLevel.Medium:
                                e.Graphics.FillRectangle(activeBrush, new Rectangle(rightArea.X + this.inset, rightArea.Y + this.inset, rightArea.Width - (this.inset * 2), rightArea.Height - this.inset));
                                break;

                            case SprayDensityLevel.Large:
                                e.Graphics.FillRectangle(activeBrush, new Rectangle(bottomArea.X + this.inset, bottomArea.Y + this.inset, bottomArea.Width - (this.inset * 2), bottomArea.Height - this.inset));
                                break;
                        }
                    }
                    using (Brush itemBrush = new SolidBrush(this.itemColor))
                    {
                        using (Brush selectedBrush = new SolidBrush(this.selectedItemColor))
                        {
                            // The diameters are 9, 17 and 25. PaintCanvas.RandomPointsInCircle gives
                            // the dot positions, and each dot is one pixel, drawn with the shared
                            // random source.
                            size = 9;
                            // The centre of each area is found with integer halves, so the areas
                            // above give centres (12, 20), (37, 20) and (25, 60). Every point
                            // yielded is painted as a single pixel, in the selected colour only
                            // for the chosen density.
                            foreach (Point point in PaintCanvas.RandomPointsInCircle((leftArea.X + (leftArea.Width / 2)), leftArea.Y + (leftArea.Height / 2), size, this.random))
                            {
                                if (this.sprayDensity == SprayDensityLevel.Small)
                                {
                                    e.Graphics.FillRectangle(selectedBrush, point.X, point.Y, 1, 1);
                                }
                                else
                                {
                                    e.Graphics.FillRectangle(itemBrush, point.X, point.Y, 1, 1);
                                }
                            }
                            size = 17;
                            foreach (Point point2 in PaintCanvas.RandomPointsInCircle((rightArea.X + (rightArea.Width / 2)), rightArea.Y + (rightArea.Height / 2), size, this.random))
                            {
                                if (this.sprayDensity == SprayDensityLevel.Medium)
                                {
                                    e.Graphics.FillRectangle(selectedBrush, point2.X, point2.Y, 1, 1);
                                }
                                else
                                {
                                    e.Graphics.FillRectangle(itemBrush, point2.X, point2.Y, 1, 1);
                                }
                            }
                            size = 25;
                            foreach (Point point3 in PaintCanvas.RandomPointsInCircle((bottomArea.X + (bottomArea.Width / 2)), bottomArea.Y + (bottomArea.Height / 2), size, this.random))
                            {
                                if (this.sprayDensity == SprayDensityLevel.Large)
                                {
                                    e.Graphics.FillRectangle(selectedBrush, point3.X, point3.Y, 1, 1);
                                }
                                else
                                {
                                    e.Graphics.FillRectangle(itemBrush, point3.X, point3.Y, 1, 1);
                                }
                            }
                        }
                    }
                }
                break;

            // One column of five rows. The five glyph bars are 1 to 5 pixels thick, each in its
            // own row.
            case Tool.Line:
                selectionBrush = new SolidBrush(this.selectionColor);
                try
                {
                    // Five rows for line widths. A lineThickness value outside Width1..Width5
                    // draws no highlight.
                    switch (this.lineThickness)
                    {
                        case LineThickness.Width1:
                            cell = this.CellBounds(1, 5, 0, 0);
                            // With Height 100 each row is 20 pixels tall, so Width3's row (0, 40,
                            // W, 20) gets a highlight of (2, 42, W - 4, 18).
                            e.Graphics.FillRectangle(selectionBrush, new Rectangle(cell.X + this.inset, cell.Y + this.inset, cell.Width - (this.inset * 2), cell.Height - this.inset));
                            break;

                        case LineThickness.Width2:
                            cell = this.CellBounds(1, 5, 0, 1);
                            e.Graphics.FillRectangle(selectionBrush, new Rectangle(cell.X + this.inset, cell.Y + this.inset, cell.Width - (this.inset * 2), cell.Height - this.inset));
                            break;

                        case LineThickness.Width3:
                            cell = this.CellBounds(1, 5, 0, 2);
                            e.Graphics.FillRectangle(selectionBrush, new Rectangle(cell.X + this.inset, cell.Y + this.inset, cell.Width - (this.inset * 2), cell.Height - this.inset));
                            break;

                        case LineThickness.Width4:
                            cell = this.CellBounds(1, 5, 0, 3);
                            e.Graphics.FillRectangle(selectionBrush, new Rectangle(cell.X + this.inset, cell.Y + this.inset, cell.Width - (this.inset * 2), cell.Height - this.inset));
                            break;

                        case LineThickness.Width5:
                            cell = this.CellBounds(1, 5, 0, 4);
                            e.Graphics.FillRectangle(selectionBrush, new Rectangle(cell.X + this.inset, cell.Y + this.inset, cell.Width - (this.inset * 2), cell.Height - this.inset));
                            break;
                    }
                }
                finally
                {
                    selectionBrush.Dispose();
                }
                using (Brush itemBrush = new SolidBrush(this.itemColor))
                {
                    using (Brush selectedBrush = new SolidBrush(this.selectedItemColor))
                    {
                        size = 1;
                        cell = this.CellBounds(1, 5, 0, 0);
                        // Each bar is a horizontal strip inset 6 pixels on both sides and centred
                        // vertically, with one pixel added downward to balance the top-only inset
                        // of the highlight. For Width3 in that 20-pixel row, the bar is (6, 40 +
                        // 17 / 2 + 1 = 49, W - 12, 3).
                        cell = new Rectangle(cell.X + (this.inset * 3), cell.Y + ((cell.Height - size) / 2) + 1, cell.Width - (this.inset * 6), size);
                        if (this.lineThickness == LineThickness.Width1)
                        {
                            e.Graphics.FillRectangle(selectedBrush, cell);
                        }
                        else
                        {
                            e.Graphics.FillRectangle(itemBrush, cell);
                        }
                        size = 2;
                        cell = this.CellBounds(1, 5, 0, 1);
                        cell = new Rectangle(cell.X + (this.inset * 3), cell.Y + ((cell.Height - size) / 2) + 1, cell.Width - (this.inset * 6), size);
                        if (this.lineThickness == LineThickness.Width2)
                        {
                            e.Graphics.FillRectangle(selectedBrush, cell);
                        }
                        else
                        {
                            e.Graphics.FillRectangle(itemBrush, cell);
                        }
                        size = 3;
                        cell = this.CellBounds(1, 5, 0, 2);
                        cell = new Rectangle(cell.X + (this.inset * 3), cell.Y + ((cell.Height - size) / 2) + 1, cell.Width - (this.inset * 6), size);
                        if (this.lineThickness == LineThickness.Width3)
                        {
                            e.Graphics.FillRectangle(selectedBrush, cell);
                        }
                        else
                        {
                            e.Graphics.FillRectangle(itemBrush, cell);
                        }
                        size = 4;
                        cell = this.CellBounds(1, 5, 0, 3);
                        cell = new Rectangle(cell.X + (this.inset * 3), cell.Y + ((cell.Height - size) / 2) + 1, cell.Width - (this.inset * 6), size);
                        if (this.lineThickness == LineThickness.Width4)
                        {
                            e.Graphics.FillRectangle(selectedBrush, cell);
                        }
                        else
                        {
                            e.Graphics.FillRectangle(itemBrush, cell);
                        }
                        size = 5;
                        cell = this.CellBounds(1, 5, 0, 4);
                        cell = new Rectangle(cell.X + (this.inset * 3), cell.Y + ((cell.Height - size) / 2) + 1, cell.Width - (this.inset * 6), size);
                        if (this.lineThickness == LineThickness.Width5)
                        {
                            e.Graphics.FillRectangle(selectedBrush, cell);
                        }
                        else
                        {
                            e.Graphics.FillRectangle(itemBrush, cell);
                        }
                    }
                }
                break;

            // Ellipse shares the Rectangle layout and state, both here and in OnMouseDown. A change to
            // either must keep both paths in step.
            case Tool.Rectangle:
            case Tool.Ellipse:
                // fillBrush is created outside the highlight block because the second and third
                // glyph rows use it after the selection brush has been disposed.
                using (Brush fillBrush = new SolidBrush(this.fillColor))
                {
                    using (Brush activeBrush = new SolidBrush(this.selectionColor))
                    {
                        switch (this.fillStyle)
                        {
                            case FillStyle.Outline:
                                cell = this.CellBounds(1, 3, 0, 0);
                                // These highlights are inset on all four sides, as in the Brush
                                // grid. With Height 90 the rows are 30 pixels tall, so
                                // FilledWithOutline's cell (0, 30, W, 30) gives (2, 32, W - 4,
                                // 26).
                                e.Graphics.FillRectangle(activeBrush, new Rectangle(cell.X + this.inset, cell.Y + this.inset, cell.Width - (this.inset * 2), cell.Height - (this.inset * 2)));
                                break;

                            case FillStyle.FilledWithOutline:
                                cell = this.CellBounds(1, 3, 0, 1);
                                e.Graphics.FillRectangle(activeBrush, new Rectangle(cell.X + this.inset, cell.Y + this.inset, cell.Width - (this.inset * 2), cell.Height - (this.inset * 2)));
                                break;

                            case FillStyle.Filled:
                                cell = this.CellBounds(1, 3, 0, 2);
                                e.Graphics.FillRectangle(activeBrush, new Rectangle(cell.X + this.inset, cell.Y + this.inset, cell.Width - (this.inset * 2), cell.Height - (this.inset * 2)));
                                break;
                        }
                    }
                    using (Pen itemPen = new Pen(this.itemColor))
                    {
                        cell = this.CellBounds(1, 3, 0, 0);
                        // Every glyph in this grid is a rectangle, even when the mode is Ellipse.
                        // Each glyph is inset 6 pixels on every side, so in that 30-pixel row it
                        // is (6, 36, W - 12, 18).
                        cell = new Rectangle(cell.X + (this.inset * 3), cell.Y + (this.inset * 3), cell.Width - (this.inset * 6), cell.Height - (this.inset * 6));
                        if (this.fillStyle == FillStyle.Outline)
                        {
                            using (Pen selectedPen = new Pen(this.selectedItemColor))
                            {
                                e.Graphics.DrawRectangle(selectedPen, cell);
                            }
                        }
                        else
                        {
                            e.Graphics.DrawRectangle(itemPen, cell);
                        }
                        cell = this.CellBounds(1, 3, 0, 1);
                        cell = new Rectangle(cell.X + (this.inset * 3), cell.Y + (this.inset * 3), cell.Width - (this.inset * 6), cell.Height - (this.inset * 6));
                        // The fill is drawn before the outline so the outline stays visible on top
                        // of it. Only this row's outline switches to the selected colour when it
                        // is chosen.
                        e.Graphics.FillRectangle(fillBrush, cell);
                        if (this.fillStyle == FillStyle.FilledWithOutline)
                        {
                            using (Pen selectedPen = new Pen(this.selectedItemColor))
                            {
                                e.Graphics.DrawRectangle(selectedPen, cell);
                            }
                        }
                        else
                        {
                            e.Graphics.DrawRectangle(itemPen, cell);
                        }
                        // The third row only draws a filled box with no outline, so it shows no
                        // selected-colour state even when fillStyle is Filled. Only its highlight
                        // background marks it as chosen.
                        cell = this.CellBounds(1, 3, 0, 2);
                        cell = new Rectangle(cell.X + (this.inset * 3), cell.Y + (this.inset * 3), cell.Width - (this.inset * 6), cell.Height - (this.inset * 6));
                        e.Graphics.FillRectangle(fillBrush, cell);
                    }
                }
                break;

            // One column of four rows from 1x to 8x, matching the row switch in OnMouseDown. Each
            // row has a text label on the left and a preview square of 4, 6, 8 or 10 pixels on the
            // right.
            case Tool.Zoom:
                selectionBrush = new SolidBrush(this.selectionColor);
                try
                {
                    switch (this.zoom)
                    {
                        case ZoomLevel.Zoom100:
                            cell = this.CellBounds(1, 4, 0, 0);
                            e.Graphics.FillRectangle(selectionBrush, new Rectangle(cell.X + this.inset, cell.Y + this.inset, cell.Width - (this.inset * 2), cell.Height - this.inset));
                            break;

                        case ZoomLevel.Zoom200:
                            cell = this.CellBounds(1, 4, 0, 1);
                            e.Graphics.FillRectangle(selectionBrush, new Rectangle(cell.X + this.inset, cell.Y + this.inset, cell.Width - (this.inset * 2), cell.Height - this.inset));
                            break;

                        case ZoomLevel.Zoom400:
                            cell = this.CellBounds(1, 4, 0, 2);
                            e.Graphics.FillRectangle(selectionBrush, new Rectangle(cell.X + this.inset, cell.Y + this.inset, cell.Width - (this.inset * 2), cell.Height - this.inset));
                            break;

                        case ZoomLevel.Zoom800:
                            cell = this.CellBounds(1, 4, 0, 3);
                            e.Graphics.FillRectangle(selectionBrush, new Rectangle(cell.X + this.inset, cell.Y + this.inset, cell.Width - (this.inset * 2), cell.Height - this.inset));
                            break;
                    }
                }
                finally
                {
                    selectionBrush.Dispose();
                }
                using (Brush itemBrush = new SolidBrush(this.itemColor))
                {
                    using (Brush selectedBrush = new SolidBrush(this.selectedItemColor))
                    {
                        // The height of one capital letter in the control's font, cut down to
                        // whole pixels. It is used to centre each label vertically in its row.
                        int textOffset = (int) e.Graphics.MeasureString("M", this.Font).Height;
                        size = 4;
                        cell = this.CellBounds(1, 4, 0, 0);
                        // The label takes the second quarter of the width left over after the
                        // square, and the square starts three quarters of the way across. In a 40
                        // by 25 cell with size 4 and a 13-pixel text height, the label is (9, 7,
                        // 18, 13) and the square is (27, 11, 4, 4).
                        Rectangle labelBounds = new Rectangle(cell.X + ((cell.Width - size) / 4), (cell.Y + ((cell.Height - textOffset) / 2)) + 1, (cell.Width - size) / 2, textOffset);
                        cell = new Rectangle(cell.X + (((cell.Width - size) * 3) / 4), cell.Y + ((cell.Height - size) / 2) + 1, size, size);
                        if (this.zoom == ZoomLevel.Zoom100)
                        {
                            e.Graphics.FillRectangle(selectedBrush, cell);
                            e.Graphics.DrawString("1x", this.Font, selectedBrush, labelBounds);
                        }
                        else
                        {
                            e.Graphics.FillRectangle(itemBrush, cell);
                            e.Graphics.DrawString("1x", this.Font, itemBrush, labelBounds);
                        }
                        size = 6;
                        cell = this.CellBounds(1, 4, 0, 1);
                        labelBounds = new Rectangle(cell.X + ((cell.Width - size) / 4), (cell.Y + ((cell.Height - textOffset) / 2)) + 1, (cell.Width - size) / 2, textOffset);
                        cell = new Rectangle(cell.X + (((cell.Width - size) * 3) / 4), cell.Y + ((cell.Height - size) / 2) + 1, size, size);
                        if (this.zoom == ZoomLevel.Zoom200)
                        {
                            e.Graphics.FillRectangle(selectedBrush, cell);
                            e.Graphics.DrawString("2x", this.Font, selectedBrush, labelBounds);
                        }
                        else
                        {
                            e.Graphics.FillRectangle(itemBrush, cell);
                            e.Graphics.DrawString("2x", this.Font, itemBrush, labelBounds);
                        }
                        size = 8;
                        cell = this.CellBounds(1, 4, 0, 2);
                        labelBounds = new Rectangle(cell.X + ((cell.Width - size) / 4), (cell.Y + ((cell.Height - textOffset) / 2)) + 1, (cell.Width - size) / 2, textOffset);
                        cell = new Rectangle(cell.X + (((cell.Width - size) * 3) / 4), cell.Y + ((cell.Height - size) / 2) + 1, size, size);
                        if (this.zoom == ZoomLevel.Zoom400)
                        {
                            e.Graphics.FillRectangle(selectedBrush, cell);
                            e.Graphics.DrawString("4x", this.Font, selectedBrush, labelBounds);
                        }
                        else
                        {
                            e.Graphics.FillRectangle(itemBrush, cell);
                            e.Graphics.DrawString("4x", this.Font, itemBrush, labelBounds);
                        }
                        size = 10;
                        cell = this.CellBounds(1, 4, 0, 3);
                        labelBounds = new Rectangle(cell.X + ((cell.Width - size) / 4), (cell.Y + ((cell.Height - textOffset) / 2)) + 1, (cell.Width - size) / 2, textOffset);
                        cell = new Rectangle(cell.X + (((cell.Width - size) * 3) / 4), cell.Y + ((cell.Height - size) / 2) + 1, size, size);
                        if (this.zoom == ZoomLevel.Zoom800)
                        {
                            e.Graphics.FillRectangle(selectedBrush, cell);
                            e.Graphics.DrawString("8x", this.Font, selectedBrush, labelBounds);
                        }
                        else
                        {
                            e.Graphics.FillRectangle(itemBrush, cell);
                            e.Graphics.DrawString("8x", this.Font, itemBrush, labelBounds);
                        }
                    }
                }
                break;

            // Two rows. Each row shows a sample box with the word Abc written partly over it. In
            // the Opaque row the text sits on a fillColor background, and in the Transparent row
            // it is drawn straight onto the box and the panel.
            case Tool.Text:
            {
                Brush activeBrush = new SolidBrush(this.selectionColor);
                try
                {
                    switch (this.textBackground)
                    {
                        case TextBackground.Opaque:
                            // Two rows for the text background: row 0 is TextBackground.Opaque and row 1
                            // is TextBackground.Transparent.
                            cell = this.CellBounds(1, 2, 0, 0);
                            e.Graphics.FillRectangle(activeBrush, new Rectangle(cell.X + this.inset, cell.Y + this.inset, cell.Width - (this.inset * 2), cell.Height - this.inset));
                            break;

                        case TextBackground.Transparent:
                            cell = this.CellBounds(1, 2, 0, 1);
                            e.Graphics.FillRectangle(activeBrush, new Rectangle(cell.X + this.inset, cell.Y + this.inset, cell.Width - (this.inset * 2), cell.Height - this.inset));
                            break;
                    }
                }
                finally
                {
                    activeBrush.Dispose();
                }
                using (Brush textBrush = new SolidBrush(this.itemColor))
                {
                    using (Brush backgroundBrush = new SolidBrush(this.fillColor))
                    {
                        using (Brush sampleBrush = new SolidBrush(this.selectedItemColor))
                        {
                            // textWidth sizes the background rectangle to the sample word. Both
                            // measurements come from the current Font, so they follow any font
                            // change on the next paint.
                            int textOffset = (int) e.Graphics.MeasureString("M", this.Font).Height;
                            int textWidth = (int) e.Graphics.MeasureString("Abc", this.Font).Width;
                            cell = this.CellBounds(1, 2, 0, 0);
                            // The sample box sits 6 pixels in and covers half the width and the
                            // middle two thirds of the row. The text rectangle starts a third of
                            // the way across plus 4 pixels. In a 60 by 30 row the box spans x 6 to
                            // 36 and the text starts at 24, so the word overlaps the box.
                            Rectangle sampleBounds = new Rectangle(cell.X + (this.inset * 3), cell.Y + (cell.Height / 6) + 1, cell.Width / 2, (cell.Height * 2) / 3);
                            cell = new Rectangle(cell.X + (cell.Width / 3) + (2 * this.inset), cell.Y + ((cell.Height - textOffset) / 2) + 1, textWidth, textOffset);
                            e.Graphics.FillRectangle(sampleBrush, sampleBounds);
                            using (Pen samplePen = new Pen(this.itemColor))
                            {
                                e.Graphics.DrawRectangle(samplePen, sampleBounds);
                            }
                            // Only this Opaque row fills a background rectangle behind the text.
                            // Leaving it out is the only difference between the two previews.
                            e.Graphics.FillRectangle(backgroundBrush, cell);
                            e.Graphics.DrawString("Abc", this.Font, textBrush, cell);
                            cell = this.CellBounds(1, 2, 0, 1);
                            sampleBounds = new Rectangle(cell.X + (this.inset * 3), cell.Y + (cell.Height / 6) + 1, cell.Width / 2, (cell.Height * 2) / 3);
                            cell = new Rectangle(cell.X + (cell.Width / 3) + (2 * this.inset), cell.Y + ((cell.Height - textOffset) / 2) + 1, textWidth, textOffset);
                            e.Graphics.FillRectangle(sampleBrush, sampleBounds);
                            using (Pen samplePen = new Pen(this.itemColor))
                            {
                                e.Graphics.DrawRectangle(samplePen, sampleBounds);
                            }
                            // Unlike the first row, there is no fillColor background here, so the
                            // sample box shows through around the letters.
                            e.Graphics.DrawString("Abc", this.Font, textBrush, cell);
                        }
                    }
                }
                break;
            }

            // Reached for Tool.Pen and for any mode with no case above. The cleared background and
            // the frame drawn before the switch stay visible, but no grid or highlight is drawn.
            default:
                return;
        }
    }

    /// <summary>
    /// Maps the click position to a row and, for Brush and Spray, a column, using the same integer
    /// division as the painted grid. It then stores the matching choice for the current mode. A row
    /// or column past the last case, which only happens in the leftover pixels on the right or
    /// bottom edge, matches nothing and leaves the stored value as it was.
    /// </summary>
    protected override void OnMouseDown(MouseEventArgs e)
    {
        switch (this.mode)
        {
            case Tool.Brush:
            {
                // The control must be at least 4 pixels tall and 3 pixels wide here, since a zero
                // cell size makes the division throw. For example, with Width 50 and Height 100, a
                // click at (40, 60) gives column 2 and row 2, which is SlashSmall.
                int cellHeight = this.Height / 4;
                int cellWidth = this.Width / 3;
                int column = e.X / cellWidth;
                int row = e.Y / cellHeight;
                // A click in the 2 leftover pixel columns of that 50-pixel example gives column 3.
                // This matches no inner case, so brushShape keeps its value.
                switch (row)
                {
                    case 0:
                        switch (column)
                        {
                            case 0:
                                this.brushShape = BrushShape.RoundLarge;
                                break;

                            case 1:
                                this.brushShape = BrushShape.RoundMedium;
                                break;

                            case 2:
                                this.brushShape = BrushShape.RoundSmall;
                                break;
                        }
                        break;

                    case 1:
                        switch (column)
                        {
                            case 0:
                                this.brushShape = BrushShape.SquareLarge;
                                break;

                            case 1:
                                this.brushShape = BrushShape.SquareMedium;
                                break;

                            case 2:
                                this.brushShape = BrushShape.SquareSmall;
                                break;
                        }
                        break;

                    case 2:
                        switch (column)
                        {
                            case 0:
                                this.brushShape = BrushShape.SlashLarge;
                                break;

                            case 1:
                                this.brushShape = BrushShape.SlashMedium;
                                break;

                            case 2:
                                this.brushShape = BrushShape.SlashSmall;
                                break;
                        }
                        break;

                    case 3:
                        switch (column)
                        {
                            case 0:
                                this.brushShape = BrushShape.BackslashLarge;
                                break;

                            case 1:
                                this.brushShape = BrushShape.BackslashMedium;
                                break;

                            case 2:
                                this.brushShape = BrushShape.BackslashSmall;
                                break;
                        }
                        break;
                }
                break;
            }
            case Tool.Eraser:
            {
                // Only the vertical position matters, so a click anywhere across a row picks that
                // size. Height must be at least 4 for cellHeight to be non-zero.
                int cellHeight = this.Height / 4;
                int row = e.Y / cellHeight;
                switch (row)
                {
                    case 0:
                        this.eraserSize = EraserSize.Small;
                        break;

                    case 1:
                        this.eraserSize = EraserSize.Medium;
                        break;

                    case 2:
                        this.eraserSize = EraserSize.Large;
                        break;

                    case 3:
                        this.eraserSize = EraserSize.ExtraLarge;
                        break;
                }
                break;
            }
            case Tool.Spray:
            {
                // Row 1 always means Large, whatever the column. Any other row, including the
                // leftover row 2 when Height is odd, falls through to the column test. With Width
                // 51 and Height 81, a click at (50, 10) gives column 2 and row 0, which is Medium.
                // A click at (5, 80) gives row 2 and column 0, which is Small.
                int cellHeight = this.Height / 2;
                int cellWidth = this.Width / 2;
                int column = e.X / cellWidth;
                int row = e.Y / cellHeight;
                if (row == 1)
                {
                    this.sprayDensity = SprayDensityLevel.Large;
                }
                else if (column == 0)
                {
                    this.sprayDensity = SprayDensityLevel.Small;
                }
                else
                {
                    this.sprayDensity = SprayDensityLevel.Medium;
                }
                break;
            }
            case Tool.Line:
            {
                // The five rows match the five rows painted for Line. Height must be at least 5 so
                // the division does not use zero.
                int cellHeight = this.Height / 5;
                int row = e.Y / cellHeight;
                switch (row)
                {
                    case 0:
                        this.lineThickness = LineThickness.Width1;
                        break;

                    case 1:
                        this.lineThickness = LineThickness.Width2;
                        break;

                    case 2:
                        this.lineThickness = LineThickness.Width3;
                        break;

                    case 3:
                        this.lineThickness = LineThickness.Width4;
                        break;

                    case 4:
                        this.lineThickness = LineThickness.Width5;
                        break;
                }
                break;
            }
            case Tool.Rectangle:
            case Tool.Ellipse:
            {
                // Rectangle and Ellipse both write fillStyle, so picking a style in one mode also
                // changes it for the other.
                int cellHeight = this.Height / 3;
                int row = e.Y / cellHeight;
                switch (row)
                {
                    case 0:
                        this.fillStyle = FillStyle.Outline;
                        break;

                    case 1:
                        this.fillStyle = FillStyle.FilledWithOutline;
                        break;

                    case 2:
                        this.fillStyle = FillStyle.Filled;
                        break;
                }
                break;
            }
            case Tool.Zoom:
            {
                // Four rows, matching the four zoom rows painted above. Height must be at least 4
                // for cellHeight to be non-zero.
                int cellHeight = this.Height / 4;
                int row = e.Y / cellHeight;
                switch (row)
                {
                    case 0:
                        this.zoom = ZoomLevel.Zoom100;
                        break;

                    case 1:
                        this.zoom = ZoomLevel.Zoom200;
                        break;

                    case 2:
                        this.zoom = ZoomLevel.Zoom400;
                        break;

                    case 3:
                        this.zoom = ZoomLevel.Zoom800;
                        break;
                }
                break;
            }
            case Tool.Text:
            {
                // Two rows, so a click in the top half picks Opaque and one in the bottom half
                // picks Transparent. When Height is odd, the single leftover bottom pixel row
                // gives row 2 and changes nothing.
                int cellHeight = this.Height / 2;
                int row = e.Y / cellHeight;
                switch (row)
                {
                    case 0:
                        this.textBackground = TextBackground.Opaque;
                        break;

                    case 1:
                        this.textBackground = TextBackground.Transparent;
                        break;
                }
                break;
            }
            // For Tool.Pen and any unhandled mode the method returns early. It neither repaints
            // nor raises changed.
            default:
                return;
        }
        // This runs after every handled click, even one that picked the value already stored or
        // landed in a leftover edge pixel. Handlers must therefore cope with being called when
        // nothing actually changed.
        this.Invalidate();
        if (this.changed != null)
        {
            // The sender is this panel. Handlers are expected to read the new choice through the
            // Get methods, since the event arguments carry no data.
            this.changed(this, new EventArgs());
        }
    }

    /// <summary>
    /// Left empty so the framework does not erase the control before OnPaint. OnPaint clears with
    /// BackColor itself.
    /// </summary>
    protected override void OnPaintBackground(PaintEventArgs pevent)
    {
    }

    /// <summary>
    /// Synchronized locks on this instance while a handler is added or removed, so concurrent calls
    /// to AddChanged and RemoveChanged are serialised.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddChanged(EventHandler value)
    {
        changed += value;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveChanged(EventHandler value)
    {
        changed -= value;
    }

    /// <summary>
    /// Restores the default choices without calling Invalidate or raising changed. The caller must
    /// repaint. eraserSize resets to Large here, not the initial Medium.
    /// </summary>
    internal void ResetDefaults()
    {
        // With mode set to Pen, the next paint shows only the frame, and clicks are ignored until
        // SetMode chooses another tool. The other fields still get their defaults for whenever
        // their tool returns.
        this.mode = Tool.Pen;
        this.fillStyle = FillStyle.Outline;
        this.brushShape = BrushShape.RoundMedium;
        this.eraserSize = EraserSize.Large;
        this.sprayDensity = SprayDensityLevel.Small;
        this.lineThickness = LineThickness.Width1;
        this.zoom = ZoomLevel.Zoom100;
        this.textBackground = TextBackground.Opaque;
    }
}
