/*
 * Turns pointer input into edits of the picture, loads a new picture and opens selections. Pointer
 * positions become image coordinates through zoomFactor and scrollOffset. Each tool branch of
 * OnMouseMove and OnMouseUp then works on the shared fields currentX/currentY, startX/startY and
 * the selection and text state. A selection starts as a rubber band while selectionState is None,
 * then becomes Selected or Pasted. A drag offsets pendingSelectionBounds, which OnMouseUp copies
 * back into selectionBounds. LoadPaint resets that state, PasteDrawing and SelectAll open it
 * through OpenSelection, and GetThickLinePolygon turns a line and a width into four corners.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

public partial class PaintCanvas {
        /// <summary>
        /// Builds the blank white picture and stores it with SaveBaseImage before setting up zoom,
        /// scroll bars and timers. canvasImage must already exist when it is cleared, so
        /// InitializeImages runs first. Each scroll bar's ValueChanged handler is attached before
        /// the bar is added to Controls.
        /// </summary>
        public PaintCanvas() {
            this.InitializeImages();
            using (Graphics graphics = Graphics.FromImage(this.canvasImage)) {
                graphics.Clear(Color.White);
            }
            this.SaveBaseImage();
            this.zoomFactor = this.GetZoomFactor();
            this.horizontalScrollBar = new HScrollBar();
            this.verticalScrollBar = new VScrollBar();
            this.horizontalScrollBar.ValueChanged += new EventHandler(this.OnHorizontalScroll);
            this.verticalScrollBar.ValueChanged += new EventHandler(this.OnVerticalScroll);
            this.Controls.Add(this.horizontalScrollBar);
            this.Controls.Add(this.verticalScrollBar);
            // Ticks every 100 ms into OnSprayTimerTick. OnMouseUp turns it off on every release,
            // before it even checks mouseIsDown.
            this.sprayTimer = new Timer();
            this.sprayTimer.Interval = 100;
            this.sprayTimer.Tick += new EventHandler(this.OnSprayTimerTick);
            // Runs only after a press with the eyedropper, which enables it in OnMouseDown.
            this.pickTimer = new Timer();
            this.pickTimer.Interval = 500;
            this.pickTimer.Tick += new EventHandler(this.OnPickTimerTick);
            this.random = new Random();
            this.textBuffer = "";
        }

        protected override void OnMouseMove(MouseEventArgs mouseEventArgs) {
            base.OnMouseMove(mouseEventArgs);
            // Moves with no recorded press are ignored, so hovering never reaches the tool
            // branches.
            if (!this.mouseIsDown) {
                return;
            }
            // The previous position is kept so that pen-like tools work on the segment between two
            // successive moves.
            this.lastX = this.currentX;
            this.lastY = this.currentY;
            // zoomFactor.X must be an integer, since the result goes into an int without a cast.
            // The division therefore truncates, and every zoomFactor client pixels map to one
            // image pixel; scrollOffset then adds the first visible image pixel. With a factor of
            // 8 and scrollOffset.X of 10, client x 80 gives 80 / 8 + 10 = 20.
            this.currentX = (mouseEventArgs.X / this.zoomFactor.X) + this.scrollOffset.X;
            this.currentY = (mouseEventArgs.Y / this.zoomFactor.Y) + this.scrollOffset.Y;
            switch (this.currentTool) {
                case Tool.Pen:
                case Tool.Brush:
                case Tool.Eraser:
                    // The step's box grows by the largest brush or eraser reach on every side.
                    Rectangle step = Rectangle.FromLTRB(Math.Min(this.lastX, this.currentX) - 6, Math.Min(this.lastY, this.currentY) - 6, Math.Max(this.lastX, this.currentX) + 7, Math.Max(this.lastY, this.currentY) + 7);
                    // Rectangle.FromLTRB treats right and bottom as exclusive, hence +7 against
                    // -6. A step from (10,10) to (20,10) gives the image box 4,4 to 27,17, which
                    // ToClientRectangle maps to the screen before CommitTool receives it.
                    this.CommitTool(this.ToClientRectangle(step));
                    break;
                case Tool.Line:
                case Tool.Rectangle:
                case Tool.Ellipse:
                    // Shape tools only redraw their preview here. On release they fall to the
                    // default branch of OnMouseUp, which sets isLocked.
                    this.DrawShapePreview();
                    break;
                case Tool.Selection:
                    if (this.selectionState == SelectionState.None) {
                        // Min and Max normalise the rubber band, so dragging up or left still
                        // gives a positive size: a drag from (25,25) back to (5,5) yields 5,5 to
                        // 25,25.
                        this.selectionBounds = Rectangle.FromLTRB(Math.Min(this.startX, this.currentX), Math.Min(this.startY, this.currentY), Math.Max(this.startX, this.currentX), Math.Max(this.startY, this.currentY));
                        this.RenderSelection(true, this.selectionBounds);
                    } else {
                        // A press outside the selection has already dropped it, so a selection
                        // that is still open here is being dragged.
                        this.pendingSelectionBounds = this.selectionBounds;
                        // The offset is the whole distance since the press, applied to
                        // selectionBounds, which stays fixed during the drag, so offsets never
                        // pile up. With bounds 5,5,20,20, a press at (10,10) and the pointer at
                        // (50,10), the pending box sits at 45,5.
                        this.pendingSelectionBounds.Offset(this.currentX - this.startX, this.currentY - this.startY);
                        this.RenderSelection(true, this.pendingSelectionBounds);
                    }
                    break;
            }
        }

        protected override void OnMouseUp(MouseEventArgs mouseEventArgs) {
            base.OnMouseUp(mouseEventArgs);
            // Stopping the spray here, ahead of the mouseIsDown test, means any release halts it,
            // even one without a recorded press.
            this.sprayTimer.Enabled = false;
            if (!this.mouseIsDown) {
                return;
            }
            this.mouseIsDown = false;
            switch (this.currentTool) {
                case Tool.Selection:
                    // An open selection was being moved, so its dragged position becomes the real
                    // one. Outside a drag, pendingSelectionBounds always equals selectionBounds
                    // (see here and in OpenSelection), so a click without a move leaves the box
                    // where it was.
                    if (this.selectionState != SelectionState.None) {
                        this.selectionBounds = this.pendingSelectionBounds;
                        this.isLocked = true;
                    } else if (this.selectionBounds.Width > 0 && this.selectionBounds.Height > 0) {
                        this.selectionState = SelectionState.Selected;
                        this.selectionSource = this.selectionBounds;
                        this.pendingSelectionBounds = this.selectionBounds;
                    }
                    break;
                case Tool.Text:
                    // A release outside the open text box commits it, while a release inside keeps
                    // editing. The second test runs after CommitText and sees whatever
                    // isEditingText that call leaves; a new box opens at the release point only
                    // when no edit is open.
                    if (this.isEditingText && !this.textBounds.Contains(this.currentX, this.currentY)) {
                        this.CommitText();
                    }
                    if (!this.isEditingText) {
                        this.isEditingText = true;
                        this.textBuffer = "";
                        // The box starts with zero size at the release point, and
                        // MeasureTextBounds sizes it. Focus gives the control the keyboard, so
                        // typed keys reach it.
                        this.textBounds = new Rectangle(this.currentX, this.currentY, 0, 0);
                        this.MeasureTextBounds();
                        this.isLocked = true;
                        this.Focus();
                        this.Invalidate();
                    }
                    break;
                // These two tools leave isLocked unchanged on release.
                case Tool.Zoom:
                case Tool.EyeDropper:
                    break;
                default:
                    // Every other tool sets isLocked once its press ends.
                    this.isLocked = true;
                    break;
            }
        }

        /// <summary>
        /// The image is copied into a new bitmap, so pictures with an indexed pixel format can be
        /// drawn on too.
        /// </summary>
        public void LoadPaint(Image image) {
            // Any open text edit or selection is dropped, not committed, before the picture is
            // replaced.
            this.isEditingText = false;
            this.selectionState = SelectionState.None;
            this.selectionSource = default (Rectangle);
            this.selectionBounds = default (Rectangle);
            this.canvasImage = new Bitmap(image.Width, image.Height);
            using (Graphics graphics = Graphics.FromImage(this.canvasImage)) {
                // Explicit source and destination rectangles in pixels draw the image at its pixel
                // size, whatever resolution it records.
                graphics.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height), new Rectangle(0, 0, image.Width, image.Height), GraphicsUnit.Pixel);
            }
            // baseImage gets a fresh bitmap of the new picture's size before SaveBaseImage runs,
            // so the two images are equal in size.
            this.baseImage = new Bitmap(image.Width, image.Height);
            this.SaveBaseImage();
            // The view goes back to the top-left corner, and the current zoom is applied again for
            // the new picture size.
            this.scrollOffset = new Point(0, 0);
            this.isLocked = false;
            this.ApplyZoom(this.zoom);
        }

        /// <summary>
        /// The copied image is placed at the visible top-left corner as a pasted selection.
        /// </summary>
        public void PasteDrawing() {
            // floatingImage must already hold the copied picture, because its size gives the
            // pasted box, which is placed at scrollOffset. The source rectangle is left empty,
            // unlike SelectAll, where source and bounds are one box.
            this.OpenSelection(SelectionState.Pasted, default (Rectangle), new Rectangle(this.scrollOffset.X, this.scrollOffset.Y, this.floatingImage.Width, this.floatingImage.Height));
        }

        public void SelectAll() {
            // Source and bounds are the same rectangle, so the selection starts unmoved over the
            // whole picture.
            Rectangle all = new Rectangle(0, 0, this.canvasImage.Width, this.canvasImage.Height);
            this.OpenSelection(SelectionState.Selected, all, all);
        }

        /// <summary>
        /// Fixes whatever is open, then makes a new selection under the selection tool from the
        /// picture as it now stands.
        /// </summary>
        void OpenSelection(SelectionState state, Rectangle source, Rectangle bounds) {
            // CommitPending must come before SaveBaseImage, so that the saved copy already holds
            // whatever was open. Switching the tool sends later pointer events into the Selection
            // branches.
            this.CommitPending();
            this.currentTool = Tool.Selection;
            this.SaveBaseImage();
            this.selectionState = state;
            this.selectionSource = source;
            this.selectionBounds = bounds;
            // Starting pending equal to bounds means a release without a move keeps the selection
            // where it opened.
            this.pendingSelectionBounds = bounds;
            this.RenderSelection(true, bounds);
        }

        /// <summary>
        /// The four corners of a line of the given width: each end point moved by half the width
        /// to either side, square to the line.
        /// </summary>
        Point[] GetThickLinePolygon(Point from, Point to, int width) {
            // The length is held at 1 or more so that equal end points do not divide by zero. The
            // normal is then (0,0), and all four corners coincide.
            double length = Math.Max(Math.Sqrt(Math.Pow(to.X - from.X, 2) + Math.Pow(to.Y - from.Y, 2)), 1);
            // (from.Y - to.Y, to.X - from.X) is the line's direction turned a quarter turn, scaled
            // to half the width. From (0,0) to (10,0) at width 4, the length is 10 and the normal
            // is (0,2), giving (0,2), (10,2), (10,-2), (0,-2).
            double normalX = (from.Y - to.Y) * (width / 2.0) / length;
            double normalY = (to.X - from.X) * (width / 2.0) / length;
            // Floor(v + 0.5) rounds halves upward, so at width 1 the offsets of +0.5 and -0.5
            // become 1 and 0 and the line covers one row. The corners run out along one side and
            // back along the other, so the polygon's edges never cross.
            return new Point[] {
                        new Point((int) Math.Floor(from.X + normalX + 0.5), (int) Math.Floor(from.Y + normalY + 0.5)),
                        new Point((int) Math.Floor(to.X + normalX + 0.5), (int) Math.Floor(to.Y + normalY + 0.5)),
                        new Point((int) Math.Floor(to.X - normalX + 0.5), (int) Math.Floor(to.Y - normalY + 0.5)),
                        new Point((int) Math.Floor(from.X - normalX + 0.5), (int) Math.Floor(from.Y - normalY + 0.5))
            };
        }
}
