/*
 * Shows the messages of one group room as rows, each with a 20x20 photo and the text to its right.
 * The constructor fetches the room from the messages_room API by rid and lays out one row per
 * element of "data". It waits synchronously through the static Get helper, so the form is complete
 * when construction returns.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Soltanor.com
{
    public class MessagesRidG : Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public MessagesRidG(string rid)
        {
            InitializeComponent();
            this.ControlBox = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;

            // Sends the room id along with the settings uid (as uid, uid_zelf and uid_zelf_app),
            // key and pass. A missing "data" token becomes an empty array, which leaves the form
            // blank. A response that is not a JSON object makes Parse throw in the constructor.
            var myjson = Newtonsoft.Json.Linq.JObject.Parse(Get(Soltanor.com.Properties.Settings.Default.site + "ajax/app/api.php?part=messages_room" + "&win=1" + "&uid=" + Soltanor.com.Properties.Settings.Default.uid + "&rid=" + rid + "&uid_zelf=" + Soltanor.com.Properties.Settings.Default.uid + "&uid_zelf_app=" + Soltanor.com.Properties.Settings.Default.uid + "&key=" + Soltanor.com.Properties.Settings.Default.key + "&pass=" + Soltanor.com.Properties.Settings.Default.pass)).SelectToken("data") ?? new Newtonsoft.Json.Linq.JArray();
            for (int x = 0; x < myjson.Count(); x++)
            {
                Label mes = new Label();
                mes.Text = (string)myjson[x].SelectToken("mes");
                mes.Size = new System.Drawing.Size(200, 15);
                // Rows are 20 pixels apart, so message 3 sits at y = 60. Labels start at x = 25,
                // just right of the 20-wide photo at x = 0.
                mes.Location = new System.Drawing.Point(25, x * 20);
                this.Controls.Add(mes);
                PictureBox pictureBox = new PictureBox();
                pictureBox.ImageLocation = (string)myjson[x].SelectToken("photo");
                pictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
                pictureBox.Size = new Size(20, 20);
                pictureBox.Location = new System.Drawing.Point(0, x * 20);
                this.Controls.Add(pictureBox);
            }
        }
        /// <summary>
        /// Static, so it needs no instance state. Reading .Result waits until the whole response
        /// body is read and returns it as a string.
        /// </summary>
        public static string Get(string url)
        {
            System.Net.Http.HttpClient client = new System.Net.Http.HttpClient();

            return client.GetStringAsync(url).Result;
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
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Text = "MessagesRidG";
        }

        #endregion
    }
}
