/*
 * Drives the main Form1 window through reflection and simulated events to check its window-level
 * behaviour: the about menu, quitting, the link, the context menu, resizing and file drops. Each
 * test runs on an STA thread via Ui.Run and opens a Fenetre pointed at the shared FTP server of
 * the ftp collection. Modal dialogs are answered by timers armed before the action that opens
 * them, because that action blocks until the dialog closes.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace PrinoRa.Tests
{
    /// <summary>
    /// Belonging to the ftp collection gives this class the one shared server instance, which xUnit
    /// injects into the constructor.
    /// </summary>
    [Collection("ftp")]
    public class FenetreTests
    {
        private readonly ServeurFtp serveur;

        public FenetreTests(ServeurFtp serveur) { this.serveur = serveur; }

        [Fact]
        public void AProposOuvreForm2()
        {
            Ui.Run(() =>
            {
                using(Fenetre f = new Fenetre(serveur, "/"))
                {
                    // After the menu click, the test looks for Form2 among Application.OpenForms,
                    // because Form1 exposes no reference to it.
                    f.Get<MenuItem>("menuItem4").PerformClick();

                    Form2 aPropos = Application.OpenForms.OfType<Form2>().Single();
                    Assert.True(aPropos.Visible);
                    Assert.Equal("A propos de PrinoRa", aPropos.Text);
                    aPropos.Close();
                }
            });
        }

        [Theory]
        [InlineData("cmdQuitter")]
        [InlineData("menuItem2")]
        public void QuitterFermeLeProgramme(string commande)
        {
            Ui.Run(() =>
            {
                using(Fenetre f = new Fenetre(serveur, "/"))
                {
                    // The timer ticks inside the message loop of Application.Run, 100 ms after the
                    // loop starts, so the click happens while Form1 is the running main form. Stop
                    // comes first so the click is sent only once.
                    System.Windows.Forms.Timer clic = new System.Windows.Forms.Timer();
                    clic.Interval = 100;
                    clic.Tick += (s, e) =>
                    {
                        clic.Stop();
                        object c = f.Get<object>(commande);
                        // PerformClick is found by reflection because the command may be either a
                        // Button or a MenuItem, and the two have no common base type exposing it.
                        c.GetType().GetMethod("PerformClick").Invoke(c, null);
                    };
                    clic.Start();

                    Application.Run(f.Form);

                    // Application.Run returns only once the form has closed, so finding no Form1
                    // still open shows that the command closed it.
                    Assert.Empty(Application.OpenForms.OfType<Form1>());
                }
            });
        }

        [Fact]
        public void LeLienOuvreLaPageDAccueil()
        {
            string dossier = Directory.CreateDirectory(Path.Combine(serveur.Racine, "navigateur")).FullName;
            string navigateur = Path.Combine(dossier, "xdg-open");
            // A script named xdg-open is placed first on PATH. It writes its first argument to a
            // file named after itself plus .adresse, so the test sees exactly what the link
            // handler passed.
            File.WriteAllText(navigateur, "#!/bin/sh\nprintf '%s' \"$1\" > \"$0.adresse\"\n");
            Process.Start("chmod", "+x " + navigateur).WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", dossier + ":" + path);
            try
            {
                Ui.Run(() =>
                {
                    using(Fenetre f = new Fenetre(serveur, "/"))
                    {
                        LinkLabel lien = f.Get<LinkLabel>("linkLabel1");
                        Ui.Evenement(lien, "OnLinkClicked", new LinkLabelLinkClickedEventArgs(lien.Links[0]));
                    }
                });
                // The launch does not wait for the script, so the test polls up to 50 times at 100
                // ms, about five seconds, before reading the file.
                for(int i = 0; i < 50 && !File.Exists(navigateur + ".adresse"); i++) Thread.Sleep(100);
                Assert.Equal("http://homepage.example", File.ReadAllText(navigateur + ".adresse"));
            }
            finally { Environment.SetEnvironmentVariable("PATH", path); }
        }

        [Fact]
        public void LeMenuContextuelSuitLaSelection()
        {
            // One file and one subfolder let the selection be empty, a file or a directory.
            string dossier = serveur.Dossier("menu", "f.txt", "f");
            serveur.Dossier("menu/d");
            Ui.Run(() =>
            {
                using(Fenetre f = new Fenetre(serveur, dossier))
                {
                    Func<string> visibles = () =>
                    {
                        // Raising OnPopup before each read makes the menu refresh its items as if
                        // it were opening. The names of the items left visible are then joined
                        // with spaces.
                        Ui.Evenement(f.Get<ContextMenu>("cmFichier"), "OnPopup", EventArgs.Empty);
                        return string.Join(" ", new[] { "menuTel", "menuRen", "menuSup", "menuSec" }.Where(m => f.Get<MenuItem>(m).Visible));
                    };
                    // With nothing selected, before or after listing, only menuSec shows. A file
                    // shows menuTel, menuRen and menuSup, a folder only menuRen and menuSup, and
                    // menuSec is hidden once a row is selected.
                    Assert.Equal("menuSec", visibles());

                    f.Clic("cmdLister");
                    Assert.Equal("menuSec", visibles());

                    f.Selectionner("f.txt");
                    Assert.Equal("menuTel menuRen menuSup", visibles());

                    f.Selectionner("d");
                    Assert.Equal("menuRen menuSup", visibles());
                }
            });
        }

        [Fact]
        public void LesListesSuiventLaTailleDeLaFenetre()
        {
            Ui.Run(() =>
            {
                using(Fenetre f = new Fenetre(serveur, "/"))
                {
                    ListView liste = f.Get<ListView>("lstDir");
                    ListBox journal = f.Get<ListBox>("lstActions");

                    // Asking for 300 by 300 still yields 400 by 536, so the form enforces a
                    // minimum size, and the list and log are laid out from that size.
                    f.Form.Size = new Size(300, 300);
                    Assert.Equal(new Size(400, 536), f.Form.Size);
                    Assert.Equal(new Size(168, 272), liste.Size);
                    Assert.Equal(new Point(216, 312), journal.Location);

                    // Going from 400x536 to 1000x700 grows the form by 600 by 164. The list grows
                    // by exactly that (168+600=768, 272+164=436), while the log moves down by 164
                    // (312 to 476) and takes the list's width of 768.
                    f.Form.Size = new Size(1000, 700);
                    Assert.Equal(new Size(768, 436), liste.Size);
                    Assert.Equal(768, journal.Width);
                    Assert.Equal(new Point(216, 476), journal.Location);
                }
            });
        }

        [Fact]
        public void DeposerUnFichierMontreSonChemin()
        {
            Ui.Run(() =>
            {
                using(Fenetre f = new Fenetre(serveur, "/"))
                {
                    // The reply is armed before the drop because the message box is modal and
                    // blocks until answered. The returned function reads the captured text
                    // afterwards.
                    Func<string> message = Ui.Message("OK");
                    // A DataObject in FileDrop format holding one path simulates a dropped file,
                    // and the accented name must reach the message box unchanged.
                    DataObject fichiers = new DataObject(DataFormats.FileDrop, new[] { "/tmp/déposé.txt" });

                    Ui.Evenement(f.Get<ListView>("lstDir"), "OnDragDrop",
                        new DragEventArgs(fichiers, 0, 0, 0, DragDropEffects.All, DragDropEffects.Copy));

                    Assert.Equal("/tmp/déposé.txt", message());
                }
            });
        }
    }
}
