/*
 * Checks the file operations of Form1 against the real FTP server: upload, download from the menu,
 * a missing remote name, rename, delete with confirmation, a new folder and navigation. Each test
 * creates its own folder under the server root, drives the window through Fenetre, and answers the
 * dialogs the operation opens with timers armed beforehand through Ui. Results are checked both on
 * disk under the server root and in the window's list or log.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace PrinoRa.Tests
{
    [Collection("ftp")]
    public class OperationTests
    {
        private readonly ServeurFtp serveur;

        public OperationTests(ServeurFtp serveur) { this.serveur = serveur; }

        /// <summary>
        /// Arms a reply for the next modal dialog: it fills that dialog's only text box and presses
        /// the named button, which fits the single-text-box layout of InputBox.
        /// </summary>
        private static void Saisir(string valeur, string bouton)
        {
            Ui.Repondre(d =>
            {
                Ui.Controles(d).OfType<TextBox>().Single().Text = valeur;
                Ui.Cliquer(d, bouton);
            });
        }

        [Fact]
        public void TransfererEnvoieLeFichierChoisi()
        {
            string dossier = serveur.Dossier("envoi");
            string local = Path.Combine(serveur.Racine, "mon envoi.txt");
            File.WriteAllText(local, "contenu envoyé");
            Ui.Run(() =>
            {
                using(Fenetre f = new Fenetre(serveur, dossier))
                {
                    Ui.Repondre(d =>
                    {
                        // The file dialog is answered by typing the full local path into its first
                        // combo box with DropDown style, the editable one, and then pressing Open.
                        Ui.Controles(d).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = local;
                        Ui.Cliquer(d, "Open");
                    });

                    f.Clic("cmdTransferer");

                    // The server stores the upload under its root, so the file is read back
                    // through serveur.Local. The space in the name must survive the transfer.
                    Assert.Equal("contenu envoyé", File.ReadAllText(serveur.Local("envoi/mon envoi.txt")));
                    Assert.Contains("mon envoi.txt", f.Noms);

                    // Annuler le choix suivant n'envoie rien, pas même le fichier d'avant
                    File.Delete(serveur.Local("envoi/mon envoi.txt"));
                    // Cancel is the file dialog's own button text, unlike the Annuler of InputBox.
                    Ui.Repondre(d => Ui.Cliquer(d, "Cancel"));
                    f.Clic("cmdTransferer");
                    Assert.False(File.Exists(serveur.Local("envoi/mon envoi.txt")));
                }
            });
        }

        [Fact]
        public void TelechargerDepuisLeMenuDeposeLeFichierDansLeDossierChoisi()
        {
            string dossier = serveur.Dossier("recu", "my notes.txt", "hello");
            string local = Directory.CreateDirectory(Path.Combine(serveur.Racine, "local-recu")).FullName;
            Ui.Run(() =>
            {
                using(Fenetre f = new Fenetre(serveur, dossier))
                {
                    f.Clic("cmdLister");
                    f.Selectionner("my notes.txt");
                    // The folder reply is armed before the menu click, because the folder dialog
                    // opens modally inside that click.
                    Ui.ChoisirDossier(local);

                    f.Get<MenuItem>("menuTel").PerformClick();

                    Assert.Equal("hello", File.ReadAllText(Path.Combine(local, "my notes.txt")));
                    Assert.False(File.Exists(Path.Combine(Application.StartupPath, "ftpcommands.txt")));
                }
            });
        }

        [Fact]
        public void TelechargerSansNomDeFichierDonneUneErreur()
        {
            Ui.Run(() =>
            {
                using(Fenetre f = new Fenetre(serveur, "/"))
                {
                    Func<string> message = Ui.Message("OK");

                    // Nothing is selected and no remote name is typed, so the click must stop at
                    // the message box and leave the log empty.
                    f.Clic("cmdTelecharger");

                    Assert.Equal("Spécifier le fichier distant", message());
                    Assert.Empty(f.Journal);
                }
            });
        }

        [Theory]
        [InlineData("OK", "après.txt")]
        [InlineData("Annuler", "avant.txt")]
        public void RenommerChangeLeNomSurLeServeur(string bouton, string attendu)
        {
            // Each case gets its own folder, renommer-OK or renommer-Annuler, so the two runs
            // never see each other's files.
            string dossier = serveur.Dossier("renommer-" + bouton, "avant.txt", "r");
            Ui.Run(() =>
            {
                using(Fenetre f = new Fenetre(serveur, dossier))
                {
                    f.Clic("cmdLister");
                    f.Selectionner("avant.txt");
                    // With OK both the server file and the listing take the new name. With Annuler
                    // both keep avant.txt, so cancelling must not rename anything.
                    Saisir("après.txt", bouton);

                    f.Clic("cmdRenommer");

                    Assert.Equal(new[] { attendu }, Directory.GetFiles(serveur.Local("renommer-" + bouton)).Select(Path.GetFileName));
                    Assert.Equal(new[] { attendu }, f.Noms);
                }
            });
        }

        [Theory]
        [InlineData("OK", false)]
        [InlineData("Cancel", true)]
        public void SupprimerDemandeConfirmation(string bouton, bool garde)
        {
            // The garde flag tells whether the file should survive the chosen button, and it is
            // checked both on disk and in the list.
            string dossier = serveur.Dossier("supprimer-" + bouton, "vieux.txt", "v");
            Ui.Run(() =>
            {
                using(Fenetre f = new Fenetre(serveur, dossier))
                {
                    f.Clic("cmdLister");
                    f.Selectionner("vieux.txt");
                    // Armed after the selection and before the menu click, so the timer answers
                    // the confirmation box that the click opens.
                    Func<string> message = Ui.Message(bouton);

                    f.Get<MenuItem>("menuSup").PerformClick();

                    Assert.Equal("Etes vous sur de vouloir supprimer vieux.txt ?", message());
                    Assert.Equal(garde, File.Exists(serveur.Local("supprimer-" + bouton + "/vieux.txt")));
                    Assert.Equal(garde, f.Noms.Contains("vieux.txt"));
                }
            });
        }

        [Fact]
        public void NouveauDossierEstCreeDansLeDossierDistant()
        {
            string dossier = serveur.Dossier("creer");
            Ui.Run(() =>
            {
                using(Fenetre f = new Fenetre(serveur, dossier))
                {
                    // The reply for the name prompt must be armed before the click, since the
                    // prompt blocks inside it.
                    Saisir("mes photos", "OK");

                    f.Clic("cmdNewDir");

                    Assert.True(Directory.Exists(serveur.Local("creer/mes photos")));
                    // Single shows the new folder is the only entry in the list, and its first two
                    // columns give the type and the name.
                    Assert.Equal(new[] { "[DIR]", "mes photos" }, f.Liste.Single().Take(2));
                }
            });
        }

        [Fact]
        public void OnSeDeplaceEntreLesDossiers()
        {
            serveur.Dossier("nav", "racine.txt", "r");
            serveur.Dossier("nav/sous", "f.txt", "f");
            Ui.Run(() =>
            {
                // The path nav is passed without slashes so that the test can check that leaving
                // the box rewrites it as /nav/.
                using(Fenetre f = new Fenetre(serveur, "nav"))
                {
                    TextBox chemin = f.Get<TextBox>("txtFTPPath");
                    Ui.Evenement(chemin, "OnLeave", EventArgs.Empty);
                    Assert.Equal("/nav/", chemin.Text);

                    // Pressing Enter, character 13, in the password box is expected to list the
                    // current folder.
                    Ui.Evenement(f.Get<TextBox>("txtMDP"), "OnKeyPress", new KeyPressEventArgs('\r'));
                    Assert.Equal(new[] { "racine.txt", "sous" }, f.Noms.OrderBy(n => n));

                    f.Selectionner("sous");
                    // Double-clicking a folder enters it and relists its contents. Double-clicking
                    // a file, further down, only copies its name into txtFTPFileName.
                    Ui.Evenement(f.Get<ListView>("lstDir"), "OnDoubleClick", EventArgs.Empty);
                    Assert.Equal("/nav/sous/", chemin.Text);
                    Assert.Equal(new[] { "f.txt" }, f.Noms);

                    f.Selectionner("f.txt");
                    Ui.Evenement(f.Get<ListView>("lstDir"), "OnDoubleClick", EventArgs.Empty);
                    Assert.Equal("f.txt", f.Get<TextBox>("txtFTPFileName").Text);

                    // A file written straight into the server folder is expected to appear only
                    // after cmdActualiser reloads the listing.
                    File.WriteAllText(serveur.Local("nav/sous/g.txt"), "g");
                    f.Clic("cmdActualiser");
                    Assert.Equal(new[] { "f.txt", "g.txt" }, f.Noms.OrderBy(n => n));

                    // cmdUPDIR climbs one level, back to /nav/, where sous is listed again.
                    f.Clic("cmdUPDIR");
                    Assert.Equal("/nav/", chemin.Text);
                    Assert.Contains("sous", f.Noms);
                }
            });
        }
    }
}
