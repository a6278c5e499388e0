/*
 * Wraps one conversation in a borderless form that picks the right view for the room type. The
 * constructor embeds a MessagesRidP for private rooms or a MessagesRidG for every other type. It
 * sizes the embedded form from the host panel passed in, so the caller decides the space. The
 * panel is read only for its size and is not modified.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Soltanor.com
{
    public class MessagesRid : Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        public MessagesRid(string rid, string type, FlowLayoutPanel panel)
        {
            InitializeComponent();
            this.ControlBox = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;

            // Only the exact string "p" selects the private view. Any other value, including "",
            // gets the group view.
            if (type == "p")
            {
                MessagesRidP NextForm = new MessagesRidP(rid);

                NextForm.TopLevel = false;
                NextForm.Visible = true;
                // Subtracts the same 150 and 50 that Messages.load_room uses. For a 525x321 panel,
                // the inner form is 375x271, the same size as this form.
                NextForm.Width = panel.Width - 150;
                NextForm.Height = panel.Height - 50;
                NextForm.AutoScroll = true;
                this.Controls.Add(NextForm);
            }
            else
            {
                MessagesRidG NextForm = new MessagesRidG(rid);

                NextForm.TopLevel = false;
                NextForm.Visible = true;
                NextForm.Width = panel.Width - 150;
                NextForm.AutoScroll = true;
                NextForm.Height = panel.Height - 50;
                this.Controls.Add(NextForm);
            }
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
            this.SuspendLayout();
            // 
            // MessagesRid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Name = "MessagesRid";
            this.Text = "MessagesRid";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
