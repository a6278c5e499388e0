/*
 * Builds a two-pane messages view. LoadBer asks the messages API for the user's rooms and fills
 * flowLayoutPanel2 with one clickable entry per room, showing names, last message, time and an
 * unread badge. Every clickable control in an entry carries the Tag "room|room_type|names". The
 * click handlers split that Tag and call load_room. load_room sets label2 to the room name and
 * replaces the contents of flowLayoutPanel1 with a new MessagesRid for that room. The constructor
 * calls LoadBer(true), so the first room in the list opens straight away.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Soltanor.com
{
    public class Messages : Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        public Label label1;
        /// <summary>
        /// Left pane that lists the rooms and is rebuilt by each LoadBer call.
        /// </summary>
        private FlowLayoutPanel flowLayoutPanel2;
        /// <summary>
        /// Right pane that holds exactly one embedded MessagesRid at a time, swapped by load_room.
        /// </summary>
        private FlowLayoutPanel flowLayoutPanel1;

        public Messages()
        {
            InitializeComponent();
            this.ControlBox = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;

            // Must come after InitializeComponent, because LoadBer and load_room use both panels
            // and label2.
            LoadBer(true);
        }
        /// <summary>
        /// showfirst controls whether the first room in the response is opened once the list is
        /// built.
        /// </summary>
        public void LoadBer(bool showfirst)
        {

            // The list is hidden while it is rebuilt and made visible again only inside the loop.
            // If the response has no rooms, it stays hidden.
            flowLayoutPanel2.Visible = false;

            flowLayoutPanel2.Controls.Clear();
            flowLayoutPanel2.AutoScroll = true;
            // Fixes the list width at 140, so each entry panel below is 140 - 30 = 110 wide.
            flowLayoutPanel2.Width = 140;
            string json = GetMes(Soltanor.com.Properties.Settings.Default.site + "ajax/app/api.php?part=messages", Soltanor.com.Properties.Settings.Default.uid);
            var myjson = Newtonsoft.Json.Linq.JObject.Parse(json);
            // These hold the first room's id, type and name for the showfirst call. If the data is
            // empty they stay "", and load_room then opens a room with empty id and type, which
            // MessagesRid treats as a group room.
            string rid = "";
            string room_name = "";
            string room_type = "";
            // A missing "data" token is replaced by an empty array, so the loop runs zero times.
            var mydata = myjson.SelectToken("data") ?? new Newtonsoft.Json.Linq.JArray();
            for (int x = 0; x < mydata.Count(); x++)
            {
                if (x == 0)
                {
                    rid = (string)mydata[x].SelectToken("room");
                    room_type = (string)mydata[x].SelectToken("room_type");
                }
                Label name = new Label();
                name.Size = new System.Drawing.Size(150, 15);
                Label mes = new Label();
                mes.Size = new System.Drawing.Size(150, 15);
                mes.Text = (string)mydata[x].SelectToken("mes");
                Label time = new Label();
                time.Size = new System.Drawing.Size(150, 15);
                time.Text = (string)mydata[x].SelectToken("mes_time_text");
                Label aantal_new = new Label();
                aantal_new.Size = new System.Drawing.Size(35, 25);
                aantal_new.ForeColor = System.Drawing.Color.White;
                aantal_new.Text = (string)mydata[x].SelectToken("aantal_new");
                aantal_new.BackColor = Color.LightBlue;
                aantal_new.Padding = new Padding(5);
                aantal_new.TextAlign = ContentAlignment.MiddleCenter;
                // The ellipse at (1,1), 25 wide and 20 high, becomes the label's Region. This
                // clips the 35x25 label to an oval badge shape.
                var gp = new System.Drawing.Drawing2D.GraphicsPath();
                gp.AddEllipse(1, 1, 25, 20);

                aantal_new.Region = new Region(gp);
                // The badge shows only when the unread count is above zero. For example, "0" hides
                // it and "3" shows it.
                if ((int)mydata[x].SelectToken("aantal_new") > 0)
                {
                    aantal_new.Visible = true;
                }
                else
                {
                    aantal_new.Visible = false;
                }
                Panel pan = new Panel();
                pan.BorderStyle = BorderStyle.FixedSingle;

                pan.Width = flowLayoutPanel2.Width - 30;
                pan.MouseEnter += (s, e) => { pan.Cursor = Cursors.Hand; };
                pan.MouseLeave += (s, e) => { pan.Cursor = Cursors.Arrow; };
                name.MouseEnter += (s, e) => { name.Cursor = Cursors.Hand; };
                name.MouseLeave += (s, e) => { name.Cursor = Cursors.Arrow; };
                mes.MouseEnter += (s, e) => { mes.Cursor = Cursors.Hand; };
                mes.MouseLeave += (s, e) => { mes.Cursor = Cursors.Arrow; };
                aantal_new.MouseEnter += (s, e) => { aantal_new.Cursor = Cursors.Hand; };
                aantal_new.MouseLeave += (s, e) => { aantal_new.Cursor = Cursors.Arrow; };
                // Private rooms ("p") get an 85-high panel, so a 40-pixel row of 40x40 avatars
                // fits above name, message and time at y 40, 55 and 70. Other rooms use 65 high
                // with 20x20 avatars and the text at 20, 35 and 50.
                if ((string)mydata[x].SelectToken("room_type") == "p")
                {
                    pan.Height = 85;
                    name.Location = new System.Drawing.Point(0, 40);
                    mes.Location = new System.Drawing.Point(0, 55);
                    time.Location = new System.Drawing.Point(0, 70);
                    aantal_new.Location = new System.Drawing.Point(85, 0);
                }
                else
                {
                    pan.Height = 65;
                    name.Location = new System.Drawing.Point(0, 20);
                    mes.Location = new System.Drawing.Point(0, 35);
                    time.Location = new System.Drawing.Point(0, 50);
                    aantal_new.Location = new System.Drawing.Point(85, 0);
                }

                // Names are joined with no separator. In private rooms, an entry is skipped when
                // its matching profile_to_show_uid equals the current uid. For example, names
                // ["A","B"] with uids ["7","9"] and current uid "7" give "B". A group room with
                // the same names gives "AB". Only the first room's names go into room_name.
                for (int y = 0; y < mydata[x].SelectToken("name").Count(); y++)
                {
                    if ((string)mydata[x].SelectToken("room_type") == "p")
                    {
                        if ((string)mydata[x].SelectToken("profile_to_show_uid")[y] != Soltanor.com.Properties.Settings.Default.uid)
                        {
                            if (x == 0)
                            {
                                room_name += (string)mydata[x].SelectToken("name")[y];
                            }
                            name.Text += (string)mydata[x].SelectToken("name")[y];
                        }
                    }
                    else
                    {
                        if (x == 0)
                        {
                            room_name += (string)mydata[x].SelectToken("name")[y];
                        }
                        name.Text += (string)mydata[x].SelectToken("name")[y];
                    }
                }
                // Photos use the same uid filter as names. The x position comes from the original
                // index i, so a skipped own photo leaves a gap: if own is index 0, the other
                // avatar sits at x = 50.
                for (int i = 0; i < mydata[x].SelectToken("photo").Count(); i++)
                {
                    if ((string)mydata[x].SelectToken("room_type") == "p")
                    {
                        if ((string)mydata[x].SelectToken("profile_to_show_uid")[i] != Soltanor.com.Properties.Settings.Default.uid)
                        {

                            PictureBox pictureBox = new PictureBox();
                            pictureBox.ImageLocation = (string)mydata[x].SelectToken("photo")[i];
                            pictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
                            pictureBox.Size = new Size(40, 40);
                            pictureBox.Click += (object sender, EventArgs EventArgs) => {
                                MyButton_PicBox(sender, EventArgs);
                            };
                            // This Tag is built after the names loop, so it holds the finished
                            // name text. The handlers read the parts by position 0, 1 and 2.
                            pictureBox.Tag = (string)mydata[x].SelectToken("room") + "|" + (string)mydata[x].SelectToken("room_type") + "|" + name.Text;
                            pictureBox.Location = new System.Drawing.Point(i * 50, 0);
                            pictureBox.MouseEnter += (s, e) => { pictureBox.Cursor = Cursors.Hand; };
                            pictureBox.MouseLeave += (s, e) => { pictureBox.Cursor = Cursors.Arrow; };
                            pan.Controls.Add(pictureBox);
                        }
                    }
                    else
                    {
                        PictureBox pictureBox = new PictureBox();
                        pictureBox.ImageLocation = (string)mydata[x].SelectToken("photo")[i];
                        pictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
                        pictureBox.Size = new Size(20, 20);
                        pictureBox.Click += (object sender, EventArgs EventArgs) => {
                            MyButton_PicBox(sender, EventArgs);
                        };
                        pictureBox.Tag = (string)mydata[x].SelectToken("room") + "|" + (string)mydata[x].SelectToken("room_type") + "|" + name.Text;
                        pictureBox.Location = new System.Drawing.Point(i * 20, 0);
                        pictureBox.MouseEnter += (s, e) => { pictureBox.Cursor = Cursors.Hand; };
                        pictureBox.MouseLeave += (s, e) => { pictureBox.Cursor = Cursors.Arrow; };
                        pan.Controls.Add(pictureBox);
                    }
                }


                // Only the entry panel itself changes colour on hover. The shared handlers cast
                // sender to Panel, so they must stay attached to panels only.
                pan.MouseEnter += new System.EventHandler(allButtons_MouseEnter);
                pan.MouseLeave += new System.EventHandler(allButtons_MouseLeave);
                pan.BackColor = Color.White;
                aantal_new.Click += (object sender, EventArgs EventArgs) => {
                    MyButton_ClickLabel(sender, EventArgs);
                };
                aantal_new.Tag = (string)mydata[x].SelectToken("room") + "|" + (string)mydata[x].SelectToken("room_type") + "|" + name.Text;
                pan.Click += (object sender, EventArgs EventArgs) => {
                    MyButton_Click(sender, EventArgs);
                };
                pan.Tag = (string)mydata[x].SelectToken("room") + "|" + (string)mydata[x].SelectToken("room_type") + "|" + name.Text;
                name.Click += (object sender, EventArgs EventArgs) => {
                    MyButton_ClickLabel(sender, EventArgs);
                };
                name.Tag = (string)mydata[x].SelectToken("room") + "|" + (string)mydata[x].SelectToken("room_type") + "|" + name.Text;
                mes.Click += (object sender, EventArgs EventArgs) => {
                    MyButton_ClickLabel(sender, EventArgs);
                };
                mes.Tag = (string)mydata[x].SelectToken("room") + "|" + (string)mydata[x].SelectToken("room_type") + "|" + name.Text;
                pan.Controls.Add(name);
                pan.Controls.Add(mes);
                pan.Controls.Add(time);
                pan.Controls.Add(aantal_new);
                // The list becomes visible as soon as at least one entry has been added.
                flowLayoutPanel2.Controls.Add(pan);
                flowLayoutPanel2.Visible = true;
            }
            if (showfirst)
            {
                load_room(rid, room_type, room_name);
            }

        }
        private void allButtons_MouseEnter(object sender, EventArgs e)
        {
            ((Panel)sender).BackColor = Color.Cyan;
        }

        private void allButtons_MouseLeave(object sender, EventArgs e)
        {

            ((Panel)sender).BackColor = Color.White;

        }
        /// <summary>
        /// The three click handlers differ only in the cast of sender. Each one must stay attached
        /// to its own control type: Panel, Label or PictureBox.
        /// </summary>
        private void MyButton_Click(object sender, EventArgs e)
        {
            string[] data = ((string)((Panel)sender).Tag).Split('|');
            load_room(data[0], data[1], data[2]);
        }
        private void MyButton_ClickLabel(object sender, EventArgs e)
        {
            string[] data = ((string)((Label)sender).Tag).Split('|');
            load_room(data[0], data[1], data[2]);

        }
        private void MyButton_PicBox(object sender, EventArgs e)
        {
            string[] data = ((string)((PictureBox)sender).Tag).Split('|');
            load_room(data[0], data[1], data[2]);

        }
        /// <summary>
        /// rid and type are passed to MessagesRid. room_name is only shown in label2.
        /// </summary>
        public void load_room(string rid, string type, string room_name)
        {
            label2.Text = room_name;
            MessagesRid NextForm = new MessagesRid(rid, type, flowLayoutPanel1);
            // A Form can be added to another control's Controls only when TopLevel is false.
            NextForm.TopLevel = false;
            NextForm.Visible = true;
            // With the designer sizes 525x321, the embedded form is 375x271.
            NextForm.Width = flowLayoutPanel1.Width - 150;
            NextForm.Height = flowLayoutPanel1.Height - 50;
            NextForm.AutoScroll = true;
            // The old controls are copied with ToList before disposing them. Disposing a child
            // removes it from its parent's collection, which would change the collection during
            // enumeration. Clear then empties whatever remains.
            flowLayoutPanel1.Controls.Cast<Control>().ToList().ForEach(old => old.Dispose());
            flowLayoutPanel1.Controls.Clear();
            flowLayoutPanel1.Controls.Add(NextForm);
        }
        /// <summary>
        /// The uid argument fills uid and uid_zelf_app, while uid_zelf always comes from settings.
        /// The request always asks for page 1 and waits on .Result for the body.
        /// </summary>
        public string GetMes(string url, string uid)
        {
            System.Net.Http.HttpClient client = new System.Net.Http.HttpClient();

            return client.GetStringAsync(url + "&win=1&uid=" + uid + "&uid_zelf_app=" + uid + "&uid_zelf=" + Soltanor.com.Properties.Settings.Default.uid + "&key=" + Soltanor.com.Properties.Settings.Default.key + "&pass=" + Soltanor.com.Properties.Settings.Default.pass + "&page=1").Result;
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
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(51, 20);
            this.label1.TabIndex = 0;
            this.label1.Text = "label1";
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.Location = new System.Drawing.Point(17, 36);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new System.Drawing.Size(200, 321);
            this.flowLayoutPanel2.TabIndex = 2;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Location = new System.Drawing.Point(224, 36);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(525, 321);
            this.flowLayoutPanel1.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(224, 10);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(51, 20);
            this.label2.TabIndex = 4;
            this.label2.Text = "label2";
            // 
            // Messages
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.flowLayoutPanel2);
            this.Controls.Add(this.label1);
            this.Name = "Messages";
            this.Text = "Messages";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Header label above the right pane that shows the open room's name.
        /// </summary>
        private Label label2;
    }
}
