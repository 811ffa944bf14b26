/*
 * Edits the extra characters for the ten dialer keys and the 36-cell SMS keyboard. Lang_Load
 * builds its controls from Global.global.OtherDialerKeys and Global.global.smsLang, so both arrays
 * must be loaded before the form opens. Each save button joins its fields into a comma-separated
 * string and writes it to the "other" or "otherSms" value under ControlPanel\ExtendedPhone. A
 * registry failure shuts down the whole application, while the toolbar button only closes this
 * form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


using Global;


namespace GarleNix
{
	public class Lang:System.Windows.Forms.Form
	{
		private System.Windows.Forms.TabControl layout;
		private System.Windows.Forms.TabPage Dialer;
		private System.Windows.Forms.TabPage SMS;
		private System.Windows.Forms.ToolBar toolBar1;

		private System.Windows.Forms.Button saveDialer;

		private System.Windows.Forms.Label[] dialerArray;
		private System.Windows.Forms.TextBox[] dialerAbc;
		private System.Windows.Forms.TextBox[] smsAbc;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.ToolBarButton toolBarButton1;
		private Microsoft.WindowsCE.Forms.InputPanel inpSIP;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button smsSave;

		
		public Lang()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Lang));
            this.layout = new System.Windows.Forms.TabControl();
            this.Dialer = new System.Windows.Forms.TabPage();
            this.label1 = new System.Windows.Forms.Label();
            this.saveDialer = new System.Windows.Forms.Button();
            this.SMS = new System.Windows.Forms.TabPage();
            this.smsSave = new System.Windows.Forms.Button();
            this.toolBar1 = new System.Windows.Forms.ToolBar();
            this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
            this.imageList1 = new System.Windows.Forms.ImageList();
            this.inpSIP = new Microsoft.WindowsCE.Forms.InputPanel();
            this.label2 = new System.Windows.Forms.Label();
            // 
            // layout
            // 
            this.layout.Controls.Add(this.Dialer);
            this.layout.Controls.Add(this.SMS);
            this.layout.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.layout.SelectedIndex = 0;
            this.layout.Size = new System.Drawing.Size(240, 270);
            // 
            // Dialer
            // 
            this.Dialer.Controls.Add(this.label1);
            this.Dialer.Controls.Add(this.saveDialer);
            this.Dialer.Location = new System.Drawing.Point(4, 4);
            this.Dialer.Size = new System.Drawing.Size(232, 244);
            this.Dialer.Text = "Dialer Layout";
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular);
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label1.Location = new System.Drawing.Point(16, 175);
            this.label1.Size = new System.Drawing.Size(208, 27);
            this.label1.Text = "You can add up to 6 chars but only the first four will be shown on the button";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // saveDialer
            // 
            this.saveDialer.Location = new System.Drawing.Point(8, 216);
            this.saveDialer.Size = new System.Drawing.Size(218, 24);
            this.saveDialer.Text = "Save Dialer Layout";
            this.saveDialer.Click += new System.EventHandler(this.saveDialer_Click);
            // 
            // SMS
            // 
            this.SMS.Controls.Add(this.label2);
            this.SMS.Controls.Add(this.smsSave);
            this.SMS.Location = new System.Drawing.Point(4, 4);
            this.SMS.Size = new System.Drawing.Size(232, 244);
            this.SMS.Text = "Sms Layout";
            // 
            // smsSave
            // 
            this.smsSave.Location = new System.Drawing.Point(8, 218);
            this.smsSave.Size = new System.Drawing.Size(216, 24);
            this.smsSave.Text = "Save Sms Layout";
            this.smsSave.Click += new System.EventHandler(this.smsSave_Click);
            // 
            // toolBar1
            // 
            this.toolBar1.Buttons.Add(this.toolBarButton1);
            this.toolBar1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.toolBar1.ImageList = this.imageList1;
            this.toolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar1_ButtonClick);
            // 
            // toolBarButton1
            // 
            this.toolBarButton1.ImageIndex = 0;
            // 
            // imageList1
            // 
            this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            // 
            // inpSIP
            // 
            this.inpSIP.EnabledChanged += new System.EventHandler(this.inpSIP_EnabledChanged);
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular);
            this.label2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label2.Location = new System.Drawing.Point(12, 175);
            this.label2.Size = new System.Drawing.Size(208, 37);
            this.label2.Text = "For latin alphabet the first char should be the capital and the second the small" +
                ".       " +
                "For Hebrew use just one letter.";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // Lang
            // 
            this.ClientSize = new System.Drawing.Size(240, 296);
            this.Controls.Add(this.layout);
            this.Controls.Add(this.toolBar1);
            this.Text = "Language";
            this.Load += new System.EventHandler(this.Lang_Load);
        }
		#endregion

		private void Lang_Load(object sender, System.EventArgs e)
		{
			// The ten dialer rows are laid out in two columns of five. Indices 5 to 9 are shifted
			// 125 px right, and the row is loop % 5, 30 px apart. For example, loop 7 gives row 2,
			// so its label sits at (135, 72) and its text box at (160, 72).
			this.dialerAbc=new System.Windows.Forms.TextBox[10];
			this.dialerArray=new System.Windows.Forms.Label[10];
            int init=0;
            for(int loop=0;loop<10;loop++)
            {
                if(loop==5)
                {
                    init=125;
                }
                this.dialerAbc[loop]=new TextBox();
                this.dialerArray[loop]=new Label();
                this.dialerArray[loop].Bounds=new Rectangle(10 + init , 12 + 30 * (loop % 5), 22, 25);
                this.dialerAbc[loop].Bounds=new Rectangle(35 + init , 12 + 30 * (loop % 5), 70, 25);
                this.dialerArray[loop].Font=new Font("Comic Sans MS",12,FontStyle.Bold);
                this.dialerAbc[loop].Font=new Font("Comic Sans MS",12,FontStyle.Bold);

                // Each stored entry is split into its first character, which is shown in a label
                // the user cannot edit, and the rest, which goes in the text box. For example,
                // "2abc" gives label "2" and text "abc". Only the first ten entries are read.
                if(Global.global.OtherDialerKeys[loop]!=null)
                {
                    this.dialerArray[loop].Text=global.OtherDialerKeys[loop].Substring(0,1);
                    if(global.OtherDialerKeys[loop].Length>1)
                    {
                        this.dialerAbc[loop].Text=global.OtherDialerKeys[loop].Remove(0,1);
                    }
                                          
                }
                // The limit of 6 matches the hint in label1.
                this.dialerAbc[loop].MaxLength=6;
                // Key 0's text box is read-only, but saveDialer_Click still writes its loaded text
                // back.
                if(loop==0)
                {
                    this.dialerAbc[loop].Enabled=false;
                }
                this.dialerAbc[loop].Parent=this.Dialer;
                this.dialerArray[loop].Parent=this.Dialer;
            }
            this.smsAbc=new System.Windows.Forms.TextBox[36];
            int count=0;
            for(int loop1=0;loop1<6;loop1++)
            {
                for(int loop2=0;loop2<6;loop2++)
                {
                    this.smsAbc[count]=new System.Windows.Forms.TextBox();
                    this.smsAbc[count].MaxLength=2;
                    // Cells fill a 6x6 grid, with the column at 38 px steps and the row at count /
                    // 6 in 28 px steps. For example, count 14 lands at column 2, row 2, which is
                    // (83, 63).
                    this.smsAbc[count].Bounds=new Rectangle( 7 + loop2 * 38, 7 + (count / 6)*28, 36, 25);
                    this.smsAbc[count].Font=new Font("Comic Sans MS",12,FontStyle.Bold);
                    if(this.smsAbc[count]!=null)
                    {
                        // global.smsLang needs at least 36 entries, which is what smsSave_Click
                        // writes.
                        this.smsAbc[count].Text=global.smsLang[count];
                    }
                    this.smsAbc[count].Parent=this.SMS;
                    // The first ten cells are read-only but are still saved with their loaded
                    // text.
                    if(count<10)
                    {
                        this.smsAbc[count].Enabled=false;
                    }
                    count++;
                }
            }       
		}

		private void saveDialer_Click(object sender, System.EventArgs e)
		{
            try
            {
                MyRegistry.RegistryKey registryKey=MyRegistry.Registry.LocalMachine.OpenSubKey("ControlPanel\\ExtendedPhone",true);
                string dialabc="";
                for(int loop=0;loop<10;loop++)
                {
                    // Each field rebuilds the format that Lang_Load parses: the key character, the
                    // extra characters, then a comma.
                    dialabc=dialabc+this.dialerArray[loop].Text+this.dialerAbc[loop].Text+',';
                }
                // The stored value always ends with these three fixed fields, giving 13
                // comma-separated fields, of which Lang_Load uses only the first ten.
                dialabc=dialabc+"10,11,12";
                registryKey.SetValue("other",dialabc);
                registryKey.Close();
                MessageBox.Show("Configuration Saved.","Saved",MessageBoxButtons.OK,MessageBoxIcon.Information,MessageBoxDefaultButton.Button1);
            }
            catch
            {
                // Any exception while opening or writing the key ends up here. The form is
                // disposed and the whole application exits, not just this window.
                MessageBox.Show("Registry Corrupted" , "Error",MessageBoxButtons.OK,MessageBoxIcon.Warning ,MessageBoxDefaultButton.Button1);
                this.Dispose();
                this.Close();
                System.Windows.Forms.Application.Exit() ;
            }
		}

		private void smsSave_Click(object sender, System.EventArgs e)
		{
            try
            {
                MyRegistry.RegistryKey registryKey=MyRegistry.Registry.LocalMachine.OpenSubKey("ControlPanel\\ExtendedPhone",true);
                string smsabc="";
                // Commas go only between cells, so splitting the value gives back exactly 36
                // fields. An empty cell becomes an empty field, which keeps every later cell in
                // its position.
                for(int loop=0;loop<36;loop++)
                {
                    smsabc=smsabc+this.smsAbc[loop].Text;
                    if(loop<35)
                    {
                        smsabc=smsabc+',';
                    }
                }
                registryKey.SetValue("otherSms",smsabc);
                registryKey.Close();
                MessageBox.Show("Configuration Saved.","Saved",MessageBoxButtons.OK,MessageBoxIcon.Information,MessageBoxDefaultButton.Button1);
            }
            catch
            {
                MessageBox.Show("Registry Corrupted" , "Error",MessageBoxButtons.OK,MessageBoxIcon.Warning ,MessageBoxDefaultButton.Button1);
                this.Dispose();
                this.Close();
                System.Windows.Forms.Application.Exit() ;
            }
		}

		private void toolBar1_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
            // The only toolbar button closes the form without saving, so unsaved edits are
            // dropped.
            this.Dispose();
            this.Close();
		}

		private void inpSIP_EnabledChanged(object sender, System.EventArgs e)
		{
		
		}
	}
}
