using System;
using System.Drawing;
using System.Windows.Forms;

using Global;
using MyRegistry;

namespace GarleNix
{
	/// <summary>
	/// Edits the settings that getConfig reads and no other screen edits: the dialer layout, the
	/// SMS layout at start, the search by last names and the delivery report. Save writes them
	/// to the registry and reloads them; Language opens the layouts editor.
	/// </summary>
	public class config:System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox dialerAbc;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox smsAbc;
		private System.Windows.Forms.CheckBox chByLast;
		private System.Windows.Forms.CheckBox smsReport;
		private System.Windows.Forms.Button lang;
		private System.Windows.Forms.Button save;
		private System.Windows.Forms.Button close;

		public config()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
            this.label1 = new System.Windows.Forms.Label();
            this.dialerAbc = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.smsAbc = new System.Windows.Forms.ComboBox();
            this.chByLast = new System.Windows.Forms.CheckBox();
            this.smsReport = new System.Windows.Forms.CheckBox();
            this.lang = new System.Windows.Forms.Button();
            this.save = new System.Windows.Forms.Button();
            this.close = new System.Windows.Forms.Button();
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.label1.Location = new System.Drawing.Point(8, 16);
            this.label1.Size = new System.Drawing.Size(100, 20);
            this.label1.Text = "Dialer Layout";
            // 
            // dialerAbc
            // 
            this.dialerAbc.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.dialerAbc.Items.AddRange(new object[] { "eng", "other" });
            this.dialerAbc.Location = new System.Drawing.Point(120, 14);
            this.dialerAbc.Size = new System.Drawing.Size(110, 22);
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.label2.Location = new System.Drawing.Point(8, 50);
            this.label2.Size = new System.Drawing.Size(100, 20);
            this.label2.Text = "Sms Layout";
            // 
            // smsAbc
            // 
            this.smsAbc.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.smsAbc.Items.AddRange(new object[] { "engSms", "otherSms" });
            this.smsAbc.Location = new System.Drawing.Point(120, 48);
            this.smsAbc.Size = new System.Drawing.Size(110, 22);
            // 
            // chByLast
            // 
            this.chByLast.Location = new System.Drawing.Point(8, 84);
            this.chByLast.Size = new System.Drawing.Size(224, 20);
            this.chByLast.Text = "Search last names too";
            // 
            // smsReport
            // 
            this.smsReport.Location = new System.Drawing.Point(8, 114);
            this.smsReport.Size = new System.Drawing.Size(224, 20);
            this.smsReport.Text = "Sms delivery report";
            // 
            // lang
            // 
            this.lang.Location = new System.Drawing.Point(8, 150);
            this.lang.Size = new System.Drawing.Size(222, 24);
            this.lang.Text = "Language Layouts";
            this.lang.Click += new System.EventHandler(this.lang_Click);
            // 
            // save
            // 
            this.save.Location = new System.Drawing.Point(24, 208);
            this.save.Text = "Save";
            this.save.Click += new System.EventHandler(this.save_Click);
            // 
            // close
            // 
            this.close.Location = new System.Drawing.Point(128, 208);
            this.close.Text = "Close";
            this.close.Click += new System.EventHandler(this.close_Click);
            // 
            // config
            // 
            this.Controls.Add(this.label1);
            this.Controls.Add(this.dialerAbc);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.smsAbc);
            this.Controls.Add(this.chByLast);
            this.Controls.Add(this.smsReport);
            this.Controls.Add(this.lang);
            this.Controls.Add(this.save);
            this.Controls.Add(this.close);
            this.Text = "Settings";
            this.Load += new System.EventHandler(this.config_Load);
		}
		#endregion

		private void config_Load(object sender, System.EventArgs e)
		{
            RegistryKey registryKey = Registry.LocalMachine.OpenSubKey("ControlPanel\\ExtendedPhone");
            this.dialerAbc.SelectedItem = registryKey.GetValue("dialerAbc").ToString();
            this.smsAbc.SelectedItem = registryKey.GetValue("smsAbc").ToString();
            this.chByLast.Checked = Convert.ToBoolean(registryKey.GetValue("chByLast"));
            this.smsReport.Checked = registryKey.GetValue("smsReport").ToString() == "Yes";
            registryKey.Close();
		}

		private void save_Click(object sender, System.EventArgs e)
		{
            try
            {
                RegistryKey registryKey = Registry.LocalMachine.OpenSubKey("ControlPanel\\ExtendedPhone", true);
                registryKey.SetValue("dialerAbc", this.dialerAbc.Text);
                registryKey.SetValue("smsAbc", this.smsAbc.Text);
                registryKey.SetValue("chByLast", this.chByLast.Checked ? 1 : 0);
                registryKey.SetValue("smsReport", this.smsReport.Checked ? "Yes" : "No");
                registryKey.Close();
                global.getConfig();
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

		private void lang_Click(object sender, System.EventArgs e)
		{
            Lang lForm = new Lang();
            lForm.Show();
		}

		private void close_Click(object sender, System.EventArgs e)
		{
            this.Dispose();
            this.Close();
		}
	}
}
