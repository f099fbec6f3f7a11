/*
 * Implements a zoomable, scrollable paint surface that edits one bitmap, canvasImage, and keeps a
 * second bitmap of the same size, baseImage, as a snapshot taken at most mouse presses. Mouse
 * positions are mapped from client pixels to image pixels through the integer zoom factor and the
 * scroll offset. Pen, brush, eraser, spray and fill draw straight into canvasImage, while line,
 * rectangle, ellipse and selection previews are rebuilt from the snapshot on each update so
 * earlier frames vanish. OnPaint scales the visible part of canvasImage to the screen, fills the
 * space past its edges with BackColor and overlays text that is still being typed. Pending text
 * and selections are stamped into the bitmap when the tool changes, when the image is requested
 * and before clearing, and listeners added through AddChanged are told when the eyedropper picks a
 * colour.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

public partial class PaintCanvas : ScrollableControl {
        /// <summary>
        /// The bitmap that is shown on screen and receives the strokes; GetCommittedImage hands out
        /// this same object.
        /// </summary>
        protected Image canvasImage;
        /// <summary>
        /// Snapshot of canvasImage taken by SaveBaseImage. Shape previews and RenderSelection paint
        /// it over canvasImage before drawing, and SwapBuffers exchanges the two; it has to match
        /// canvasImage in size, which is why ResizeCanvas rebuilds both.
        /// </summary>
        protected Image baseImage;
        /// <summary>
        /// Integer scale from image pixels to client pixels, set from zoom by GetZoomFactor; once
        /// set, X and Y are equal and at least 1.
        /// </summary>
        Point zoomFactor;
        /// <summary>
        /// lastX and lastY hold the previous pointer position in image pixels; CommitTool draws the
        /// segment from it to the current point, and DrawShapePreview uses it to grow the repaint
        /// area.
        /// </summary>
        int lastX;
        int lastY;
        /// <summary>
        /// Latest pointer position in image pixels, with zoom and scroll already taken into
        /// account.
        /// </summary>
        int currentX;
        int currentY;
        /// <summary>
        /// Point of the last left press in image pixels; shapes span from it to the current point,
        /// and the eyedropper compares it with the current point to see whether the pointer moved.
        /// </summary>
        int startX;
        int startY;
        Tool currentTool;
        FillStyle fillStyle;
        BrushShape brushShape;
        EraserSize eraserSize;
        SprayDensityLevel sprayDensity;
        LineThickness lineWidth;
        ZoomLevel zoom;
        TextBackground textBackground;
        /// <summary>
        /// Runs while the spray tool is held; OnMouseDown enables it and OnSprayTimerTick adds dots
        /// on each tick.
        /// </summary>
        Timer sprayTimer;
        /// <summary>
        /// One-shot timer for the eyedropper: OnMouseDown enables it and OnPickTimerTick disables
        /// it on its first tick.
        /// </summary>
        Timer pickTimer;
        Random random;
        bool isLocked;
        /// <summary>
        /// Top-left visible image pixel, kept in image pixels rather than client pixels; the scroll
        /// bars hold this value multiplied by zoomFactor.
        /// </summary>
        Point scrollOffset;
        Color primaryColor;
        Color secondaryColor;
        /// <summary>
        /// Set by a left press; OnSprayTimerTick draws nothing while it is false, and a successful
        /// eyedropper pick clears it.
        /// </summary>
        bool mouseIsDown;
        /// <summary>
        /// Guard raised by ApplyZoom while it rewrites the scroll bar values, so the scroll
        /// handlers do not treat those writes as user scrolling.
        /// </summary>
        bool updatingScrollBars;
        HScrollBar horizontalScrollBar;
        VScrollBar verticalScrollBar;
        /// <summary>
        /// Box of the text being typed, in image pixels; OnPaint and CommitText draw the text
        /// inside it.
        /// </summary>
        Rectangle textBounds;
        /// <summary>
        /// True while text is being typed; key presses then go into textBuffer and OnPaint draws
        /// the text as an overlay instead of into the bitmap.
        /// </summary>
        bool isEditingText;
        string textBuffer;
        /// <summary>
        /// Selected means pixels lifted from selectionSource of the snapshot, Pasted means pixels
        /// taken from floatingImage, and None means no selection is active; RenderSelection draws
        /// according to this value.
        /// </summary>
        SelectionState selectionState;
        /// <summary>
        /// Where the selected pixels came from, in image pixels; RenderSelection fills this area
        /// with secondaryColor to show the hole left behind.
        /// </summary>
        Rectangle selectionSource;
        /// <summary>
        /// Where the selection is shown now, in image pixels; reset to an empty rectangle when a
        /// selection is committed, cut or cancelled.
        /// </summary>
        Rectangle selectionBounds;
        /// <summary>
        /// Final place for the selection; CommitSelection copies it into selectionBounds before
        /// stamping.
        /// </summary>
        Rectangle pendingSelectionBounds;
        /// <summary>
        /// Pixels copied by CaptureSelection; drawn for a Pasted selection and reported by
        /// HasFloatingImage.
        /// </summary>
        Image floatingImage;
        /// <summary>
        /// Subscribers added through AddChanged and removed through RemoveChanged; raised after an
        /// eyedropper pick.
        /// </summary>
        EventHandler changed;

        /// <summary>
        /// Creates both bitmaps at the same default size so the snapshot always covers the whole
        /// canvas.
        /// </summary>
        void InitializeImages() {
            this.canvasImage = new Bitmap(DpiScaler.DefaultWidth, DpiScaler.DefaultHeight);
            this.baseImage = new Bitmap(DpiScaler.DefaultWidth, DpiScaler.DefaultHeight);
        }

        /// <summary>
        /// A size change alters how much of the image fits, so bar visibility and ranges are
        /// recomputed after the base handler has run.
        /// </summary>
        protected override void OnResize(EventArgs eventArgs) {
            base.OnResize(eventArgs);
            this.RefreshScrollBars();
        }

        /// <summary>
        /// Puts the horizontal bar on the bottom edge and the vertical bar on the right edge; each
        /// is shortened by the other's thickness when the other is visible, so the two do not
        /// overlap in the corner.
        /// </summary>
        void LayoutScrollBars() {
            this.horizontalScrollBar.Location = new Point(0, this.Height - this.horizontalScrollBar.Height);
            this.horizontalScrollBar.Width = this.Width - (this.verticalScrollBar.Visible ? this.verticalScrollBar.Width : 0);
            this.verticalScrollBar.Location = new Point(this.Width - this.verticalScrollBar.Width, 0);
            this.verticalScrollBar.Height = this.Height - (this.horizontalScrollBar.Visible ? this.horizontalScrollBar.Height : 0);
        }

        /// <summary>
        /// Decides which bars are needed and sets their ranges from the zoomed image size.
        /// Visibility is settled in three checks because showing one bar takes room from the other
        /// axis.
        /// </summary>
        protected void RefreshScrollBars() {
            if (this.canvasImage == null) {
                return;
            }
            // First check against the full width. Example: an image 400 wide at zoom 1 in a
            // 410-wide control hides the bar here; if the vertical bar then appears and is 17
            // wide, the third check compares 400 with 393 and shows it again.
            if ((this.canvasImage.Width * this.zoomFactor.X) < this.Width) {
                this.horizontalScrollBar.Visible = false;
            } else {
                this.horizontalScrollBar.Visible = true;
            }
            // The vertical bar is tested against the height left over after the horizontal bar, as
            // the first check decided it.
            if ((this.canvasImage.Height * this.zoomFactor.Y) < (this.Height - (this.horizontalScrollBar.Visible ? this.horizontalScrollBar.Height : 0))) {
                this.verticalScrollBar.Visible = false;
            } else {
                this.verticalScrollBar.Visible = true;
            }
            if ((this.canvasImage.Width * this.zoomFactor.X) < (this.Width - (this.verticalScrollBar.Visible ? this.verticalScrollBar.Width : 0))) {
                this.horizontalScrollBar.Visible = false;
            } else {
                this.horizontalScrollBar.Visible = true;
            }
            // A hidden bar cannot scroll, so the offset on that axis is reset to show the image
            // from its edge.
            if (!this.verticalScrollBar.Visible) {
                this.scrollOffset.Y = 0;
            }
            if (!this.horizontalScrollBar.Visible) {
                this.scrollOffset.X = 0;
            }
            this.horizontalScrollBar.Minimum = 0;
            this.verticalScrollBar.Minimum = 0;
            int width = this.Width - (this.verticalScrollBar.Visible ? this.verticalScrollBar.Width : 0);
            // Bar ranges are in client pixels: Maximum is the zoomed image size and LargeChange
            // the visible width, so a WinForms bar reaches at most Maximum minus LargeChange plus
            // one, which keeps the last screenful of image in view.
            this.horizontalScrollBar.Maximum = this.canvasImage.Width * this.zoomFactor.X;
            this.horizontalScrollBar.SmallChange = 1;
            this.horizontalScrollBar.LargeChange = width;
            // scrollOffset is in image pixels, so it is multiplied back up: an offset of 50 at
            // zoom 4 sets the value 200.
            this.horizontalScrollBar.Value = this.scrollOffset.X * this.zoomFactor.X;
            int height = this.Height - (this.horizontalScrollBar.Visible ? this.horizontalScrollBar.Height : 0);
            this.verticalScrollBar.Maximum = this.canvasImage.Height * this.zoomFactor.Y;
            this.verticalScrollBar.SmallChange = 1;
            this.verticalScrollBar.LargeChange = height;
            this.verticalScrollBar.Value = this.scrollOffset.Y * this.zoomFactor.Y;
            // Runs last so the bar sizes use the final visibility of both bars.
            this.LayoutScrollBars();
        }

        /// <summary>
        /// Turns the bar's client-pixel value into an image offset by integer division, so 203 at
        /// zoom 4 gives 50, and repaints.
        /// </summary>
        void OnHorizontalScroll(object sender, EventArgs eventArgs) {
            // Skipped while ApplyZoom holds updatingScrollBars, so values written during a refresh
            // are not read back as scrolling.
            if (this.updatingScrollBars) {
                return;
            }
            this.scrollOffset.X = this.horizontalScrollBar.Value / this.zoomFactor.X;
            this.Invalidate();
        }

        /// <summary>
        /// Same conversion as the horizontal handler, for the vertical axis.
        /// </summary>
        void OnVerticalScroll(object sender, EventArgs eventArgs) {
            if (this.updatingScrollBars) {
                return;
            }
            this.scrollOffset.Y = this.verticalScrollBar.Value / this.zoomFactor.Y;
            this.Invalidate();
        }

        /// <summary>
        /// Fires once after an eyedropper press. The colour is sampled only if the pointer is still
        /// on the pressed pixel and that pixel lies inside the image's right and bottom edges; the
        /// pick goes into secondaryColor and listeners are told.
        /// </summary>
        protected void OnPickTimerTick(object sender, EventArgs eventArgs) {
            if (this.startX == this.currentX && this.startY == this.currentY && this.currentX < this.canvasImage.Width && this.currentY < this.canvasImage.Height) {
                this.secondaryColor = ((Bitmap) this.canvasImage).GetPixel(this.currentX, this.currentY);
                // A successful pick ends the press here.
                this.mouseIsDown = false;
                if (this.changed != null) {
                    this.changed(this, new EventArgs());
                }
            }
            // Disabled on every tick, picked or not, so each press samples at most once.
            this.pickTimer.Enabled = false;
        }

        /// <summary>
        /// The timer runs from a press with the spray until its release.
        /// Each tick adds a fresh set of random dots at the current point.
        /// </summary>
        protected void OnSprayTimerTick(object sender, EventArgs eventArgs) {
            // Dots are added only while the button is held; a tick after release draws nothing.
            if (!this.mouseIsDown) {
                return;
            }
            Point[] points = new Point[0];
            // The density picks the diameter passed to RandomPointsInCircle, which also sets the
            // dot count: 9, 17 or 25 dots per tick. Any other value leaves the empty array, so
            // nothing is drawn though the control still repaints.
            switch (this.sprayDensity) {
                case SprayDensityLevel.Small:
                    points = RandomPointsInCircle(this.currentX, this.currentY, 9, this.random);
                    break;
                case SprayDensityLevel.Medium:
                    points = RandomPointsInCircle(this.currentX, this.currentY, 17, this.random);
                    break;
                case SprayDensityLevel.Large:
                    points = RandomPointsInCircle(this.currentX, this.currentY, 25, this.random);
                    break;
            }
            // Dots go straight into canvasImage as one-pixel squares in the primary colour, and
            // the whole control is repainted afterwards.
            Graphics graphics = Graphics.FromImage(this.canvasImage);
            try {
                Brush brush = new SolidBrush(this.primaryColor);
                foreach (Point point in points) {
                    graphics.FillRectangle(brush, point.X, point.Y, 1, 1);
                }
                brush.Dispose();
            } finally {
                graphics.Dispose();
            }
            this.Invalidate();
        }

        /// <summary>
        /// Returns diameter points scattered around the centre by rejection sampling: each offset
        /// is drawn from -radius to diameter - 1 - radius and drawn again until the pair lies
        /// within radius of the centre.
        /// </summary>
        internal static Point[] RandomPointsInCircle(int centerX, int centerY, int diameter, Random random) {
            int count = diameter;
            // Example: diameter 17 gives radius 7 and radiusSquared 49; offsets range from -7 to
            // 9, and a pair such as (3, 6) with 9 + 36 = 45 is kept while (6, 6) with 72 is drawn
            // again.
            int radius = (count / 2) - 1;
            int radiusSquared = radius * radius;
            Point[] pointArr = new Point[count];
            for (int index = 0; index < count; index++) {
                int offsetX = 0;
                int offsetY = 0;
                do {
                    offsetX = random.Next(count) - radius;
                    offsetY = random.Next(count) - radius;
                } while ((offsetX * offsetX) + (offsetY * offsetY) > radiusSquared);
                pointArr[index].X = centerX + offsetX;
                pointArr[index].Y = centerY + offsetY;
            }
            return pointArr;
        }

        public Size ImageSize() {
            return this.canvasImage.Size;
        }

        public bool IsLocked() {
            return this.isLocked;
        }

        public void IsLocked(bool v) {
            this.isLocked = v;
        }

        /// <summary>
        /// Stamps any pending selection and typed text into the bitmap first, then returns the live
        /// canvasImage object itself, which later drawing keeps changing.
        /// </summary>
        public Image GetCommittedImage() {
            this.CommitPending();
            return this.canvasImage;
        }

        public Tool CurrentTool() {
            return this.currentTool;
        }

        /// <summary>
        /// Changing tool first stamps typed text and, when leaving the selection tool with an
        /// active selection, the selection, so neither is left as an overlay. Setting the same tool
        /// again does nothing.
        /// </summary>
        public void CurrentTool(Tool v) {
            if (this.currentTool != v) {
                if (this.isEditingText) {
                    this.CommitText();
                }
                if (this.currentTool == Tool.Selection && this.selectionState != SelectionState.None) {
                    this.CommitSelection();
                }
                this.currentTool = v;
                this.Invalidate();
            }
        }

        public FillStyle Fill() {
            return this.fillStyle;
        }

        /// <summary>
        /// Each option setter stores the value and repaints; the draw methods read the value at the
        /// next stroke or preview.
        /// </summary>
        public void Fill(FillStyle v) {
            this.fillStyle = v;
            this.Invalidate();
        }

        public BrushShape Shape() {
            return this.brushShape;
        }

        public void Shape(BrushShape v) {
            this.brushShape = v;
            this.Invalidate();
        }

        public TextBackground Background() {
            return this.textBackground;
        }

        public void Background(TextBackground v) {
            this.textBackground = v;
            this.Invalidate();
        }

        public EraserSize BrushSize() {
            return this.eraserSize;
        }

        public void BrushSize(EraserSize v) {
            this.eraserSize = v;
            this.Invalidate();
        }

        public LineThickness LineWidth() {
            return this.lineWidth;
        }

        public void LineWidth(LineThickness v) {
            this.lineWidth = v;
            this.Invalidate();
        }

        public SprayDensityLevel SprayDensity() {
            return this.sprayDensity;
        }

        public void SprayDensity(SprayDensityLevel v) {
            this.sprayDensity = v;
            this.Invalidate();
        }

        public ZoomLevel Zoom() {
            return this.zoom;
        }

        /// <summary>
        /// Skips the work when the level is unchanged; ResizeCanvas calls ApplyZoom directly to
        /// force a refresh at the same level.
        /// </summary>
        public void Zoom(ZoomLevel v) {
            if (this.zoom != v) {
                this.ApplyZoom(v);
            }
        }

        /// <summary>
        /// Order matters: zoomFactor is updated before RefreshScrollBars reads it, and
        /// updatingScrollBars stays raised through the refresh so the scroll handlers ignore its
        /// writes.
        /// </summary>
        void ApplyZoom(ZoomLevel v) {
            this.zoom = v;
            this.updatingScrollBars = true;
            this.zoomFactor = this.GetZoomFactor();
            this.RefreshScrollBars();
            this.Invalidate();
            this.updatingScrollBars = false;
        }

        public Color PrimaryColor() {
            return this.primaryColor;
        }

        public void PrimaryColor(Color v) {
            this.primaryColor = v;
            this.Invalidate();
        }

        public Color SecondaryColor() {
            return this.secondaryColor;
        }

        public void SecondaryColor(Color v) {
            this.secondaryColor = v;
            this.Invalidate();
        }

        /// <summary>
        /// Copies the visible, clipped part of canvasImage to the screen at the zoom scale, paints
        /// the area beyond the image with BackColor, then adds the text overlay.
        /// </summary>
        protected override void OnPaint(PaintEventArgs paintEventArgs) {
            // Converts the clip from client to image pixels; the +1 covers a partly exposed image
            // pixel at the edge. Example: at zoom 4 a clip at x 10 with width 6 becomes x 2 with
            // width 2.
            Rectangle clip = new Rectangle(paintEventArgs.ClipRectangle.X / this.zoomFactor.X, paintEventArgs.ClipRectangle.Y / this.zoomFactor.Y, (paintEventArgs.ClipRectangle.Width / this.zoomFactor.X) + 1, (paintEventArgs.ClipRectangle.Height / this.zoomFactor.Y) + 1);
            // The visible part is limited both by the image remaining past the scroll offset and
            // by the control's size in image pixels; the height uses zoomFactor.X, which equals
            // zoomFactor.Y for every factor GetZoomFactor returns.
            Rectangle visible = new Rectangle(0, 0, Math.Min(this.canvasImage.Width - this.scrollOffset.X, this.Width / this.zoomFactor.X), Math.Min(this.canvasImage.Height - this.scrollOffset.Y, this.Height / this.zoomFactor.X));
            Rectangle area = Rectangle.Intersect(visible, clip);
            // source is the area in image coordinates, shifted by the scroll offset. target is
            // the same area scaled back up to screen pixels.
            Rectangle source = new Rectangle(area.X + this.scrollOffset.X, area.Y + this.scrollOffset.Y, area.Width, area.Height);
            Rectangle target = new Rectangle(area.X * this.zoomFactor.X, area.Y * this.zoomFactor.Y, area.Width * this.zoomFactor.X, area.Height * this.zoomFactor.Y);
            // GraphicsUnit.Pixel makes source a pixel rectangle, and the larger target stretches
            // each image pixel into a zoomFactor-sized block.
            paintEventArgs.Graphics.DrawImage(this.canvasImage, target, source, GraphicsUnit.Pixel);
            Brush backBrush = new SolidBrush(this.BackColor);
            try {
                // Three fills cover the strip right of the image, the strip below it and the
                // corner between them; OnPaintBackground does nothing, so these areas would
                // otherwise keep whatever was painted there before.
                area = Rectangle.Intersect(new Rectangle((this.canvasImage.Width - this.scrollOffset.X) * this.zoomFactor.X, 0, Math.Max((this.canvasImage.Width - this.scrollOffset.X) * this.zoomFactor.X, this.Width), (this.canvasImage.Height - this.scrollOffset.Y) * this.zoomFactor.Y), paintEventArgs.ClipRectangle);
                paintEventArgs.Graphics.FillRectangle(backBrush, area);
                area = Rectangle.Intersect(new Rectangle(0, (this.canvasImage.Height - this.scrollOffset.Y) * this.zoomFactor.Y, (this.canvasImage.Width - this.scrollOffset.X) * this.zoomFactor.X, Math.Max((this.canvasImage.Height - this.scrollOffset.Y) * this.zoomFactor.Y, this.Height)), paintEventArgs.ClipRectangle);
                paintEventArgs.Graphics.FillRectangle(backBrush, area);
                area = Rectangle.Intersect(new Rectangle((this.canvasImage.Width - this.scrollOffset.X) * this.zoomFactor.X, (this.canvasImage.Height - this.scrollOffset.Y) * this.zoomFactor.Y, Math.Max((this.canvasImage.Width - this.scrollOffset.X) * this.zoomFactor.X, this.Width), Math.Max((this.canvasImage.Height - this.scrollOffset.Y) * this.zoomFactor.Y, this.Height)), paintEventArgs.ClipRectangle);
                paintEventArgs.Graphics.FillRectangle(backBrush, area);
            } finally {
                backBrush.Dispose();
            }
            // Text being typed is drawn on the screen only, with the caret, at textBounds shifted
            // by the scroll offset; CommitText later writes it into the bitmap.
            if (this.currentTool == Tool.Text && this.isEditingText) {
                Rectangle frame = new Rectangle(this.textBounds.X - this.scrollOffset.X, this.textBounds.Y - this.scrollOffset.Y, this.textBounds.Width, this.textBounds.Height);
                this.DrawText(paintEventArgs.Graphics, frame, true);
            }
        }

        /// <summary>
        /// Draws a dashed frame of alternating white and black two-pixel dashes, walking the
        /// perimeter clockwise: top edge left to right, right edge downward, bottom edge right to
        /// left, left edge upward.
        /// </summary>
        void DrawSelectionFrame(Graphics graphics, Rectangle rectangle) {
            using (Pen whitePen = new Pen(Color.White)) {
                using (Pen blackPen = new Pen(Color.Black)) {
                    int perimeter = (rectangle.Width * 2) + (rectangle.Height * 2);
                    int position = 0;
                    bool useBlack = false;
                    // position is where a dash starts and next where it ends, both as distances
                    // along the perimeter. Example for a 10 by 4 box: perimeter 28; distances 0 to
                    // 10 are the top, 10 to 14 the right side, 14 to 24 the bottom and 24 to 28
                    // the left side.
                    for (int next = 0; next < perimeter; next += 2) {
                        int segmentStart = 0;
                        int segmentEnd = 0;
                        if (position < rectangle.Width) {
                            segmentStart = position;
                            // Math.Min cuts a dash at the corner, so a dash crossing a corner is
                            // shortened instead of wrapping onto the next edge.
                            segmentEnd = Math.Min(next, rectangle.Width);
                            graphics.DrawLine(useBlack ? blackPen : whitePen, rectangle.X + segmentStart, rectangle.Y, rectangle.X + segmentEnd, rectangle.Y);
                        } else if (position >= rectangle.Width && position < rectangle.Width + rectangle.Height) {
                            segmentStart = position - rectangle.Width;
                            segmentEnd = Math.Min(next - rectangle.Width, rectangle.Height);
                            graphics.DrawLine(useBlack ? blackPen : whitePen, rectangle.X + rectangle.Width, rectangle.Y + segmentStart, rectangle.X + rectangle.Width, rectangle.Y + segmentEnd);
                        } else if (position >= rectangle.Width + rectangle.Height && position < (rectangle.Width * 2) + rectangle.Height) {
                            segmentStart = (position - rectangle.Width) - rectangle.Height;
                            segmentEnd = Math.Min((next - rectangle.Width) - rectangle.Height, rectangle.Width);
                            // The bottom edge is measured from its right end, so the distances are
                            // subtracted from the right side.
                            graphics.DrawLine(useBlack ? blackPen : whitePen, (rectangle.X + rectangle.Width) - segmentStart, rectangle.Y + rectangle.Height, (rectangle.X + rectangle.Width) - segmentEnd, rectangle.Y + rectangle.Height);
                        } else if (position >= (rectangle.Width * 2) + rectangle.Height && position <= (rectangle.Width * 2) + (rectangle.Height * 2)) {
                            segmentStart = (position - (rectangle.Width * 2)) - rectangle.Height;
                            segmentEnd = Math.Min((next - (rectangle.Width * 2)) - rectangle.Height, rectangle.Height);
                            if (segmentStart >= 0) {
                                graphics.DrawLine(useBlack ? blackPen : whitePen, rectangle.X, (rectangle.Y + rectangle.Height) - segmentStart, rectangle.X, (rectangle.Y + rectangle.Height) - segmentEnd);
                            }
                        }
                        // Each step swaps colour, so neighbouring dashes contrast on both light
                        // and dark pixels.
                        position = next;
                        useBlack = !useBlack;
                    }
                }
            }
        }

        /// <summary>
        /// Maps the zoom level to an equal integer scale on both axes; an unrecognised level falls
        /// back to 1.
        /// </summary>
        Point GetZoomFactor() {
            switch (this.zoom) {
                case ZoomLevel.Zoom100:
                    return new Point(1, 1);
                case ZoomLevel.Zoom200:
                    return new Point(2, 2);
                case ZoomLevel.Zoom400:
                    return new Point(4, 4);
                case ZoomLevel.Zoom800:
                    return new Point(8, 8);
                default:
                    return new Point(1, 1);
            }
        }

        /// <summary>
        /// Preview and final drawing for the ellipse tool. baseImage is drawn first to wipe the
        /// previous preview, so each call shows one ellipse from the start point to the current
        /// point.
        /// </summary>
        void DrawEllipseShape(Graphics graphics) {
            graphics.DrawImage(this.baseImage, 0, 0);
            // Normalised so a drag in any direction works: start (50, 40) and current (20, 60)
            // give x 20, y 40, width 30, height 20.
            Rectangle rectangle = new Rectangle(Math.Min(this.startX, this.currentX), Math.Min(this.startY, this.currentY), Math.Abs(this.currentX - this.startX), Math.Abs(this.currentY - this.startY));
            switch (this.fillStyle) {
                case FillStyle.Outline:
                    Pen pen = new Pen(this.primaryColor);
                    try {
                        graphics.DrawEllipse(pen, rectangle);
                    } finally {
                        pen.Dispose();
                    }
                    break;
                case FillStyle.Filled:
                    Brush brush = new SolidBrush(this.primaryColor);
                    try {
                        graphics.FillEllipse(brush, rectangle);
                    } finally {
                        brush.Dispose();
                    }
                    break;
                // Fills with the secondary colour, then outlines with the primary colour so the
                // outline lies on top.
                case FillStyle.FilledWithOutline:
                    Brush fillBrush = new SolidBrush(this.secondaryColor);
                    try {
                        graphics.FillEllipse(fillBrush, rectangle);
                        Pen outlinePen = new Pen(this.primaryColor);
                        try {
                            graphics.DrawEllipse(outlinePen, rectangle);
                        } finally {
                            outlinePen.Dispose();
                        }
                    } finally {
                        fillBrush.Dispose();
                    }
                    break;
            }
        }

        /// <summary>
        /// Same flow as DrawEllipseShape, with a rectangle; GDI+ draws an outlined rectangle one
        /// pixel wider and taller than a filled one of the same size.
        /// </summary>
        void DrawRectangleShape(Graphics graphics) {
            graphics.DrawImage(this.baseImage, 0, 0);
            Rectangle rectangle = new Rectangle(Math.Min(this.startX, this.currentX), Math.Min(this.startY, this.currentY), Math.Abs(this.currentX - this.startX), Math.Abs(this.currentY - this.startY));
            switch (this.fillStyle) {
                case FillStyle.Outline:
                    Pen pen = new Pen(this.primaryColor);
                    try {
                        graphics.DrawRectangle(pen, rectangle);
                    } finally {
                        pen.Dispose();
                    }
                    break;
                case FillStyle.Filled:
                    Brush brush = new SolidBrush(this.primaryColor);
                    try {
                        graphics.FillRectangle(brush, rectangle);
                    } finally {
                        brush.Dispose();
                    }
                    break;
                case FillStyle.FilledWithOutline:
                    Brush fillBrush = new SolidBrush(this.secondaryColor);
                    try {
                        graphics.FillRectangle(fillBrush, rectangle);
                        Pen outlinePen = new Pen(this.primaryColor);
                        try {
                            graphics.DrawRectangle(outlinePen, rectangle);
                        } finally {
                            outlinePen.Dispose();
                        }
                    } finally {
                        fillBrush.Dispose();
                    }
                    break;
            }
        }

        /// <summary>
        /// Redraws the snapshot, then draws a line from the start point to the current point. Width
        /// 1 uses a plain pen; the wider settings fill the polygon from GetThickLinePolygon.
        /// </summary>
        void DrawLineShape(Graphics graphics) {
            graphics.DrawImage(this.baseImage, 0, 0);
            // Defaults to 1 when the setting matches no case; the second switch then draws nothing
            // for such a value, leaving just the snapshot.
            int width = 1;
            switch (this.lineWidth) {
                case LineThickness.Width1:
                    width = 1;
                    break;
                case LineThickness.Width2:
                    width = 2;
                    break;
                case LineThickness.Width3:
                    width = 3;
                    break;
                case LineThickness.Width4:
                    width = 4;
                    break;
                case LineThickness.Width5:
                    width = 5;
                    break;
            }
            switch (this.lineWidth) {
                case LineThickness.Width1:
                    Pen pen = new Pen(this.primaryColor);
                    try {
                        graphics.DrawLine(pen, this.startX, this.startY, this.currentX, this.currentY);
                    } finally {
                        pen.Dispose();
                    }
                    break;
                case LineThickness.Width2:
                case LineThickness.Width3:
                case LineThickness.Width4:
                case LineThickness.Width5:
                    Point[] pointArr = null;
                    Brush brush = new SolidBrush(this.primaryColor);
                    try {
                        pointArr = this.GetThickLinePolygon(new Point(this.startX, this.startY), new Point(this.currentX, this.currentY), width);
                        graphics.FillPolygon(brush, pointArr);
                    } finally {
                        brush.Dispose();
                    }
                    break;
            }
        }

        /// <summary>
        /// Left empty so the control is not cleared before each paint; OnPaint covers the image
        /// area and fills the rest itself.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs paintEventArgs) {
        }

        /// <summary>
        /// Adds the segment from the previous to the current point for the freehand tools straight
        /// into canvasImage, then repaints the rectangle the caller passes, which Invalidate reads
        /// in client pixels. Other tools draw nothing here.
        /// </summary>
        public void CommitTool(Rectangle rectangle) {
            Graphics graphics = Graphics.FromImage(this.canvasImage);
            try {
                switch (this.currentTool) {
                    case Tool.Pen:
                        Pen pen = new Pen(this.primaryColor);
                        try {
                            graphics.DrawLine(pen, this.lastX, this.lastY, this.currentX, this.currentY);
                        } finally {
                            pen.Dispose();
                        }
                        break;
                    case Tool.Brush:
                        Point[] points;
                        // Round and square nibs are stamped at each point along the segment; slash
                        // nibs get no points because DrawBrush draws them as one band from the
                        // previous to the current point.
                        switch (this.brushShape) {
                            case BrushShape.RoundSmall:
                            case BrushShape.RoundMedium:
                            case BrushShape.RoundLarge:
                            case BrushShape.SquareSmall:
                            case BrushShape.SquareMedium:
                            case BrushShape.SquareLarge:
                                points = this.GetLinePoints(this.lastX, this.lastY, this.currentX, this.currentY);
                                break;
                            default:
                                points = new Point[0];
                                break;
                        }
                        this.DrawBrush(graphics, points);
                        break;
                    case Tool.Eraser:
                        // Eraser squares are stamped at each point along the segment.
                        this.Erase(graphics, this.GetLinePoints(this.lastX, this.lastY, this.currentX, this.currentY));
                        break;
                }
            } finally {
                graphics.Dispose();
            }
            base.Invalidate(rectangle);
        }

        /// <summary>
        /// Paints secondaryColor squares centred on each point, 4, 6, 8 or 10 pixels wide by size.
        /// Example: Small at (20, 20) covers x and y from 18 to 21.
        /// </summary>
        void Erase(Graphics graphics, Point[] pointArr) {
            Brush brush = new SolidBrush(this.secondaryColor);
            try {
                switch (this.eraserSize) {
                    case EraserSize.Small:
                        foreach (Point point in pointArr) {
                            graphics.FillRectangle(brush, point.X - 2, point.Y - 2, 4, 4);
                        }
                        break;
                    case EraserSize.Medium:
                        foreach (Point point in pointArr) {
                            graphics.FillRectangle(brush, point.X - 3, point.Y - 3, 6, 6);
                        }
                        break;
                    case EraserSize.Large:
                        foreach (Point point in pointArr) {
                            graphics.FillRectangle(brush, point.X - 4, point.Y - 4, 8, 8);
                        }
                        break;
                    case EraserSize.ExtraLarge:
                        foreach (Point point in pointArr) {
                            graphics.FillRectangle(brush, point.X - 5, point.Y - 5, 10, 10);
                        }
                        break;
                }
            } finally {
                brush.Dispose();
            }
        }

        /// <summary>
        /// Draws the brush stroke in the primary colour. Round and square nibs are stamped at each
        /// point given; slash nibs ignore the points and draw a band between lastX/lastY and
        /// currentX/currentY.
        /// </summary>
        void DrawBrush(Graphics graphics, Point[] pointArr) {
            Point[] polygon = null;
            Brush brush = new SolidBrush(this.primaryColor);
            try {
                Pen pen;
                switch (this.brushShape) {
                    case BrushShape.RoundSmall:
                    case BrushShape.RoundMedium:
                    case BrushShape.RoundLarge:
                    case BrushShape.SquareSmall:
                    case BrushShape.SquareMedium:
                    case BrushShape.SquareLarge:
                        // Sizes 3, 5 and 7 with offsets 1, 2 and 3 centre the stamp on the point;
                        // RoundSmall uses a 2 by 2 ellipse starting one pixel up and left.
                        switch (this.brushShape) {
                            case BrushShape.RoundSmall:
                                foreach (Point point in pointArr) {
                                    graphics.FillEllipse(brush, point.X - 1, point.Y - 1, 2, 2);
                                }
                                // Returning from inside the try still runs the finally, so the
                                // brush is disposed on every path.
                                return;
                            case BrushShape.RoundMedium:
                                foreach (Point point in pointArr) {
                                    graphics.FillEllipse(brush, point.X - 2, point.Y - 2, 5, 5);
                                }
                                return;
                            case BrushShape.RoundLarge:
                                foreach (Point point in pointArr) {
                                    graphics.FillEllipse(brush, point.X - 3, point.Y - 3, 7, 7);
                                }
                                return;
                            case BrushShape.SquareSmall:
                                foreach (Point point in pointArr) {
                                    graphics.FillRectangle(brush, point.X - 1, point.Y - 1, 3, 3);
                                }
                                return;
                            case BrushShape.SquareMedium:
                                foreach (Point point in pointArr) {
                                    graphics.FillRectangle(brush, point.X - 2, point.Y - 2, 5, 5);
                                }
                                return;
                            case BrushShape.SquareLarge:
                                foreach (Point point in pointArr) {
                                    graphics.FillRectangle(brush, point.X - 3, point.Y - 3, 7, 7);
                                }
                                return;
                        }
                        return;
                    case BrushShape.SlashSmall:
                    case BrushShape.SlashMedium:
                    case BrushShape.SlashLarge:
                    case BrushShape.BackslashSmall:
                    case BrushShape.BackslashMedium:
                    case BrushShape.BackslashLarge:
                        pen = new Pen(this.primaryColor);
                        try {
                            switch (this.brushShape) {
                                case BrushShape.SlashSmall:
                                    // A slash nib shifts the path by n pixels right-and-up and
                                    // left-and-down, giving a band shaped like a forward slash;
                                    // the fill is followed by an outline of the same polygon in
                                    // the same colour, which also covers its edge pixels.
                                    polygon = new Point[]{
                                                new Point(this.lastX + 1, this.lastY - 1),
                                                new Point(this.currentX + 1, this.currentY - 1),
                                                new Point(this.currentX - 1, this.currentY + 1),
                                                new Point(this.lastX - 1, this.lastY + 1)
                                    };
                                    graphics.FillPolygon(brush, polygon);
                                    graphics.DrawPolygon(pen, polygon);
                                    break;
                                case BrushShape.SlashMedium:
                                    polygon = new Point[]{
                                                new Point(this.lastX + 2, this.lastY - 2),
                                                new Point(this.currentX + 2, this.currentY - 2),
                                                new Point(this.currentX - 2, this.currentY + 2),
                                                new Point(this.lastX - 2, this.lastY + 2)
                                    };
                                    graphics.FillPolygon(brush, polygon);
                                    graphics.DrawPolygon(pen, polygon);
                                    break;
                                case BrushShape.SlashLarge:
                                    polygon = new Point[]{
                                                new Point(this.lastX + 3, this.lastY - 3),
                                                new Point(this.currentX + 3, this.currentY - 3),
                                                new Point(this.currentX - 3, this.currentY + 3),
                                                new Point(this.lastX - 3, this.lastY + 3)
                                    };
                                    graphics.FillPolygon(brush, polygon);
                                    graphics.DrawPolygon(pen, polygon);
                                    break;
                                case BrushShape.BackslashSmall:
                                    // A backslash nib shifts up-left and down-right instead,
                                    // giving a band shaped like a backslash.
                                    polygon = new Point[]{
                                                new Point(this.lastX - 1, this.lastY - 1),
                                                new Point(this.currentX - 1, this.currentY - 1),
                                                new Point(this.currentX + 1, this.currentY + 1),
                                                new Point(this.lastX + 1, this.lastY + 1)
                                    };
                                    graphics.FillPolygon(brush, polygon);
                                    graphics.DrawPolygon(pen, polygon);
                                    break;
                                case BrushShape.BackslashMedium:
                                    polygon = new Point[]{
                                                new Point(this.lastX - 2, this.lastY - 2),
                                                new Point(this.currentX - 2, this.currentY - 2),
                                                new Point(this.currentX + 2, this.currentY + 2),
                                                new Point(this.lastX + 2, this.lastY + 2)
                                    };
                                    graphics.FillPolygon(brush, polygon);
                                    graphics.DrawPolygon(pen, polygon);
                                    break;
                                case BrushShape.BackslashLarge:
                                    polygon = new Point[]{
                                                new Point(this.lastX - 3, this.lastY - 3),
                                                new Point(this.currentX - 3, this.currentY - 3),
                                                new Point(this.currentX + 3, this.currentY + 3),
                                                new Point(this.lastX + 3, this.lastY + 3)
                                    };
                                    graphics.FillPolygon(brush, polygon);
                                    graphics.DrawPolygon(pen, polygon);
                                    break;
                            }
                        } finally {
                            pen.Dispose();
                        }
                        return;
                    default:
                        return;
                }
            } finally {
                brush.Dispose();
            }
        }

        /// <summary>
        /// Returns one extra point for each diagonal step between neighbours, at the smaller x and
        /// one below the smaller y of the step. Example: (3, 5) followed by (4, 6) adds (3, 6).
        /// </summary>
        Point[] GetDiagonalGapPoints(Point[] pointArr) {
            ArrayList arrayList = new ArrayList();
            for (int i = 0; i < pointArr.Length - 1; i++) {
                int deltaX = pointArr[i].X - pointArr[i + 1].X;
                int deltaY = pointArr[i].Y - pointArr[i + 1].Y;
                if (Math.Abs(deltaX) == 1 && Math.Abs(deltaY) == 1) {
                    arrayList.Add(new Point(Math.Min(pointArr[i].X, pointArr[i + 1].X), Math.Min(pointArr[i].Y, pointArr[i + 1].Y) + 1));
                }
            }
            return (Point[]) arrayList.ToArray(typeof(Point));
        }

        /// <summary>
        /// Lists integer points along the segment by stepping one pixel along the longer axis and
        /// interpolating the other with integer division, which truncates toward zero. Equal end
        /// points give a single point.
        /// </summary>
        Point[] GetLinePoints(int x1, int y1, int x2, int y2) {
            int minX = Math.Min(x1, x2);
            int minY = Math.Min(y1, y2);
            int maxX = Math.Max(x1, x2);
            int maxY = Math.Max(y1, y2);
            int deltaX = x1 - x2;
            int deltaY = y1 - y2;
            Point[] pointArr = null;
            if (deltaX == 0 && deltaY == 0) {
                pointArr = new Point[1] {
                            new Point(minX, minY)
                };
                return pointArr;
            }
            // The range runs from the smaller to the larger coordinate, excluding the larger, so
            // the list has |delta| points in increasing order and leaves out whichever end lies at
            // the larger coordinate. Example: (0, 0) to (4, 2) gives (0, 0), (1, 0), (2, 1), (3,
            // 1).
            if (Math.Abs(deltaX) > Math.Abs(deltaY)) {
                pointArr = new Point[Math.Abs(deltaX)];
                for (int x = minX; x < maxX; x++) {
                    int index = x - minX;
                    pointArr[index].X = x;
                    pointArr[index].Y = (((x - x1) * (y2 - y1)) / (x2 - x1)) + y1;
                }
            } else {
                // For a steeper line the roles swap: y steps and x is interpolated.
                pointArr = new Point[Math.Abs(deltaY)];
                for (int y = minY; y < maxY; y++) {
                    int index = y - minY;
                    pointArr[index].Y = y;
                    pointArr[index].X = (((y - y1) * (x2 - x1)) / (y2 - y1)) + x1;
                }
            }
            return pointArr;
        }

        /// <summary>
        /// Handles a left press: converts the pointer to image pixels, resets the start, previous
        /// and current points to it, takes a snapshot when the tool needs one, then starts the
        /// tool's action.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs mouseEventArgs) {
            if (mouseEventArgs.Button == MouseButtons.Left) {
                // Client to image pixels: divide by the zoom, then add the scroll offset. Example:
                // x 13 at zoom 4 with offset 50 gives 3 + 50 = 53. ToClientRectangle does the
                // reverse.
                this.currentX = (mouseEventArgs.X / this.zoomFactor.X) + this.scrollOffset.X;
                this.currentY = (mouseEventArgs.Y / this.zoomFactor.Y) + this.scrollOffset.Y;
                this.startX = this.currentX;
                this.startY = this.currentY;
                this.lastX = this.currentX;
                this.lastY = this.currentY;
                // The snapshot is skipped for zoom and eyedropper, while text is being typed, and
                // while a selection is active, because a live selection is rebuilt from the
                // snapshot taken before it began.
                if (this.currentTool != Tool.Zoom && this.currentTool != Tool.EyeDropper && !this.isEditingText && (this.currentTool != Tool.Selection || this.selectionState == SelectionState.None)) {
                    this.SaveBaseImage();
                }
                // Set before the tool switch so the spray timer's first tick sees the button as
                // held.
                this.mouseIsDown = true;
                switch (this.currentTool) {
                    case Tool.Selection:
                        switch (this.selectionState) {
                            case SelectionState.Selected:
                            case SelectionState.Pasted:
                                // A press outside the active selection stamps it where it stands
                                // without a frame, snapshots the result and ends the selection; a
                                // press inside leaves it active.
                                if (!this.selectionBounds.Contains(this.startX, this.startY)) {
                                    this.RenderSelection(false, this.selectionBounds);
                                    this.SaveBaseImage();
                                    this.selectionState = SelectionState.None;
                                }
                                break;
                        }
                        break;
                    case Tool.EyeDropper:
                        // The pick waits for the timer tick, which samples only if the pointer has
                        // not moved since this press.
                        this.pickTimer.Enabled = true;
                        break;
                    case Tool.Spray:
                        this.sprayTimer.Enabled = true;
                        break;
                    case Tool.Fill:
                        // Flood fill: the scanner widens the frontier in passes until no boundary
                        // points remain. The marked pixels are then painted all at once.
                        // A press beyond the picture's right or bottom edge fills nothing.
                        if (this.currentX >= this.canvasImage.Width || this.currentY >= this.canvasImage.Height) {
                            break;
                        }
                        Bitmap bitmap = (Bitmap) this.canvasImage;
                        Color pixel = bitmap.GetPixel(this.currentX, this.currentY);
                        Point[] pointArr = new Point[1] {
                                    new Point(this.currentX, this.currentY)
                        };
                        int remaining = 1;
                        PixelRegionScanner scanner = new PixelRegionScanner();
                        // Wait cursor during the fill; the default cursor is put back after
                        // painting.
                        Cursor.Current = Cursors.WaitCursor;
                        scanner.Initialize(bitmap, pixel, this.primaryColor);
                        while (remaining > 0) {
                            // Application.DoEvents handles pending window messages between passes,
                            // so the window keeps responding during a long fill; mouse and key
                            // handlers of this control can also run in the middle of the loop.
                            Application.DoEvents();
                            // Each pass returns the next frontier and updates remaining through
                            // the ref argument; the loop ends once it is no longer above zero.
                            pointArr = scanner.CollectBoundaryPoints(pointArr, (Bitmap) this.canvasImage, ref remaining);
                        }
                        // The marked pixels are painted in the primary colour in one step after
                        // scanning finishes.
                        scanner.PaintMarkedPixels(bitmap, this.primaryColor);
                        this.Invalidate();
                        Cursor.Current = Cursors.Default;
                        break;
                    case Tool.Zoom:
                        break;
                }
            }
        }

        /// <summary>
        /// Rebuilds the canvas from baseImage and then draws the selection at the target rectangle.
        /// If withFrame is true, a dashed frame is added. A selection with zero area does nothing.
        /// </summary>
        void RenderSelection(bool withFrame, Rectangle rectangle) {
            // The check reads selectionBounds, not the rectangle argument. Every call starts from
            // baseImage, so repeated calls replace the last drawn position instead of adding to
            // it.
            if (this.selectionBounds.Width > 0 && this.selectionBounds.Height > 0) {
                Graphics graphics = Graphics.FromImage(this.canvasImage);
                Brush brush;
                try {
                    graphics.DrawImage(this.baseImage, 0, 0);
                    switch (this.selectionState) {
                        case SelectionState.Selected:
                            brush = new SolidBrush(this.secondaryColor);
                            try {
                                // The source area is filled with the secondary colour to show the
                                // hole, then the original pixels from the snapshot are drawn at
                                // the target, scaled if the sizes differ.
                                graphics.FillRectangle(brush, this.selectionSource);
                            } finally {
                                brush.Dispose();
                            }
                            graphics.DrawImage(this.baseImage, rectangle, this.selectionSource, GraphicsUnit.Pixel);
                            break;
                        case SelectionState.Pasted:
                            if (this.floatingImage != null) {
                                // A Pasted selection draws floatingImage stretched to the target;
                                // with no floating image only the snapshot is restored.
                                graphics.DrawImage(this.floatingImage, rectangle, new Rectangle(0, 0, this.floatingImage.Width, this.floatingImage.Height), GraphicsUnit.Pixel);
                            }
                            break;
                    }
                    if (withFrame) {
                        this.DrawSelectionFrame(graphics, rectangle);
                    }
                } finally {
                    graphics.Dispose();
                }
                base.Invalidate();
            }
        }

        /// <summary>
        /// Copies canvasImage onto baseImage at the origin; ResizeCanvas recreates baseImage at the
        /// new size before calling this.
        /// </summary>
        void SaveBaseImage() {
            using (Graphics graphics = Graphics.FromImage(this.baseImage)) {
                graphics.DrawImage(this.canvasImage, 0, 0);
            }
        }

        /// <summary>
        /// The selection is stamped before the text; each draws nothing when nothing is pending.
        /// </summary>
        void CommitPending() {
            this.CommitSelection();
            this.CommitText();
        }

        /// <summary>
        /// Stamps an active selection at pendingSelectionBounds without a frame; in every state it
        /// then clears the source, bounds and state.
        /// </summary>
        void CommitSelection() {
            switch (this.selectionState) {
                case SelectionState.Selected:
                case SelectionState.Pasted:
                    this.selectionBounds = this.pendingSelectionBounds;
                    this.RenderSelection(false, this.selectionBounds);
                    break;
                case SelectionState.None:
                    break;
            }
            this.selectionSource = default (Rectangle);
            this.selectionBounds = default (Rectangle);
            this.selectionState = SelectionState.None;
        }

        /// <summary>
        /// Writes typed text into canvasImage and ends editing. isEditingText is cleared first
        /// because DrawText adds the dashed frame while it is set, and the frame must not land in
        /// the bitmap.
        /// </summary>
        void CommitText() {
            if (this.isEditingText) {
                this.isEditingText = false;
                // The repaint area is the text box grown by 5 pixels on each side so the overlay's
                // frame is erased too.
                Rectangle rectangle = new Rectangle(this.textBounds.X - 5, this.textBounds.Y - 5, this.textBounds.Width + 10, this.textBounds.Height + 10);
                // With an empty buffer nothing is drawn, but the area is still repainted to remove
                // the overlay.
                if (this.textBuffer != "") {
                    Graphics graphics = Graphics.FromImage(this.canvasImage);
                    try {
                        this.DrawText(graphics, this.textBounds, false);
                    } finally {
                        graphics.Dispose();
                    }
                }
                base.Invalidate(this.ToClientRectangle(rectangle));
            }
        }

        /// <summary>
        /// If withCaret is true, the text is drawn as it is being edited, with a trailing underscore
        /// as a caret. The background fill applies only when the background mode is opaque.
        /// </summary>
        void DrawText(Graphics graphics, Rectangle rectangle, bool withCaret) {
            // Background and frame come first so the text is drawn on top of them.
            string text = this.textBuffer;
            if (withCaret) {
                text = this.textBuffer + "_";
            }
            Brush brush = new SolidBrush(this.secondaryColor);
            try {
                if (this.textBackground == TextBackground.Opaque) {
                    // The opaque background uses the secondary colour; other modes leave the
                    // pixels beneath visible.
                    graphics.FillRectangle(brush, rectangle);
                }
                if (this.isEditingText) {
                    this.DrawSelectionFrame(graphics, rectangle);
                }
            } finally {
                brush.Dispose();
            }
            Brush brush2 = new SolidBrush(this.primaryColor);
            try {
                // The text is drawn in the primary colour with the control's Font, inset 2 pixels
                // on the left and 1 on the right; DrawString wraps it at the box's width.
                graphics.DrawString(text, this.Font, brush2, new Rectangle(rectangle.X + 2, rectangle.Y, rectangle.Width - 3, rectangle.Height));
            } finally {
                brush2.Dispose();
            }
        }

        /// <summary>
        /// Sizes the text box to the font: the width grows to at least the measured width of five
        /// capital Ms, and the height is always set to that sample's height, so the box holds one
        /// line.
        /// </summary>
        void MeasureTextBounds() {
            SizeF sizeF = new SizeF();
            Graphics graphics = Graphics.FromImage(this.canvasImage);
            try {
                sizeF = graphics.MeasureString("MMMMM", this.Font);
                if (sizeF.Width > this.textBounds.Width) {
                    this.textBounds.Width = (int) Math.Round(sizeF.Width);
                }
                this.textBounds.Height = (int) Math.Round(sizeF.Height);
            } finally {
                graphics.Dispose();
            }
        }

        /// <summary>
        /// Draws the live preview of the current shape tool into canvasImage; each shape method
        /// begins by restoring the snapshot. Other tools draw nothing here, though the repaint
        /// still happens.
        /// </summary>
        void DrawShapePreview() {
            Graphics graphics = Graphics.FromImage(this.canvasImage);
            try {
                switch (this.currentTool) {
                    case Tool.Line:
                        this.DrawLineShape(graphics);
                        break;
                    case Tool.Rectangle:
                        this.DrawRectangleShape(graphics);
                        break;
                    case Tool.Ellipse:
                        this.DrawEllipseShape(graphics);
                        break;
                }
            } finally {
                graphics.Dispose();
            }
            // The invalidated area is the drag box, grown to the previous point so a shrinking
            // preview is erased, plus 5 pixels on each side, to cover pen width and outline
            // overhang, in client pixels.
            base.Invalidate(this.ToClientRectangle(Rectangle.FromLTRB(Math.Min(this.startX, Math.Min(this.lastX, this.currentX)) - 5, Math.Min(this.startY, Math.Min(this.lastY, this.currentY)) - 5, Math.Max(this.startX, Math.Max(this.lastX, this.currentX)) + 5, Math.Max(this.startY, Math.Max(this.lastY, this.currentY)) + 5)));
        }

        /// <summary>
        /// While typing, backspace removes the last character if there is one, and every other
        /// character, control characters such as Enter included, is appended to the buffer; the
        /// whole control is repainted to redraw the overlay.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs keyPressEventArgs) {
            base.OnKeyPress(keyPressEventArgs);
            if (this.isEditingText) {
                if (keyPressEventArgs.KeyChar == '\b') {
                    if (this.textBuffer.Length > 0) {
                        this.textBuffer = this.textBuffer.Remove(this.textBuffer.Length - 1, 1);
                    }
                } else {
                    this.textBuffer = this.textBuffer + keyPressEventArgs.KeyChar;
                }
                this.Invalidate();
            }
        }

        /// <summary>
        /// Image-pixel rectangle to client pixels: subtract the scroll offset, then scale. Example:
        /// x 53 with offset 50 at zoom 4 gives 12, and a width of 10 becomes 40.
        /// </summary>
        Rectangle ToClientRectangle(Rectangle rectangle) {
            return new Rectangle((rectangle.X - this.scrollOffset.X) * this.zoomFactor.X, (rectangle.Y - this.scrollOffset.Y) * this.zoomFactor.Y, rectangle.Width * this.zoomFactor.X, rectangle.Height * this.zoomFactor.Y);
        }

        /// <summary>
        /// Synchronized locks on this control while adding or removing a handler, so concurrent
        /// subscribers do not lose each other's changes.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void AddChanged(EventHandler eventHandler) {
            this.changed += eventHandler;
        }

        /// <summary>
        /// Same locking as AddChanged, for removal.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RemoveChanged(EventHandler eventHandler) {
            this.changed -= eventHandler;
        }

        /// <summary>
        /// True only with the selection tool active and a selection in progress.
        /// </summary>
        public bool HasSelection() {
            if (this.currentTool != Tool.Selection || this.selectionState == SelectionState.None) {
                return false;
            }
            return true;
        }

        public bool HasFloatingImage() {
            return this.floatingImage != null;
        }

        /// <summary>
        /// Copies the selection into floatingImage, stamps it without a frame and snapshots that,
        /// then fills its area with the secondary colour, so the pixels leave the picture but stay
        /// in floatingImage. Since the snapshot comes before the fill, baseImage still shows them.
        /// The selection tool stays active with no selection.
        /// </summary>
        public void CutSelection() {
            this.CaptureSelection();
            this.RenderSelection(false, this.selectionBounds);
            this.SaveBaseImage();
            using (Graphics graphics = Graphics.FromImage(this.canvasImage)) {
                Brush brush = new SolidBrush(this.secondaryColor);
                graphics.FillRectangle(brush, this.selectionBounds);
                brush.Dispose();
            }
            this.selectionState = SelectionState.None;
            this.currentTool = Tool.Selection;
            this.selectionSource = default (Rectangle);
            this.selectionBounds = default (Rectangle);
            base.Invalidate();
        }

        /// <summary>
        /// Stamps the selection at its current place, snapshots the result and ends the selection
        /// with the selection tool active.
        /// </summary>
        public void DropSelection() {
            this.RenderSelection(false, this.selectionBounds);
            this.SaveBaseImage();
            this.selectionState = SelectionState.None;
            this.currentTool = Tool.Selection;
        }

        /// <summary>
        /// The first render leaves out the frame so the copy holds image pixels alone; the copy is
        /// sized to selectionBounds, and the last render puts the frame back for display. A zero
        /// width or height makes the Bitmap constructor throw ArgumentException.
        /// </summary>
        public void CaptureSelection() {
            this.RenderSelection(false, this.selectionBounds);
            this.floatingImage = new Bitmap(this.selectionBounds.Width, this.selectionBounds.Height);
            using (Graphics graphics = Graphics.FromImage(this.floatingImage)) {
                graphics.DrawImage(this.canvasImage, new Rectangle(0, 0, this.floatingImage.Width, this.floatingImage.Height), this.selectionBounds, GraphicsUnit.Pixel);
            }
            this.RenderSelection(true, this.selectionBounds);
        }

        /// <summary>
        /// A lifted selection is stamped, snapshotted and then its area filled with the secondary
        /// colour, removing those pixels. A pasted selection, or none, is discarded by restoring
        /// the snapshot. Both paths leave the selection tool active with no selection.
        /// </summary>
        internal void CancelSelection() {
            if (this.selectionState == SelectionState.Selected) {
                this.RenderSelection(false, this.selectionBounds);
                this.SaveBaseImage();
                using (Graphics graphics = Graphics.FromImage(this.canvasImage)) {
                    Brush brush = new SolidBrush(this.secondaryColor);
                    graphics.FillRectangle(brush, this.selectionBounds);
                    brush.Dispose();
                }
            } else {
                using (Graphics graphics2 = Graphics.FromImage(this.canvasImage)) {
                    graphics2.DrawImage(this.baseImage, 0, 0);
                }
            }
            this.selectionState = SelectionState.None;
            this.currentTool = Tool.Selection;
            this.selectionSource = default (Rectangle);
            this.selectionBounds = default (Rectangle);
            base.Invalidate();
        }

        public bool CanUndo() {
            return false;
        }

        /// <summary>
        /// Builds a bitmap of the new size filled with the secondary colour and copies the
        /// overlapping top-left area, so shrinking crops and growing pads. Example: 800 by 600 to
        /// 640 by 700 copies 640 by 600 and leaves the bottom 100 rows in the secondary colour.
        /// </summary>
        internal void ResizeCanvas(int width, int height) {
            Bitmap bitmap = new Bitmap(width, height);
            Rectangle rectangle = new Rectangle(0, 0, Math.Min(this.canvasImage.Width, bitmap.Width), Math.Min(this.canvasImage.Height, bitmap.Height));
            using (Graphics graphics = Graphics.FromImage(bitmap)) {
                graphics.Clear(this.secondaryColor);
                graphics.DrawImage(this.canvasImage, rectangle, rectangle, GraphicsUnit.Pixel);
            }
            this.canvasImage = bitmap;
            // The snapshot has to match the new size, so it is recreated and refilled from the
            // canvas.
            this.baseImage = new Bitmap(width, height);
            this.SaveBaseImage();
            // ApplyZoom is called directly because Zoom skips an unchanged level, and the scroll
            // bars have to follow the new size.
            this.ApplyZoom(this.zoom);
        }

        /// <summary>
        /// Exchanges the canvas and the snapshot, so the picture from the last snapshot is shown
        /// and the current one becomes the snapshot; a second call swaps them back.
        /// </summary>
        internal void SwapBuffers() {
            Image image = this.canvasImage;
            this.canvasImage = this.baseImage;
            this.baseImage = image;
            base.Invalidate();
        }

        /// <summary>
        /// Stamps pending text and selection, snapshots the picture, then fills the whole canvas
        /// with the secondary colour; the snapshot keeps the picture as it was before clearing.
        /// </summary>
        internal void ClearCanvas() {
            if (this.currentTool == Tool.Text && this.isEditingText) {
                this.CommitText();
            }
            if (this.currentTool == Tool.Selection && this.selectionState != SelectionState.None) {
                this.CommitSelection();
            }
            this.SaveBaseImage();
            using (Graphics graphics = Graphics.FromImage(this.canvasImage)) {
                Brush brush = new SolidBrush(this.secondaryColor);
                graphics.FillRectangle(brush, new Rectangle(0, 0, this.canvasImage.Width, this.canvasImage.Height));
                brush.Dispose();
            }
            base.Invalidate();
        }
}
