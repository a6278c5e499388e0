/*
 * Builds a borderless window that fetches one page of browse results from the configured site
 * while it is being constructed, then shows them. Each entry in the JSON "data" array becomes a
 * small top-down panel holding a 50x50 picture and a first-name label, added to the scrolling
 * outer panel. The request is synchronous, so the constructor waits for the response.
 */
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Windows.Forms;

namespace Soltanor.com
{
    public class Browse : Form
    {
        private IContainer components;
        public Label label1;
        private FlowLayoutPanel flowLayoutPanel2;

        public Browse()
        {
            InitializeComponent();
            this.ControlBox = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.FormBorderStyle = FormBorderStyle.None;
           
            // Asks for page 0 with 20 entries per page. If the response is not valid JSON,
            // JObject.Parse throws and the form is not created.
            JObject json = JObject.Parse(GetBrowse(Properties.Settings.Default.site + "ajax/app/api.php?part=browse", Properties.Settings.Default.uid,20,0));
            if (json.SelectToken("data") != null)
            {
                JToken rs = json.SelectToken("data");
                int count = rs.Count();
                for (int i = 0; i < count; i++)
                {
                    FlowLayoutPanel flowLayoutPanel = new FlowLayoutPanel();
                    flowLayoutPanel.FlowDirection = FlowDirection.TopDown;
                    Label label = new Label();
                    label.Size = new Size(50, 20);
                    label.Text = (string)rs[i].SelectToken("first_name");
                    flowLayoutPanel2.Controls.Add(flowLayoutPanel);
                    flowLayoutPanel.Size = new Size(80, 80);
                    PictureBox pictureBox = new PictureBox();
                    pictureBox.Size = new Size(50, 50);
                    pictureBox.BorderStyle = BorderStyle.FixedSingle;
                    // A photo_type of "1" shows the site's placeholder image, which loads
                    // asynchronously. Any other value points ImageLocation at the entry's own
                    // photo URL.
                    if ((string)rs[i].SelectToken("photo_type") == "1")
                    {
                        pictureBox.LoadAsync(Properties.Settings.Default.site + "i/nophoto.png");
                    }
                    else
                    {
                        pictureBox.ImageLocation = (string)rs[i].SelectToken("photo");
                    }
                    pictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
                    flowLayoutPanel.Controls.Add(pictureBox);
                    flowLayoutPanel.Controls.Add(label);
                }
            }


            // Sizes the panel to 60% of Form2.w and 70% of Form2.h. For example, 1000x800 gives
            // 600x560.
            flowLayoutPanel2.Size = new Size((int)(Form2.w * 0.6), (int)(Form2.h * 0.7));

        }
        /// <summary>
        /// Downloads the URL synchronously and decodes the response stream as a Bitmap.
        /// </summary>
        private Bitmap LoadPicture2(string url)

        {

            WebRequest wr = WebRequest.Create(url);

            WebResponse ws = wr.GetResponse();



            return new Bitmap(ws.GetResponseStream());
        }
        public string GetWithUid(string url, string uid)
        {
            HttpClient sh = new HttpClient();
            // Sends uid under two parameter names. The "?" is added here, so the url must not
            // already contain a query string.
            return sh.GetStringAsync(url + "?uid=" + uid + "&uid_zelf_app=" + uid).Result;
        }
        public string GetBrowse(string url, string uid, int per_page, int page)

        {
            HttpClient sh = new HttpClient();
            // Parameters are joined with "&", so the url must already contain a query string, as
            // the browse endpoint does. Result blocks until the response arrives.
            return sh.GetStringAsync(url + "&win=1&uid=" + uid + "&uid_zelf_app=" + uid + "&uid_zelf=" + uid + "&page=" + page + "&per_page=" + per_page + "&key=" + Properties.Settings.Default.key + "&pass=" + Properties.Settings.Default.pass).Result;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.flowLayoutPanel2 = new FlowLayoutPanel();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(9, 8);
            this.label1.Margin = new Padding(2, 0, 2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new Size(35, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "label1";
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.AutoScroll = true;
            this.flowLayoutPanel2.Location = new Point(11, 23);
            this.flowLayoutPanel2.Margin = new Padding(2, 2, 2, 2);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new Size(365, 206);
            this.flowLayoutPanel2.TabIndex = 2;
            // 
            // Browse
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(533, 292);
            this.Controls.Add(this.flowLayoutPanel2);
            this.Controls.Add(this.label1);
            this.Margin = new Padding(2, 2, 2, 2);
            this.Name = "Browse";
            this.Text = "Browse";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
