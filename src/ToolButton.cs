/*
 * Owner-drawn square button that shows an icon, darkens while the mouse is held, draws a second
 * border when checked and raises Clicked on mouse-up. ToolKind only carries the tool value that a
 * listener reads back from the sender.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

public class ToolButton : System.Windows.Forms.Control {
	
	public System.EventHandler Clicked;
		
	protected bool isChecked = false;
	protected bool isPressed = false;
	
	protected Tool toolKind;
	protected int imageIndex = -1;
	protected ImageList imageList = null;

	protected int imagePadding = 2;
	
	ImageAttributes m_attr = new ImageAttributes();

	private System.Drawing.Image m_image = null;

    public ToolButton() {
		this.Width = 20;
		this.Height = 20;

		Color transparentColor = Color.FromArgb(236, 233, 216); 
		// Equal low and high keys make only this exact color transparent when the icon is drawn
		// through m_attr.
		m_attr.SetColorKey(transparentColor,transparentColor);
	}
	
	protected override void Dispose(bool disposing) {
		if (disposing) {
			m_attr.Dispose();
		}
		base.Dispose(disposing);
	}

	public System.Drawing.Image Icon {
		get { return m_image;}
		set {
			m_image = value;
			Invalidate();
		}
	}
	
	public bool IsChecked {
		get {return isChecked;}
		set {
			isChecked = value;
			Invalidate();
		}
	}
		
	protected override void OnPaint(PaintEventArgs that) {
    
		// Clearing here replaces background painting, which OnPaintBackground skips.
		if (!isPressed) {
        that.Graphics.Clear(SystemColors.Control);
		}
		else {
        that.Graphics.Clear(SystemColors.ControlDark);
		}
		
		//Draw the image
		if (m_image != null) {
			// An icon under half the button size on both axes is stretched to fill the padded
			// area; for example, an 8x8 icon in a 20x20 button fills (2,2,16,16). Otherwise the
			// icon is centered at its natural size, so a 16x16 icon lands at (2,2), and a larger
			// icon gets a negative offset and is clipped.
			if (m_image.Width * 2 < this.Width && m_image.Height * 2 < this.Height) {
				that.Graphics.DrawImage(m_image,new Rectangle(imagePadding, imagePadding, this.Width - imagePadding * 2, this.Height - imagePadding * 2),0,0,m_image.Width,m_image.Height,GraphicsUnit.Pixel,m_attr);
			}
			else {
				that.Graphics.DrawImage(m_image,new Rectangle((this.Width - m_image.Width) / 2, (this.Height - m_image.Height) / 2, m_image.Width,m_image.Height),0,0,m_image.Width,m_image.Height,GraphicsUnit.Pixel,m_attr);
			}
		}
		
		//Draw the border
		using(Pen pen = new Pen(SystemColors.WindowText)) {
			// DrawRectangle covers the width plus one pixel, so the minus one keeps the right and
			// bottom edges visible.
			that.Graphics.DrawRectangle(pen, new Rectangle(0, 0, this.Width - 1, this.Height - 1));
			
			//Extra border if the button is checked
			if (isChecked) {
		    	that.Graphics.DrawRectangle(pen, new Rectangle(1, 1, this.Width - 3, this.Height - 3));
			}
		}
	}
	
	// We want to handle drawing ourselves for increased performance
	protected override void OnPaintBackground(PaintEventArgs that) {}
	
	protected override void OnMouseDown(MouseEventArgs that) {
		base.OnMouseDown(that);
	
		isPressed = true;
		Invalidate();
	}
	
	/// <summary>
	/// Clicked is raised from here, after the pressed look is cleared, rather than from the base
	/// Click event.
	/// </summary>
	protected override void OnMouseUp(MouseEventArgs that) {
		base.OnMouseUp(that);
		
		isPressed = false;
		Invalidate();
		
		//Notify the listeners that the button was clicked
		if (Clicked != null) {
			Clicked(this,new EventArgs());
		}
		
	}
	
	public Tool ToolKind {
		get{return toolKind;}
		set{toolKind = value;}
	}
}
