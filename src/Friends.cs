/*
 * Shows the current user's friends as a grid of tiles, each with a photo and a first name. The
 * constructor does all the work. It asks the friends API for one page of entries, parses the JSON,
 * and adds one small top-down panel per entry to flowLayoutPanel1. The form has no border or
 * control box, so whatever hosts it must supply any frame.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Soltanor.com
{
    public class Friends : Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public System.Windows.Forms.Label label1;
        private FlowLayoutPanel flowLayoutPanel1;




        /// <summary>
        /// The fetch and layout run inside the constructor, after InitializeComponent has created
        /// flowLayoutPanel1. Creating the form therefore waits for the network, and any request or
        /// parse exception propagates to the caller.
        /// </summary>
        public Friends()
        {
            InitializeComponent();
            this.ControlBox = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;


            // Requests at most 20 entries from page 0. JObject.Parse requires the response to be a
            // JSON object.
            var myjson = Newtonsoft.Json.Linq.JObject.Parse(GetBrowse(Soltanor.com.Properties.Settings.Default.site + "ajax/app/api.php?part=friends", Soltanor.com.Properties.Settings.Default.uid, 20, 0));
            // If the response has no "data" token, no tiles are added and the panel stays empty.
            if (myjson.SelectToken("data") != null)
            {

                var mydata = myjson.SelectToken("data");
                flowLayoutPanel1.AutoScroll = true;
                // Each element of "data" becomes one 80x80 tile holding a 50x50 picture above a
                // 50x20 name label.
                for (int x = 0; x < mydata.Count(); x++)
                {
                    FlowLayoutPanel pan = new FlowLayoutPanel();
                    pan.FlowDirection = FlowDirection.TopDown;

                    Label name = new Label();

                    name.Size = new System.Drawing.Size(50, 20);

                    name.Text = (string)mydata[x].SelectToken("first_name");
                    flowLayoutPanel1.Controls.Add(pan);
                    pan.Size = new System.Drawing.Size(80, 80);
                    PictureBox pictureBox = new PictureBox();

                    pictureBox.Size = new Size(50, 50);
                    pictureBox.BorderStyle = BorderStyle.FixedSingle;
                    // When photo_type is the string "1", the site's placeholder image is loaded
                    // asynchronously. Otherwise the entry's own "photo" URL is assigned to
                    // ImageLocation for the PictureBox to load.
                    if ((string)mydata[x].SelectToken("photo_type") == "1")
                    {
                        pictureBox.LoadAsync(Soltanor.com.Properties.Settings.Default.site + "i/nophoto.png");
                    }
                    else
                    {
                        pictureBox.ImageLocation = (string)mydata[x].SelectToken("photo");
                    }

                    pictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
                    pan.Controls.Add(pictureBox);
                    pan.Controls.Add(name);
                }
            }
        }
        private Bitmap LoadPicture2(string url)
        {

            return new Bitmap(System.Net.WebRequest.Create(url).GetResponse().GetResponseStream());
        }
        /// <summary>
        /// The url argument already carries "?part=...", so every added parameter starts with
        /// "&amp;". The uid is sent three times, as uid, uid_zelf_app and uid_zelf.
        /// </summary>
        public string GetBrowse(string url, string uid, int per_page, int page)
        {
            System.Net.Http.HttpClient client = new System.Net.Http.HttpClient();

            // With per_page 20 and page 0 the tail reads "&page=0&per_page=20&key=...&pass=...".
            // Reading .Result makes the call wait until the whole response body has arrived.
            return client.GetStringAsync(url + "&win=1&uid=" + uid + "&uid_zelf_app=" + uid + "&uid_zelf=" + uid + "&page=" + page + "&per_page=" + per_page + "&key=" + Soltanor.com.Properties.Settings.Default.key + "&pass=" + Soltanor.com.Properties.Settings.Default.pass).Result;
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 8);
            this.label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(35, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "label1";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Location = new System.Drawing.Point(12, 25);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(493, 255);
            this.flowLayoutPanel1.TabIndex = 1;
            // 
            // Friends
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(533, 292);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.label1);
            this.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.Name = "Friends";
            this.Text = "Friends";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        
    }
}
