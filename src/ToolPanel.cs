/*
 * Hosts twelve ToolButtons in a two-column grid, with an options PaletteControl beneath them.
 * Every button's Clicked goes to OnToolButtonClick, which unchecks all the buttons, checks the
 * sender, stores its ToolKind as CurrentTool, switches the options panel to that mode and raises
 * ToolChanged. Changes coming from the options panel also raise ToolChanged, and ResetTool returns
 * the panel to the Pen state in a similar way. ToolChanged carries empty EventArgs, so listeners
 * read CurrentTool and OptionsPanel to get the new state.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

public class ToolPanel : System.Windows.Forms.Control{
	private ToolButton		m_rectSelectButton;
	private ToolButton		m_eraserButton;
	private ToolButton		m_dropperButton;
	private ToolButton		m_zoomButton;
	private ToolButton		m_penButton;
	private ToolButton		m_brushButton;
	private ToolButton		m_sprayButton;
	private ToolButton		m_textButton;
	private ToolButton		m_floodFillButton;
	private ToolButton		m_lineButton;
	private ToolButton		m_rectButton;
	private ToolButton		m_ellipseButton;

	private PaletteControl	m_optionsPanel;

	public event System.EventHandler ToolChanged;
		
	/// <summary>
	/// Starts on Pen to match the pen button checked in the constructor.
	/// </summary>
	private Tool m_nType = Tool.Pen;
	
	public ToolPanel(){
	    
		// Buttons sit on a 22-pixel pitch, a 20-pixel button plus a 2-pixel gap. Columns are at x
		// 5 and 27, and rows at y 5, 27, 49, 71, 93 and 115.
		m_rectSelectButton = new ToolButton();
		m_rectSelectButton.Location = new System.Drawing.Point(5,5);
		m_rectSelectButton.Size = new System.Drawing.Size(20,20);
		m_rectSelectButton.Text = "m_rectSelectButton";
		m_rectSelectButton.ToolKind = Tool.Selection;
		m_rectSelectButton.Icon = BrateVik.Paint.Properties.Resources.Selection;
		// All twelve buttons share OnToolButtonClick, which tells them apart by the sender's
		// ToolKind rather than by which field holds the button.
		m_rectSelectButton.Clicked  += new EventHandler(OnToolButtonClick);
		
		m_eraserButton = new ToolButton();
		m_eraserButton.Location = new System.Drawing.Point(27,5);
		m_eraserButton.Size = new System.Drawing.Size(20,20);
		m_eraserButton.Text = "m_eraserButton";
		m_eraserButton.ToolKind = Tool.Eraser;
		m_eraserButton.Icon = BrateVik.Paint.Properties.Resources.Eraser;
		m_eraserButton.Clicked  += new EventHandler(OnToolButtonClick);
		

		m_dropperButton = new ToolButton();
		m_dropperButton.Location = new System.Drawing.Point(5,27);
		m_dropperButton.Size = new System.Drawing.Size(20,20);
		m_dropperButton.Text = "m_dropperButton";
		m_dropperButton.ToolKind = Tool.EyeDropper;
		m_dropperButton.Icon = BrateVik.Paint.Properties.Resources.EyeDropper;
		m_dropperButton.Clicked  += new EventHandler(OnToolButtonClick);
		

		m_zoomButton = new ToolButton();
		m_zoomButton.Location = new System.Drawing.Point(27,27);
		m_zoomButton.Size = new System.Drawing.Size(20,20);
		m_zoomButton.Text = "m_zoomButton";
		m_zoomButton.ToolKind = Tool.Zoom;
		m_zoomButton.Icon = BrateVik.Paint.Properties.Resources.Zoom;
		m_zoomButton.Clicked  += new EventHandler(OnToolButtonClick);
		
		m_penButton = new ToolButton();
		m_penButton.Location = new System.Drawing.Point(5,49);
		m_penButton.Size = new System.Drawing.Size(20,20);
		m_penButton.Text = "m_penButton";
		m_penButton.ToolKind = Tool.Pen;
		m_penButton.IsChecked = true;
		m_penButton.Icon = BrateVik.Paint.Properties.Resources.Pen;
		m_penButton.Clicked  += new EventHandler(OnToolButtonClick);
		
		m_brushButton = new ToolButton();
		m_brushButton.Location = new System.Drawing.Point(27,49);
		m_brushButton.Size = new System.Drawing.Size(20,20);
		m_brushButton.Text = "m_brushButton";
		m_brushButton.ToolKind = Tool.Brush;
		m_brushButton.Icon = BrateVik.Paint.Properties.Resources.Brush;
		m_brushButton.Clicked  += new EventHandler(OnToolButtonClick);
		

		m_sprayButton = new ToolButton();
		m_sprayButton.Location = new System.Drawing.Point(5,71);
		m_sprayButton.Size = new System.Drawing.Size(20,20);
		m_sprayButton.Text = "m_sprayButton";
		m_sprayButton.ToolKind = Tool.Spray;
		m_sprayButton.Icon = BrateVik.Paint.Properties.Resources.Spray;
		m_sprayButton.Clicked  += new EventHandler(OnToolButtonClick);
		
		m_floodFillButton = new ToolButton();
		m_floodFillButton.Location = new System.Drawing.Point(27,71);
		m_floodFillButton.Size = new System.Drawing.Size(20,20);
		m_floodFillButton.Text = "m_floodFillButton";
		m_floodFillButton.ToolKind = Tool.Fill;
		m_floodFillButton.Icon = BrateVik.Paint.Properties.Resources.Fill;
		m_floodFillButton.Clicked  += new EventHandler(OnToolButtonClick);
		
		m_textButton = new ToolButton();
		m_textButton.Location = new System.Drawing.Point(5,93);
		m_textButton.Size = new System.Drawing.Size(20,20);
		m_textButton.Text = "m_textButton";
		m_textButton.ToolKind = Tool.Text;
		m_textButton.Icon = BrateVik.Paint.Properties.Resources.Text;
		m_textButton.Clicked  += new EventHandler(OnToolButtonClick);
		
		m_lineButton = new ToolButton();
		m_lineButton.Location = new System.Drawing.Point(27,93);
		m_lineButton.Size = new System.Drawing.Size(20,20);
		m_lineButton.Text = "m_lineButton";
		m_lineButton.ToolKind = Tool.Line;
		m_lineButton.Icon = BrateVik.Paint.Properties.Resources.Line;
		m_lineButton.Clicked  += new EventHandler(OnToolButtonClick);
		
		m_rectButton = new ToolButton();
		m_rectButton.Location = new System.Drawing.Point(5,115);
		m_rectButton.Size = new System.Drawing.Size(20,20);
		m_rectButton.Text = "m_rectButton";
		m_rectButton.ToolKind = Tool.Rectangle;
		m_rectButton.Icon = BrateVik.Paint.Properties.Resources.Rectangle;
		m_rectButton.Clicked  += new EventHandler(OnToolButtonClick);
		
		m_ellipseButton = new ToolButton();
		m_ellipseButton.Location = new System.Drawing.Point(27,115);
		m_ellipseButton.Size = new System.Drawing.Size(20,20);
		m_ellipseButton.Text = "m_ellipseButton";
		m_ellipseButton.ToolKind = Tool.Ellipse;
		m_ellipseButton.Icon = BrateVik.Paint.Properties.Resources.Ellipse;
		m_ellipseButton.Clicked  += new EventHandler(OnToolButtonClick);
		
		// Placed one pitch below the last button row, at y 137 = 115 + 22, and 42 wide so it spans
		// both columns from x 5 to 47.
		m_optionsPanel = new PaletteControl();
		m_optionsPanel.Size = new System.Drawing.Size(42,64);
		// The BackColor is copied once here, so it does not follow later changes to this control's
		// BackColor.
		m_optionsPanel.BackColor = this.BackColor;
		m_optionsPanel.Location = new System.Drawing.Point(5,137);
		m_optionsPanel.Font = new System.Drawing.Font("MS Sans-serif", 8f, System.Drawing.FontStyle.Regular);
		// Option edits come back through OnOptionsChanged, which forwards them as ToolChanged.
		m_optionsPanel.AddChanged(new EventHandler(OnOptionsChanged));

		// The order of these calls sets the order of children in Controls only; on-screen
		// positions come from the Location values above.
		Controls.Add(m_rectSelectButton);
		Controls.Add(m_eraserButton);
		Controls.Add(m_floodFillButton);
		Controls.Add(m_dropperButton);
		Controls.Add(m_zoomButton);
		Controls.Add(m_penButton);
		Controls.Add(m_brushButton);
		Controls.Add(m_sprayButton);
		Controls.Add(m_textButton);
		Controls.Add(m_lineButton);
		Controls.Add(m_rectButton);
		Controls.Add(m_ellipseButton);
		Controls.Add(m_optionsPanel);

		// Runs after every child has been added, so all thirteen are already in Controls when it
		// runs.
		DpiScaler.ScaleControls(this);
	}

	protected override void Dispose(bool disposing) {
		base.Dispose(disposing);
	}

    //--
	//Method: OnOptionsChanged
	//--
	//Arguments type: object, EventArgs
	//Return type: void
	//Description: The Event handler to take action when a change is received from the options panel
	//--
	protected void OnOptionsChanged(object sender, EventArgs that) {
		if (ToolChanged != null) {
			ToolChanged(this, new EventArgs());
		}
	}

    //--
	//Method: OnToolButtonClick
	//--
	//Arguments type: object, EventArgs
	//Return type: void
	//Description: The event handler to listen to all clicks on the tool buttons
	//  
	//--
	protected void OnToolButtonClick(object sender, EventArgs that) {
		//Uncheck all the buttons and check the clicked one
		foreach (System.Windows.Forms.Control control in Controls) {
			// The options panel is also in Controls; the type test skips it so that only tool
			// buttons are unchecked.
			if (control is ToolButton) {
				((ToolButton)control).IsChecked = false;
			  }
		}
		// Only ToolButton Clicked events are wired to this handler, and ToolButton raises them
		// with itself as the sender, so the cast finds a button.
		ToolButton button = (sender as ToolButton);
		
		Tool nType = button.ToolKind;
		button.IsChecked = true;
		// m_nType is stored before ToolChanged is raised, so a listener reading CurrentTool gets
		// the new tool.
		m_nType = nType;
		
		//Update the options panel and notify the parent
		m_optionsPanel.SetMode(nType);
		if (ToolChanged != null) {
			ToolChanged(this, new EventArgs());
		}
	}

    //--
	//Method: OnPaint
	//--
	//Arguments type: PaintEventArgs
	//Return type: void
	//Description: Redundant Call
	//  
	//--
	protected override void OnPaint(PaintEventArgs that) {
		base.OnPaint (that);
	}

    //--
	//Method: OnPaintBackground
	//--
	//Arguments type: PaintEventArgs
	//Return type: void
	//Description: 'Painting' the border
	//  
	//--
	protected override void OnPaintBackground(PaintEventArgs that) {
		base.OnPaintBackground(that);
		
		using( Pen pen = new Pen(SystemColors.WindowText))
		{
            // DrawRectangle spans the width plus one pixel, so Width - 1 and Height - 1 keep the
            // right and bottom edges of the border inside the control. The border is drawn after
            // the base background fill, so the fill does not cover it.
            that.Graphics.DrawRectangle(       // Border Rectangle
				pen, 
				new Rectangle(
				    0, 
				    0, 
				    Width - 1, 
				    Height - 1
				)
			);
		}
	}
	
	/// <summary>
	/// Read-only; m_nType changes only through a button click or ResetTool.
	/// </summary>
	public Tool CurrentTool
    {
		get
		{
			return m_nType;
		}	
    }

	/// <summary>
	/// Returns the instance created in the constructor, which is also the one that SetMode and
	/// ResetDefaults are called on.
	/// </summary>
	public PaletteControl OptionsPanel
    {
		get
		{
			return m_optionsPanel;
		}	
    }
	
	/// <summary>
	/// Puts the panel back in its starting state: Pen as CurrentTool, only the pen button checked,
	/// the options panel's defaults restored, then a single ToolChanged. Unlike a click, it calls
	/// ResetDefaults on the options panel instead of SetMode.
	/// </summary>
	public void ResetTool()
	{
		m_nType = Tool.Pen;
		foreach (System.Windows.Forms.Control control in Controls) {
			if (control is ToolButton) {
				((ToolButton)control).IsChecked = false;
			  }
		}
		m_penButton.IsChecked = true;
		m_optionsPanel.ResetDefaults();
		//Notify the parent of the reset
		if (ToolChanged != null) {
			ToolChanged(this, new EventArgs());
		}
	}
	
}
