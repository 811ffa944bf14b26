/*
 * Runs a phone dialer form that searches contacts as digits are typed. On load it checks a
 * registry trial flag, starts a worker that loads configuration, builds the dial pad and three
 * contact buttons, and shows the most recent call. A second worker copies the contacts that have a
 * phone number into myListFull under a lock. Each digit key appends a character and calls
 * queryList, which fills myTempList and the name buttons with contacts whose first (or optionally
 * last) name fits the typed keys letter by letter. Up and Down page through the matches three at a
 * time, and the Call button dials either the typed number or the last call's number.
 */
namespace GarleNix
{
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Windows.Forms;
    using PocketOutlook;
    using OpenNETCF.Windows.Forms;
	using OpenNETCF.Drawing;
	using clipboard;
    using MyRegistry;
    using sound;
	using callLog;
    using System.Threading;
	/// <summary>
	/// Main window and entry point; it holds all dialer state and does the contact matching on the
	/// UI thread.
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
        /// <summary>
        /// Passed to GetDefaultFolder in lddCont to pick the folder whose items are read as
        /// contacts.
        /// </summary>
        private const int folderContactsConst = 10;
        private int startTickCount, endTickCount, timeTaken;
        /// <summary>
        /// Time of day of the last call already shown; showLastCall compares it to the newest log
        /// entry to skip rebuilding the labels.
        /// </summary>
        private string lastCallTimeFlag;
        /// <summary>
        /// Contacts that matched the last search, in myListFull order; nameClick looks the pressed
        /// name up here.
        /// </summary>
        private ArrayList myTempList = new ArrayList();
        /// <summary>
        /// Outlook session; lddCont logs on and off around each load, and Dispose logs off again.
        /// </summary>
        private PocketOutlook.Application app = new PocketOutlook.Application();
        private PocketOutlook.ItemCollection poicContactsCollection;
        private PocketOutlook.Contact pa;
        /// <summary>
        /// contactPadIndex is the zero-based page of three names on screen; contactPadSize is the
        /// number of pages, the match count divided by three and rounded up.
        /// </summary>
        public int contactPadIndex = 0, contactPadSize = 0;
        /// <summary>
        /// Trimmed full names of the current matches, indexed the same as myTempList, used for
        /// paging.
        /// </summary>
        private string[] namesString;
        /// <summary>
        /// When true, digit keys append without searching; it is set by *, # and +, by a paste
        /// holding those characters, and by a search with no matches.
        /// </summary>
        private Boolean disbleSearch = false;
        /// <summary>
        /// Position of the pressed key in numPad.Controls, which is also its btnArray and abc
        /// index.
        /// </summary>
        private int index;
        private System.Windows.Forms.Panel lastCallPanel;
        private System.Windows.Forms.Label lastCallTxt;
        private System.Windows.Forms.Label contactTxt;
        private System.Windows.Forms.Label lastCallTimeTxt;
        private System.Windows.Forms.Label lastCallTime;
        private System.Windows.Forms.Label Operator;
        private System.Windows.Forms.Label numName;
        private System.Windows.Forms.Label Logo;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label phoneNum;
        private System.Windows.Forms.Panel numPad;
        /// <summary>
        /// Every contact that has a phone number; also serves as the lock object shared by lddCont
        /// and queryList.
        /// </summary>
        public System.Collections.ArrayList myListFull = new System.Collections.ArrayList();
        /// <summary>
        /// Fourteen buttons: 0 to 9 are digit keys, 10 is Call, 11 is #, 12 is *, 13 is backspace.
        /// </summary>
        ButtonEx[] btnArray;
        private System.Windows.Forms.Panel contactsPad;
        /// <summary>
        /// The three contact slots; each Tag holds the full name that nameClick matches, and each
        /// Text holds the two-line label.
        /// </summary>
        ButtonEx[] namesArray;
        private System.Windows.Forms.ContextMenu contextMenu1;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem sett;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.MenuItem help;
        private System.Windows.Forms.MenuItem menuItem4;
        private System.Windows.Forms.ContextMenu contextMenu2;

		/// <summary>
		/// Designer container; Dispose logs off Outlook only when this is not null.
		/// </summary>
		private System.ComponentModel.Container components = null;
		
		public Form1()
		{
			InitializeComponent();
		}
		
		protected override void Dispose( bool disposing )
		{
			// The Outlook logoff runs only on explicit disposal, not from the finalizer path.
			if( disposing && components != null )
			{
				app.Logoff();
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		
		/// <summary>
		/// Entry point; runs the message loop until the form closes or Application.Exit is called.
		/// </summary>
		static void Main() 
		{
			System.Windows.Forms.Application.Run(new Form1());
		}
		/// <summary>
		/// Creates the menus only; all other controls are built in Form1_Load, after the
		/// registration check.
		/// </summary>
		private void InitializeComponent()
		{
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.contextMenu2 = new System.Windows.Forms.ContextMenu();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.help = new System.Windows.Forms.MenuItem();
			this.sett = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.contextMenu1.Popup += new System.EventHandler(this.contextMenu1_Popup);
			this.contextMenu2.Popup += new System.EventHandler(this.contextMenu2_Popup);
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			this.menuItem1.MenuItems.Add(this.menuItem3);
			this.menuItem1.MenuItems.Add(this.menuItem4);
			this.menuItem1.MenuItems.Add(this.help);
			this.menuItem1.MenuItems.Add(this.sett);
			this.menuItem1.MenuItems.Add(this.menuItem2);
			this.menuItem1.Text = "Tools";
			this.menuItem3.Text = "Reload Contacts";
			this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
			this.help.Text = "Help";
			this.help.Click += new System.EventHandler(this.help_Click);
			this.sett.Text = "Settings";
			this.sett.Click += new System.EventHandler(this.setings);
			this.menuItem2.Text = "Exit";
			this.menuItem2.Click += new System.EventHandler(this.exit_Click);
			this.menuItem4.Text = "Call Timers";
			this.menuItem4.Click += new System.EventHandler(this.menuItem4_Click);
			this.ClientSize = new System.Drawing.Size(240, 274);
			this.Menu = this.mainMenu1;
			this.Text = "ExtPhone";
			this.Load += new System.EventHandler(this.Form1_Load);
		}
		
		
		/// <summary>
		/// Lays out the labels and panels by hand. panel1, which holds the typed number, and
		/// lastCallPanel overlap, and the other methods show one and hide the other.
		/// </summary>
		private void loadControls()
		{

            //logo
            Logo = new System.Windows.Forms.Label();
			Logo.Font = new Font("Microsoft Sans Serif", 8, FontStyle.Bold);
			Logo.ForeColor=Color.Red;
			Logo.Bounds = new Rectangle(180,3, 60, 16);
			Logo.Text = "ExtPhone";
			Logo.TextAlign=System.Drawing.ContentAlignment.TopRight;
			Logo.Parent=this;

            panel1 = new System.Windows.Forms.Panel();
            panel1.Bounds = new Rectangle(0, 60, 240, 45);
			panel1.Parent=this;
            
			phoneNum = new System.Windows.Forms.Label();
			phoneNum.Font = new System.Drawing.Font("Comic Sans MS", 17F, System.Drawing.FontStyle.Regular);
			phoneNum.ForeColor = System.Drawing.SystemColors.Highlight;
			phoneNum.Location = new System.Drawing.Point(5, 10);
			phoneNum.Size = new System.Drawing.Size(180, 30);
			phoneNum.TextAlign = System.Drawing.ContentAlignment.TopRight;
			phoneNum.Parent=panel1;

			lastCallPanel = new System.Windows.Forms.Panel();
            lastCallPanel.Bounds = new Rectangle(0, 35, 240, 75);
			lastCallPanel.MouseDown += new MouseEventHandler(lastCallPanel_MouseDown);
			lastCallPanel.Parent=this;

			
			lastCallTxt = new System.Windows.Forms.Label();
            lastCallTxt.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.75F, System.Drawing.FontStyle.Regular);
            lastCallTxt.Bounds = new Rectangle(5,0,80,20);
			lastCallTxt.Parent=lastCallPanel;
			
			Operator = new System.Windows.Forms.Label();
			Operator.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.5F, System.Drawing.FontStyle.Bold);
			Operator.Bounds = new Rectangle(85,0,145,20);
			Operator.Parent=lastCallPanel;
			Operator.TextAlign=System.Drawing.ContentAlignment.TopRight;
			
			contactTxt = new System.Windows.Forms.Label();
            contactTxt.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.75F, System.Drawing.FontStyle.Regular);
            contactTxt.Bounds = new Rectangle(5, 20, 80, 20);
			contactTxt.Text = "Contact Name :";
			contactTxt.Parent=lastCallPanel;


			numName=new System.Windows.Forms.Label();
			numName.Bounds=new Rectangle(85,20,145,20);	
			numName.TextAlign=System.Drawing.ContentAlignment.TopRight;
			numName.Parent=lastCallPanel;

			lastCallTimeTxt = new System.Windows.Forms.Label();
            lastCallTimeTxt.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.75F, System.Drawing.FontStyle.Regular);
            lastCallTimeTxt.Bounds = new Rectangle(5, 40, 60, 20);
			lastCallTimeTxt.Text = "Call Time :";
			lastCallTimeTxt.Parent=lastCallPanel;
			
			lastCallTime = new System.Windows.Forms.Label();
			lastCallTime.Font = new System.Drawing.Font("Microsoft Sans Serif", 8, System.Drawing.FontStyle.Bold);
			lastCallTime.Bounds = new Rectangle(65, 40, 165, 20);
			lastCallTime.TextAlign=System.Drawing.ContentAlignment.TopRight;
			lastCallTime.Parent=lastCallPanel;
			
			numPad = new System.Windows.Forms.Panel();
			numPad.Location = new System.Drawing.Point(0, 107);
			numPad.Size = new System.Drawing.Size(156, 167);
			numPad.Parent=this;
			
			contactsPad = new System.Windows.Forms.Panel();
			contactsPad.Location = new System.Drawing.Point(156, 107);
			contactsPad.Size = new System.Drawing.Size(84, 167);
			contactsPad.Parent=this;

        }

		/// <summary>
		/// Order matters here: loadControls must run before constructButtons and the name buttons,
		/// since these parent into numPad, contactsPad and panel1. showLastCall needs the labels it
		/// fills, and the contact load starts only once the form is visible.
		/// </summary>
		private void Form1_Load(object sender, System.EventArgs e)
		{
            // Assigns as well as tests: the registered flag takes the result of KeyExists, and the
            // trial check and the Register menu apply while not registered.
            if (!(Global.global.registered = KeyExists()))
            {
                // dt holds the day of year saved on first run. For example, dt 100 and today 120
                // gives 20, past the 15-day limit. A negative difference, as when today's number
                // is below the stored one, becomes a large unsigned value and also counts as past
                // the limit.
                RegistryKey registryKey = Registry.LocalMachine.OpenSubKey("ControlPanel\\Phone");
                int t1 = Convert.ToInt32(registryKey.GetValue("dt").ToString());
                int t2 = Convert.ToInt32(DateTime.Now.DayOfYear.ToString());
                if ((uint)(t2 - t1) > 15)
                {
                    RegistrationForm renew = new RegistrationForm();
                    renew.Show();
                    // Returning here leaves the form without controls, and neither worker thread
                    // is started.
                    return;
                }
                else
                {
                    MenuItem reg = new MenuItem();
                    this.mainMenu1.MenuItems.Add(reg);
                    reg.Text = "Register";
                    reg.Click += new System.EventHandler(this.register_Click);
                }
            }

            //get config and skin
            ThreadStart cnfg = new ThreadStart(Global.global.getConfig);
            Thread cnfgThread = new Thread(cnfg);
            cnfgThread.Start();

			this.loadControls();


            // constructButtons fills every slot of this array, so its size must match the 28
            // values in its position table.
            btnArray = new ButtonEx[14];
			this.constructButtons();

            //contacts
			namesArray=new ButtonEx[3];

			// The name slots start at y 0, 40 and 80 and are added after the Call button, so they
			// are children 1 to 3 of contactsPad. nameClick depends on that.
			for(int i=0;i<3;i++)
			{
                namesArray[i] = new ButtonEx();
                namesArray[i].Bounds = new Rectangle(0, i * 40, 84, 41);
				namesArray[i].BackgroundImage=new Bitmap(Global.global.path+"Skin/spd_dlrbtn.gif");
				namesArray[i].TextAlign=OpenNETCF.Drawing.ContentAlignment.MiddleLeft;
				namesArray[i].BackgroundImagePressed=new Bitmap(Global.global.path+"Skin/spd_dlrbtnd.gif");
				namesArray[i].Font = new System.Drawing.Font("Rockwell Condensed", 9.0F, System.Drawing.FontStyle.Bold);
				namesArray[i].ForeColor = System.Drawing.Color.FromArgb(255, 255, 255);
				namesArray[i].BorderStyle=System.Windows.Forms.BorderStyle.None;
				namesArray[i].Click+= new EventHandler(this.nameClick);
				namesArray[i].Parent=contactsPad;
			}
			// Done before Show so the panel choice is settled when the form first paints.
			this.showLastCall();
			this.Show();
            // Contacts load on a worker thread after the form is shown, so searches made before it
            // finishes wait for the whole list.
            ThreadStart job = new ThreadStart(this.lddCont);
            Thread cont = new Thread(job);
            cont.Start();
            // Hooked after the first showing so that coming back to the form resets the typed
            // number and names.
            this.GotFocus += new EventHandler(gotFocus);

		}

		/// <summary>
		/// Tapping the last-call panel pastes a clipboard number of more than three characters.
		/// Spaces and parentheses are removed before each character is checked.
		/// </summary>
		private void lastCallPanel_MouseDown(object sender, MouseEventArgs e)
		{
            if (!clipboard.Clipboard.IsDataAvailable)
                return;


			if (clipboard.Clipboard.GetData().Length > 3)
			{
				string phone=clipboard.Clipboard.GetData().Replace(" ","");
				phone = phone.Replace(")", "");
				phone = phone.Replace("(", "");
                
                char[] chCol;
                chCol = phone.ToCharArray();
                // Digits pass without change, so an all-digit paste leaves disbleSearch as it was.
                // No search is run for the pasted text either way.
                foreach(char ch in chCol)
                {
                    switch(ch)
                    {
                        case '0': break;
                        case '1': break;
                        case '2': break;
                        case '3': break;
                        case '4': break;
                        case '5': break;
                        case '6': break;
                        case '7': break;
                        case '8': break;
                        case '9': break;
                        case '#': disbleSearch = true; break;
                        case '*': disbleSearch = true; break;
                        case '+': disbleSearch = true; break;
                        // Any character other than digits, #, * and + abandons the paste, turns
                        // the search back on and leaves the clipboard untouched.
                        default:
                            disbleSearch = false;
                            return;
                    }
                }

				phoneNum.Text=phone;
				// The clipboard is emptied only after a paste is accepted, so the same text is not
				// pasted again.
				clipboard.Clipboard.SetData("");
				panel1.Show();
				lastCallPanel.Hide();
			}
		}
		
		/// <summary>
		/// Clears the typed number, the name slots and the paging state shown, and brings the last
		/// call back whenever the form regains focus.
		/// </summary>
		private void gotFocus(object sender,EventArgs e)
		{
			phoneNum.Text="";
			disbleSearch=false;

            panel1.Hide();
			lastCallPanel.Show();
			showLastCall();
			for(int i=0;i<3;i++)
			{
				this.namesArray[i].Tag="";
				this.namesArray[i].Text="";
            }

            // Restores the labels of keys 2 to 9 from abc.
            for (int i = 2; i < 10; i++)
			{
				btnArray[i].Text=Global.global.abc[i];
			}
		}

        /// <summary>
        /// Returns the stored phone flag as the registered state. Any failure, such as a missing
        /// key or dt value, falls to the catch, which writes phone 0 and today's day of year as dt.
        /// The trial therefore starts on the first run that finds no value.
        /// </summary>
        private Boolean KeyExists()
        {
            try
            {
                MyRegistry.RegistryKey registryKey = Registry.LocalMachine.OpenSubKey("ControlPanel\\Phone");
                registryKey.GetValue("dt").ToString();
                return Convert.ToBoolean(registryKey.GetValue("phone"));
                
            }
            catch
            {
                DateTime DT = DateTime.Now;
                MyRegistry.RegistryKey registryKey = Registry.LocalMachine.OpenSubKey("ControlPanel\\Phone", true);
                registryKey.SetValue("phone", 0);
                registryKey.SetValue("dt", DT.DayOfYear.ToString());
                return false;
            }
        }
	
		
		
		/// <summary>
		/// Shows the newest call log entry, callLog[0], in lastCallPanel, or falls back to panel1
		/// when there is no log.
		/// </summary>
		private void showLastCall()
		{
            CallLog callLog;
            try
            {
                // If the call log cannot be opened or is empty, the typed-number panel is shown
                // instead of the last call.
                callLog = new CallLog();
                if (callLog.Count == 0)
                    throw new IndexOutOfRangeException();
            }
            catch
            {
                lastCallPanel.Hide();
                this.panel1.Show();
                return;
            }

            // The same start time as the one already shown means the labels still hold this call,
            // so only the panels are switched.
            if (this.lastCallTimeFlag == callLog[0].StartTime.ToLocalTime().TimeOfDay.ToString())
            {
                lastCallPanel.Show();
                this.panel1.Hide();
                return;
            }

            string fName;
            if (callLog[0].Name == null)
            {
                fName = "Unknown Contact";
            }
            else
            {
                fName = callLog[0].Name;
            }

            string number;
            if (callLog[0].Number == null)
            {
                number = "Unknown Number";
            }
            else
            {
                number = callLog[0].Number;
            }

            this.Operator.Text = number;
            // Tag keeps the raw number, which may be null, for call to dial; Text shows the
            // fallback wording.
            this.Operator.Tag = callLog[0].Number;

            this.lastCallTxt.Text = "Last Call (" + callLog[0].CallType + "):";

            // Names of 19 to 21 characters get the smaller font. Longer ones keep 20 characters
            // plus "...", so a 25-character name shows as 23.
            if (fName.Length > 18)
            {
                this.numName.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Bold);
                if (fName.Length > 21)
                {
                    fName = fName.Remove(20, fName.Length - 20);
                    fName = fName + "...";
                }
            }
            else
            {
                this.numName.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.5F, System.Drawing.FontStyle.Bold);
            }
            this.numName.Text = fName;

            // The duration is end minus start in minutes and seconds, so an hour and five minutes
            // shows as 65:00.
            TimeSpan length = callLog[0].EndTime.Subtract(callLog[0].StartTime);
            this.lastCallTime.Text =
                callLog[0].StartTime.ToLocalTime().TimeOfDay + " - " +
                callLog[0].EndTime.ToLocalTime().TimeOfDay + " (" +
                String.Format("{0:00}:{1:00}", (int)length.TotalMinutes, length.Seconds) + ")";

            this.lastCallTimeFlag = callLog[0].StartTime.ToLocalTime().TimeOfDay.ToString();
            lastCallPanel.Show();
            this.panel1.Hide();
		}

		
		/// <summary>
		/// The table holds x,y pairs, one per button, read two at a time. For example, pair 0 puts
		/// key 0 at (52,120) and pair 1 puts key 1 at (0,0), giving a grid of 52 by 41 cells with
		/// the top row at 0.
		/// </summary>
		private void constructButtons()
		{
            int[] size = {	52,120,	0,0,52,0,104,0,0,40,52,40,104,40,0,80,52,80,104,80,0,120,104,120,
			0,120,188,6,
                         };
			for(int i=0; i<28; i++, i++)
			{
				btnArray[i/2] = new ButtonEx();
				btnArray[i/2].Bounds = new Rectangle(size[i], size[i+1], 52, 41);
				btnArray[i/2].BorderStyle=System.Windows.Forms.BorderStyle.None;
				btnArray[i/2].BackgroundImage=new Bitmap(Global.global.path+"Skin/number.gif");
				btnArray[i/2].BackgroundImagePressed=new Bitmap(Global.global.path+"Skin/numberd.gif");
				btnArray[i/2].Font = new System.Drawing.Font("Rockwell Condensed", 10.0F, System.Drawing.FontStyle.Bold);
				btnArray[i/2].ForeColor = System.Drawing.Color.FromArgb(255, 255, 255);
				btnArray[i/2].Parent=this.numPad;

				// Only the ten digit keys (i up to 18) take their label from abc, cut to five
				// characters, and get onClick.
				if(i<20)
				{
                    if (Global.global.abc[i / 2].Length > 5)
                    {
                        btnArray[i / 2].Text = Global.global.abc[i / 2].Substring(0, 5);
                    }
                    else
                    {
                        btnArray[i / 2].Text = Global.global.abc[i / 2];
                    }
					btnArray[i/2].Click+= new EventHandler(this.onClick);
				}
            }

			// The key-0 context menu has no items; its Popup handler is used to append "+".
			btnArray[0].ContextMenu=this.contextMenu2;

            // The Call button is moved from numPad to contactsPad at (0,120), below the three name
            // slots, and widened to match them.
            btnArray[10].Click += new EventHandler(this.call);
			btnArray[10].Text="Call";
			btnArray[10].Size=new System.Drawing.Size(84, 41);
			btnArray[10].BackgroundImage=new Bitmap(Global.global.path+"Skin/call.gif");
			btnArray[10].BackgroundImagePressed=new Bitmap(Global.global.path+"Skin/end.gif");
			btnArray[10].Parent=this.contactsPad;

			btnArray[11].Click+= new EventHandler(this.pound);
			btnArray[11].Text="#";
			btnArray[11].Parent=this.numPad;
			
			btnArray[12].Click+= new EventHandler(this.starClick);
			btnArray[12].Text="*";
			btnArray[12].Parent=this.numPad;

            btnArray[13].Click += new EventHandler(this.bkspClick);
			// The backspace context menu has no items; its Popup handler clears the whole entry.
			btnArray[13].ContextMenu=this.contextMenu1;
			btnArray[13].BackgroundImage=new Bitmap(Global.global.path+"Skin/back.gif");
			btnArray[13].BackgroundImagePressed=new Bitmap(Global.global.path+"Skin/backd.gif");
			// Backspace sits at (188,6) inside panel1, beside the typed number, so it is hidden
			// together with panel1.
			btnArray[13].Parent=this.panel1;
		}


		

		private void call(object sender, System.EventArgs e)
		{
			string k=this.phoneNum.Text;
			// While the last call is on screen, Call redials that number instead of the typed
			// text.
			if(this.lastCallPanel.Visible)
			{
				k=(string)this.Operator.Tag;
			}
			Microsoft.Wireless.Phone.MakeCall(k);
		}

		
		private void onClick(object sender, System.EventArgs e)
		{
			// The digit keys were the first ten children added to numPad, so the control position
			// equals the key's btnArray and abc index.
			index=this.numPad.Controls.IndexOf((ButtonEx) sender);
			this.lastCallPanel.Hide();
			this.panel1.Show();
			Sound.Play(Global.global.path+"numbers.wav");

			// The first character of the key's abc entry is what gets typed; the rest of the entry
			// is what queryList matches letters against.
			this.phoneNum.Text+=Global.global.abc[index].Substring(0,1);
			
			if(disbleSearch)
			{
                // When searching is off, the third slot becomes an SMS shortcut, which nameClick
                // recognises by its text.
                namesArray[2].Text = "      SMS";
				return;
			}
			this.queryList();
        }

		private void nameClick(object sender, System.EventArgs e)
		{
			
			// The Call button is child 0 of contactsPad, so subtracting one maps children 1 to 3
			// to slots 0 to 2.
			int i = this.contactsPad.Controls.IndexOf((ButtonEx) sender) - 1;
			
			if(this.namesArray[i].Text.Length>0)
			{
                //send sms
                if (this.namesArray[i].Text.IndexOf("SMS") > -1)
                {
                    smsForm sForm = new smsForm(this.phoneNum.Text);
                    sForm.Show();
                    return;
                }

                sound.Sound.Play(Global.global.path+"numbers.wav");

				string st="";

                // The first contact whose trimmed full name equals the slot's Tag is taken; its
                // comma-joined details go to detailsForm.
                foreach (contactsStruct s in myTempList)
				{
                    st = s.getName().Trim();
                    if (st == this.namesArray[i].Tag.ToString())
                    {
                        st = s.getContact();
                        break;
                    }
                }
				detailsForm dForm = new detailsForm(st);
				dForm.Show();
				return; 
            }
				// An empty slot only beeps.
				sound.Sound.Play("\\Windows\\Voicebeep.wav");
		}
		
		private void bkspClick(object sender, System.EventArgs e)
		{
			sound.Sound.Play("\\Windows\\Voicebeep.wav");
			if(phoneNum.Text.Length>0)
				phoneNum.Text=phoneNum.Text.Substring(0,phoneNum.Text.Length-1);
				
			// Clearing the last character resets the search and brings back the last call;
			// otherwise the shorter text is searched again unless searching is off.
			if(phoneNum.Text.Length==0)
			{
				disbleSearch=false;
                foreach (ButtonEx n in namesArray)
                {
                    n.Text = "";
                }
				this.myTempList.Clear();
				this.showLastCall();
			}
			else
			{
                if (!disbleSearch)
                {
                    this.queryList();
                }
			}
			this.btnArray[13].Invalidate();
		}
		
		private void starClick(object sender, System.EventArgs e)
		{
			this.lastCallPanel.Update();
			this.lastCallPanel.Hide();
			this.panel1.Show();
			sound.Sound.Play("\\Windows\\Voicebeep.wav");
			this.phoneNum.Text+="*";
			// The search converts each typed character to a number to index abc, so after * it
			// stays off until the entry is cleared.
			this.disbleSearch=true;
		}
		
		private void pound(object sender, System.EventArgs e)
		{
			this.lastCallPanel.Update();
			this.lastCallPanel.Hide();
			this.panel1.Show();
			sound.Sound.Play("\\Windows\\Voicebeep.wav");
			this.disbleSearch=true;
			this.phoneNum.Text+="#";
		}

		/// <summary>
		/// Rebuilds myListFull from the contacts folder. It runs on a worker at startup and on the
		/// UI thread from Reload Contacts, where it blocks while a search holds the lock.
		/// </summary>
		private void lddCont()
		{
			// Loads run one at a time, and a search waits for a load to end, so neither sees the
			// list while it is being filled.
			lock(this.myListFull)
			{
				this.myListFull.Clear();
				this.app.Logon();
				this.poicContactsCollection=this.app.GetDefaultFolder(Form1.folderContactsConst).Items;
				for (int i = 0; i < poicContactsCollection.Count; i++)
				{
					// Item is one-based, so loop index i reads item i+1.
					this.pa=this.poicContactsCollection.Item(i+1);

					string fName=pa.FirstName.Trim();
					string lName=pa.LastName.Trim();
					string bNum=pa.BusinessTelephoneNumber;
					string hNum=pa.HomeTelephoneNumber;
					string mNum=pa.MobileTelephoneNumber;
					// Contacts with no mobile, home or business number are left out of the search.
					if(mNum=="" && hNum=="" && bNum=="")
					{
						continue;
					}
					contactsStruct tc=new contactsStruct(fName,lName,mNum,hNum,bNum);
					this.myListFull.Add(tc);
				}
				this.app.Logoff();
			}
		}

		/// <summary>
		/// Rebuilds the matches for the typed number and fills the first page of name slots. Each
		/// typed character picks an abc entry by its digit value, and name letter i must appear in
		/// the entry for typed character i.
		/// </summary>
		private void queryList()
		{
            namesString = null;
            this.myTempList.Clear();
            this.contactPadIndex = 0;
			
			this.namesArray[0].Text="";
			this.namesArray[1].Text="";
			this.namesArray[2].Text="";
			string name;
			int phoneSize=this.phoneNum.Text.Length,i;
			
			string[] numArr=new string[phoneNum.Text.Length];
			for(i=0;i<phoneSize;i++)
			{
				numArr[i]=this.phoneNum.Text.Substring(i, 1);
			}

            // Matching holds the list lock, so a search started while contacts load waits for the
            // load to end.
            lock (myListFull)
            foreach (contactsStruct ct in myListFull)
			{
				int count=0, count2=0;
				name=ct.fName.Trim();

				// A name shorter than the typed number keeps its count at 0, so it cannot match.
				if(name.Length>=phoneSize)
				{
					// count reaches phoneSize only when every position matches. For a 3-digit
					// number that fails at the third letter, count goes 1, 2 and then back to 1,
					// so the contact is rejected.
					for(i=0; i<phoneSize; i++)
					{
                        if (Global.global.abc[Convert.ToInt32(numArr[i])].IndexOf(name.Substring(i, 1).ToLower())>-1)
						{
							count++;
						}
						else
						{
							count--;
							break;
						}
					}
				}

                // With checkByLast set, a contact also matches when its last name fits, checked
                // the same way.
                if (Global.global.checkByLast)
                {
                    name = ct.lName.Trim();

                    if (name.Length >= phoneSize)
                    {
                        for (i = 0; i < phoneSize; i++)
                        {
                            if (Global.global.abc[Convert.ToInt32(numArr[i])].IndexOf(name.Substring(i, 1).ToLower()) > -1)
                            {
                                count2++;
                            }
                            else
                            {
                                count2--;
                                break;
                            }
                        }
                    }

                }

                if (count2 == phoneSize || count == phoneSize)
				{
                    myTempList.Add(ct);
				}
			}
			
			
			int j=0;
            namesString = new string[myTempList.Count];
            // Pages are rounded up: 7 matches give 7 / 3 = 2, plus 1 for the remainder, so 3
            // pages.
            contactPadSize = myTempList.Count / 3;
            if ((myTempList.Count % 3) != 0) contactPadSize++;

            foreach (contactsStruct nms in myTempList)
			{
                namesString[j] = nms.getName().Trim();
				if(j<3)
				{
					int fInd=namesString[j].IndexOf(" ");
					int lInd=namesString[j].LastIndexOf(" ");
					this.namesArray[j].Tag=namesString[j];
					// With more than one space, everything from the first space to the last is
					// removed, and the remaining space becomes a line break. For example, "Aa Bb
					// Cc" shows as "  Aa \n  Cc".
					if(fInd!=lInd)
					{
						this.namesArray[j].Text = "  " + namesString[j].Remove(fInd, lInd - fInd).Replace(" ", " \n  ");
					}
					else
					{
                        this.namesArray[j].Text = "  " + namesString[j].Replace(" ", " \n  ");
					}
				}
				j++;
			}

            // With no match, searching turns off, so further digits only append and show the SMS
            // shortcut.
            if (namesArray[0].Text == "")
            {
                disbleSearch = true;
            }

		}

        protected override void OnKeyDown(KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Up: up(); break;
                case Keys.Down: down(); break;
                // F23 opens an SMS form for a typed number longer than two characters.
                case Keys.F23:
                    {
                        string pNum = phoneNum.Text;
                        if (pNum.Length > 2 )
                        {
                            smsForm dForm = new smsForm(pNum);
                            dForm.Show();
                        }
                        break;
                    }
                case Keys.Right:
                    {
                        break;
                    }
            }

            base.OnKeyDown(e);
        }

        /// <summary>
        /// Moves to the next page. Slots past the last match are emptied, because only the last
        /// page can hold fewer than three names.
        /// </summary>
        public void down()
        {
            if (this.phoneNum.Text.Length < 1)
                return;
            if (this.contactPadIndex < (this.contactPadSize -1))
            {
                this.contactPadIndex++;
                for (int i=0; i < 3; i++)
                {
                    int j = this.contactPadIndex * 3 + i;

                    if(j < namesString.Length)
                    {
                        int fInd = this.namesString[j].IndexOf(" ");
                        int lInd = this.namesString[j].LastIndexOf(" ");
                        this.namesArray[i].Tag = this.namesString[j].Trim();
                        if(fInd!=lInd)
							{
                                this.namesArray[i].Text = "  " + this.namesString[j].Remove(fInd, lInd - fInd).Replace(" ", " \n  ");
							}
							else
							{
                                this.namesArray[i].Text = "  " + this.namesString[j].Replace(" ", " \n  ");
							}
                    }
                    else
                    {
                        this.namesArray[i].Tag = "";
                        this.namesArray[i].Text = "";
                    }
                }
            }
        }

        public void up()
        {
            if (this.phoneNum.Text.Length < 1)
                return;
            // Pages before the last are always full, so indexes on an earlier page never run past
            // namesString.
            if ((this.contactPadSize > 1) && (this.contactPadIndex > 0))
            {
                this.contactPadIndex--;
                for (int i=0; i < 3; i++)
                {
                    int j = this.contactPadIndex * 3 + i;

                    int fInd = this.namesString[j].IndexOf(" ");
                    int lInd = this.namesString[j].LastIndexOf(" ");
                    this.namesArray[i].Tag = this.namesString[j].Trim();
                    if(fInd!=lInd)
						{
                            this.namesArray[i].Text = "  " + this.namesString[j].Remove(fInd, lInd - fInd).Replace(" ", " \n  ");
						}
						else
						{
                            this.namesArray[i].Text = "  " + this.namesString[j].Replace(" ", " \n  ");
						}
                }
            }
        }
		private void exit_Click(object sender, System.EventArgs e)
		{
			// The form is disposed before Close, which also logs off Outlook, and then the message
			// loop is ended.
			this.Dispose();
			this.Close();
			System.Windows.Forms.Application.Exit();
		}

        private void register_Click(object sender, System.EventArgs e)
        {
            RegistrationForm regForm = new RegistrationForm();
            regForm.Show();
        }

		private void setings(object sender, System.EventArgs e)
		{
			config cForm = new config();
			cForm.Show();
		}

		private void menuItem3_Click(object sender, System.EventArgs e)
		{
			// Runs the load on the UI thread, so the beep plays only after all contacts are read.
			this.lddCont();
			sound.Sound.Play("\\Windows\\Voicebeep.wav");
		}

		private void help_Click(object sender, System.EventArgs e)
		{
			openContacts.ProcessInfo procInfo1 = new openContacts.ProcessInfo();

			// Opens the help page in the browser through a native process call and shows the
			// system error code if that fails.
			if(!openContacts.CreateProcess("iexplore.exe", "\\Windows\\ExtPhoneHelp.htm", procInfo1))
			{
				MessageBox.Show("Failed! System Error = " + openContacts.GetLastError().ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
			}

		}

		/// <summary>
		/// Raised from the backspace key's context menu; it clears the typed number and the names
		/// and shows the last call again.
		/// </summary>
		private void contextMenu1_Popup(object sender, System.EventArgs e)
		{
			this.disbleSearch=false;
			this.phoneNum.Text="";
            foreach (ButtonEx n in namesArray)
			{
                n.Text = "";
			}
			this.showLastCall();
		}

		private void contextMenu2_Popup(object sender, System.EventArgs e)
		{
			// Raised from the key-0 context menu; "+" cannot be searched, so searching turns off.
			this.phoneNum.Text+="+";
			this.lastCallPanel.Hide();
			this.panel1.Show();
			this.disbleSearch=true;
        }

        private void menuItem4_Click(object sender, EventArgs e)
        {
            timers t = new timers();
            t.Show();
        }

        /// <summary>
        /// Holds one contact's names and three numbers. getName joins the first and last names with
        /// a space, which callers trim when the last name is empty, and getContact joins all five
        /// fields with commas for detailsForm.
        /// </summary>
        public struct contactsStruct
        {
            public string fName, lName;
            private string mobile, home, work;
            public contactsStruct(string fname, string lname, string mob, string hom, string bus)
            {
                fName = fname; lName = lname; mobile = mob; home = hom; work = bus;
            }
            public string getName()
            {
                string str = fName + " " + lName;
                return str;
            }
            public string getContact()
            {
                string str = fName + "," + lName + "," + mobile + "," + home + "," + work;
                return str;
            }
        }
	}
}
