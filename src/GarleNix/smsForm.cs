/*
 * Shows a full-screen SMS composer with an on-screen keyboard. The load handler builds a 6-by-6
 * grid of character keys plus Caps, Space, Backspace and Lang keys on a panel. Each key adds to or
 * edits the message box, and Send passes the number and text to the device SMS API. Key labels
 * come from Global.global.abcFull and, for the first ten keys in caps mode, from
 * Global.global.capsAbc; the Lang key reloads both from the registry. Send, Dismiss and the F23
 * key all dispose and close the form, then call Global.global.showParent.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using OpenNETCF.Windows.Forms;
using MyRegistry;



namespace GarleNix
{
	public class smsForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label num;
		private System.Windows.Forms.TextBox txt;
		/// <summary>
		/// Indices 0-35 are the character keys in row-major order, and 36-39 are CpsL, Space, BkSp
		/// and Lang. goTxt relies on these positions matching the order in which the keys were
		/// added to panel1.
		/// </summary>
		public OpenNETCF.Windows.Forms.ButtonEx[] qwerty;
		private System.Windows.Forms.Label label1;
		/// <summary>
		/// When true, keys 0-9 show capsAbc characters and two-letter keys type their first
		/// character.
		/// </summary>
		private bool capsFlag = false;
		private string number;
		/// <summary>
		/// Holds capsAbc split into characters; only its first ten entries are read.
		/// </summary>
		private char[] ch;
		private OpenNETCF.Windows.Forms.ButtonEx send;
		private System.Windows.Forms.Panel panel1;
		private OpenNETCF.Windows.Forms.ButtonEx button1;

		private System.Windows.Forms.ContextMenu contextMenu1;
	
		public smsForm(string numberr)
		{
			// The number is only trimmed here. Inner spaces are stripped for display in the load
			// handler and again when sending.
			number = numberr.Trim();
			InitializeComponent();
		}

		 protected override void Dispose(bool disposing )
          {

			base.Dispose (disposing);

		  }


		private void InitializeComponent()
		{

			
			this.num = new System.Windows.Forms.Label();
			this.txt = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.panel1 = new System.Windows.Forms.Panel();
		
			// 
			// num
			// 
			this.num.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
			this.num.Parent = this;
			this.num.Bounds = new System.Drawing.Rectangle(25, 7, 120, 22);
			// 
			// txt
			// 
			this.txt.Parent = this;
			this.txt.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
			this.txt.Bounds = new System.Drawing.Rectangle(0, 30, 240, 65);
			this.txt.MaxLength = 170;
			this.txt.Multiline = true;
			this.txt.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txt.Text = "";
			// 
			// label1
			// 
			this.label1.Parent = this;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
			this.label1.Bounds = new System.Drawing.Rectangle(0, 5, 22, 25);
			this.label1.Text = "To:";
			// 
			// contextMenu
			// 
			this.contextMenu1.Popup += new EventHandler(this.contextMenu1_Popup);
		
			// 
			// panel1
			// 
			this.panel1.Parent = this;
			this.panel1.Bounds = new System.Drawing.Rectangle(0, 95, 240, 225);
			// 
			// smsForm
			// 
			this.Text = "SMS";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Load += new System.EventHandler(this.smsForm_Load);
		}

		/// <summary>
		/// Builds Send, Dismiss and the keyboard when the form loads. Every key loads its own
		/// copies of the btn.gif and btnd.gif skin bitmaps from Global.global.path.
		/// </summary>
		private void smsForm_Load (object sender, EventArgs e)
		{
			send = new OpenNETCF.Windows.Forms.ButtonEx();
			button1 = new OpenNETCF.Windows.Forms.ButtonEx();
			send.Bounds = new Rectangle(146, 0, 45, 30);
			send.Text = "Send";
			send.BackgroundImage = new Bitmap(Global.global.path + "Skin/btn.gif");
			send.BackgroundImagePressed = new Bitmap(Global.global.path + "Skin/btnd.gif");
			send.ForeColor = Color.FromArgb(255, 255, 255);
			send.Click += new EventHandler(this.snd);
			send.Parent = this;
			button1.Bounds = new Rectangle(192, 0, 48, 30);
			button1.Text = "Dismiss";
			button1.BackgroundImage = new Bitmap(Global.global.path + "Skin/btn.gif");
			button1.BackgroundImagePressed = new Bitmap(Global.global.path + "Skin/btnd.gif");
			button1.ForeColor = Color.FromArgb(255, 255, 255);
			button1.Click += new EventHandler(this.button1_Click);
			button1.Parent = this;
			
			int A = 0;
			num.Text = number.Replace(" ", "");			
			// Sized for 36 grid keys plus the four special keys filled in below.
			qwerty = new OpenNETCF.Windows.Forms.ButtonEx[40];

					for (int y = 0; y < 6; y++)
				{
					for (int x = 0; x < 6; x++)
					{

						qwerty[A] = new OpenNETCF.Windows.Forms.ButtonEx();
						// A / 6 equals y here, so key A sits at column x, row y. For example, A =
						// 13 gives x = 1 and y = 2, so its bounds are (40, 64, 40, 32). Six rows
						// of 32 pixels end at y = 192, just above the special keys at 193.
						qwerty[A].Bounds = new Rectangle((x * 40), (A / 6) * 32, 40, 32);
						qwerty[A].ForeColor = Color.FromArgb(255, 255, 255);
						qwerty[A].BackgroundImage = new Bitmap(Global.global.path + "Skin/btn.gif");
						qwerty[A].BackgroundImagePressed = new Bitmap(Global.global.path + "Skin/btnd.gif");
						qwerty[A].BorderStyle = BorderStyle.None;
						qwerty[A].Font = new Font("Comic Sans MS", 12, FontStyle.Bold);
						// All 36 grid keys share goTxt, which finds the pressed key by its index
						// among panel1's controls.
						qwerty[A].Click += new EventHandler(this.goTxt);
						qwerty[A].Parent = panel1;
						A = A + 1;

					}
				
				}

				// Labels every grid key from abcFull, so abcFull needs at least 36 entries.
				getBtnText();
			
				qwerty[36] = new OpenNETCF.Windows.Forms.ButtonEx();
                qwerty[36].Bounds = new Rectangle(0, 193, 42, 31);                  
				qwerty[36].ForeColor = Color.FromArgb(255, 255, 255);
				qwerty[36].BorderStyle = BorderStyle.None;
				qwerty[36].BackgroundImage = new Bitmap(Global.global.path + "Skin/btn.gif");
				qwerty[36].BackgroundImagePressed = new Bitmap(Global.global.path + "Skin/btnd.gif");
				qwerty[36].Text = "CpsL";
				qwerty[36].Font = new Font("Comic Sans MS", 12, FontStyle.Bold);
				qwerty[36].Click += new EventHandler (this.caps);
    			qwerty[36].Parent = panel1;
				
				qwerty[37] = new OpenNETCF.Windows.Forms.ButtonEx();
				qwerty[37].Bounds = new Rectangle(42, 193, 75, 31);
				qwerty[37].ForeColor = Color.FromArgb(255, 255, 255);
				qwerty[37].Font = new Font("Comic Sans MS", 12, FontStyle.Bold);
				qwerty[37].BorderStyle = BorderStyle.None;
				qwerty[37].BackgroundImage = new Bitmap(Global.global.path + "Skin/btn.gif");
				qwerty[37].BackgroundImagePressed = new Bitmap(Global.global.path + "Skin/btnd.gif");
				qwerty[37].Text = "Space";
				qwerty[37].Click += new EventHandler (this.space);
				qwerty[37].Parent = panel1;

				qwerty[38] = new OpenNETCF.Windows.Forms.ButtonEx();
				qwerty[38].Bounds = new Rectangle (115, 193, 75, 31);
				qwerty[38].ForeColor = Color.FromArgb(255, 255, 255);
				qwerty[38].Font = new Font("Comic Sans MS", 12, FontStyle.Bold);
				qwerty[38].BorderStyle = BorderStyle.None;
				qwerty[38].BackgroundImage = new Bitmap(Global.global.path + "Skin/btn.gif");
				qwerty[38].BackgroundImagePressed = new Bitmap(Global.global.path + "Skin/btnd.gif");
				qwerty[38].Text = "BkSp";
				// Opening this context menu clears the whole message (see contextMenu1_Popup),
				// while a plain click deletes one character.
				qwerty[38].ContextMenu = contextMenu1;
				qwerty[38].Click += new EventHandler (this.bak);
				qwerty[38].Parent = panel1;

				qwerty[39] = new OpenNETCF.Windows.Forms.ButtonEx();
				qwerty[39].Bounds = new Rectangle (190, 193, 50, 31);
				qwerty[39].ForeColor = Color.FromArgb(255, 255, 255);
				qwerty[39].Font = new Font("Comic Sans MS", 12, FontStyle.Bold);
				qwerty[39].BorderStyle = BorderStyle.None;
				qwerty[39].BackgroundImage = new Bitmap(Global.global.path + "Skin/btn.gif");
				qwerty[39].BackgroundImagePressed = new Bitmap(Global.global.path + "Skin/btnd.gif");
				qwerty[39].Text = "Lang";
				qwerty[39].Click += new EventHandler (this.language);
				qwerty[39].Parent = panel1;
			
			

		}	
	

        private void getBtnText()
		{
			for (int i = 0; i < 36; i++)
			{
			qwerty[i].Text = Global.global.abcFull[i];	
			}
		
		}

		/// <summary>
		/// Relabels only keys 0-9. Lower case restores abcFull[0..9], and caps mode takes
		/// characters 0-9 of capsAbc, which must hold at least ten. Keys 10-35 keep their labels,
		/// and goTxt picks the case when typing.
		/// </summary>
		private void loadAbc()
		{

        if (capsFlag == false)
		{
			for (int i = 0; i < 10; i++)
			{
				qwerty[i].Text = Global.global.abcFull[i];
			}
		}

		else
		{
			ch = Global.global.capsAbc.ToCharArray();

			for (int i = 0; i < 10; i ++)
			{
				qwerty[i].Text =  Convert.ToString(ch[i]);
			}
		}


		}

		/// <summary>
		/// Flips Global.global.whichAbcSms between "engSms" and "otherSms". It then reads that
		/// value as a comma-separated list of key labels, plus "capsSigns", from
		/// ControlPanel\ExtendedPhone under the local machine key.
		/// </summary>
		private void language (object sender, EventArgs e)
		{
			try
			{
				RegistryKey rKey = Registry.LocalMachine.OpenSubKey(@"ControlPanel\ExtendedPhone");
					
				if (Global.global.whichAbcSms == "engSms")
					{
					Global.global.whichAbcSms = "otherSms";
					}
					else
					{
					Global.global.whichAbcSms = "engSms";
					}
				   // The name is switched before the read, so if the read fails the global already
				   // names the other alphabet.
				   string s = rKey.GetValue(Global.global.whichAbcSms).ToString();
				   Global.global.abcFull = s.Split(',');
				   Global.global.capsAbc = rKey.GetValue("capsSigns").ToString();
				   rKey.Close();
                   getBtnText();
				   // Keys 0-9 follow the caps state, which the switch keeps.
				   loadAbc();
				   panel1.Update();
			}
			catch
			{
				// Any exception while reading, such as from a null key or value, lands here, and
				// the whole application exits.
				MessageBox.Show("Registry corrupted.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
				this.Dispose();
                this.Close(); 
				Application.Exit();
				
			}
		
		}

		private void caps(object sender, EventArgs e)
		{
            sound.Sound.Play("\\Windows\\Voicebeep.wav");

			// Toggles capsFlag and draws CpsL red while caps is on.
			if (capsFlag == false)
			{
			  qwerty[36].ForeColor = Color.FromArgb(255, 0, 0);
			  capsFlag = true;
			}
			else
			{
			  qwerty[36].ForeColor = Color.FromArgb(255, 255, 255);
			  capsFlag = false;
			}

			loadAbc();
		}

		private void bak(object sender, EventArgs e)
		{
            sound.Sound.Play("\\Windows\\Voicebeep.wav");
			// An empty message is left unchanged.
			if (txt.Text.Length > 0)
			{
				txt.Text = txt.Text.Remove(txt.Text.Length - 1, 1);
			}
		}

		private void space(object sender, EventArgs e)
		{
			sound.Sound.Play("\\Windows\\Voicebeep.wav");
			// When the word ends in one of the Hebrew letters kaf, mem, nun, pe or tsadi, that
			// letter is swapped for its final form before the space is added. Any other last
			// character, or an empty box, just gets the space.
			if (txt.Text.Length > 0)
			{
			switch (txt.Text.Substring(txt.Text.Length - 1, 1))
			{
				case "כ" :
				{
				txt.Text = txt.Text.Remove(txt.Text.Length - 1, 1);
				txt.Text += "ך";
				break;
				}

				case "מ" :
				{
				txt.Text = txt.Text.Remove(txt.Text.Length - 1, 1);
				txt.Text += "ם";
				break;
				}

				
				case "נ" :
				{
					txt.Text = txt.Text.Remove(txt.Text.Length - 1, 1);
					txt.Text += "ן";
					break;
				}

				case "פ" :
				{
					txt.Text = txt.Text.Remove(txt.Text.Length - 1, 1);
					txt.Text += "ף";
					break;
				}

				case "צ" :
				{
					txt.Text = txt.Text.Remove(txt.Text.Length - 1, 1);
					txt.Text += "ץ";
					break;
				}
			}
			}
			txt.Text += " ";
			txt.Update();
		}

		private void goTxt (object sender, EventArgs e)
		{

			txt.ScrollToCaret();
			sound.Sound.Play("number.wav");
            // The keys were added to panel1 in array order and nothing else is placed on the
            // panel, so this control index equals the qwerty index.
            int index = panel1.Controls.IndexOf((OpenNETCF.Windows.Forms.ButtonEx)sender);
					
			// Keys 0-9 and single-character labels insert their whole text. From key 10 on, a
			// two-character label such as "Xx" types "X" in caps mode and "x" otherwise.
			if ((index > 9) && ((qwerty[index].Text.Length) > 1))
				{
				if (capsFlag == true)
				{
					txt.Text += qwerty[index].Text.Substring(0, 1);
				
				}
				else
				{
				
				txt.Text += qwerty[index].Text.Substring(1, 1);
				}
				}
				else
				{
				txt.Text += qwerty[index].Text;
				}
			txt.Focus();
				
			

		}


		private void snd (object sender, EventArgs e)
		{
			sound.Sound.Play("\\Windows\\Voicebeep.wav");
			// Spaces are dropped, and a leading '+' becomes the "00" prefix, so "+1" is sent as
			// "001". Every '+' in the number is replaced, not only the first.
			Microsoft.Wireless.SMS.SendMessage(number.Replace(" ", "").Replace("+", "00"), txt.Text);
				this.Dispose();
                this.Close(); 
				Global.global.showParent();
		}

		private void button1_Click (object sender, EventArgs e)
		{
				this.Dispose();
                this.Close(); 
				Global.global.showParent();
		}

		protected override void OnKeyDown(KeyEventArgs e)
        {
            Keys key = e.KeyCode;
            // The F23 hardware key closes the form the same way Dismiss does.
            if(key == Keys.F23)
            {
                this.Dispose(); 
                this.Close(); 
                Global.global.showParent();
                
            }

            base.OnKeyDown(e);

        }


				private void contextMenu1_Popup(object sender, EventArgs e)
		{
			txt.Text = "";

		}

		 

		
	}
}
