/*
 * Checks session-level behaviour of Form1: that Main opens the window with its resources, that
 * listing shows the server's folders and files, that a wrong password is reported and hidden in
 * the log, and that an empty host stops before any session. The tests run through Ui.Run against
 * the shared FTP fixture and read private fields of Form1 by reflection.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

namespace PrinoRa.Tests
{
    [Collection("ftp")]
    public class SessionTests
    {
        private readonly ServeurFtp serveur;

        public SessionTests(ServeurFtp serveur) { this.serveur = serveur; }

        [Fact]
        public void MainOuvreLaFenetreAvecSesRessources()
        {
            Ui.Run(() =>
            {
                Form1 fenetre = null;
                int images = 0;
                bool iconesBoutons = false;
                // The handler is declared before it is assigned so that it can unsubscribe itself.
                // It runs once Main's message loop first goes idle, while the window Main opened
                // is up.
                EventHandler pret = null;
                pret = (s, e) =>
                {
                    Application.Idle -= pret;
                    fenetre = Application.OpenForms.OfType<Form1>().Single();
                    images = ((ImageList) typeof(Form1).GetField("imgLstDir", BindingFlags.NonPublic | BindingFlags.Instance)
                        .GetValue(fenetre)).Images.Count;
                    iconesBoutons = fenetre.Controls.OfType<Button>().Count(b => b.Image != null) == 5;
                    Assert.NotNull(fenetre.Icon);
                    // Closing the form ends Main's message loop, so the Invoke below returns and
                    // the captured values can be asserted outside the handler.
                    fenetre.Close();
                };
                Application.Idle += pret;

                // Main is private and static and is invoked by reflection with no arguments, so it
                // must declare no parameters.
                typeof(Form1).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);

                Assert.Equal("PrinoRa", fenetre.Text);
                Assert.Equal(2, images);
                Assert.True(iconesBoutons);
            });
        }

        [Fact]
        public void ListerMontreLesDossiersEtFichiersDuServeur()
        {
            string dossier = serveur.Dossier("liste", "my notes.txt", "hello");
            serveur.Dossier("liste/docs");
            // des droits d'écriture pour le groupe et les autres
            Process.Start("chmod", "666 \"" + serveur.Local("liste/my notes.txt") + "\"").WaitForExit();
            Process.Start("chmod", "777 \"" + serveur.Local("liste/docs") + "\"").WaitForExit();
            Ui.Run(() =>
            {
                using(Fenetre f = new Fenetre(serveur, dossier))
                {
                    f.Clic("cmdLister");

                    // Sorting by name makes the checks independent of listing order. The folder
                    // shows an empty size, the file holding hello shows its 5 bytes, and the date
                    // column must be a day number, a capitalized three-letter month, then digits
                    // and colons.
                    string[][] liste = f.Liste.OrderBy(l => l[1]).ToArray();
                    Assert.Equal(2, liste.Length);
                    Assert.Equal(new[] { "[DIR]", "docs", "" }, liste[0].Take(3));
                    Assert.Equal(new[] { "[F]", "my notes.txt", "5" }, liste[1].Take(3));
                    Assert.Matches(new Regex(@"^\d+/[A-Z][a-z]{2}/[\d:]+$"), liste[1][3]);
                    // The last log line must be the close marker, so the session has to end after
                    // the listing.
                    Assert.Equal("~~FTP session closed~~", f.Journal.Last());
                }
            });
        }

        [Fact]
        public void UnMauvaisMotDePasseEstSignaleEtMasque()
        {
            string dossier = serveur.Dossier("refus", "a.txt", "a");
            Ui.Run(() =>
            {
                using(Fenetre f = new Fenetre(serveur, dossier, "faux!"))
                {
                    f.Clic("cmdLister");

                    // The server's 530 refusal must be logged while the password line shows only
                    // stars, and the typed password may appear in no line at all.
                    Assert.Contains("530 Invalid login or password", f.Journal);
                    Assert.Contains("PASS *****", f.Journal);
                    Assert.DoesNotContain(f.Journal, l => l.Contains("faux!"));
                    Assert.Empty(f.Liste);
                }
            });
        }

        [Fact]
        public void UnHoteVideDonneUneErreurSansSession()
        {
            Ui.Run(() =>
            {
                using(Fenetre f = new Fenetre(serveur, "/"))
                {
                    // Clearing the host after Fenetre has filled it makes the click stop at the
                    // message box and leave the log empty.
                    f.Get<TextBox>("txtHote").Text = "";
                    Func<string> message = Ui.Message("OK");

                    f.Clic("cmdLister");

                    Assert.Equal("Renseigner le nom de l'hôte", message());
                    Assert.Empty(f.Journal);
                }
            });
        }
    }
}
