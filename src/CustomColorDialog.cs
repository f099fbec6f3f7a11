/*
 * Lets the user edit one RGB color with three vertical track bars and three numeric boxes that
 * mirror each other, plus a panel that previews the result. SelectedColor seeds every control.
 * Each value-changed handler rebuilds the color from the group of controls that moved and pushes
 * it into the other group and the panel. processingBusy suppresses the echo events those writes
 * cause.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

public class CustomColorDialog : System.Windows.Forms.Form {
	private System.Windows.Forms.TrackBar m_trackBarRed;
	private System.Windows.Forms.TrackBar m_trackBarGreen;
	private System.Windows.Forms.TrackBar m_trackBarBlue;
	private System.Windows.Forms.Panel m_myPanel1;
	private System.Windows.Forms.Label m_Red;
	private System.Windows.Forms.Label m_Green;
	private System.Windows.Forms.Label m_Blue;
	private System.Windows.Forms.NumericUpDown m_numericUpDownBlue;
	private System.Windows.Forms.NumericUpDown m_numericUpDownGreen;
	private System.Windows.Forms.NumericUpDown m_numericUpDownRed;
	private System.Windows.Forms.Button m_Ok;
	private System.Windows.Forms.Button m_Cancel;
	private System.Windows.Forms.MainMenu mainMenu;

	private Color m_color = Color.Black;
	/// <summary>
	/// True while code is writing control values, so the ValueChanged handlers ignore those writes.
	/// Without it, a handler would rebuild m_color from a half-updated set of controls, for example
	/// after red is written while green and blue still hold their old values.
	/// </summary>
	private bool processingBusy = false;

	public CustomColorDialog() {
        InitializeComponent();
        DpiScaler.ScaleControls(this);
	}

	protected override void Dispose(bool disposing) {
		base.Dispose(disposing);
	}

    private void InitializeComponent() {
        this.mainMenu = new System.Windows.Forms.MainMenu();
        this.m_trackBarRed = new System.Windows.Forms.TrackBar();
        this.m_trackBarGreen = new System.Windows.Forms.TrackBar();
        this.m_trackBarBlue = new System.Windows.Forms.TrackBar();
        this.m_myPanel1 = new System.Windows.Forms.Panel();
        this.m_Red = new System.Windows.Forms.Label();
        this.m_Green = new System.Windows.Forms.Label();
        this.m_Blue = new System.Windows.Forms.Label();
        this.m_numericUpDownBlue = new System.Windows.Forms.NumericUpDown();
        this.m_numericUpDownGreen = new System.Windows.Forms.NumericUpDown();
        this.m_numericUpDownRed = new System.Windows.Forms.NumericUpDown();
        this.m_Ok = new System.Windows.Forms.Button();
        this.m_Cancel = new System.Windows.Forms.Button();
        // 
        // m_trackBarRed
        // 
        this.m_trackBarRed.Location = new System.Drawing.Point(12, 21);
        this.m_trackBarRed.Maximum = 255;
        this.m_trackBarRed.Orientation = System.Windows.Forms.Orientation.Vertical;
        this.m_trackBarRed.Size = new System.Drawing.Size(36, 100);
        this.m_trackBarRed.TickFrequency = 10;
        this.m_trackBarRed.ValueChanged += new System.EventHandler(this.m_trackBar_OnValueChanged);
        // 
        // m_trackBarGreen
        // 
        this.m_trackBarGreen.Location = new System.Drawing.Point(74, 21);
        this.m_trackBarGreen.Maximum = 255;
        this.m_trackBarGreen.Orientation = System.Windows.Forms.Orientation.Vertical;
        this.m_trackBarGreen.Size = new System.Drawing.Size(36, 100);
        this.m_trackBarGreen.TickFrequency = 10;
        this.m_trackBarGreen.ValueChanged += new System.EventHandler(this.m_trackBar_OnValueChanged);
        // 
        // m_trackBarBlue
        // 
        this.m_trackBarBlue.Location = new System.Drawing.Point(136, 21);
        this.m_trackBarBlue.Maximum = 255;
        this.m_trackBarBlue.Orientation = System.Windows.Forms.Orientation.Vertical;
        this.m_trackBarBlue.Size = new System.Drawing.Size(36, 100);
        this.m_trackBarBlue.TickFrequency = 10;
        this.m_trackBarBlue.ValueChanged += new System.EventHandler(this.m_trackBar_OnValueChanged);
        // 
        // m_myPanel1
        // 
        this.m_myPanel1.Location = new System.Drawing.Point(178, 21);
        this.m_myPanel1.Size = new System.Drawing.Size(59, 100);
        // 
        // m_Red
        // 
        this.m_Red.Location = new System.Drawing.Point(16, 6);
        this.m_Red.Size = new System.Drawing.Size(29, 20);
        this.m_Red.Text = "Red";
        // 
        // m_Green
        // 
        this.m_Green.Location = new System.Drawing.Point(68, 6);
        this.m_Green.Size = new System.Drawing.Size(40, 20);
        this.m_Green.Text = "Green";
        // 
        // m_Blue
        // 
        this.m_Blue.Location = new System.Drawing.Point(136, 6);
        this.m_Blue.Size = new System.Drawing.Size(36, 20);
        this.m_Blue.Text = "Blue";
        // 
        // m_numericUpDownBlue
        // 
        this.m_numericUpDownBlue.Location = new System.Drawing.Point(128, 127);
        this.m_numericUpDownBlue.Maximum = new decimal(new int[] {
                                                                        255,
                                                                        0,
                                                                        0,
                                                                        0});
        this.m_numericUpDownBlue.Size = new System.Drawing.Size(54, 22);
        this.m_numericUpDownBlue.ValueChanged += new System.EventHandler(this.m_numericUpDown_OnValueChanged);
        // 
        // m_numericUpDownGreen
        // 
        this.m_numericUpDownGreen.Location = new System.Drawing.Point(68, 127);
        this.m_numericUpDownGreen.Maximum = new decimal(new int[] {
                                                                        255,
                                                                        0,
                                                                        0,
                                                                        0});
        this.m_numericUpDownGreen.Size = new System.Drawing.Size(54, 22);
        this.m_numericUpDownGreen.ValueChanged += new System.EventHandler(this.m_numericUpDown_OnValueChanged);
        // 
        // m_numericUpDownRed
        // 
        this.m_numericUpDownRed.Location = new System.Drawing.Point(2, 127);
        this.m_numericUpDownRed.Maximum = new decimal(new int[] {
                                                                        255,
                                                                        0,
                                                                        0,
                                                                        0});
        this.m_numericUpDownRed.Size = new System.Drawing.Size(54, 22);
        this.m_numericUpDownRed.ValueChanged += new System.EventHandler(this.m_numericUpDown_OnValueChanged);
        // 
        // m_Ok
        // 
        this.m_Ok.DialogResult = System.Windows.Forms.DialogResult.OK;
        this.m_Ok.Location = new System.Drawing.Point(12, 155);
        this.m_Ok.Size = new System.Drawing.Size(72, 20);
        this.m_Ok.Text = "OK";
        // 
        // m_Cancel
        // 
        this.m_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.m_Cancel.Location = new System.Drawing.Point(96, 155);
        this.m_Cancel.Size = new System.Drawing.Size(72, 20);
        this.m_Cancel.Text = "Cancel";
        // 
        // CustomColorForm
        // 
        this.ClientSize = new System.Drawing.Size(240, 268);
        this.Controls.Add(this.m_Cancel);
        this.Controls.Add(this.m_Ok);
        this.Controls.Add(this.m_numericUpDownBlue);
        this.Controls.Add(this.m_numericUpDownRed);
        this.Controls.Add(this.m_numericUpDownGreen);
        this.Controls.Add(this.m_Blue);
        this.Controls.Add(this.m_Green);
        this.Controls.Add(this.m_Red);
        this.Controls.Add(this.m_myPanel1);
        this.Controls.Add(this.m_trackBarBlue);
        this.Controls.Add(this.m_trackBarGreen);
        this.Controls.Add(this.m_trackBarRed);
        this.Menu = this.mainMenu;
        this.Text = "CustomColorForm";
    }

	public Color SelectedColor {
		get { return m_color; }
		set {
			m_color = value;
			SetColorUpDown();
			SetColorScrollbar();
			SetColorPanel();
		}
	}
	
	private void SetColorPanel() {
		m_myPanel1.BackColor = m_color;
	}
	
	private void SetColorScrollbar() {
		processingBusy = true;
		m_trackBarRed.Value = m_color.R;
		m_trackBarGreen.Value = m_color.G;
		m_trackBarBlue.Value = m_color.B;
		processingBusy = false;
	}

	
	private void SetColorUpDown() {
		processingBusy = true;
		m_numericUpDownRed.Value = m_color.R;
		m_numericUpDownGreen.Value = m_color.G;
		m_numericUpDownBlue.Value = m_color.B;
		processingBusy = false;
	}
	
	private void m_trackBar_OnValueChanged(object sender, EventArgs that) {
		if (processingBusy == false) {
			m_color = Color.FromArgb(m_trackBarRed.Value,m_trackBarGreen.Value,m_trackBarBlue.Value);
			SetColorUpDown();
			SetColorPanel();
	   }
	}
	
	private void m_numericUpDown_OnValueChanged(object sender, EventArgs that) {
		if (processingBusy == false) {
			// The three-argument FromArgb gives alpha 255, so a color edited here is always
			// opaque. The casts from decimal fit because each box is limited to 0 to 255.
			m_color = Color.FromArgb((int)m_numericUpDownRed.Value,(int)m_numericUpDownGreen.Value,(int)m_numericUpDownBlue.Value);
			SetColorScrollbar();
			SetColorPanel();
		}
	}

}
