using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
namespace BrateVik.Paint
{
	/// <summary>
	/// Summary description for AboutForm.
	/// </summary>
	public class AboutForm : System.Windows.Forms.Form
	{
        private Button button1;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private PictureBox pictureBox1;
        private MainMenu mainMenu;

		public AboutForm()
		{
			InitializeComponent();

            // Must follow InitializeComponent because it works on the controls that method
            // creates.
            DpiScaler.ScaleControls(this);
		}

		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
        }

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutForm));
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.button1 = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            // 
            // button1
            // 
            this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button1.Location = new System.Drawing.Point(12, 181);
            this.button1.Size = new System.Drawing.Size(72, 20);
            this.button1.Text = "OK";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(64, 15);
            this.label1.Size = new System.Drawing.Size(100, 20);
            this.label1.Text = "BrateVik Paint";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(12, 76);
            this.label2.Size = new System.Drawing.Size(225, 20);
            this.label2.Text = "Copyright (C) BrateVik 2006-2008";
            // 
            // label3
            // 
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Location = new System.Drawing.Point(12, 105);
            this.label3.Size = new System.Drawing.Size(171, 20);
            this.label3.Text = "http://www.BrateVik.example";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(64, 35);
            this.label4.Size = new System.Drawing.Size(100, 20);
            this.label4.Text = "Version 1.2.0";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(16, 17);
            this.pictureBox1.Size = new System.Drawing.Size(34, 35);
            // 
            // AboutForm
            // 
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.button1);
            this.Menu = this.mainMenu;
            this.MinimizeBox = false;
            this.Text = "About";
            this.Load += new System.EventHandler(this.AboutForm_Load);

        }
        #endregion

        private void AboutForm_Load(object sender, EventArgs e)
        {
            // Replaces the designer image with the logo from the project resources each time the
            // form loads.
            pictureBox1.Image = BrateVik.Paint.Properties.Resources.logo;           
        }

    }
}
