/*
 * Shows a fixed-size dialog with the program name and a flat Fermer button. The constructor builds
 * the controls, and a click on the button closes the form through cmdFermer_Click.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PrinoRa
{
    /// <summary>
    /// Boîte "A propos de PrinoRa", ouverte par le menu "?" de Form1.
    /// </summary>
    public class Form2 : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button cmdFermer;

        public Form2()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.cmdFermer = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(216, 24);
            this.label1.TabIndex = 1;
            this.label1.Text = "PrinoRa";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // cmdFermer
            // 
            this.cmdFermer.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmdFermer.Location = new System.Drawing.Point(72, 48);
            this.cmdFermer.Name = "cmdFermer";
            this.cmdFermer.Size = new System.Drawing.Size(88, 24);
            this.cmdFermer.TabIndex = 0;
            this.cmdFermer.Text = "Fermer";
            this.cmdFermer.Click += new System.EventHandler(this.cmdFermer_Click);
            // 
            // Form2
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(232, 84);
            this.Controls.Add(this.cmdFermer);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form2";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "A propos de PrinoRa";
            this.ResumeLayout(false);
        }

        private void cmdFermer_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }
    }
}
