/*
 * A modal about box that shows the calling assembly's version, operating system and memory
 * summaries, a support link and a read-only notice. The form closes with an OK result. The text of
 * the three info labels is filled in at construction, after the designer code has built the
 * controls.
 */
using System;
using System.Reflection;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace About
{
	/// <summary>
	/// Summary description for About.
	/// </summary>
	internal partial class AboutForm : Form
	{
		private Container components;
		private Label lblVersion;
		private GroupBox groupBox1;
		private TextBox textBox1;
		private Label lblOsInfo;
		private Label lblMemoryInfo;
		private Button btnBuy;
		private Label lblCopyright;
		private LinkLabel linkSupport;
		private Label label1;
		private Button btnOK;

		public AboutForm()
		{
			//
			// Required for Windows Form Designer support
			//
			this.InitializeComponent();

            // GetCallingAssembly returns the assembly whose code called this constructor, so the
            // version shown belongs to that caller rather than necessarily to the assembly that
            // defines this form.
            Assembly SystemVersion = Assembly.GetCallingAssembly();
            AssemblyName SystemName = SystemVersion.GetName();

            // These assignments must follow InitializeComponent, because the labels are created
            // there and are null before it runs.
            lblMemoryInfo.Text = GetRamInfoStr();
            lblOsInfo.Text = GetWinInfoStr();
            lblVersion.Text = SystemName.Version.ToString();
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// InitializeComponent never assigns components, so this check keeps Dispose from
				// dereferencing null.
				if(this.components != null)
				{
					this.components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
			Close();
		}

		private void InitializeComponent()
		{
			this.lblVersion = new Label();
			this.groupBox1 = new GroupBox();
			this.lblCopyright = new Label();
			this.linkSupport = new LinkLabel();
			this.textBox1 = new TextBox();
			this.lblOsInfo = new Label();
			this.lblMemoryInfo = new Label();
			this.btnBuy = new Button();
			this.btnOK = new Button();
			this.label1 = new Label();
			this.SuspendLayout();
			//
			// lblVersion
			//
			this.lblVersion.Location = new Point(168, 8);
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Size = new Size(80, 16);
			this.lblVersion.TabIndex = 1;
			this.lblVersion.Text = "Version ";
			//
			// groupBox1
			//
			this.groupBox1.Location = new Point(0, 264);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new Size(528, 3);
			this.groupBox1.TabIndex = 2;
			this.groupBox1.TabStop = false;
			//
			// lblCopyright
			//
			this.lblCopyright.Font = new Font("Microsoft Sans Serif", 7F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.lblCopyright.Location = new Point(16, 312);
			this.lblCopyright.Name = "lblCopyright";
			this.lblCopyright.Size = new Size(160, 16);
			this.lblCopyright.TabIndex = 3;
			this.lblCopyright.Text = "© 2010 Contoso Ltd.";
			//
			// linkSupport
			//
			this.linkSupport.Location = new Point(16, 32);
			this.linkSupport.Name = "linkSupport";
			this.linkSupport.Size = new Size(240, 16);
			this.linkSupport.TabIndex = 5;
			this.linkSupport.TabStop = true;
			this.linkSupport.Text = "http://www.galririo.example";
			this.linkSupport.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkSupport_LinkClicked);
			//
			// textBox1
			//
			this.textBox1.Location = new Point(16, 56);
			this.textBox1.Multiline = true;
			this.textBox1.Name = "textBox1";
			this.textBox1.ReadOnly = true;
			this.textBox1.ScrollBars = ScrollBars.Vertical;
			this.textBox1.Size = new Size(352, 120);
			this.textBox1.TabIndex = 6;
			this.textBox1.Text = "Warning:\r\n This computer program is protected by\r\ncopyright law and international treaties.\r\nUnauthorized reproduction or distribution\r\n of this program,  or any portion of it,\r\n may result in severe civil and \r\n criminal penalties, and will be prosecuted \r\n to the maximum extent possible under the law.";
			this.textBox1.TextAlign = HorizontalAlignment.Center;
			//
			// lblOsInfo
			//
			this.lblOsInfo.Location = new Point(16, 192);
			this.lblOsInfo.Name = "lblOsInfo";
			this.lblOsInfo.Size = new Size(352, 32);
			this.lblOsInfo.TabIndex = 11;
			this.lblOsInfo.Text = "OsInfo";
			//
			// lblMemoryInfo
			//
			this.lblMemoryInfo.Location = new Point(16, 232);
			this.lblMemoryInfo.Name = "lblMemoryInfo";
			this.lblMemoryInfo.Size = new Size(352, 24);
			this.lblMemoryInfo.TabIndex = 12;
			this.lblMemoryInfo.Text = "MemoryInfo";
			//
			// btnBuy
			//
			this.btnBuy.Location = new Point(8, 280);
			this.btnBuy.Name = "btnBuy";
			this.btnBuy.Size = new Size(168, 23);
			this.btnBuy.TabIndex = 13;
			this.btnBuy.Text = "Request License Information";
			this.btnBuy.Click += new EventHandler(this.btnLicenseInfo_Click);
			//
			// btnOK
			//
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Location = new Point(296, 280);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 14;
			this.btnOK.Text = "Close";
			this.btnOK.Click += new EventHandler(this.btnOK_Click);
			//
			// label1
			//
			this.label1.Location = new Point(16, 8);
			this.label1.Name = "label1";
			this.label1.Size = new Size(152, 16);
			this.label1.TabIndex = 15;
			this.label1.Text = "GalriRio™ for .NET";
			//
			// AboutForm
			//
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new Size(5, 13);
			this.ClientSize = new Size(384, 333);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnBuy);
			this.Controls.Add(this.lblMemoryInfo);
			this.Controls.Add(this.lblOsInfo);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.linkSupport);
			this.Controls.Add(this.lblCopyright);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.lblVersion);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutForm";
			this.SizeGripStyle = SizeGripStyle.Hide;
			this.Text = "About GalriRio™ for .NET";
			this.ResumeLayout(false);
		}
    }
}
