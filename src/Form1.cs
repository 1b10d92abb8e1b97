/*
 * A Windows Forms FTP client that does no networking itself. Each operation writes a batch file
 * and a command script into the program folder, runs the batch through cmd so the command-line ftp
 * client executes the script, and reads the client's redirected output line by line. Listing,
 * upload, download and new-folder operations first check the host, user and folder fields with
 * TesteChamps, which also rewrites the folder to start and end with "/". Each operation then calls
 * one CreerScripts_ method, InitialiserConsole and a read loop that logs every cleaned line into
 * lstActions; Lister also turns the listing lines between the 150 and 226 replies into Fichier
 * rows in lstDir. Upload, rename, delete and new folder end by calling Lister, and all of this
 * runs on the UI thread, so the form waits until each ftp process ends.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using Microsoft.Win32;
using System.IO;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;

namespace PrinoRa
{
    /// <summary>
    /// Description résumée de Form1.
    /// </summary>
    public class Form1 : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Button cmdTransferer;
        private System.Windows.Forms.Button cmdTelecharger;
        private System.Windows.Forms.LinkLabel linkLabel1;
        /// <summary>
        /// Open-file dialog whose FileName is read again by CreerScripts_Transferer after
        /// Transferer has closed it, so the chosen local path is kept here between the two calls.
        /// </summary>
        private System.Windows.Forms.OpenFileDialog frmTransferer;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button cmdQuitter;
        private System.Windows.Forms.TextBox txtHote;
        private System.Windows.Forms.TextBox txtUtil;
        private System.Windows.Forms.TextBox txtMDP;
        /// <summary>
        /// Current remote folder. TesteChamps rewrites it to begin and end with "/", and both
        /// double-click navigation and UPDIR move through folders by editing this text and calling
        /// Lister.
        /// </summary>
        private System.Windows.Forms.TextBox txtFTPPath;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        /// <summary>
        /// Remote file name used by the put and get scripts. A change of selection clears it;
        /// double-clicking a file or choosing a file to upload fills it.
        /// </summary>
        private System.Windows.Forms.TextBox txtFTPFileName;
        /// <summary>
        /// Name of the script holding the ftp commands, login included. It is written to and
        /// deleted from the program's startup folder.
        /// </summary>
        private const string FTP_COMMANDS = "ftpcommands.txt";
        /// <summary>
        /// Name of the batch file that cmd runs. Its single line starts the ftp client on the
        /// FTP_COMMANDS script.
        /// </summary>
        private const string FTP_START = "ftpstart.cmd";
        /// <summary>
        /// Folder dialog whose SelectedPath becomes the local destination of a download in
        /// CreerScripts_Telecharger.
        /// </summary>
        private System.Windows.Forms.FolderBrowserDialog frmTelecharger;
        private System.Windows.Forms.StatusBar Barre;
        /// <summary>
        /// Left status panel: shows "Occupé..." while an ftp session runs and "Pret" once it ends.
        /// </summary>
        private System.Windows.Forms.StatusBarPanel BarrePanel1;
        /// <summary>
        /// Right status panel: names the running operation and is blanked when that operation ends.
        /// </summary>
        private System.Windows.Forms.StatusBarPanel BarrePanel2;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.MenuItem menuItem4;
        /// <summary>
        /// Session log. It is cleared at the start of each operation, and every cleaned output line
        /// is added with a tab indent between the session started and closed markers.
        /// </summary>
        private System.Windows.Forms.ListBox lstActions;
        private System.Windows.Forms.Button cmdLister;
        private System.Windows.Forms.ColumnHeader ch1;
        private System.Windows.Forms.ColumnHeader ch3;
        private System.Windows.Forms.Button cmdUPDIR;
        private System.Windows.Forms.ContextMenu cmFichier;
        private System.Windows.Forms.MenuItem menuTel;
        private System.Windows.Forms.MenuItem menuRen;
        private System.Windows.Forms.MenuItem menuSup;
        private System.Windows.Forms.MenuItem menuSec;
        private System.Windows.Forms.ColumnHeader ch4;
        private System.Windows.Forms.ImageList imgLstDir;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button cmdActualiser;
        private const bool _DEV = false;
        private System.Windows.Forms.Button cmdNewDir;
        private System.Windows.Forms.Button cmdRenommer;
        /// <summary>
        /// Remote listing. Sub-item 0 holds "[DIR]" or "[F]" and sub-item 1 holds the name; the
        /// handlers test these two values to choose between navigating and acting on a file.
        /// </summary>
        private System.Windows.Forms.ListView lstDir;
        private System.Windows.Forms.Button cmdSupprimer;
        private System.Windows.Forms.ColumnHeader ch2;

        /// <summary>
        /// Windows API that writes the 8.3 short form of an existing path into the buffer.
        /// LongToShortPath uses it for the local paths written into the scripts.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern int GetShortPathName(
            [MarshalAs(UnmanagedType.LPTStr)]
            string path, 
            [MarshalAs(UnmanagedType.LPTStr)]
            StringBuilder shortPath, 
            int shortPathLength);


        public Form1()
            {
                //
                // Requis pour la prise en charge du Concepteur Windows Forms
                //
                InitializeComponent();

                // Double buffering, with all painting done in WM_PAINT, reduces flicker while the
                // lists are refreshed many times during a session.
                this.SetStyle(
                ControlStyles.AllPaintingInWmPaint | 
                ControlStyles.DoubleBuffer | 
                ControlStyles.UserPaint, 
                true);

                // Applies the styles just set to the window that already exists.
                this.UpdateStyles();

            }

        #region Code généré par le Concepteur Windows Form
        /// <summary>
        /// Méthode requise pour la prise en charge du concepteur - ne modifiez pas
        /// le contenu de cette méthode avec l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Form1));
            this.cmdTransferer = new System.Windows.Forms.Button();
            this.cmdTelecharger = new System.Windows.Forms.Button();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.frmTransferer = new System.Windows.Forms.OpenFileDialog();
            this.txtHote = new System.Windows.Forms.TextBox();
            this.txtUtil = new System.Windows.Forms.TextBox();
            this.txtMDP = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.cmdQuitter = new System.Windows.Forms.Button();
            this.txtFTPPath = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.txtFTPFileName = new System.Windows.Forms.TextBox();
            this.frmTelecharger = new System.Windows.Forms.FolderBrowserDialog();
            this.Barre = new System.Windows.Forms.StatusBar();
            this.BarrePanel1 = new System.Windows.Forms.StatusBarPanel();
            this.BarrePanel2 = new System.Windows.Forms.StatusBarPanel();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.lstActions = new System.Windows.Forms.ListBox();
            this.cmdLister = new System.Windows.Forms.Button();
            this.lstDir = new System.Windows.Forms.ListView();
            this.ch1 = new System.Windows.Forms.ColumnHeader();
            this.ch2 = new System.Windows.Forms.ColumnHeader();
            this.ch3 = new System.Windows.Forms.ColumnHeader();
            this.ch4 = new System.Windows.Forms.ColumnHeader();
            this.cmFichier = new System.Windows.Forms.ContextMenu();
            this.menuTel = new System.Windows.Forms.MenuItem();
            this.menuRen = new System.Windows.Forms.MenuItem();
            this.menuSup = new System.Windows.Forms.MenuItem();
            this.menuSec = new System.Windows.Forms.MenuItem();
            this.imgLstDir = new System.Windows.Forms.ImageList(this.components);
            this.cmdUPDIR = new System.Windows.Forms.Button();
            this.cmdActualiser = new System.Windows.Forms.Button();
            this.cmdNewDir = new System.Windows.Forms.Button();
            this.cmdRenommer = new System.Windows.Forms.Button();
            this.cmdSupprimer = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.BarrePanel1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.BarrePanel2)).BeginInit();
            this.SuspendLayout();
            // 
            // cmdTransferer
            // 
            this.cmdTransferer.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmdTransferer.Location = new System.Drawing.Point(8, 248);
            this.cmdTransferer.Name = "cmdTransferer";
            this.cmdTransferer.Size = new System.Drawing.Size(192, 56);
            this.cmdTransferer.TabIndex = 7;
            this.cmdTransferer.Text = "Transférer";
            this.cmdTransferer.Click += new System.EventHandler(this.cmdTransferer_Click);
            // 
            // cmdTelecharger
            // 
            this.cmdTelecharger.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmdTelecharger.Location = new System.Drawing.Point(8, 312);
            this.cmdTelecharger.Name = "cmdTelecharger";
            this.cmdTelecharger.Size = new System.Drawing.Size(192, 56);
            this.cmdTelecharger.TabIndex = 8;
            this.cmdTelecharger.Tag = "";
            this.cmdTelecharger.Text = "Télécharger";
            this.cmdTelecharger.Click += new System.EventHandler(this.cmdTelecharger_Click);
            // 
            // linkLabel1
            // 
            this.linkLabel1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.linkLabel1.LinkColor = System.Drawing.Color.Blue;
            this.linkLabel1.Location = new System.Drawing.Point(64, 448);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(72, 16);
            this.linkLabel1.TabIndex = 10;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "SydeVex";
            this.linkLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.linkLabel1.VisitedLinkColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(192)), ((System.Byte)(255)));
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // txtHote
            // 
            this.txtHote.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtHote.Location = new System.Drawing.Point(88, 8);
            this.txtHote.Name = "txtHote";
            this.txtHote.Size = new System.Drawing.Size(112, 20);
            this.txtHote.TabIndex = 1;
            this.txtHote.Text = "";
            this.txtHote.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtHote_KeyPress);
            // 
            // txtUtil
            // 
            this.txtUtil.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtUtil.Location = new System.Drawing.Point(88, 32);
            this.txtUtil.Name = "txtUtil";
            this.txtUtil.Size = new System.Drawing.Size(112, 20);
            this.txtUtil.TabIndex = 2;
            this.txtUtil.Text = "";
            this.txtUtil.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtConnexion_KeyPress);
            // 
            // txtMDP
            // 
            this.txtMDP.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtMDP.Location = new System.Drawing.Point(88, 56);
            this.txtMDP.Name = "txtMDP";
            this.txtMDP.PasswordChar = '*';
            this.txtMDP.Size = new System.Drawing.Size(112, 20);
            this.txtMDP.TabIndex = 3;
            this.txtMDP.Text = "";
            this.txtMDP.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtConnexion_KeyPress);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(72, 16);
            this.label1.TabIndex = 7;
            this.label1.Text = "Hôte";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(8, 32);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(72, 16);
            this.label2.TabIndex = 8;
            this.label2.Text = "Utilisateur";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(8, 56);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(72, 16);
            this.label3.TabIndex = 9;
            this.label3.Text = "Mot de passe";
            // 
            // cmdQuitter
            // 
            this.cmdQuitter.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmdQuitter.Location = new System.Drawing.Point(8, 392);
            this.cmdQuitter.Name = "cmdQuitter";
            this.cmdQuitter.Size = new System.Drawing.Size(192, 48);
            this.cmdQuitter.TabIndex = 9;
            this.cmdQuitter.Text = "Quitter";
            this.cmdQuitter.Click += new System.EventHandler(this.cmdQuitter_Click);
            // 
            // txtFTPPath
            // 
            this.txtFTPPath.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtFTPPath.Location = new System.Drawing.Point(8, 120);
            this.txtFTPPath.Name = "txtFTPPath";
            this.txtFTPPath.Size = new System.Drawing.Size(192, 20);
            this.txtFTPPath.TabIndex = 4;
            this.txtFTPPath.Text = "";
            this.txtFTPPath.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtConnexion_KeyPress);
            this.txtFTPPath.Leave += new System.EventHandler(this.txtFTPPath_LeaveFocus);
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(16, 104);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(80, 16);
            this.label5.TabIndex = 14;
            this.label5.Text = "Dossier distant";
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(16, 144);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(80, 16);
            this.label6.TabIndex = 15;
            this.label6.Text = "Nom de fichier";
            // 
            // txtFTPFileName
            // 
            this.txtFTPFileName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtFTPFileName.Location = new System.Drawing.Point(8, 160);
            this.txtFTPFileName.Name = "txtFTPFileName";
            this.txtFTPFileName.Size = new System.Drawing.Size(192, 20);
            this.txtFTPFileName.TabIndex = 5;
            this.txtFTPFileName.Text = "";
            // 
            // Barre
            // 
            this.Barre.Location = new System.Drawing.Point(0, 465);
            this.Barre.Name = "Barre";
            this.Barre.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
                                                                                      this.BarrePanel1,
                                                                                      this.BarrePanel2});
            this.Barre.ShowPanels = true;
            this.Barre.Size = new System.Drawing.Size(776, 24);
            this.Barre.TabIndex = 17;
            // 
            // BarrePanel1
            // 
            this.BarrePanel1.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
            this.BarrePanel1.BorderStyle = System.Windows.Forms.StatusBarPanelBorderStyle.Raised;
            this.BarrePanel1.Text = "Pret";
            this.BarrePanel1.ToolTipText = "Permet de savoir lorque l\'application travaille";
            // 
            // BarrePanel2
            // 
            this.BarrePanel2.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
            this.BarrePanel2.BorderStyle = System.Windows.Forms.StatusBarPanelBorderStyle.Raised;
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                      this.menuItem1,
                                                                                      this.menuItem3});
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 0;
            this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                      this.menuItem2});
            this.menuItem1.Text = "Fichier";
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 0;
            this.menuItem2.Text = "Quitter";
            this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 1;
            this.menuItem3.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                      this.menuItem4});
            this.menuItem3.Text = "?";
            // 
            // menuItem4
            // 
            this.menuItem4.Index = 0;
            this.menuItem4.Text = "A propos de PrinoRa...";
            this.menuItem4.Click += new System.EventHandler(this.menuItem4_Click);
            // 
            // lstActions
            // 
            this.lstActions.BackColor = System.Drawing.Color.Gainsboro;
            this.lstActions.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lstActions.ForeColor = System.Drawing.Color.DimGray;
            this.lstActions.HorizontalScrollbar = true;
            this.lstActions.Location = new System.Drawing.Point(216, 312);
            this.lstActions.Name = "lstActions";
            this.lstActions.Size = new System.Drawing.Size(552, 132);
            this.lstActions.TabIndex = 12;
            // 
            // cmdLister
            // 
            this.cmdLister.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmdLister.Location = new System.Drawing.Point(8, 184);
            this.cmdLister.Name = "cmdLister";
            this.cmdLister.Size = new System.Drawing.Size(192, 56);
            this.cmdLister.TabIndex = 6;
            this.cmdLister.Text = "Lister";
            this.cmdLister.Click += new System.EventHandler(this.cmdLister_Click);
            // 
            // lstDir
            // 
            this.lstDir.AllowDrop = true;
            this.lstDir.BackColor = System.Drawing.Color.WhiteSmoke;
            this.lstDir.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lstDir.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                                                                                     this.ch1,
                                                                                     this.ch2,
                                                                                     this.ch3,
                                                                                     this.ch4});
            this.lstDir.ContextMenu = this.cmFichier;
            this.lstDir.FullRowSelect = true;
            this.lstDir.GridLines = true;
            this.lstDir.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lstDir.HideSelection = false;
            this.lstDir.LabelWrap = false;
            this.lstDir.Location = new System.Drawing.Point(216, 32);
            this.lstDir.MultiSelect = false;
            this.lstDir.Name = "lstDir";
            this.lstDir.Size = new System.Drawing.Size(552, 272);
            this.lstDir.SmallImageList = this.imgLstDir;
            this.lstDir.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.lstDir.TabIndex = 11;
            this.lstDir.View = System.Windows.Forms.View.Details;
            this.lstDir.SizeChanged += new System.EventHandler(this.Form1_SizeChange);
            this.lstDir.SelectedIndexChanged += new System.EventHandler(this.lstDir_SelectedIndexChanged);
            this.lstDir.DoubleClick += new System.EventHandler(this.lstDir_DoubleClick);
            this.lstDir.DragDrop += new System.Windows.Forms.DragEventHandler(this.lstDir_DragDrop);
            this.lstDir.DragEnter += new System.Windows.Forms.DragEventHandler(this.lstDir_DragEnter);
            // 
            // ch1
            // 
            this.ch1.Text = "Type";
            this.ch1.Width = 48;
            // 
            // ch2
            // 
            this.ch2.Text = "Nom";
            this.ch2.Width = 323;
            // 
            // ch3
            // 
            this.ch3.Text = "Taille";
            this.ch3.Width = 86;
            // 
            // ch4
            // 
            this.ch4.Text = "Date";
            this.ch4.Width = 79;
            // 
            // cmFichier
            // 
            this.cmFichier.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                      this.menuTel,
                                                                                      this.menuRen,
                                                                                      this.menuSup,
                                                                                      this.menuSec});
            this.cmFichier.Popup += new System.EventHandler(this.cmFichier_Popup);
            // 
            // menuTel
            // 
            this.menuTel.Index = 0;
            this.menuTel.Text = "Télécharger";
            this.menuTel.Click += new System.EventHandler(this.menuTel_Click);
            // 
            // menuRen
            // 
            this.menuRen.Index = 1;
            this.menuRen.Text = "Renommer";
            this.menuRen.Click += new System.EventHandler(this.menuRen_Click);
            // 
            // menuSup
            // 
            this.menuSup.Index = 2;
            this.menuSup.Text = "Supprimer";
            this.menuSup.Click += new System.EventHandler(this.menuSup_Click);
            // 
            // menuSec
            // 
            this.menuSec.Index = 3;
            this.menuSec.Text = "Mais pourquoi as-tu cliqué ici?";
            this.menuSec.Click += new System.EventHandler(this.menuSec_Click);
            // 
            // imgLstDir
            // 
            this.imgLstDir.ImageSize = new System.Drawing.Size(16, 16);
            this.imgLstDir.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgLstDir.ImageStream")));
            this.imgLstDir.TransparentColor = System.Drawing.Color.Maroon;
            // 
            // cmdUPDIR
            // 
            this.cmdUPDIR.BackColor = System.Drawing.Color.Silver;
            this.cmdUPDIR.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.cmdUPDIR.Image = ((System.Drawing.Image)(resources.GetObject("cmdUPDIR.Image")));
            this.cmdUPDIR.Location = new System.Drawing.Point(176, 96);
            this.cmdUPDIR.Name = "cmdUPDIR";
            this.cmdUPDIR.Size = new System.Drawing.Size(24, 24);
            this.cmdUPDIR.TabIndex = 18;
            this.cmdUPDIR.Click += new System.EventHandler(this.cmdUPDIR_Click);
            // 
            // cmdActualiser
            // 
            this.cmdActualiser.BackColor = System.Drawing.Color.Silver;
            this.cmdActualiser.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmdActualiser.Image = ((System.Drawing.Image)(resources.GetObject("cmdActualiser.Image")));
            this.cmdActualiser.Location = new System.Drawing.Point(152, 96);
            this.cmdActualiser.Name = "cmdActualiser";
            this.cmdActualiser.Size = new System.Drawing.Size(24, 24);
            this.cmdActualiser.TabIndex = 19;
            this.cmdActualiser.Click += new System.EventHandler(this.cmdActualiser_Click);
            // 
            // cmdNewDir
            // 
            this.cmdNewDir.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmdNewDir.Image = ((System.Drawing.Image)(resources.GetObject("cmdNewDir.Image")));
            this.cmdNewDir.Location = new System.Drawing.Point(216, 0);
            this.cmdNewDir.Name = "cmdNewDir";
            this.cmdNewDir.Size = new System.Drawing.Size(40, 32);
            this.cmdNewDir.TabIndex = 20;
            this.cmdNewDir.Click += new System.EventHandler(this.cmdNewDir_Click);
            // 
            // cmdRenommer
            // 
            this.cmdRenommer.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmdRenommer.Image = ((System.Drawing.Image)(resources.GetObject("cmdRenommer.Image")));
            this.cmdRenommer.Location = new System.Drawing.Point(264, 0);
            this.cmdRenommer.Name = "cmdRenommer";
            this.cmdRenommer.Size = new System.Drawing.Size(40, 32);
            this.cmdRenommer.TabIndex = 21;
            this.cmdRenommer.Click += new System.EventHandler(this.cmdRenommer_Click);
            // 
            // cmdSupprimer
            // 
            this.cmdSupprimer.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmdSupprimer.Image = ((System.Drawing.Image)(resources.GetObject("cmdSupprimer.Image")));
            this.cmdSupprimer.Location = new System.Drawing.Point(312, 0);
            this.cmdSupprimer.Name = "cmdSupprimer";
            this.cmdSupprimer.Size = new System.Drawing.Size(40, 32);
            this.cmdSupprimer.TabIndex = 22;
            this.cmdSupprimer.Click += new System.EventHandler(this.cmdSupprimer_Click);
            // 
            // Form1
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(776, 489);
            this.Controls.Add(this.cmdSupprimer);
            this.Controls.Add(this.cmdRenommer);
            this.Controls.Add(this.cmdNewDir);
            this.Controls.Add(this.cmdActualiser);
            this.Controls.Add(this.cmdUPDIR);
            this.Controls.Add(this.lstDir);
            this.Controls.Add(this.cmdLister);
            this.Controls.Add(this.lstActions);
            this.Controls.Add(this.Barre);
            this.Controls.Add(this.txtFTPFileName);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.txtFTPPath);
            this.Controls.Add(this.cmdQuitter);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtMDP);
            this.Controls.Add(this.txtUtil);
            this.Controls.Add(this.txtHote);
            this.Controls.Add(this.linkLabel1);
            this.Controls.Add(this.cmdTelecharger);
            this.Controls.Add(this.cmdTransferer);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.mainMenu1;
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "PrinoRa";
            this.SizeChanged += new System.EventHandler(this.Form1_SizeChange);
            this.Load += new System.EventHandler(this.Form1_Load);
            ((System.ComponentModel.ISupportInitialize)(this.BarrePanel1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.BarrePanel2)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
        /// <summary>
        /// Point d'entrée principal de l'application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Runs the message loop on the main form. The STAThread attribute above is what
            // Windows Forms needs for the file and folder dialogs.
            Application.Run(new Form1());
        }

        private void Form1_Load(object sender, System.EventArgs e)
        {
            // Starts input at the host field. CtrlSetFocus skips the request if the control cannot
            // take focus yet.
            CtrlSetFocus(this.txtHote);
        }

        private void linkLabel1_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            // Envoi de l'utilisateur vers page web ; hors Windows, Mono n'ouvre pas une adresse
            // lui-même : xdg-open la donne au navigateur
            if(Environment.OSVersion.Platform == PlatformID.Unix)
                System.Diagnostics.Process.Start("xdg-open", "http://homepage.example");
            else
              System.Diagnostics.Process.Start("http://homepage.example","");
        }

        private void cmdLister_Click(object sender, System.EventArgs e)
        {
			/* liste les éléments du serveur ftp dans le dossier indiqué */
            Lister();
        }

        private void cmdTransferer_Click(object sender, System.EventArgs e)
        {
	    /* création nouveau fichier sur seveur ftp */
            Transferer();
        }

        private void cmdTelecharger_Click(object sender, System.EventArgs e)
        {
            Telecharger();
        }

        private void cmdUPDIR_Click(object sender, System.EventArgs e)
        {
            UPDIR();
        }

        /// <summary>
        /// Reruns the same listing as the Lister button, on the current txtFTPPath.
        /// </summary>
        private void cmdActualiser_Click(object sender, System.EventArgs e)
        {
            Lister();
        }

        private void menuItem2_Click(object sender, System.EventArgs e)
        {
            // ExitThread ends this thread's message loop and Exit closes every form. The Quitter
            // button does the same.
            Application.ExitThread();
            Application.Exit();
        }

        private void menuItem4_Click(object sender, System.EventArgs e)
        {
            // The about form is shown modeless, so the main window stays usable while it is open.
            Form2 frmHelp = new Form2();
            frmHelp.Visible = true;
        }

        private void cmdQuitter_Click(object sender, System.EventArgs e)
        {
            Application.ExitThread();
            Application.Exit();
        }

        private void cmdNewDir_Click(object sender, System.EventArgs e)
        {
            NewDir();
        }

        


        /// <summary>
        /// A "[DIR]" row named ".." goes up through UPDIR. Any other folder except "." is appended
        /// to txtFTPPath and relisted, and "." just relists the same folder. A file row only copies
        /// its name into txtFTPFileName. The handler reads SelectedItems[0], so it expects one
        /// selected row.
        /// </summary>
        private void lstDir_DoubleClick(object sender, System.EventArgs e)
        {
            if(lstDir.SelectedItems[0].SubItems[0].Text == "[DIR]")
            {
                /* le fichier en double clic est un dossier */
                txtFTPFileName.Text = "";

                if(lstDir.SelectedItems[0].SubItems[1].Text == "..")
                { UPDIR(); return; }
                else
                {
                    if(lstDir.SelectedItems[0].SubItems[1].Text != ".")
                    {
                         // Adds a separator only when the path does not already end with "/":
                         // "/pub" plus "docs" gives "/pub/docs", and "/pub/" plus "docs" gives the
                         // same. The path must not be empty here, because Substring reads its last
                         // character.
                         if(txtFTPPath.Text.Substring(txtFTPPath.Text.Length-1, 1) != "/")
                         { txtFTPPath.Text = txtFTPPath.Text +  "/" + lstDir.SelectedItems[0].SubItems[1].Text; }
                        else { txtFTPPath.Text = txtFTPPath.Text +  lstDir.SelectedItems[0].SubItems[1].Text; }
                    }
                    
                }
                Lister(); /* recharge le contenu du dossier */
            }
            else
                txtFTPFileName.Text = lstDir.SelectedItems[0].SubItems[1].Text;
        }
        

        private void cmdSupprimer_Click(object sender, System.EventArgs e)
        {
            Supprimer();
        }

        private void cmdRenommer_Click(object sender, System.EventArgs e)
        {
            Renommer();
        }

        /// <summary>
        /// Shared by the user, password and folder fields. Enter starts a listing, and Handled
        /// stops the key from reaching the text box.
        /// </summary>
        private void txtConnexion_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if(e.KeyChar == (char) Keys.Enter)
            {
              e.Handled = true;
               Lister();
            }
        
        }

        private void txtHote_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (e.KeyChar == (char) Keys.Enter)
            {
                e.Handled = true;
                // In the host field, Enter only moves on to the user field; it does not start a
                // listing.
                CtrlSetFocus(this.txtUtil);
            }
        }

        private void menuTel_Click(object sender, System.EventArgs e)
        {
            // Download from the context menu applies only to files. The selected name is copied
            // into txtFTPFileName first, because Telecharger and its script read the name from
            // there.
            if(this.lstDir.SelectedItems[0].SubItems[0].Text != "[DIR]")
            {
                this.txtFTPFileName.Text = lstDir.SelectedItems[0].SubItems[1].Text;
                this.Telecharger();
            }
        }

        private void menuRen_Click(object sender, System.EventArgs e)
        { Renommer(); }

        private void menuSup_Click(object sender, System.EventArgs e)
        { Supprimer(); }

        private void menuSec_Click(object sender, System.EventArgs e)
        { /* rien, c'est pour faire joli! */ }

        private void lstDir_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Any change of selection clears the remote file name, so a download cannot pick up an
            // old name. Double-clicking a file fills the name in again afterwards.
            txtFTPFileName.Text = "";
        }

        private void lstDir_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
        {
            /* ce code permet à l'utilisateur de glisser 
            un fichier provenant de l'explorateur pour un 
            l'envoyer vers un dossier sur le ftp
            */
            if(e.Data.GetDataPresent(DataFormats.FileDrop) == true)
            { e.Effect = DragDropEffects.All;}
            else
            { e.Effect = DragDropEffects.None; }
        }

        private void lstDir_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
        {
            // Each dropped path is only shown in a message box; nothing is sent to the server from
            // here.
            string[] fichiers = (string[]) e.Data.GetData(DataFormats.FileDrop, false);
            foreach(string msg in fichiers)
                MessageBox.Show(msg);
        }

        /// <summary>
        /// Builds the context menu from the current selection. With a row selected, rename and
        /// delete are shown, and download is shown only for a file. With an empty list or no
        /// selection, only the menuSec item is shown.
        /// </summary>
        private void cmFichier_Popup(object sender, System.EventArgs e)
        {
            if(this.lstDir.Items.Count > 0)
            {
                if(this.lstDir.SelectedItems.Count > 0)
                {
                    if(this.lstDir.SelectedItems[0].SubItems[0].Text != "[DIR]")
                    { this.menuTel.Visible=true; }
                        else
                    { this.menuTel.Visible = false; }
                    this.menuRen.Visible = true;
                    this.menuSup.Visible = true;
                    this.menuSec.Visible = false;
                }
                else
                {
                    this.menuTel.Visible = false;
                    this.menuRen.Visible = false;
                    this.menuSup.Visible = false;
                    this.menuSec.Visible = true;
                }
            }
            else
             { 
                    this.menuTel.Visible = false;
                    this.menuRen.Visible = false;
                    this.menuSup.Visible = false;
                   this.menuSec.Visible = true;
            }
            
        }

        /// <summary>
        /// Runs TesteChamps for its side effect of rewriting the folder path; the error code it
        /// returns is ignored here.
        /// </summary>
        private void txtFTPPath_LeaveFocus(object sender, System.EventArgs e)
        {
			/* je teste les champs voir s'ils sont correctement renseignés */
            this.TesteChamps();
        }

        /// <summary>
        /// Handles SizeChanged for both the form and lstDir. It keeps the form at least 400 by 536
        /// and stretches both lists to the form width minus 232. For example, a form 800 by 600
        /// gives lstDir 568 by 336 and puts lstActions at y 376. When resizing lstDir calls this
        /// handler again, the same values are set, so the sizes settle.
        /// </summary>
        private void Form1_SizeChange(object sender, System.EventArgs e)
        {
            if(this.Width < 400)
            { this.Width = 400; }
            if(this.Height < 536)
            { this.Height = 536; }
            lstDir.Width = this.Width - 232;
            lstDir.Height = this.Height - 264;
            lstActions.Width = this.Width - 232;
            lstActions.Location = new Point(216, this.Height - 224);
        }

        /* ***** CONTROLE DES CHAMPS ***** */

/* TesteChamps(): teste le contenu des champs avant l'action et renvoie un code d'erreur */
private int TesteChamps()
{

// codes d'erreurs
// 0 : aucune erreur
// 1 : hôte vide
// 2 : utilisateur vide
// 3 : fichier distant FTP vide uniquement en cas de transfert ou de téléchargement
int erreur = 0;
// Codes are checked in order and the first missing field wins, so an empty host gives 1 even if
// the user is empty too. The folder path is rewritten only when both host and user are filled.
if(this.txtHote.Text == "") erreur = 1;
else if(this.txtUtil.Text == "") erreur = 2;
     else
        {
           // Code 3 still lets the path be rewritten below. Each caller decides whether an empty
           // file name matters: Telecharger rejects it, while listing, upload and new folder
           // accept it.
           if(this.txtFTPFileName.Text == "") erreur = 3;

           // An empty folder becomes the root "/". This also keeps the Substring calls below from
           // running on an empty string.
           if (this.txtFTPPath.Text == "")
                this.txtFTPPath.Text = "/";

           // Adds a leading then a trailing slash where missing: "pub/docs" becomes "/pub/docs"
           // and then "/pub/docs/".
           if(this.txtFTPPath.Text.Substring(0, 1) != "/")
            this.txtFTPPath.Text = "/" + this.txtFTPPath.Text;

           if(this.txtFTPPath.Text.Substring(this.txtFTPPath.Text.Length-1, 1) != "/")
                this.txtFTPPath.Text = this.txtFTPPath.Text + "/";


        }

return erreur;
}

/// <summary>
/// Only codes 1 to 3 show a message; 0 or any other value shows nothing.
/// </summary>
private void TraiterErreur(int codeErr)
{
// codes d'erreurs
// 1 : hôte vide
// 2 : utilisateur vide
// 3 : fichier distant FTP vide uniquement en cas de transfert ou de téléchargement
switch(codeErr)
{
    case 1 : // hote vide
        this.Message("Renseigner le nom de l'hôte", "Erreur", MessageBoxButtons.OK, MessageBoxIcon.Error);
        break;
    case 2 : // utilisateur vide
        this.Message("Renseigner le nom d'utilisateur", "Erreur", MessageBoxButtons.OK, MessageBoxIcon.Error);
        break;
    case 3 : // fichier distant
        this.Message("Spécifier le fichier distant", "Erreur", MessageBoxButtons.OK, MessageBoxIcon.Error);
        break;
}

}



/* **** ROUTINES GENERALES ***** */

public void Message(string Texte, string Titre, MessageBoxButtons Boutons, MessageBoxIcon Icone)
{ MessageBox.Show(Texte, Titre, Boutons, Icone); }

/// <summary>
/// Returns the text GetShortPathName left in a 255-character buffer. The result is the buffer's
/// content, whatever the call wrote there.
/// </summary>
private string LongToShortPath(string LPath)
      {
         /* on utilise l'appel a GetShortPathName */
         StringBuilder sb = new StringBuilder(255);
         GetShortPathName(LPath,sb,sb.Capacity);
         return sb.ToString();
      }

/// <summary>
/// Focus is requested only when CanFocus is true, so a hidden or disabled control is skipped
/// without error.
/// </summary>
public void CtrlSetFocus(Control controle)
{if(controle.CanFocus) controle.Focus();}

	/* **** LISTER LE CONTENU DU REPERTOIRE ***** */

	private void Lister()
	{
        /* On teste les contrôles pour lancer l'opération de lister le contenu du dossier  */
        int testErr = this.TesteChamps();
        // A missing remote file name (code 3) does not block a listing; only a missing host or
        // user does.
        if(testErr > 0 && testErr != 3)
        {
            TraiterErreur(testErr);
            return;
        }
        // Repaints the form before the session starts, because the read loop below keeps the UI
        // thread busy until the ftp process ends.
        this.Refresh();
            /* On crée le script ftp dans le répertoire de démarrage du programme */
            CreerScripts_Lister();

            /* on initialise la console et les variables */
            string output;
            // The scripts must be written before this call, because the cmd it starts runs
            // ftpstart.cmd at once.
            Process P = InitialiserConsole();
            this.BarrePanel1.Text = "Occupé...";
            this.BarrePanel2.Text = "Liste";
            output = "";

           this.lstActions.Items.Clear();
           // Both views are cleared first, so a failed login leaves an empty listing rather than
           // the previous folder's.
           this.lstDir.Items.Clear();
           this.lstActions.Items.Add("~~FTP session started~~");
           this.lstActions.Refresh();
           

            bool copyOutput = false;
             // Reads until CmdRedirect.Run yields the text "null" or the rewritten 530 line.
             // traiterLigneRedirigee turns any reply starting with 530 into exactly that text, so
             // a failed login also ends the loop.
             while(!(output == "null") && !(output == "530 Invalid login or password"))
			 {
                 /* on éxécute Ftpstart */
                output = CmdRedirect.Run(P);
                output = traiterLigneRedirigee(output);

                if(!(output == "null") && !(output == ""))
                {
                    this.lstActions.Items.Add("\t" + output);
                    // Selecting the newest entry scrolls the log so the latest line stays in view.
                    this.lstActions.SelectedItem = this.lstActions.Items[lstActions.Items.Count - 1];
                    this.lstActions.Refresh();

                    /* on traite la sortie pour pouvoir afficher la structure en dossier/fichier */
                    if(output.Length > 3)
                    {
                        // The 226 test runs before the copy step and the 150 test after it, so
                        // neither reply line is parsed; only the lines strictly between "150 ..."
                        // and "226 ..." reach isFichier. Lines of three characters or fewer skip
                        // this block, since Substring(0, 3) needs at least three.
                        if(output.Substring(0, 3) == "226")
                        { copyOutput = false; }

                        if(copyOutput)
                        {
                            // Inside that window, lines with no permission string at the start are
                            // ignored.
                            if(isFichier(output))
                            {
                                /* On définit les propriétés du fichier */
                                Fichier F = DefinirFichier(output);
                                /* on va afficher le fichier au format Fichier dans le listview */
                                AjouterFichierOuRepertoire(F);

                            }
                        }

                        if(output.Substring(0, 3) == "150")
                        { copyOutput = true; }
                    }
                }
			 }


   this.lstActions.Items.Add("~~FTP session closed~~");
   this.lstActions.SelectedItem = this.lstActions.Items[lstActions.Items.Count - 1];
   this.lstActions.Refresh();


    /* on attend que le programme FTP se ferme */
    P.WaitForExit();
    // The Process object is released only after WaitForExit, once the ftp client has finished.
    P.Close();

            /* on efface les anciens scripts */
            System.IO.File.Delete(Application.StartupPath + "\\" + FTP_START);
            // Both scripts are removed after the listing, so the next operation starts with no
            // script files present.
            System.IO.File.Delete(Application.StartupPath + "\\" + FTP_COMMANDS);
        this.BarrePanel1.Text = "Pret";
        this.BarrePanel2.Text = "";
	}

    /* **** TRANSFERER ***** */

    private void Transferer()
    {

        /* On teste les contrôles pour lancer l'opération de Lister  */
        int testErr = this.TesteChamps();
        // Same rule as Lister: only a missing host or user stops an upload, because the remote
        // name is set below from the chosen file.
        if(testErr > 0 && testErr != 3)
        {
            TraiterErreur(testErr);
            return;
        }

        this.frmTransferer.Title = "Selectionner un fichier à transférer";
        // Modal picker. The form is repainted afterwards because the dialog may have covered it.
        DialogResult choix = frmTransferer.ShowDialog();
        this.Refresh();

        // Cancel or an empty selection ends the upload before any script is written. Otherwise the
        // remote name defaults to the local file name, so C:\data\a.txt gives a.txt.
        if(choix != DialogResult.OK || frmTransferer.FileName.Length == 0)
        { return; }

        /* attribution par défaut du nom de transfert sur le serveur */
        this.txtFTPFileName.Text = Path.GetFileName(frmTransferer.FileName);

        // on crée les fichiers scripts
        this.CreerScripts_Transferer();

        string output = "";

        Process P = InitialiserConsole();

        this.BarrePanel1.Text = "Occupé...";
        this.BarrePanel2.Text = "Envoi";

        this.lstActions.Items.Clear();
        this.lstActions.Items.Add("~~FTP session started~~");
        this.lstActions.Refresh();

        // Same read loop as Lister but with no parsing: lines are only logged until "null" or the
        // rewritten 530 line.
        while(!(output == "null") && !(output == "530 Invalid login or password"))
             { 
                /* on éxécute Ftpstart */
                output = CmdRedirect.Run(P);
                output = traiterLigneRedirigee(output);

             if(!(output == "null") && !(output == ""))
             {
                this.lstActions.Items.Add("\t" + output);
                 this.lstActions.SelectedItem = this.lstActions.Items[lstActions.Items.Count - 1];
                this.lstActions.Refresh();
             }
             }

        this.lstActions.Items.Add("~~FTP session closed~~");
        this.lstActions.SelectedItem = this.lstActions.Items[lstActions.Items.Count - 1];
        this.lstActions.Refresh();

        /* on lance la fonction Lister pour actualiser */
        this.Lister(); 

        /* on attend que le programme FTP se ferme */
        P.WaitForExit();
        // The refresh above runs its own listing session and rewrites the script files before this
        // process is waited on. That listing's final deletes are what remove the upload's scripts.
        P.Close();
        this.BarrePanel1.Text = "Pret";
        this.BarrePanel2.Text = "";
    }

          /* **** TELECHARGER ***** */

          // pour télécharger un fichier nous envoyons le fichier de commandes ftp
          // avec FTP GET et l'affichage des messages complet (verbose)
          // le fichier est déposé directement dans le dossier choisi
private void Telecharger()
    {
        /* On teste les contrôles pour lancer l'opération de Lister  */
        int testErr = this.TesteChamps();
        // Unlike the other operations, a download stops on every nonzero code, including 3: a
        // remote file name is required.
        if(testErr > 0)
        {
            TraiterErreur(testErr);
            return;
        }

        // The folder chosen here is read back from frmTelecharger.SelectedPath by
        // CreerScripts_Telecharger.
        DialogResult choix = frmTelecharger.ShowDialog();
        this.Refresh();

        // Cancel or an empty folder ends the download before any script is written.
        if(choix != DialogResult.OK || frmTelecharger.SelectedPath.Length == 0)
        { return; }

        /* on crée les fichiers scripts */
        this.CreerScripts_Telecharger();


        /* on initialise la console et les variables */
        string output;
        // cmd starts ftpstart.cmd at once, so the download script must already be in place.
        Process P = InitialiserConsole();
        this.BarrePanel1.Text = "Occupé...";
        this.BarrePanel2.Text = "Téléchargement";
        output = "";
        this.lstActions.Items.Clear();
        this.lstActions.Items.Add("~~FTP session started~~");
        this.lstActions.Refresh();

        while(!(output == "null") && !(output == "530 Invalid login or password"))
        { 
            /* on éxécute Ftpstart */
            output = CmdRedirect.Run(P);
            output = traiterLigneRedirigee(output);

            if(!(output == "null") && !(output == ""))
            {
                this.lstActions.Items.Add("\t" + output);
                this.lstActions.SelectedItem = this.lstActions.Items[lstActions.Items.Count - 1];
                this.lstActions.Refresh();
            }
        }

   this.lstActions.Items.Add("~~FTP session closed~~");
   this.lstActions.SelectedItem = this.lstActions.Items[lstActions.Items.Count - 1];
   this.lstActions.Refresh();


    /* on attend que le programme FTP se ferme */
    P.WaitForExit();
    P.Close();

    /* on efface les scripts, qui contiennent le mot de passe */
    System.IO.File.Delete(Application.StartupPath + "\\" + FTP_START);
    System.IO.File.Delete(Application.StartupPath + "\\" + FTP_COMMANDS);
    this.BarrePanel1.Text = "Pret";
    this.BarrePanel2.Text = "";
    }

/* ******RENOMMER****** */
private void Renommer()
{
    // Works only on the selected row and does not call TesteChamps. It uses the host, user and
    // folder fields as they were left by the last listing.
    if(lstDir.Items.Count == 0){return;}
    if(lstDir.SelectedItems.Count == 0){ return;}
    // The current name is shown in the prompt and also offered as the default answer.
    string ftpFile = this.lstDir.SelectedItems[0].SubItems[1].Text;
    /* on demande à l'utilisateur le nouveau nom du fichier */
    string nomRenomme = InputBox.ShowInputBox("Renommer le fichier " + ftpFile + " : ", "Renommer", ftpFile);
    this.Refresh();


    // An empty answer ends the rename before any script is written.
    if(nomRenomme.Length == 0)
    { return; }

    /* on crée les fichiers scripts */
    this.CreerScripts_Renommer(nomRenomme);

    string output;

    Process P = InitialiserConsole();

    this.BarrePanel1.Text = "Occupé...";
    this.BarrePanel2.Text = "Renommage";

    output = "";

    this.lstActions.Items.Clear();
    this.lstActions.Items.Add("~~FTP session started~~");
    this.lstActions.Refresh();

         while(!(output == "null") && !(output == "530 Invalid login or password"))
        { 
            /* on éxécute Ftpstart */
            output = CmdRedirect.Run(P);
            output = traiterLigneRedirigee(output);

            if(!(output == "null") && !(output == ""))
            {
              this.lstActions.Items.Add("\t" + output);
               this.lstActions.SelectedItem = this.lstActions.Items[lstActions.Items.Count - 1];
               this.lstActions.Refresh();
            }
        }

   this.lstActions.Items.Add("~~FTP session closed~~");
   this.lstActions.SelectedItem = this.lstActions.Items[lstActions.Items.Count - 1];
   this.lstActions.Refresh();

   /* on attend que le programme FTP se ferme */
   P.WaitForExit();
   // The rename session is closed before Lister starts its own session, and that listing deletes
   // the script files when it ends.
   P.Close();

    /* on lance la fonction Lister pour actualiser */
        this.Lister(); 
    this.BarrePanel1.Text = "Pret";
    this.BarrePanel2.Text = "";
}

/* ******SUPPRIMER****** */
private void Supprimer()
{
    if(lstDir.Items.Count == 0){return;}
    if(lstDir.SelectedItems.Count == 0){ return;}
     string ftpFile = this.lstDir.SelectedItems[0].SubItems[1].Text;

    // OKCancel confirmation. The result is compared through its enum name, so only the Cancel
    // result stops the deletion.
    System.Windows.Forms.DialogResult reponse = MessageBox.Show("Etes vous sur de vouloir supprimer " + ftpFile + " ?", "Attention", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
    if(reponse.ToString() == "Cancel") return;
    this.Refresh();
    /* on crée les fichiers scripts */
    this.CreerScripts_Supprimer();
    string output;

    Process P = InitialiserConsole();


    this.BarrePanel1.Text = "Occupé...";
    this.BarrePanel2.Text = "Suppression";
    output = "";
    this.lstActions.Items.Clear();
    this.lstActions.Items.Add("~~FTP session started~~");
    this.lstActions.Refresh();


         while(!(output == "null") && !(output == "530 Invalid login or password"))
        { 
            /* on éxécute Ftpstart */
            output = CmdRedirect.Run(P);
            output = traiterLigneRedirigee(output);


            if(!(output == "null") && !(output == ""))
            {
                this.lstActions.Items.Add("\t" + output);
                this.lstActions.SelectedItem = this.lstActions.Items[lstActions.Items.Count - 1];
                this.lstActions.Refresh();
            }
        }

   this.lstActions.Items.Add("~~FTP session closed~~");
   this.lstActions.SelectedItem = this.lstActions.Items[lstActions.Items.Count - 1];
   this.lstActions.Refresh();

   /* on attend que le programme FTP se ferme */
   P.WaitForExit();
   // The delete session is closed before the refresh below opens a new one.
   P.Close();

    /* on lance la fonction Lister pour actualiser */
    this.Lister(); 

    this.BarrePanel1.Text = "Pret";
    this.BarrePanel2.Text = "";

}

/* ******DOSSIER****** */
private void NewDir()
{
    /* On teste les contrôles pour lancer l'opération de Lister  */
    int testErr = this.TesteChamps();
    // Same rule as Lister: an empty file name does not block creating a folder.
    if(testErr > 0 && testErr !=3)
    {
        TraiterErreur(testErr);
        return;
    }
             
    // The prompt offers "Nouveau" as the default name; an empty answer cancels below.
    string nomRep = InputBox.ShowInputBox("Nom du dossier : ", "Créer un nouveau dossier", "Nouveau");
    this.Refresh();

    if(nomRep.Length == 0)
    { return; }

    /* on crée les fichiers scripts */
    this.CreerScripts_NouveauRepertoire(nomRep);
    string output;

    Process P = InitialiserConsole();

    this.BarrePanel1.Text = "Occupé...";
    this.BarrePanel2.Text = "Création Rep";

    output = "";

    this.lstActions.Items.Clear();
    this.lstActions.Items.Add("~~FTP session started~~");
    this.lstActions.Refresh();

    while(!(output == "null") && !(output == "530 Invalid login or password"))
    { 
        /* on éxécute Ftpstart */
        output = CmdRedirect.Run(P);
        output = traiterLigneRedirigee(output);

        if(!(output == "null") && !(output == ""))
        {
            this.lstActions.Items.Add("\t" + output);
            this.lstActions.SelectedItem = this.lstActions.Items[lstActions.Items.Count - 1];
            this.lstActions.Refresh();
        }
    }

   this.lstActions.Items.Add("~~FTP session closed~~");
   this.lstActions.SelectedItem = this.lstActions.Items[lstActions.Items.Count - 1];
   this.lstActions.Refresh();

    /* on attend que le programme FTP se ferme */
    P.WaitForExit();
    P.Close();

    // Status is reset before the refresh; Lister then shows its own busy state and resets it
    // again.
    this.BarrePanel1.Text = "Pret";
    this.BarrePanel2.Text = "";

    /* on actualise pour voir le dossier */
    this.Lister();

}

/// <summary>
/// Drops the last folder from txtFTPPath and relists; a path of length 0 or 1, such as "/", is left
/// unchanged. The scan starts one position before the last character, so a trailing "/" is skipped:
/// "/a/b/" stops at the "/" at index 2 and becomes "/a/", and "/a/" becomes "/".
/// </summary>
private void UPDIR()
{
    if(this.txtFTPPath.Text.Length > 1)
    {
        string chemin = txtFTPPath.Text;
        int pos = chemin.Length - 1;
        bool trouve = false;

        // The scan stops at index 0 at the latest. If no earlier "/" is found, pos ends at 0 and,
        // after the +1, only the first character is kept, so "ab/" becomes "a".
        while(pos >= 1 && !trouve)
        {
            pos = pos - 1;
            trouve = chemin.Substring(pos, 1) == "/";
        }

        pos = pos + 1;

        chemin = chemin.Remove(pos, chemin.Length-pos);
        txtFTPPath.Text = chemin;
        // The file name belonged to the folder just left, so it is cleared.
        txtFTPFileName.Text = "";

        this.Lister();
    }
}


/* **** ROUTINES TECHNIQUES ***** */
private string traiterLigneRedirigee(string output)
{
    /* on supprime les premiers caractères ftp> */
    if(output.Length > 4)
    {
            // The "ftp>" prompt is cut first, so the PASS and 530 checks below test the text after
            // the prompt, which may be shorter than four characters.
            if(output.Substring(0, 4) == "ftp>")
            { output = output.Remove(0,4); }

            // The password in a PASS line is replaced by as many stars as txtMDP holds, so a
            // six-character password appears in the log as "PASS ******".
            if(output.StartsWith("PASS"))
            {
                string etoiles = "";
                for(int i = 0; i < this.txtMDP.Text.Length; i++)
                { etoiles = etoiles + '*'; }

                output = "PASS " + etoiles;
            }

            // Any 530 reply is rewritten to the fixed text the read loops compare against; that
            // comparison is what ends a session after a failed login.
            if(output.StartsWith("530"))
            { output = "530 Invalid login or password"; }
    }

    // Lines of four characters or fewer come back unchanged, so the text "null" passes through for
    // the loop tests.
    return output;
}

/// <summary>
/// A listing line counts as an entry only when characters 1 to 9 form a permission string, as in
/// "-rw-r--r--", "-rw-rw-rw-" or "drwxrwxrwx". Lines of eight characters or fewer are always
/// rejected.
/// </summary>
private bool isFichier(string ligne)
{
  
    bool  ok = false;

    // The regex needs ten characters, one leading character plus three triples, so a
    // nine-character line passes this length test but still fails the match. The first character
    // is not tested, which lets both "d" folders and "-" files match.
    if(ligne.Length > 8)
    { if(System.Text.RegularExpressions.Regex.IsMatch(ligne, "^.([-r][-w][-xsStT]){3}"))
     { ok = true; }
    }

    return ok;
    
}

/// <summary>
/// Writes two files in the startup folder. ftpstart.cmd holds the ftp command line; ftpcommands.txt
/// holds the session: verbose, open, host, user, password, cd to the folder, dir, then disconnect,
/// bye and exit. The other CreerScripts_ methods use the same layout and differ only in the
/// commands after cd.
/// </summary>
private void CreerScripts_Lister()
	{
        /* on détruit les éventuels anciens sripts */
        if(System.IO.File.Exists(Application.StartupPath + "\\" + FTP_START))
        {
            // Both files are deleted only when ftpstart.cmd exists; CreateText below would
            // overwrite either file anyway.
            System.IO.File.Delete(Application.StartupPath + "\\" + FTP_START);
            System.IO.File.Delete(Application.StartupPath + "\\" + FTP_COMMANDS);
        }

        /* on crée les fichiers de scripts */
        StreamWriter W = System.IO.File.CreateText(Application.StartupPath + "\\" + FTP_START);
        // -s: makes the ftp client read its commands from the given file, and -d turns on debug
        // output. The folder part is written in short path form inside the quotes.
        W.WriteLine("ftp -d -s:\"" + this.LongToShortPath(Application.StartupPath)   + "\\" + FTP_COMMANDS + "\"");
        W.Close(); 

StreamWriter W2 = System.IO.File.CreateText(Application.StartupPath + "\\" + FTP_COMMANDS);

/* on rajoute l'instruction verbose : permet d'afficher les messages de retours de contrôles 
(DIR, DELETE, PUT, etc.) 
*/
        W2.WriteLine("verbose");

        /* on rajoute l'instruction open */
        W2.WriteLine("open");

        // open with no host makes the client read the host from the next line; the login then
        // takes the user and password from the two lines after it.
        W2.WriteLine(this.txtHote.Text);
        W2.WriteLine(this.txtUtil.Text);
        // The password is written in plain text to a file in the program folder. Lister and
        // Telecharger delete this file once the session ends; the other operations leave it in
        // place until the next script is created.
        W2.WriteLine(this.txtMDP.Text);

        // cd moves to the folder as TesteChamps left it, for example "/pub/".
        W2.WriteLine("cd " + this.txtFTPPath.Text);
        // dir produces the long listing that Lister reads between the 150 and 226 replies.
        W2.WriteLine("dir");

        // These closing lines end the session. Once the ftp client exits, cmd /c finishes and the
        // caller's read loop reaches its end.
        W2.WriteLine("disconnect");
        W2.WriteLine("bye");
        W2.WriteLine("exit");


W2.Close();
}
     
private void CreerScripts_Transferer()
{
    /* on détruit les éventuels anciens sripts */
    if(System.IO.File.Exists(Application.StartupPath + "\\" + FTP_START))
    {
        System.IO.File.Delete(Application.StartupPath + "\\" + FTP_START);
        System.IO.File.Delete(Application.StartupPath + "\\" + FTP_COMMANDS);
    }

    /* ecriture fichier de démarrage */
    StreamWriter W = System.IO.File.CreateText(Application.StartupPath + "\\" + FTP_START);
    W.WriteLine("ftp -d -s:\"" + this.LongToShortPath(Application.StartupPath)  + "\\" + FTP_COMMANDS + "\"");
    W.Close(); 

    /* création fichier de commandes*/
    StreamWriter W2 = System.IO.File.CreateText(Application.StartupPath + "\\" + FTP_COMMANDS); 

    /* on rajoute l'instruction verbose : permet d'afficher les messages de retours de contrôles 
    (DIR, DELETE, PUT, etc.) 
    */
    W2.WriteLine("verbose");

    W2.WriteLine("open");

    W2.WriteLine(this.txtHote.Text);
    W2.WriteLine(this.txtUtil.Text);
    W2.WriteLine(this.txtMDP.Text);

    W2.WriteLine("cd " + this.txtFTPPath.Text);

    /* on indique le mode de transfert : on transfère en binaire sans transaltion */
    W2.WriteLine("binary");
    // put with no arguments reads the local file from the next line and the remote name from the
    // line after. The local path is written in short form, and both values are quoted.
    W2.WriteLine("put");
    W2.WriteLine('\"' + LongToShortPath(frmTransferer.FileName) + '\"');
    W2.WriteLine('\"' + this.txtFTPFileName.Text + '\"');

    W2.WriteLine("disconnect");
    W2.WriteLine("bye");
    W2.WriteLine("exit");


    W2.Close();
    }

private void CreerScripts_Telecharger()
{
        /* on détruit les éventuels anciens sripts */
    if(System.IO.File.Exists(Application.StartupPath + "\\" + FTP_START))
    {
        System.IO.File.Delete(Application.StartupPath + "\\" + FTP_START);
        System.IO.File.Delete(Application.StartupPath + "\\" + FTP_COMMANDS);
    }

    /* ecriture fichier de démarrage */
    StreamWriter W = System.IO.File.CreateText(Application.StartupPath + "\\" + FTP_START);
    W.WriteLine("ftp -d -s:\"" + this.LongToShortPath(Application.StartupPath)   + "\\" + FTP_COMMANDS + "\"");
    W.Close(); 

    /* création fichier de commandes*/
    StreamWriter W2 = System.IO.File.CreateText(Application.StartupPath + "\\" + FTP_COMMANDS);

    /* on rajoute l'instruction verbose : permet d'afficher les messages de retours de contrôles 
    (DIR, DELETE, PUT, etc.) 
    */
    W2.WriteLine("verbose");

    W2.WriteLine("open");

    W2.WriteLine(this.txtHote.Text);
    W2.WriteLine(this.txtUtil.Text);
    W2.WriteLine(this.txtMDP.Text);

    W2.WriteLine("cd " + this.txtFTPPath.Text);

    /* on indique le mode de transfert : on transfère en binaire sans transaltion */
    W2.WriteLine("binary");
    // get reads the remote name first, then the local target. The target is the chosen folder in
    // short form plus the file-name part of txtFTPFileName, so a folder D:\in and a remote name
    // "docs/a.txt" give D:\in\a.txt.
    W2.WriteLine("get");
    W2.WriteLine('\"' + this.txtFTPFileName.Text + '\"');
    W2.WriteLine('\"' + LongToShortPath(this.frmTelecharger.SelectedPath) + "\\" + Path.GetFileName(this.txtFTPFileName.Text) + '\"');
        
    W2.WriteLine("disconnect");
    W2.WriteLine("bye");
    W2.WriteLine("exit");

    W2.Close();
}

/* renommer */

private void CreerScripts_Renommer(string nouveauNom)
{
    /* on détruit les éventuels anciens sripts */
    if(System.IO.File.Exists(Application.StartupPath + "\\" + FTP_START))
    {
        System.IO.File.Delete(Application.StartupPath + "\\" + FTP_START);
        System.IO.File.Delete(Application.StartupPath + "\\" + FTP_COMMANDS);
    }

    /* ecriture fichier de démarrage */
    StreamWriter W = System.IO.File.CreateText(Application.StartupPath + "\\" + FTP_START);
    W.WriteLine("ftp -d -s:\"" + this.LongToShortPath(Application.StartupPath)   + "\\" + FTP_COMMANDS + "\"");
    W.Close(); 

    /* création fichier de commandes*/
    StreamWriter W2 = System.IO.File.CreateText(Application.StartupPath + "\\" + FTP_COMMANDS);

    /* on rajoute l'instruction verbose : permet d'afficher les messages de retours de contrôles 
    (DIR, DELETE, PUT, etc.) 
    */
    W2.WriteLine("verbose");

    W2.WriteLine("open");

    W2.WriteLine(this.txtHote.Text);
    W2.WriteLine(this.txtUtil.Text);
    W2.WriteLine(this.txtMDP.Text);

    W2.WriteLine("cd " + this.txtFTPPath.Text);

    /* le nom du fichier à renommer et son nouveau nom */
    W2.WriteLine("rename");
    // rename takes the old name from the row still selected in lstDir, then the new name passed in
    // by Renommer.
    W2.WriteLine(lstDir.SelectedItems[0].SubItems[1].Text);
    W2.WriteLine(nouveauNom);

        
    W2.WriteLine("disconnect");
    W2.WriteLine("bye");
    W2.WriteLine("exit");

    W2.Close();
}

	private void CreerScripts_Supprimer()
	{
        /* on détruit les éventuels anciens sripts */
        if(System.IO.File.Exists(Application.StartupPath + "\\" + FTP_START))
        {
            System.IO.File.Delete(Application.StartupPath + "\\" + FTP_START);
            System.IO.File.Delete(Application.StartupPath + "\\" + FTP_COMMANDS);
        }

        /* ecriture fichier de démarrage */
        StreamWriter W = System.IO.File.CreateText(Application.StartupPath + "\\" + FTP_START);
        W.WriteLine("ftp -d -s:\"" + this.LongToShortPath(Application.StartupPath)   + "\\" + FTP_COMMANDS + "\"");
        W.Close(); 

        /* création fichier de commandes*/
        StreamWriter W2 = System.IO.File.CreateText(Application.StartupPath + "\\" + FTP_COMMANDS); 

        /* on rajoute l'instruction verbose : permet d'afficher les messages de retours de contrôles 
        (DIR, DELETE, PUT, etc.) 
        */
        W2.WriteLine("verbose");

        W2.WriteLine("open");

        W2.WriteLine(this.txtHote.Text);
        W2.WriteLine(this.txtUtil.Text);
        W2.WriteLine(this.txtMDP.Text);

        W2.WriteLine("cd " + this.txtFTPPath.Text);

        /* on supprime le fichier */
        W2.WriteLine("delete");
        // delete removes the selected row's name from the folder set by cd; Supprimer has already
        // asked for confirmation.
        W2.WriteLine(lstDir.SelectedItems[0].SubItems[1].Text);

        W2.WriteLine("disconnect");
        W2.WriteLine("bye");
        W2.WriteLine("exit");


        W2.Close();
	}
    
	
				
private void CreerScripts_NouveauRepertoire(string rep)
{
    /* on détruit les éventuels anciens sripts */
    if(System.IO.File.Exists(Application.StartupPath + "\\" + FTP_START))
    {
        System.IO.File.Delete(Application.StartupPath + "\\" + FTP_START);
        System.IO.File.Delete(Application.StartupPath + "\\" + FTP_COMMANDS);
    }

    /* ecriture fichier de démarrage */
    StreamWriter W = System.IO.File.CreateText(Application.StartupPath + "\\" + FTP_START);
    W.WriteLine("ftp -d -s:\"" + this.LongToShortPath(Application.StartupPath)  + "\\" + FTP_COMMANDS + "\"");
    W.Close(); 

    /* création fichier de commandes*/
    StreamWriter W2 = System.IO.File.CreateText(Application.StartupPath + "\\" + FTP_COMMANDS); 

    /* on rajoute l'instruction verbose : permet d'afficher les messages de retours de contrôles 
    (DIR, DELETE, PUT, etc.) 
    */
    W2.WriteLine("verbose");

    W2.WriteLine("open");

    W2.WriteLine(this.txtHote.Text);
    W2.WriteLine(this.txtUtil.Text);
    W2.WriteLine(this.txtMDP.Text);

    W2.WriteLine("cd " + this.txtFTPPath.Text);

    /* on rajoute l'instruction de création */
    W2.WriteLine("mkdir");
    // The new folder name is quoted and is created inside the folder set by cd.
    W2.WriteLine('\"' + rep + '\"');

    W2.WriteLine("disconnect");
    W2.WriteLine("bye");
    W2.WriteLine("exit");


    W2.Close();
}
/// <summary>
/// Runs the ftpstart.cmd batch file through cmd /c, with no shell window and stdout redirected, so
/// the read loops can pull its output line by line.
/// </summary>
private Process InitialiserConsole()
{

    /* on initialise la commande ftpstart à exécuter */
    string ftpstart = Application.StartupPath + "\\" + FTP_START;

    /* on initialise la console */
    Process P = new Process();
    P.StartInfo.FileName = "cmd";
    P.StartInfo.CreateNoWindow = true;
    P.StartInfo.UseShellExecute = false;
    P.StartInfo.RedirectStandardOutput = true;
    // The arguments become /c followed by the quoted path to ftpstart.cmd. With /c, cmd exits when
    // the batch ends, so the redirected output ends together with the ftp client.
    P.StartInfo.Arguments = "/c \"" + ftpstart + "\"";
	
	// Start returns at once; the caller's read loop consumes the output afterwards.
	P.Start();
	
	return P;
}

/// <summary>
/// Turns one Unix-style "dir" line into a Fichier. Runs of spaces and tabs are collapsed to a
/// single ";" and the line is split, so fields 0..8 are permissions, links, owner, group, size,
/// month, day, year-or-time, name. Example: "drwxr-xr-x 2 u g 4096 Jan 12 2004 docs" gives type
/// [DIR], size "4096", date "12/Jan/2004", name "docs". A name holding spaces is fields 8 to the end
/// joined by one space, and a line with fewer than nine fields throws.
/// </summary>
private Fichier DefinirFichier(string ligne)
{
    /* On doit définir les frontières entre les valeurs de la liste*
* le caractère tabulation et la recherche de plusieurs caractères identiques se suivant  
* à la suite (pour remplacer par ;) est bizarre donc on essaie de trouver des méthodes 
* astucieuses pour s'en sortir.... */


/* On remplace les tabulations par des espaces standards */
ligne = ligne.Replace("\t", " ");
/* On boucle pour supprimer les chaînes de plus d'un caractère */
while(ligne != ligne.Replace("  ", " "))
{ligne = ligne.Replace("  ", " ");}

/* On remplace les espaces par des ";" pour facilement faire le split */
ligne = ligne.Replace(" ", ";");

/* on crée un nouveau fichier */
Fichier F = new Fichier();

/* on récupère les données */
string[] maliste = ligne.Trim().Split(';');

/* on teste si c'est un fichier ou un dossier */
if(maliste[0].Substring(0, 1) == "d")
F.setTypeFic("[DIR]");
else
F.setTypeFic("[F]");


/* la date */
F.setDateFic(maliste[6] + "/" + maliste[5] + "/" + maliste[7]);
/* la taille */
F.setTailleFic(maliste[4]);
/* le nom du fichier */
F.setNomFic(String.Join(" ", maliste, 8, maliste.Length - 8));


/* on renvoi le fichier */
return F;
}


/* On ajoute un élément fichier ou dossier */
private void AjouterFichierOuRepertoire(Fichier leFichier)
{

    int imgIndex;
    // Folders get image 0 from imgLstDir and an empty size; files get image 1.
    if(leFichier.getTypeFic() == "[DIR]")
    {
        leFichier.setTailleFic("");
        imgIndex = 0;
    }
    else
    { imgIndex = 1; }

    // The item's own text is the type marker. Because lstDir sorts ascending by this text, "[DIR]"
    // rows come before "[F]" rows.
    ListViewItem lItem = new ListViewItem(leFichier.getTypeFic(), imgIndex);
    lItem.Checked = true;
    lItem.UseItemStyleForSubItems = false;
    // With UseItemStyleForSubItems off, this colour applies only to the first column, where it
    // matches lstDir's WhiteSmoke background. The name, size and date columns keep their default
    // colour.
    lItem.ForeColor = Color.WhiteSmoke;
    // Sub-items 1 to 3 are name, size and date, in the order of the Nom, Taille and Date columns;
    // the handlers read the name back as SubItems[1].
    lItem.SubItems.AddRange(new string[3] { leFichier.getNomFic(), leFichier.getTailleFic(), leFichier.getDateFic() });

    

    this.lstDir.Items.AddRange(new ListViewItem[1] {lItem});
    // Refreshing after each row lets the listing appear entry by entry while the session is still
    // running.
    this.lstDir.Refresh(); 
}
}
}
