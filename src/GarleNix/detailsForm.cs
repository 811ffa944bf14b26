/*
 * Shows one contact parsed from a comma-separated string: the first two fields form the heading,
 * and the next three become mobile, home and work number labels, each with a call button on the
 * left and an SMS button on the right. The constructor only splits the string, and the Load
 * handler builds the rows the click handlers depend on. The call and SMS handlers find a clicked
 * button's label by the button's position in its panel, strip the label's suffix, hand off the
 * number and return to the parent. The toolbar button starts the address book.
 */
using OpenNETCF.Windows.Forms;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using sound;


namespace GarleNix
{
	public class detailsForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label[] contDetText;

		private System.Windows.Forms.Panel mainPanel;

		public ButtonEx[] contDetButton;
        public ButtonEx[] smsButton;
		private System.Windows.Forms.Button close;
        
		private System.Windows.Forms.ToolBar toolBar1;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.ToolBarButton toolBarButton1;
		private System.Windows.Forms.Label name;
		private System.Windows.Forms.Panel numPanel;
		private System.Windows.Forms.Panel smsPanel;

		string[] contact = new string[5];

		char[] ch;
		string delim = ",";

		public detailsForm(string str)
		{
			//Required for Win Form designer Support.
			
			InitializeComponent();

			ch = delim.ToCharArray();

			// Split replaces the five-element array. The Load handler reads indexes 0 to 4, so a
			// string with fewer than five fields throws there, and any extra fields are ignored.
			contact = str.Split(ch[0]);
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(detailsForm));
			this.mainPanel = new System.Windows.Forms.Panel();
			this.close = new System.Windows.Forms.Button();
			this.toolBar1 = new System.Windows.Forms.ToolBar();
			this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
			this.imageList1 = new System.Windows.Forms.ImageList();
			this.name = new System.Windows.Forms.Label();
			this.numPanel = new System.Windows.Forms.Panel();
			this.smsPanel = new System.Windows.Forms.Panel();
			// 
			// mainPanel
			// 
			this.mainPanel.BackColor = System.Drawing.Color.Transparent;
			this.mainPanel.Bounds = new System.Drawing.Rectangle(47, 48, 140, 180);
			// 
			// close
			// 
			this.close.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.5F, System.Drawing.FontStyle.Bold);
			this.close.Bounds = new System.Drawing.Rectangle(88, 232, 56, 32);
			this.close.Text = "Close";
			this.close.Click += new System.EventHandler(this.close_Click);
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
			this.imageList1.ImageSize = new System.Drawing.Size(20, 15);
			// 
			// name
			// 
			this.name.Font = new System.Drawing.Font("Comic Sans MS", 17F, System.Drawing.FontStyle.Underline);
			this.name.ForeColor = System.Drawing.SystemColors.Highlight;
			this.name.Bounds = new System.Drawing.Rectangle(10, 8, 220, 30);
			this.name.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// numPanel
			// 
			this.numPanel.Bounds = new System.Drawing.Rectangle(0, 48, 47, 180);
			// 
			// smsPanel
			// 
			this.smsPanel.Bounds = new System.Drawing.Rectangle(187, 48, 50, 180);
			// 
			// close
			// 
			this.close.Parent = this;
			// 
			// smsPanel
			// 
			this.smsPanel.Parent = this;
			// 
			// smsPanel
			// 
			this.smsPanel.Parent = this;
			// 
			// numPanel
			// 
			this.numPanel.Parent = this;
			// 
			// name
			// 
			this.name.Parent = this;
			// 
			// mainPanel
			// 
			this.mainPanel.Parent = this;
			// 
			// toolBar1
			// 
			this.toolBar1.Parent = this;
			this.ClientSize = new System.Drawing.Size(240, 289);
			this.Text = "Details";
			this.Load += new System.EventHandler(this.detailsForm_Load);

		}
		#endregion

		private void detailsForm_Load(object sender, System.EventArgs e)
		{
			contDetText = new System.Windows.Forms.Label[3];

			string suff = " ";

			for(int i = 0;i<3;i++)
			{
				this.contDetText[i] = new System.Windows.Forms.Label();

				this.contDetText[i].TextAlign = System.Drawing.ContentAlignment.TopRight;
				// Rows are 63 pixels apart, the same step the call and SMS buttons use, so each
				// label lines up with its two buttons.
				this.contDetText[i].Bounds = new Rectangle(3,18+(63*i),137,40);

				switch(i)
				{
					case 0:
						suff = "(m)";
						break;
					case 1:
						suff = "(h)";
						break;
					case 2:
						suff = "(w)";
						break;
				}

				// The suffix is always three characters, which the handlers rely on to remove it
				// again; for example "5551234" is shown as "5551234(m)".
				this.contDetText[i].Text = contact[2+i]+suff;

				this.contDetText[i].Parent = mainPanel;
			}	

			contDetButton = new ButtonEx[3];

            string path = Global.global.path;

			for(int i = 0; i<3;i++)
			{
				contDetButton[i] = new ButtonEx();
				contDetButton[i].Bounds = new Rectangle(5,10+(63*i),40,40);
				
				contDetButton[i].BorderStyle = BorderStyle.None;

				contDetButton[i].Click += new EventHandler(makeCall);
				// Adding the buttons in order i makes each button's index in numPanel.Controls
				// equal its label index, which is how makeCall finds the number.
				contDetButton[i].Parent = numPanel;

			}
							
		
			contDetButton[0].BackgroundImage = new Bitmap(path + "Skin/mob.jpg");
			contDetButton[1].BackgroundImage = new Bitmap(path + "Skin/home.jpg");
			contDetButton[2].BackgroundImage = new Bitmap(path + "Skin/business.jpg");


			ButtonEx[] smsButtons = new ButtonEx[3];

			for(int i = 0; i<3;i++)
			{
				smsButtons[i] = new ButtonEx();

				smsButtons[i].BorderStyle = BorderStyle.Fixed3D;

				smsButtons[i].Bounds = new Rectangle(8,10+(63*i),40,40);

				smsButtons[i].Font = new Font("Comic Sans MS",10,FontStyle.Bold);

				smsButtons[i].Text = "SMS";

				smsButtons[i].Click += new EventHandler(sendSms);

				// The same ordering lets sendSms map an index in smsPanel.Controls to a label.
				smsButtons[i].Parent = smsPanel;

			}

			
			name.Text = contact[0]+" "+contact[1];


		}

		private void sendSms(object sender, System.EventArgs e)
		{
			int n = smsPanel.Controls.IndexOf((ButtonEx) sender);

			string number = contDetText[n].Text.Trim();
			
			// An empty field leaves only the suffix, such as "(m)", which is three characters, so
			// anything shorter than four means there is no number.
			if(number.Length<4)
			{
				MessageBox.Show("No number.", "Empty number", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button3);
				return;
			}

			
			
			smsForm sForm = new smsForm(number.Remove(number.Length-3,3));
			sForm.Show();
			Dispose();
			Close();
			Global.global.showParent();
		}

		private void makeCall(object sender, System.EventArgs e)
		{
			int n = numPanel.Controls.IndexOf((ButtonEx) sender);

			string number = contDetText[n].Text;

			// Because the suffix adds three characters, this rejects an empty field and also
			// numbers of one or two characters.
			if(number.Length>5)
			{
				sound.Sound.Play(Global.global.path + "quikdial.wav");

				// Removing the last three characters strips the suffix, so "5551234(m)" dials
				// "5551234".
				Microsoft.Wireless.Phone.MakeCall(number.Remove(number.Length-3,3));
				Dispose();
				Close();
				Global.global.showParent();
			}
			else
				MessageBox.Show("You Can't dial a blank number","Empty",MessageBoxButtons.OK,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button2);

		}

		private void close_Click(object sender, System.EventArgs e)
		{
			// Closing, pressing F23, and a successful call or SMS all use this sequence of
			// Dispose, Close, then showing the parent.
			Dispose();
			Close();
			Global.global.showParent();
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			Keys k = e.KeyCode; 

			switch(k)
			{
				case Keys.F23:
						Dispose();
						Close();
						Global.global.showParent();
					break;
			}
			base.OnKeyDown(e);
		}

		private void toolBar1_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			string exeFile = @"addrbook.exe";

			openContacts.ProcessInfo proc = new openContacts.ProcessInfo();
			// On failure the error code from openContacts.GetLastError is shown, and the form
			// stays open either way.
			if(!openContacts.CreateProcess(exeFile, "", proc))
			{
				MessageBox.Show("Failed! System Error = " + openContacts.GetLastError().ToString());
			}
		
		}

		
	}
}
