/*
 * Dialog asking for an image width and height; it lays out its controls, scales them by DeviceDpi,
 * and on Load fills the inputs from DpiScaler's defaults, which callers read back through GetWidth
 * and GetHeight.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

public class ImageSizeDialog : Form
{
	private Label widthLabel;

	private Label heightLabel;

	private NumericUpDown widthInput;

	private NumericUpDown heightInput;

	private Button okButton;

	private Button cancelButton;

	private MainMenu mainMenu;

	public ImageSizeDialog()
	{
		InitializeComponent();
		DpiScaler.ScaleControls(this);
	}

	protected override void Dispose(bool disposing)
	{
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		mainMenu = new MainMenu();
		widthLabel = new Label();
		heightLabel = new Label();
		widthInput = new NumericUpDown();
		heightInput = new NumericUpDown();
		okButton = new Button();
		cancelButton = new Button();
		widthLabel.Location = new Point(14, 25);
		widthLabel.Size = new Size(57, 20);
		widthLabel.Text = "Width";
		heightLabel.Location = new Point(14, 59);
		heightLabel.Size = new Size(57, 20);
		heightLabel.Text = "Height";
		widthInput.Location = new Point(78, 25);
		widthInput.Maximum = new decimal(new int[4] { 1000, 0, 0, 0 });
		widthInput.Minimum = new decimal(new int[4] { 1, 0, 0, 0 });
		widthInput.Size = new Size(78, 22);
		widthInput.Value = new decimal(new int[4] { 200, 0, 0, 0 });
		heightInput.Location = new Point(77, 59);
		heightInput.Maximum = new decimal(new int[4] { 1000, 0, 0, 0 });
		heightInput.Minimum = new decimal(new int[4] { 1, 0, 0, 0 });
		heightInput.Size = new Size(79, 22);
		heightInput.Value = new decimal(new int[4] { 200, 0, 0, 0 });
		okButton.DialogResult = DialogResult.OK;
		okButton.Location = new Point(14, 118);
		okButton.Size = new Size(72, 20);
		okButton.Text = "OK";
		cancelButton.DialogResult = DialogResult.Cancel;
		cancelButton.Location = new Point(92, 118);
		cancelButton.Size = new Size(72, 20);
		cancelButton.Text = "Cancel";
		ClientSize = new Size(240, 268);
		Controls.Add(cancelButton);
		Controls.Add(okButton);
		Controls.Add(heightInput);
		Controls.Add(widthInput);
		Controls.Add(heightLabel);
		Controls.Add(widthLabel);
		Menu = mainMenu;
		Text = "Image size";
		Load += ImageSizeDialog_Load;
	}

	public int GetWidth()
	{
		return (int)widthInput.Value;
	}

	public int GetHeight()
	{
		return (int)heightInput.Value;
	}

	private void ImageSizeDialog_Load(object sender, EventArgs e)
	{
		// Maximum is raised first because NumericUpDown rejects a Value above it, such as a
		// default of 400 at 192 DPI.
		if (DpiScaler.DefaultHeight > heightInput.Maximum)
		{
			heightInput.Maximum = DpiScaler.DefaultHeight;
		}
		if (DpiScaler.DefaultWidth > widthInput.Maximum)
		{
			widthInput.Maximum = DpiScaler.DefaultWidth;
		}
		heightInput.Value = DpiScaler.DefaultHeight;
		widthInput.Value = DpiScaler.DefaultWidth;
	}
}
