/*
 * Acts as the program's main window. The Browse, Friends, Messages and Invite buttons each build
 * their screen form and set its label1 to that screen's name. Each screen is then hosted inside
 * panel1 through load_screen, which replaces whatever screen was there before. The Video call
 * button instead opens a separate VideoCallGroup3 window for the text typed in textBox1. The
 * constructor stores the window's size in the static fields w and h.
 */
using System;
using System.Windows.Forms;

namespace Soltanor.com
{
    public class Form2 : Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// These are static, so they hold the outer size of the most recently constructed Form2, as
        /// measured right after the designer's client size of 834x517 has been applied.
        /// </summary>
        public static int w, h;
        private Button button1;
        private Button button2;
        private Button button3;
        private Button button4;
        private TextBox textBox1;
        private Button button5;
        private Panel panel1;

        public Form2()
        {
            // InitializeComponent must run first, or Width and Height would still be the Form
            // defaults rather than the designed size.
            InitializeComponent();
            w = this.Width;
            h = this.Height;
        }
        private void button1_Click(object sender, EventArgs e)
        {
            Browse NextForm = new Browse();
            NextForm.label1.Text = "Browse";
            load_screen(NextForm);
        }
        private void button2_Click(object sender, EventArgs e)
        {
            Friends NextForm = new Friends();
            NextForm.label1.Text = "Friends";
            load_screen(NextForm);
        }
        private void button3_Click(object sender, EventArgs e)
        {
            Messages NextForm = new Messages();
            NextForm.label1.Text = "Messages";
            load_screen(NextForm);
        }
        private void button4_Click(object sender, EventArgs e)
        {
            Invite NextForm = new Invite();
            NextForm.label1.Text = "Invite";
            load_screen(NextForm);
        }
        private void button5_Click(object sender, EventArgs e)
        {
            // This window is not placed in panel1: it opens as its own top-level window, and the
            // room text is passed exactly as typed, including when it is empty.
            new VideoCallGroup3(textBox1.Text).Show();
        }
        /// <summary>
        /// Embeds a form as the only child of panel1, sized to fill it (810x460 as designed).
        /// </summary>
        public void load_screen(Form NextForm)
        {
            // A form must stop being top-level before it can be added to another control's
            // Controls, since WinForms refuses to add a top-level control as a child.
            NextForm.TopLevel = false;
            NextForm.Visible = true;
            NextForm.Width = panel1.Width;
            NextForm.Height = panel1.Height;
            // Clearing first leaves exactly one screen in the panel, which the test helper Open
            // relies on when it calls Single().
            panel1.Controls.Clear();
            panel1.Controls.Add(NextForm);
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
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.button4 = new System.Windows.Forms.Button();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.button5 = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(12, 12);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(90, 27);
            this.button1.TabIndex = 0;
            this.button1.Text = "Browse";
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(108, 12);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(90, 27);
            this.button2.TabIndex = 1;
            this.button2.Text = "Friends";
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(204, 12);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(90, 27);
            this.button3.TabIndex = 2;
            this.button3.Text = "Messages";
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // button4
            // 
            this.button4.Location = new System.Drawing.Point(300, 12);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(90, 27);
            this.button4.TabIndex = 3;
            this.button4.Text = "Invite";
            this.button4.Click += new System.EventHandler(this.button4_Click);
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(606, 15);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(120, 20);
            this.textBox1.TabIndex = 4;
            // 
            // button5
            // 
            this.button5.Location = new System.Drawing.Point(732, 12);
            this.button5.Name = "button5";
            this.button5.Size = new System.Drawing.Size(90, 27);
            this.button5.TabIndex = 5;
            this.button5.Text = "Video call";
            this.button5.Click += new System.EventHandler(this.button5_Click);
            // 
            // panel1
            // 
            this.panel1.Location = new System.Drawing.Point(12, 45);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(810, 460);
            this.panel1.TabIndex = 6;
            // 
            // Form2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(834, 517);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.button5);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.button4);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Name = "Form2";
            this.Text = "Soltanor.com";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
