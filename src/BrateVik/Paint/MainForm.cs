/*
 * Main window of a paint program and its entry point. It builds a canvas, a tool panel, a color
 * picker, a toolbar of toggle buttons and the menus, then connects them through events. Picking a
 * tool copies the tool and all its options into the canvas, and color changes are mirrored both
 * ways between canvas and picker. New, Open and closing the window first offer to save whenever
 * the canvas's IsLocked reports true, and saving goes through BmpWriter. Layout is computed by
 * hand on load, on resize and on toolbar toggles, placing the panels around the canvas.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Reflection;

namespace BrateVik.Paint
{
	public class MainForm : System.Windows.Forms.Form
	{
        //field
        private PaintCanvas m_paintControl;
        /// <summary>
        /// Source of the current tool and of the option values copied into the canvas.
        /// </summary>
        private ToolPanel m_leftToolBar;
        /// <summary>
        /// Its foreground and background colors are kept equal to the canvas's primary and
        /// secondary colors.
        /// </summary>
        private ColorPicker m_colorPanel;
        private System.Windows.Forms.MenuItem m_fileMenuItem;
        private System.Windows.Forms.MenuItem m_openMenuItem;
        private System.Windows.Forms.ToolBar m_toolBar;
        private System.Windows.Forms.OpenFileDialog m_openFileDialog;
        private System.Windows.Forms.SaveFileDialog m_saveFileDialog;
        private System.Windows.Forms.MenuItem m_newImageMenuItem;
        private System.Windows.Forms.MenuItem m_imageMenuItem;
        /// <summary>
        /// Toggle buttons; their Pushed state decides whether the tool panel and the color picker
        /// are shown.
        /// </summary>
        private System.Windows.Forms.ToolBarButton m_leftToolBarButton;
        private System.Windows.Forms.ToolBarButton m_colorPanelButton;
        private System.Windows.Forms.MenuItem m_saveAsMenuItem;
        private System.Windows.Forms.MenuItem m_resizeMenuItem;
        private System.Windows.Forms.MenuItem m_editMenuItem;
        private System.Windows.Forms.MenuItem m_undoMenuItem;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem m_cutMenuItem;
        private System.Windows.Forms.MenuItem m_copyMenuItem;
        private System.Windows.Forms.MenuItem m_pasteMenuItem;
        private System.Windows.Forms.MenuItem m_clearMenuItem;
        private System.Windows.Forms.MenuItem m_selectAllMenuItem;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem m_helpMenuItem;
        private System.Windows.Forms.MenuItem menuItem4;
        private System.Windows.Forms.MenuItem m_aboutMenuItem;
        private System.Windows.Forms.ImageList m_toolBarImageList;
        private System.Windows.Forms.MenuItem m_clearImageMenuItem;
        private System.Windows.Forms.MainMenu m_mainMenu;

        //constructor
		public MainForm()
		{
            // Runs before InitializeComponent, while ScaleControls runs after it because it needs
            // the built controls.
            DpiScaler.ScaleDefaultsToDpi();
            InitializeComponent();
            DpiScaler.ScaleControls(this);

            // Integer division: 192 device dpi over a 96 base doubles the icon size, but 144 over
            // 96 gives 1, so the icons stay unscaled.
            int ratio = DpiScaler.DeviceDpi / DpiScaler.BaseDpi;
            m_toolBarImageList.ImageSize = new Size(
                m_toolBarImageList.ImageSize.Width * ratio,
                m_toolBarImageList.ImageSize.Height * ratio);

            m_leftToolBar.ResetTool();
            m_colorPanel.ResetPalette();
        }

		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
        }

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.m_mainMenu = new System.Windows.Forms.MainMenu();
            this.m_fileMenuItem = new System.Windows.Forms.MenuItem();
            this.m_newImageMenuItem = new System.Windows.Forms.MenuItem();
            this.m_openMenuItem = new System.Windows.Forms.MenuItem();
            this.m_saveAsMenuItem = new System.Windows.Forms.MenuItem();
            this.m_editMenuItem = new System.Windows.Forms.MenuItem();
            this.m_undoMenuItem = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.m_cutMenuItem = new System.Windows.Forms.MenuItem();
            this.m_copyMenuItem = new System.Windows.Forms.MenuItem();
            this.m_pasteMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clearMenuItem = new System.Windows.Forms.MenuItem();
            this.m_selectAllMenuItem = new System.Windows.Forms.MenuItem();
            this.m_imageMenuItem = new System.Windows.Forms.MenuItem();
            this.m_resizeMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clearImageMenuItem = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.m_helpMenuItem = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.m_aboutMenuItem = new System.Windows.Forms.MenuItem();
            this.m_toolBar = new System.Windows.Forms.ToolBar();
            this.m_leftToolBarButton = new System.Windows.Forms.ToolBarButton();
            this.m_colorPanelButton = new System.Windows.Forms.ToolBarButton();
            this.m_toolBarImageList = new System.Windows.Forms.ImageList();
            this.m_openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.m_saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.m_paintControl = new PaintCanvas();
            this.m_colorPanel = new ColorPicker();
            this.m_leftToolBar = new ToolPanel();
            // 
            // m_mainMenu
            // 
            this.m_mainMenu.MenuItems.Add(this.m_fileMenuItem);
            this.m_mainMenu.MenuItems.Add(this.m_editMenuItem);
            this.m_mainMenu.MenuItems.Add(this.m_imageMenuItem);
            this.m_mainMenu.MenuItems.Add(this.menuItem2);
            // 
            // m_fileMenuItem
            // 
            this.m_fileMenuItem.MenuItems.Add(this.m_newImageMenuItem);
            this.m_fileMenuItem.MenuItems.Add(this.m_openMenuItem);
            this.m_fileMenuItem.MenuItems.Add(this.m_saveAsMenuItem);
            this.m_fileMenuItem.Text = "File";
            // 
            // m_newImageMenuItem
            // 
            this.m_newImageMenuItem.Text = "New";
            this.m_newImageMenuItem.Click += new System.EventHandler(this.newMenuItemClick);
            // 
            // m_openMenuItem
            // 
            this.m_openMenuItem.Text = "Open...";
            this.m_openMenuItem.Click += new System.EventHandler(this.openMenuItemClick);
            // 
            // m_saveAsMenuItem
            // 
            this.m_saveAsMenuItem.Text = "Save as...";
            this.m_saveAsMenuItem.Click += new System.EventHandler(this.SaveAsMenuItem_Click);
            // 
            // m_editMenuItem
            // 
            this.m_editMenuItem.MenuItems.Add(this.m_undoMenuItem);
            this.m_editMenuItem.MenuItems.Add(this.menuItem1);
            this.m_editMenuItem.MenuItems.Add(this.m_cutMenuItem);
            this.m_editMenuItem.MenuItems.Add(this.m_copyMenuItem);
            this.m_editMenuItem.MenuItems.Add(this.m_pasteMenuItem);
            this.m_editMenuItem.MenuItems.Add(this.m_clearMenuItem);
            this.m_editMenuItem.MenuItems.Add(this.m_selectAllMenuItem);
            this.m_editMenuItem.Text = "Edit";
            this.m_editMenuItem.Popup += new System.EventHandler(this.m_editMenuItem_Click);
            // 
            // m_undoMenuItem
            // 
            this.m_undoMenuItem.Text = "Undo";
            this.m_undoMenuItem.Click += new System.EventHandler(this.undoMenuItem_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.Text = "-";
            // 
            // m_cutMenuItem
            // 
            this.m_cutMenuItem.Enabled = false;
            this.m_cutMenuItem.Text = "Cut";
            this.m_cutMenuItem.Click += new System.EventHandler(this.cutMenuItem_Click);
            // 
            // m_copyMenuItem
            // 
            this.m_copyMenuItem.Enabled = false;
            this.m_copyMenuItem.Text = "Copy";
            this.m_copyMenuItem.Click += new System.EventHandler(this.copyMenuItem_Click);
            // 
            // m_pasteMenuItem
            // 
            this.m_pasteMenuItem.Enabled = false;
            this.m_pasteMenuItem.Text = "Paste";
            this.m_pasteMenuItem.Click += new System.EventHandler(this.pasteMenuItem_Click);
            // 
            // m_clearMenuItem
            // 
            this.m_clearMenuItem.Enabled = false;
            this.m_clearMenuItem.Text = "Clear selection";
            this.m_clearMenuItem.Click += new System.EventHandler(this.clearMenuItem_Click);
            // 
            // m_selectAllMenuItem
            // 
            this.m_selectAllMenuItem.Text = "Select all";
            this.m_selectAllMenuItem.Click += new System.EventHandler(this.selectAllMenuItem_Click);
            // 
            // m_imageMenuItem
            // 
            this.m_imageMenuItem.MenuItems.Add(this.m_resizeMenuItem);
            this.m_imageMenuItem.MenuItems.Add(this.m_clearImageMenuItem);
            this.m_imageMenuItem.Text = "Image";
            // 
            // m_resizeMenuItem
            // 
            this.m_resizeMenuItem.Text = "Resize...";
            this.m_resizeMenuItem.Click += new System.EventHandler(this.resizeMenuItem_Click);
            // 
            // m_clearImageMenuItem
            // 
            this.m_clearImageMenuItem.Text = "Clear Image";
            this.m_clearImageMenuItem.Click += new System.EventHandler(this.m_clearImageMenuItem_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.MenuItems.Add(this.m_helpMenuItem);
            this.menuItem2.MenuItems.Add(this.menuItem4);
            this.menuItem2.MenuItems.Add(this.m_aboutMenuItem);
            this.menuItem2.Text = "Help";
            // 
            // m_helpMenuItem
            // 
            this.m_helpMenuItem.Text = "Help topics";
            this.m_helpMenuItem.Click += new System.EventHandler(this.m_helpMenuItem_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Text = "-";
            // 
            // m_aboutMenuItem
            // 
            this.m_aboutMenuItem.Text = "About...";
            this.m_aboutMenuItem.Click += new System.EventHandler(this.m_aboutMenuItem_Click);
            // 
            // m_toolBar
            // 
            this.m_toolBar.Buttons.Add(this.m_leftToolBarButton);
            this.m_toolBar.Buttons.Add(this.m_colorPanelButton);
            this.m_toolBar.ImageList = this.m_toolBarImageList;
            this.m_toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.m_toolBar_ButtonClick);
            // 
            // m_leftToolBarButton
            // 
            this.m_leftToolBarButton.ImageIndex = 1;
            this.m_leftToolBarButton.Pushed = true;
            this.m_leftToolBarButton.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            // 
            // m_colorPanelButton
            // 
            this.m_colorPanelButton.ImageIndex = 0;
            this.m_colorPanelButton.Pushed = true;
            this.m_colorPanelButton.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            // 
            // m_toolBarImageList
            // 
            this.m_toolBarImageList.Images.Clear();
            this.m_toolBarImageList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
            this.m_toolBarImageList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource1"))));
            // 
            // m_openFileDialog
            // 
            this.m_openFileDialog.Filter = "Bitmap (BMP) |*.bmp|All fiels(*.*)|*.*";
            // 
            // m_saveFileDialog
            // 
            this.m_saveFileDialog.Filter = "Bitmap (BMP) |*.bmp";
            // 
            // m_paintControl
            // 
            this.m_paintControl.SecondaryColor(System.Drawing.Color.White);
            this.m_paintControl.Shape(BrushShape.RoundMedium);
            this.m_paintControl.BrushSize(EraserSize.Small);
            this.m_paintControl.PrimaryColor(System.Drawing.Color.Black);
            this.m_paintControl.LineWidth(LineThickness.Width1);
            this.m_paintControl.Location = new System.Drawing.Point(53, 0);
            this.m_paintControl.CurrentTool(Tool.Pen);
            this.m_paintControl.IsLocked(false);
            this.m_paintControl.Fill(FillStyle.Outline);
            this.m_paintControl.Size = new System.Drawing.Size(187, 233);
            this.m_paintControl.SprayDensity(SprayDensityLevel.Small);
            this.m_paintControl.Background(TextBackground.Opaque);
            this.m_paintControl.Zoom(ZoomLevel.Zoom100);
            this.m_paintControl.AddChanged(new System.EventHandler(this.OnPaintChanged));
            // 
            // m_colorPanel
            // 
            this.m_colorPanel.BackColor = System.Drawing.SystemColors.Control;
            this.m_colorPanel.BackgroundColor = System.Drawing.Color.White;
            this.m_colorPanel.ForegroundColor = System.Drawing.Color.Black;
            this.m_colorPanel.Location = new System.Drawing.Point(0, 231);
            this.m_colorPanel.Size = new System.Drawing.Size(240, 37);
            this.m_colorPanel.Text = "ColorPanel";
            this.m_colorPanel.SelectionChanged += new System.EventHandler(this.OnColorPanelChanged);
            // 
            // m_leftToolBar
            // 
            this.m_leftToolBar.BackColor = System.Drawing.SystemColors.Control;
            this.m_leftToolBar.Location = new System.Drawing.Point(0, 0);
            this.m_leftToolBar.Size = new System.Drawing.Size(53, 233);
            this.m_leftToolBar.Text = "LeftToolBar";
            this.m_leftToolBar.ToolChanged += new System.EventHandler(this.m_leftToolBar_OnSelectDisplayPen);
            // 
            // MainForm
            // 
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.m_paintControl);
            this.Controls.Add(this.m_colorPanel);
            this.Controls.Add(this.m_leftToolBar);
            this.Controls.Add(this.m_toolBar);
            this.Menu = this.m_mainMenu;
            this.Text = "Paint";
            this.Resize += new System.EventHandler(this.FormResize);
            this.Load += new System.EventHandler(this.FormResize);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FormClosing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.mainForm_KeyDown);

        }
        #endregion

        protected void OnPaintChanged(object sender, System.EventArgs e)
        {
            // Copies the canvas colors into the picker; Invalidate makes the picker redraw its
            // swatches with them.
            m_colorPanel.BackgroundColor = m_paintControl.SecondaryColor();
            m_colorPanel.ForegroundColor = m_paintControl.PrimaryColor();
            m_colorPanel.Invalidate();
        }

        protected void OnColorPanelChanged(object sender, System.EventArgs e)
        {
            // Reverse of OnPaintChanged: the picker's background maps to the canvas's secondary
            // color and its foreground to the primary color.
            m_paintControl.SecondaryColor(m_colorPanel.BackgroundColor);
            m_paintControl.PrimaryColor(m_colorPanel.ForegroundColor);
        }

        static void Main()
        {
            // Blocks until the main form closes.
            Application.Run(new MainForm());
        }

        private void m_leftToolBar_OnSelectDisplayPen(object sender, System.EventArgs e)
        {
            // The text tool always uses 1x zoom, which is forced here before the options
            // are copied to the canvas.
            if (m_leftToolBar.CurrentTool == Tool.Text)
                m_leftToolBar.OptionsPanel.SetZoom(ZoomLevel.Zoom100);
            
            // Every option is copied on each tool change, whether or not the new tool uses it.
            m_paintControl.CurrentTool(m_leftToolBar.CurrentTool);
            m_paintControl.Zoom(m_leftToolBar.OptionsPanel.GetZoom());
            m_paintControl.Fill(m_leftToolBar.OptionsPanel.GetFillStyle());
            m_paintControl.Shape(m_leftToolBar.OptionsPanel.GetBrushShape());
            m_paintControl.BrushSize(m_leftToolBar.OptionsPanel.GetEraserSize());
            m_paintControl.SprayDensity(m_leftToolBar.OptionsPanel.GetSprayDensity());
            m_paintControl.LineWidth(m_leftToolBar.OptionsPanel.GetLineThickness());
            m_paintControl.Background(m_leftToolBar.OptionsPanel.GetTextBackground());
        }

        

        private void openMenuItemClick(object sender, System.EventArgs e)
        {
            if (m_paintControl.IsLocked())
            {
                // Cancel stops the open; Yes runs the save dialog and stops if that dialog is
                // dismissed; No goes on without saving.
                DialogResult result = MessageBox.Show("Do you want to save changes ?", "Paint",
                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                if (result == DialogResult.Cancel)
                {
                    return;
                }
                if ((result == DialogResult.Yes) && (SaveImage() == false))
                {
                    return;
                }
            }
            if ((m_openFileDialog.ShowDialog() == DialogResult.OK))
            {
                try
                {
                    // The tool and palette are reset before the file is read, so they stay reset
                    // even when loading then fails.
                    m_leftToolBar.ResetTool();
                    m_colorPanel.ResetPalette();
                    Image loadImage = new Bitmap(m_openFileDialog.FileName);
                    // The loaded size becomes the default, so a later New creates an image of this
                    // size.
                    DpiScaler.DefaultWidth = loadImage.Width;
                    DpiScaler.DefaultHeight = loadImage.Height;
                    m_paintControl.LoadPaint(loadImage);

                }
                catch (Exception)
                {
                    // Any exception from reading or loading the file ends here, with only a
                    // message shown.
                    MessageBox.Show(
                        String.Format("Can't open file \"{0}\".", m_openFileDialog.FileName));
                }
            }
        }

        private bool SaveImage()
        {
            // Returns true only when the user confirms the dialog, and the callers abort their
            // action when it returns false.
            if ((m_saveFileDialog.ShowDialog() == DialogResult.OK))
            {
                Cursor.Current = Cursors.WaitCursor;
                BmpWriter saveBmp = new BmpWriter();
                saveBmp.SaveBitmap(m_saveFileDialog.FileName, m_paintControl.GetCommittedImage() as Bitmap);
                Cursor.Current = Cursors.Default;
                return true;
            }
            return false;
        }

        private void newMenuItemClick(object sender, System.EventArgs e)
        {
            if (m_paintControl.IsLocked())
            {
                // Same save prompt as Open: Cancel, or a dismissed save dialog, stops the new
                // image.
                DialogResult result = MessageBox.Show("Do you want to save changes ?", "Paint",
                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                if (result == DialogResult.Cancel)
                {
                    return;
                }
                if ((result == DialogResult.Yes) && (SaveImage() == false))
                {
                    return;
                }
            }
            m_leftToolBar.ResetTool();
            m_colorPanel.ResetPalette();

            // The blank image uses the default size set by the last Open or Resize and is filled
            // with the canvas secondary color; the Graphics is disposed before the image is handed
            // to the canvas.
            Image img = new System.Drawing.Bitmap(DpiScaler.DefaultWidth, DpiScaler.DefaultHeight);
            using (Graphics graphics = Graphics.FromImage(img))
            {
                graphics.Clear(m_paintControl.SecondaryColor());
            }
            m_paintControl.LoadPaint(img);
        }

        private void FormResize(object sender, EventArgs e)
        {
            // Also wired to Load, so the layout is set before the form is first shown.
            toolbarResize();
        }

        private void toolbarResize()
        {
            // Everything below the top toolbar starts at its bottom edge. With the designer's
            // 268-pixel client height, a toolbar bottom of, say, 24 and a visible 37-pixel picker,
            // the tool panel is 268 - 24 - 37 = 207 high and the picker sits at y = 231.
            int top = m_toolBar.Bottom;
            m_leftToolBar.Location = new Point(0, top);
            m_leftToolBar.Height = this.ClientSize.Height - top - (m_colorPanel.Visible ? m_colorPanel.Height : 0);
            // The picker is placed at the bottom even when hidden; only the height deductions
            // depend on whether it is visible.
            m_colorPanel.Location = new Point(0, this.ClientSize.Height - m_colorPanel.Height);
            m_colorPanel.Width = this.ClientSize.Width;

            // The canvas starts to the right of the tool panel when that panel is shown, otherwise
            // at the left edge, and takes the remaining width and height.
            m_paintControl.Location = new Point(m_leftToolBar.Visible ? m_leftToolBar.Width : 0, top);
            m_paintControl.Width = this.ClientSize.Width - (m_leftToolBar.Visible ? m_paintControl.Left : 0);
            m_paintControl.Height = this.ClientSize.Height - top - (m_colorPanel.Visible ? m_colorPanel.Height : 0);
        }

        private void m_toolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            // Any button click sets both panels from their button states, then redoes the layout
            // and repaints both.
            m_colorPanel.Visible = m_colorPanelButton.Pushed;
            m_leftToolBar.Visible = m_leftToolBarButton.Pushed;

            toolbarResize();

            m_colorPanel.Invalidate();
            m_leftToolBar.Invalidate();
        }


        private void SaveAsMenuItem_Click(object sender, System.EventArgs e)
        {
            SaveImage();
        }

        private void resizeMenuItem_Click(object sender, System.EventArgs e)
        {
            ImageSizeDialog resizeDialog = new ImageSizeDialog();
            if (resizeDialog.ShowDialog() == DialogResult.OK)
            {
                // The chosen size also becomes the default for later New images.
                DpiScaler.DefaultWidth = resizeDialog.GetWidth();
                DpiScaler.DefaultHeight = resizeDialog.GetHeight();

                m_paintControl.ResizeCanvas(DpiScaler.DefaultWidth, DpiScaler.DefaultHeight);
            }
        }

        private void FormClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (m_paintControl.IsLocked())
            {
                DialogResult result = MessageBox.Show("Do you want to save changes ?", "Paint",
                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                // Setting Cancel keeps the window open when the user cancels or dismisses the save
                // dialog.
                if ((result == DialogResult.Cancel) || ((result == DialogResult.Yes) && (SaveImage() == false)))
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Wired to the Edit menu's Popup, so the item states are refreshed each time the menu
        /// opens: Cut, Copy and Clear need a selection, and Paste needs a floating image.
        /// </summary>
        private void m_editMenuItem_Click(object sender, System.EventArgs e)
        {
            m_copyMenuItem.Enabled = m_paintControl.HasSelection();
            m_cutMenuItem.Enabled = m_paintControl.HasSelection();
            m_pasteMenuItem.Enabled = m_paintControl.HasFloatingImage();
            m_clearMenuItem.Enabled = m_paintControl.HasSelection();
        }

        private void cutMenuItem_Click(object sender, System.EventArgs e)
        {
            m_paintControl.CutSelection();
        }

        private void copyMenuItem_Click(object sender, System.EventArgs e)
        {
            m_paintControl.CaptureSelection();
        }

        private void pasteMenuItem_Click(object sender, System.EventArgs e)
        {
            m_paintControl.PasteDrawing();
        }

        private void clearMenuItem_Click(object sender, System.EventArgs e)
        {
            m_paintControl.CancelSelection();
        }

        private void selectAllMenuItem_Click(object sender, System.EventArgs e)
        {
            m_paintControl.SelectAll();
        }

        private void m_helpMenuItem_Click(object sender, System.EventArgs e)
        {
            Assembly myAssembly = Assembly.GetExecutingAssembly();
            Path.GetDirectoryName(myAssembly.GetName().CodeBase);

            // The topic is a help page path followed by an anchor.
            string topic = @"\Windows\painthelp.htm#Main_Contents";

            ProcessLauncher.LaunchPegHelper(topic);
        }

        private void m_aboutMenuItem_Click(object sender, System.EventArgs e)
        {
            // Shown modally, so this handler waits until the dialog is closed.
            AboutForm dp = new AboutForm();

            dp.ShowDialog();
        }

        private void mainForm_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void undoMenuItem_Click(object sender, EventArgs e)
        {
            m_paintControl.SwapBuffers();
        }

        private void m_clearImageMenuItem_Click(object sender, EventArgs e)
        {
            m_paintControl.ClearCanvas();
        }

    }
}
