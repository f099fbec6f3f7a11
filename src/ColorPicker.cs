using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Swatch control: a tap sets the drawing color, a press held for the timer interval sets the fill
/// color, and a second press while the timer still runs opens the RGB dialog for that swatch.
/// </summary>
public class ColorPicker : System.Windows.Forms.Control {
	public event System.EventHandler SelectionChanged;

	/// <summary>
	/// Holds exactly 28 colors laid out as 2 rows of 14; drawing and hit testing both index it as
	/// col + row * 14.
	/// </summary>
	protected Color[] paletteColors = new Color[28];
	protected int cellSize = 12;
	protected int cellGap = 2;
		
	protected Color foregroundColor = Color.Black;
	protected Color backgroundColor = Color.White;
	
	protected int pressedIndex = -1;
	protected bool isMouseDown = false;

	protected System.Windows.Forms.Timer holdTimer = new System.Windows.Forms.Timer();
	protected int lastMouseX = 0;
	protected int lastMouseY = 0;
	
	// The image where we cache our drawings
	private Image m_imageCache = null;
    protected DateTime createdTime = DateTime.Now;
    protected bool isReady = false;

	public ColorPicker() {

        // Integer division, so the scale factor is a whole number; a device DPI below the base DPI
        // gives 0 and collapses every cell to zero size.
        int displayDensity= DpiScaler.DeviceDpi / DpiScaler.BaseDpi;
        cellSize *= displayDensity;
        cellGap *= displayDensity;

		BackColor = SystemColors.Control;

		// Hold threshold: a press still down on the same swatch after this long becomes a
		// fill-color pick instead of a draw-color pick.
		holdTimer.Interval = 1000; // 1 second
		holdTimer.Tick += new EventHandler(OnHoldTimerTick);
		
		ResetPalette();
	}

	protected override void Dispose(bool disposing) {
		if (disposing) {
			holdTimer.Dispose();
			if (m_imageCache != null) {
				m_imageCache.Dispose();
			}
		}
		base.Dispose(disposing);
	}
	
	// Initialize colors.  Create the color palette.
	public void ResetPalette() {
		// Replaces the array, so swatches edited in the dialog are lost; order matters because
		// index 0-13 is the top row and 14-27 the bottom row.
		paletteColors = new Color[] {
			Color.FromArgb(0, 0, 0), // Black
			Color.FromArgb(128, 128, 128), // Gray
			Color.FromArgb(128, 0, 0), // Maroon
			Color.FromArgb(128, 128, 0), // Yellow-olive
			Color.FromArgb(0, 128, 0), // Dark Green
			Color.FromArgb(0, 128, 128), // Cyan 50%
			Color.FromArgb(0, 0, 128), // Navy
            Color.FromArgb(128, 0, 128), // Purple
            
            Color.FromArgb(128, 128, 64), // Olive
            Color.FromArgb(0, 64, 64), // Dark Cyan
            Color.FromArgb(0, 128, 255), // Light Blue
            Color.FromArgb(0, 64, 128), // Dark Blue
            Color.FromArgb(128, 0, 255), // Light Purple
            Color.FromArgb(128, 64, 0), // Brown

			Color.FromArgb(255, 255, 255), // White
			Color.FromArgb(192, 192, 192), // Light Gray
			Color.FromArgb(255, 0, 0), // Red
			Color.FromArgb(255, 255, 0), // Yellow
			Color.FromArgb(0, 255, 0), // Bright Green
			Color.FromArgb(0, 255, 255), // Aqua
			Color.FromArgb(0, 0, 255), // Blue
			Color.FromArgb(255, 0, 255), // Fuchsia
            
            Color.FromArgb(255, 255, 128), // Light Yellow
            Color.FromArgb(0, 255, 128), // Green-Cyan
            Color.FromArgb(128, 255, 255), // Sky-Blue
            Color.FromArgb(128, 128, 255), // Periwinkle
            Color.FromArgb(255, 0, 128), // Rose
			Color.FromArgb(255, 128, 64) // Orange
		};
		
		// Set the default draw Color
		foregroundColor = Color.Black;
		
		// Set the default fill color
		backgroundColor = Color.White;
		
		// Re-create the cache
		RecreateCache(ClientRectangle);

		// Notify listeners of the reset colours
		if (SelectionChanged != null)
			SelectionChanged( this, new EventArgs() );
	}
	
	/// <summary>
	/// Fires once per press; it always disables itself, so a held press cannot repeat the fill
	/// pick.
	/// </summary>
	protected void OnHoldTimerTick(object sender, EventArgs that) {
       if (isMouseDown) {
            int nIndex = GetButtonFromPoint(lastMouseX, lastMouseY);
            // The pointer must still be over the swatch first pressed; moving off it cancels the
            // hold pick.
            if (nIndex >= 0 && pressedIndex == nIndex) {
                BackgroundColor = paletteColors[nIndex];
                
                Invalidate();
                
                // Notify listeners of the new selection
                if (SelectionChanged != null)
                    SelectionChanged( this, new EventArgs() );
                // Clearing the pressed index makes the following mouse-up fail its index match, so
                // the release does not also set the drawing color.
                pressedIndex = -1;
            }
        }
        holdTimer.Enabled = false;
	}
	
	/// <summary>
	/// Base first so Width and Height already hold the new size when the bitmap is rebuilt.
	/// </summary>
	protected override void OnResize(EventArgs that) {
		base.OnResize(that);

		// Re-init the cache
		RecreateCache();
	}

	// Init the cache
	private void RecreateCache() {

		// Destroy the cache without confirmation
		if(m_imageCache != null) {
			// Dispose the old bitmap before replacing it; bitmaps hold native memory that can run
			// short on a handheld device.
			m_imageCache.Dispose();
			m_imageCache = null;
		}
				
		// Re-create the image with the new size
		m_imageCache = new Bitmap(this.Width, this.Height);

		// Draw the image onto the cache
		RecreateCache(ClientRectangle);
	}
	
	// Get and Set for drawing color
	public Color ForegroundColor {
		get {return foregroundColor;}
		set{
			// Every color change redraws the whole cache, not just the indicator squares.
			foregroundColor = value;
			RecreateCache(ClientRectangle);
		}
	}

	// Get and set for the fill color
	public Color BackgroundColor {
		get {return backgroundColor;}
		set {
			backgroundColor = value;
			RecreateCache(ClientRectangle);
		}
	}
	
	protected override void OnPaint(PaintEventArgs that) {
		// The cache bitmap is only created on resize, so painting assumes a resize has happened
		// before the first paint.
		that.Graphics.DrawImage(m_imageCache, 0, 0);
	}

	/// <summary>
	/// Redraws everything into the cached bitmap; does nothing until the bitmap exists, so calls
	/// from the constructor are no-ops.
	/// </summary>
	private void RecreateCache(Rectangle that) {
		if(m_imageCache != null) {
			using(Graphics g = Graphics.FromImage( m_imageCache )) {

				// Assign the background color to the cache
				g.Clear(BackColor);

				// Draw the border around the area
				using(Pen borderPen = new Pen(SystemColors.WindowText)) {
					g.DrawRectangle(borderPen, new Rectangle(0, 0, Width - 1, Height - 1));
				}
				
				// Draw the showcase rectangles for both drawColor and fillColor buttons
				{
					// Frame holding the two indicator squares, two cells plus one gap wide; e.g.
					// with cellSize 12 and cellGap 2 it spans 26x26 at (2,4).
					Rectangle buttonRect = new Rectangle(cellGap, cellGap * 2, cellSize * 2 + cellGap, cellSize * 2 + cellGap);
					
					using(Pen pen = new Pen(Color.Black)) {
						using(Brush brush = new SolidBrush(Color.White)) {
							g.FillRectangle(brush, buttonRect);
						}
						g.DrawRectangle(pen, buttonRect);
					}

					// Border for fill color button
					buttonRect = new Rectangle(cellGap * 2 + (cellSize * 2) / 3, cellGap * 3 + (cellSize * 2) / 3, cellSize, cellSize);
					
					using(Pen pen = new Pen(Color.Black)) {
						using(Brush brush = new SolidBrush(backgroundColor)) {
							g.FillRectangle(brush, buttonRect);
						}
						g.DrawRectangle(pen, buttonRect);
					}
					
					// Border for draw color button			
					buttonRect = new Rectangle(cellGap + (cellSize) / 3, cellGap * 2 + (cellSize) / 3, cellSize, cellSize);
					using(Pen pen = new Pen(Color.Black)) {
						using(Brush brush = new SolidBrush(foregroundColor)) {
							g.FillRectangle(brush, buttonRect);
						}
						g.DrawRectangle(pen, buttonRect);
					}
					
					// Draw the color palette
					for (int row = 0; row < 2; row++) {
						for (int col = 0; col < 14; col++) {
							// Palette starts right of the indicator frame at x =
							// 2*(cellSize+cellGap)+cellGap; e.g. 31 for cellSize 12, gap 2, with a
							// 14 px pitch per cell. GetButtonFromPoint uses the same origin and
							// must be kept in step.
							Rectangle r = new Rectangle((cellSize + cellGap) * 2 + cellGap + col * (cellSize + cellGap), (cellGap) * 2 + (row * (cellSize + cellGap)), cellSize, cellSize);
							using(Pen pen = new Pen(Color.Black)) {
								using(Brush brush = new SolidBrush(paletteColors[col + row * 14])) {
									g.FillRectangle(brush, r);
								}
								
								g.DrawRectangle(pen, r);
							}
						}
					}
				}
			}
			Invalidate(that);
		}
	}
	
	// We want to handle drawing ourselves for increased performance
	protected override void OnPaintBackground(PaintEventArgs that) {}

	protected override void OnMouseDown(MouseEventArgs that) {
        base.OnMouseDown(that);
        // A timer still running means a second press came within the hold interval of the last
        // one; that is treated as a double tap.
        if (holdTimer.Enabled)
        {
            holdTimer.Enabled = false;
            int nIndex = GetButtonFromPoint(that.X, that.Y);
            if (nIndex != -1) {
                // The dialog opens only when both presses hit the same swatch; either way this
                // press starts no new selection.
                if (pressedIndex == nIndex)
                {
                    // Opens a modal dialog from inside the mouse-down handler.
                    ChangeCustomColor(nIndex);
                }
            }
            return;
        }

		isMouseDown = true;
		
		int nButton = GetButtonFromPoint(that.X, that.Y);
        lastMouseX = that.X;
        lastMouseY = that.Y;
		
		// Remembered so mouse-up and the hold timer act only when the pointer is still on this
		// swatch; -1 when the press misses the palette.
		pressedIndex = nButton;
		holdTimer.Enabled = true;
	}

	private void ChangeCustomColor(int nIndex)
	{
		CustomColorDialog form = new CustomColorDialog();
		form.SelectedColor = paletteColors[nIndex];
		if (form.ShowDialog() == DialogResult.OK)
		{
			// Only OK writes back; Cancel leaves the swatch and colors unchanged.
			paletteColors[nIndex] = form.SelectedColor;

            // Use the edited color for drawing
            ForegroundColor = paletteColors[nIndex];

            Invalidate();

            // Notify listeners of the new selection
            if (SelectionChanged != null)
                SelectionChanged(this, new EventArgs());
            
            pressedIndex = -1;
		}
		form.Dispose();
	}
	
	protected override void OnMouseMove(MouseEventArgs that) {
		base.OnMouseMove(that);
		lastMouseX = that.X;
		lastMouseY = that.Y;
	}
	
	/// <summary>
	/// Maps a point to a swatch index 0-27, or -1 for the frame, gaps and anything outside the
	/// grid.
	/// </summary>
	private int GetButtonFromPoint(int x, int y) {
		
		int left = (cellSize + cellGap) * 2 + cellGap;
		// Checking x > left matters because integer division truncates toward zero, so points just
		// left of the grid would otherwise give col 0.
		int col = (x - left) / (cellSize + cellGap);
		int row = (y - (cellGap * 2)) / (cellSize + cellGap);
		
		// Offsets at or beyond cellSize fall into the gap between cells and count as a miss; e.g.
		// with pitch 14 an offset of 12 or 13 is a gap. A negative offset lies above the grid.
		int hOffset = (x - left) % (cellSize + cellGap);
		int vOffset = (y - (cellGap * 2)) % (cellSize + cellGap);
		
		int boxNumber = row * 14 + col;
		
		if (x > left && col >= 0 && col < 14 && row >= 0 && (boxNumber) >= 0 && (boxNumber) < 28 && hOffset < cellSize && vOffset >= 0 && vOffset < cellSize) {
			return boxNumber;
		}
		return -1;
	}
	
	protected override void OnMouseUp(MouseEventArgs that) {
		base.OnMouseUp(that);
		
		isMouseDown = false;
		
		int nButton = GetButtonFromPoint(that.X, that.Y);

		// A tap counts only when press and release hit the same swatch; the timer is left running
		// so a quick second press still counts as a double tap.
		if (nButton >= 0 && pressedIndex == nButton) {
            ForegroundColor = paletteColors[nButton];

			Invalidate();
			
			// Notify listeners of the new selection
			if (SelectionChanged != null)
                SelectionChanged( this, new EventArgs() );
		}
	}

	protected override void OnClick(EventArgs that) {
		base.OnClick(that);
	}
}
