/*
 * Builds a modal prompt with a label, one text box and OK/Annuler buttons whose DialogResult
 * values end the dialog. The constructor is private, so the only way in is the static
 * ShowInputBox.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PrinoRa
{
    /// <summary>
    /// Boîte de saisie modale : renvoie le texte saisi sur OK, "" sur Annuler ou à la fermeture.
    /// </summary>
    public class InputBox : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label lblPrompt;
        private System.Windows.Forms.TextBox txtValeur;
        private System.Windows.Forms.Button cmdOK;
        private System.Windows.Forms.Button cmdAnnuler;

        private InputBox()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lblPrompt = new System.Windows.Forms.Label();
            this.txtValeur = new System.Windows.Forms.TextBox();
            this.cmdOK = new System.Windows.Forms.Button();
            this.cmdAnnuler = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblPrompt
            // 
            this.lblPrompt.Location = new System.Drawing.Point(8, 8);
            this.lblPrompt.Name = "lblPrompt";
            this.lblPrompt.Size = new System.Drawing.Size(304, 32);
            this.lblPrompt.TabIndex = 3;
            // 
            // txtValeur
            // 
            this.txtValeur.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtValeur.Location = new System.Drawing.Point(8, 48);
            this.txtValeur.Name = "txtValeur";
            this.txtValeur.Size = new System.Drawing.Size(304, 20);
            this.txtValeur.TabIndex = 0;
            // 
            // cmdOK
            // 
            this.cmdOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.cmdOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmdOK.Location = new System.Drawing.Point(144, 80);
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.Size = new System.Drawing.Size(80, 24);
            this.cmdOK.TabIndex = 1;
            this.cmdOK.Text = "OK";
            // 
            // cmdAnnuler
            // 
            this.cmdAnnuler.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdAnnuler.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmdAnnuler.Location = new System.Drawing.Point(232, 80);
            this.cmdAnnuler.Name = "cmdAnnuler";
            this.cmdAnnuler.Size = new System.Drawing.Size(80, 24);
            this.cmdAnnuler.TabIndex = 2;
            this.cmdAnnuler.Text = "Annuler";
            // 
            // InputBox
            // 
            this.AcceptButton = this.cmdOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.cmdAnnuler;
            this.ClientSize = new System.Drawing.Size(320, 112);
            this.Controls.Add(this.cmdAnnuler);
            this.Controls.Add(this.cmdOK);
            this.Controls.Add(this.txtValeur);
            this.Controls.Add(this.lblPrompt);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InputBox";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Creates a new box for each call and reads txtValeur only when ShowDialog returns OK,
        /// before Dispose. Enter maps to cmdOK through AcceptButton, and Escape to cmdAnnuler
        /// through CancelButton.
        /// </summary>
        public static string ShowInputBox(string prompt, string title, string defaultValue)
        {
            InputBox boite = new InputBox();
            boite.Text = title;
            boite.lblPrompt.Text = prompt;
            boite.txtValeur.Text = defaultValue;

            string valeur = "";
            if(boite.ShowDialog() == DialogResult.OK)
            { valeur = boite.txtValeur.Text; }
            boite.Dispose();
            return valeur;
        }
    }
}
