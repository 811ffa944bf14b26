/*
 * Shows a registration dialog that reports how many of 15 trial days remain, turns the hardware
 * device ID into a numeric code and checks an entered unlock key against it. On load, reg_Load
 * reads the stored "dt" value under ControlPanel\Phone and sets age from today's day of year. It
 * then calls GetDeviceID, trims the digits and passes them through maskCode into codeTxt.
 * register_Click derives the expected key from codeTxt and, on a match, writes "phone" = 1 and
 * exits. The age set at load decides in Close_Click whether closing ends the application.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.Runtime.InteropServices;
using System.Text;
using MyRegistry;

namespace GarleNix
{
	public class RegistrationForm : Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox codeTxt;
		private System.Windows.Forms.TextBox keyTxt;
        private System.Windows.Forms.ToolBar toolBar1;
        private System.Windows.Forms.Button close;
        private System.Windows.Forms.Label msg;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button register;
        /// <summary>
        /// Days since the stored "dt" day; written by reg_Load and read again by Close_Click.
        /// </summary>
        private uint age;
        private static int METHOD_BUFFERED = 0;
        private static int FILE_ANY_ACCESS = 0;
        private static int FILE_DEVICE_HAL = 0x00000101;
        private const int ERROR_NOT_SUPPORTED = 50;
        private const int ERROR_INSUFFICIENT_BUFFER = 122;

        /// <summary>
        /// Works out to (0x101 &lt;&lt; 16) | 84, because the access and method fields are zero.
        /// </summary>
        private static int IOCTL_HAL_GET_DEVICEID = (FILE_DEVICE_HAL << 16) | (FILE_ANY_ACCESS << 14) | 84 | METHOD_BUFFERED;

        [DllImport("coredll.dll", SetLastError = true)]
        private static extern bool KernelIoControl(int dwIoControlCode, IntPtr lpInBuf, int nInBufSize, byte[] lpOutBuf, int nOutBufSize, ref int lpBytesReturned);


		public RegistrationForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
        private void InitializeComponent()
        {
            this.codeTxt = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.keyTxt = new System.Windows.Forms.TextBox();
            this.register = new System.Windows.Forms.Button();
            this.toolBar1 = new System.Windows.Forms.ToolBar();
            this.close = new System.Windows.Forms.Button();
            this.msg = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            // 
            // codeTxt
            // 
            this.codeTxt.Enabled = false;
            this.codeTxt.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.25F, System.Drawing.FontStyle.Regular);
            this.codeTxt.Location = new System.Drawing.Point(88, 104);
            this.codeTxt.Size = new System.Drawing.Size(136, 21);
            this.codeTxt.Text = "";
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.label1.Location = new System.Drawing.Point(8, 104);
            this.label1.Size = new System.Drawing.Size(64, 20);
            this.label1.Text = "Your Code";
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.label2.Location = new System.Drawing.Point(8, 152);
            this.label2.Size = new System.Drawing.Size(72, 20);
            this.label2.Text = "Unlock Key";
            // 
            // keyTxt
            // 
            this.keyTxt.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.25F, System.Drawing.FontStyle.Regular);
            this.keyTxt.Location = new System.Drawing.Point(88, 150);
            this.keyTxt.Size = new System.Drawing.Size(136, 21);
            this.keyTxt.Text = "";
            // 
            // register
            // 
            this.register.Location = new System.Drawing.Point(24, 208);
            this.register.Text = "Register";
            this.register.Click += new System.EventHandler(this.register_Click);
            // 
            // close
            // 
            this.close.Location = new System.Drawing.Point(128, 208);
            this.close.Text = "Close";
            this.close.Click += new System.EventHandler(this.Close_Click);
            // 
            // msg
            // 
            this.msg.Font = new System.Drawing.Font("Microsoft Sans Serif", 12.25F, System.Drawing.FontStyle.Bold);
            this.msg.ForeColor = System.Drawing.Color.Red;
            this.msg.Location = new System.Drawing.Point(8, 56);
            this.msg.Size = new System.Drawing.Size(208, 20);
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.label3.Location = new System.Drawing.Point(16, 16);
            this.label3.Size = new System.Drawing.Size(200, 20);
            this.label3.Text = "ExtendedPhone";
            this.label3.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // RegistrationForm
            // 
            this.Controls.Add(this.label3);
            this.Controls.Add(this.msg);
            this.Controls.Add(this.close);
            this.Controls.Add(this.register);
            this.Controls.Add(this.keyTxt);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.codeTxt);
            this.Controls.Add(this.toolBar1);
            this.Text = "Register";
            this.Load += new System.EventHandler(this.reg_Load);

        }
		#endregion

        /// <summary>
        /// Calls KernelIoControl until it succeeds, growing the buffer when the device asks for
        /// more, then joins the bytes of two ID regions into one digit string.
        /// </summary>
        private static string GetDeviceID()
        {
            byte[] outbuff = new byte[20];
            int bytesReturn = 0;
            bool ret = false;
            int size = outbuff.Length;
            // The first four bytes carry the buffer size for the call to read.
            BitConverter.GetBytes(size).CopyTo(outbuff, 0);

            bytesReturn = 0;

            while (!ret)
            {
                ret = KernelIoControl(IOCTL_HAL_GET_DEVICEID, IntPtr.Zero, 0, outbuff, size, ref bytesReturn);

                if (!ret)
                {
                    int error = Marshal.GetLastWin32Error();
                    switch (error)
                    {
                        case ERROR_NOT_SUPPORTED:
                            throw new NotSupportedException("IOCTL_HAL_GET_DEVICEID is not supported on this device",
                                new System.ComponentModel.Win32Exception(error));
                        case ERROR_INSUFFICIENT_BUFFER:
                            // Read first 4 bytes of the buffer to find out how much data the device wants to return
                            size = BitConverter.ToInt32(outbuff, 0);

                            // Make new buffer with the correct size and set it's 4 first bytes
                            outbuff = new byte[size];
                            BitConverter.GetBytes(size).CopyTo(outbuff, 0);

                            // Loop and try IOCTL again
                            break;
                        default:
                            throw new System.ComponentModel.Win32Exception(error, "Unexpected error");
                    }
                }
            }

            // On success the header holds offset and size pairs that point into this same buffer.
            int PresetIDOffset = BitConverter.ToInt32(outbuff, 4);
            int PresetIDSize = BitConverter.ToInt32(outbuff, 8);

            int PlatformIDOffset = BitConverter.ToInt32(outbuff, 12);
            int PlatformIDSize = BitConverter.ToInt32(outbuff, 16);

            StringBuilder sb = new StringBuilder();
            // Each byte is appended as unpadded decimal, so bytes 7 and 200 give "7200".
            for (int i = PresetIDOffset; i < PresetIDOffset + PresetIDSize; i++)
                sb.Append(outbuff[i].ToString());

            sb.Append("-");

            for (int i = PlatformIDOffset; i < PlatformIDOffset + PlatformIDSize; i++)
                sb.Append(outbuff[i].ToString());

            // The separator is stripped again, so the result is just the two regions' digits run
            // together.
            return sb.Replace("-", "").ToString();
       }

       /// <summary>
       /// Triples the number and adds 111111, so "12" becomes 36 + 111111 = "111147"; the input
       /// must parse as a 64-bit integer.
       /// </summary>
       private string maskCode(string cod){
           long t = System.Convert.ToInt64(cod);
           t *= 3;
           return System.Convert.ToString(t +111111);
       }

        private void reg_Load(object sender, EventArgs e)
        {
            RegistryKey phone = Registry.LocalMachine.OpenSubKey("ControlPanel\\Phone");

            // Both values are days of the year, so a dt of 100 read on day 103 gives an age of 3
            // and shows 12 days left.
            int dt = System.Convert.ToInt32(phone.GetValue("dt"));
            int date = System.Convert.ToInt32(DateTime.Now.DayOfYear.ToString());

            age = (uint)date-(uint)dt;

            if (age > 15)
            {
                msg.Text = "Expired";
            }
            else
            {
                msg.Text = "You have " + (15 - age) + " days left.";
            }

            string postId = GetDeviceID();
            // Drops the first 5 and last 10 characters, so a 30-digit ID keeps characters 5 to 19;
            // the ID must be at least 20 characters long.
            postId = postId.Substring(5, postId.Length - 15);

            codeTxt.Text = maskCode(postId);

            Show();
        }

        private void register_Click(object sender, EventArgs e)
        {
            // The expected key is (code + 123456) * 3, so code 111147 needs key 703809; the
            // comparison is an exact string match with no trimming of keyTxt.
            long k = System.Convert.ToInt64(codeTxt.Text.Trim());

            k += 123456;
            k *= 3;

            if (keyTxt.Text == k.ToString())
            {
                RegistryKey phone = Registry.LocalMachine.OpenSubKey("ControlPanel\\Phone", true);
                phone.SetValue("phone", 1);
                MessageBox.Show("Thank you for purchasing ExtendedPhone.\nPlease restart the program.", "Registered", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2);
                this.Close();
                Application.Exit();
            }
            else {
                MessageBox.Show("Wrong registration key.\nContact your vendor.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button2);
            }

         }

        private void Close_Click(object sender, EventArgs e)
        {
            // After the trial has run out, closing ends the application; otherwise control goes
            // back through Global.global.showParent.
            if (age > 15)
            {
                this.Dispose();
                this.Close();
                Application.Exit();
            }
            else
            {
                this.Dispose();
                this.Close();
                Global.global.showParent();
               
            }
         }
}

}
