using System;
using System.Drawing;
using System.Windows.Forms;

using callLog;

namespace GarleNix
{
	/// <summary>
	/// Call timers from the call log: the length of the last call and the total length of the
	/// outgoing, the incoming and all calls. Without a call log every timer shows zero.
	/// </summary>
	public class timers:System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label[] names;
		private System.Windows.Forms.Label[] values;
		private System.Windows.Forms.Button close;

		public timers()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
            string[] texts = { "Last Call", "Outgoing Calls", "Incoming Calls", "All Calls" };
            this.names = new System.Windows.Forms.Label[4];
            this.values = new System.Windows.Forms.Label[4];
            this.close = new System.Windows.Forms.Button();
            for (int i = 0; i < 4; i++)
            {
                // One row a timer, 40 px apart: its name on the left, its length on the right.
                this.names[i] = new System.Windows.Forms.Label();
                this.names[i].Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
                this.names[i].Bounds = new System.Drawing.Rectangle(8, 24 + 40 * i, 110, 20);
                this.names[i].Text = texts[i];
                this.values[i] = new System.Windows.Forms.Label();
                this.values[i].Font = new System.Drawing.Font("Microsoft Sans Serif", 9.5F, System.Drawing.FontStyle.Bold);
                this.values[i].Bounds = new System.Drawing.Rectangle(120, 24 + 40 * i, 110, 20);
                this.values[i].TextAlign = System.Drawing.ContentAlignment.TopRight;
                this.values[i].Text = TimeSpan.Zero.ToString();
                this.Controls.Add(this.names[i]);
                this.Controls.Add(this.values[i]);
            }
            // 
            // close
            // 
            this.close.Location = new System.Drawing.Point(80, 208);
            this.close.Text = "Close";
            this.close.Click += new System.EventHandler(this.close_Click);
            this.Controls.Add(this.close);
            this.Text = "Call Timers";
            this.Load += new System.EventHandler(this.timers_Load);
		}
		#endregion

		private void timers_Load(object sender, System.EventArgs e)
		{
            CallLog callLog;
            try
            {
                callLog = new CallLog();
            }
            catch
            {
                return;
            }
            TimeSpan outgoing = TimeSpan.Zero, incoming = TimeSpan.Zero, all = TimeSpan.Zero;
            for (int i = 0; i < callLog.Count; i++)
            {
                TimeSpan length = callLog[i].EndTime - callLog[i].StartTime;
                if (i == 0)
                    this.values[0].Text = length.ToString();
                if (callLog[i].CallType == CallType.Outgoing)
                    outgoing += length;
                else if (callLog[i].CallType == CallType.Incoming)
                    incoming += length;
                all += length;
            }
            this.values[1].Text = outgoing.ToString();
            this.values[2].Text = incoming.ToString();
            this.values[3].Text = all.ToString();
		}

		private void close_Click(object sender, System.EventArgs e)
		{
            this.Dispose();
            this.Close();
		}
	}
}
