/*
 * Supplies the shared test machinery. It provides a real FTP server process started once per
 * collection, a wrapper that opens Form1 and reaches its private fields by reflection, and UI
 * helpers that run tests on an STA thread, raise protected event methods and answer modal dialogs.
 * Parallel runs are disabled for the assembly because all tests share one server, the process-wide
 * Application.OpenForms and timers. A dialog is answered by arming a WinForms timer before the
 * blocking call; the timer ticks inside the modal loop, finds the modal form and acts on it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrinoRa.Tests
{
    /// <summary>
    /// Un vrai serveur FTP (pyftpdlib de Debian) sur 127.0.0.1, dans un dossier temporaire.
    /// </summary>
    public sealed class ServeurFtp : IDisposable
    {
        /// <summary>
        /// A new Guid in the name gives each fixture its own empty folder under the temp directory.
        /// That folder becomes the server root, so a remote path maps to Local(path).
        /// </summary>
        public readonly string Racine = Path.Combine(Path.GetTempPath(), "prinora-" + Guid.NewGuid().ToString("N"));
        public readonly int Port;
        private readonly Process serveur;

        public ServeurFtp()
        {
            Directory.CreateDirectory(Racine);
            // Binding to port 0 lets the system pick a free port, which is read back and then
            // released for the server to take.
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            Port = ((IPEndPoint) libre.LocalEndpoint).Port;
            libre.Stop();

            // The server runs with user demo and password demo, write access (-w) and the temp
            // folder as root. Stderr is redirected and drained asynchronously so that its output
            // cannot fill the pipe and stall the process.
            ProcessStartInfo info = new ProcessStartInfo("/usr/bin/python3",
                "-m pyftpdlib -i 127.0.0.1 -p " + Port + " -u demo -P demo -w -d \"" + Racine + "\"");
            info.UseShellExecute = false;
            info.RedirectStandardError = true;
            serveur = Process.Start(info);
            serveur.BeginErrorReadLine();

            // Polls the port every 100 ms until a TCP connect succeeds. After 101 failed tries,
            // about ten seconds, the last SocketException is rethrown.
            for(int essai = 0; ; essai++)
            {
                try { new TcpClient("127.0.0.1", Port).Close(); return; }
                catch(SocketException) { if(essai == 100) throw; Thread.Sleep(100); }
            }
        }

        /// <summary>Crée le dossier distant nom avec ses fichiers (nom, contenu) ; renvoie "/nom/".</summary>
        public string Dossier(string nom, params string[] fichiers)
        {
            // The fichiers array alternates name and content, so an odd count throws on fichiers[i
            // + 1]. For example, Dossier("a", "x.txt", "1") writes Racine/a/x.txt containing 1,
            // and a nested name such as liste/docs works because CreateDirectory makes
            // intermediate folders.
            Directory.CreateDirectory(Local(nom));
            for(int i = 0; i < fichiers.Length; i += 2)
                File.WriteAllText(Local(nom + "/" + fichiers[i]), fichiers[i + 1]);
            return "/" + nom + "/";
        }

        public string Local(string chemin) { return Path.Combine(Racine, chemin); }

        public void Dispose()
        {
            // Kills the server and waits for it to exit before deleting the root recursively, with
            // everything the tests wrote.
            serveur.Kill();
            serveur.WaitForExit();
            Directory.Delete(Racine, true);
        }
    }

    [CollectionDefinition("ftp")]
    public class CollectionFtp : ICollectionFixture<ServeurFtp> { }

    /// <summary>
    /// La fenêtre principale, ouverte et remplie pour le serveur de test, et ses contrôles.
    /// </summary>
    public sealed class Fenetre : IDisposable
    {
        public readonly Form1 Form = new Form1();

        public Fenetre(ServeurFtp serveur, string dossier, string motDePasse = "demo")
        {
            // The form is shown first and its text boxes filled afterwards. The host box gets the
            // loopback address followed by a space and the fixture's port.
            Form.Show();
            Get<TextBox>("txtHote").Text = "127.0.0.1 " + serveur.Port;
            Get<TextBox>("txtUtil").Text = "demo";
            Get<TextBox>("txtMDP").Text = motDePasse;
            Get<TextBox>("txtFTPPath").Text = dossier;
        }

        public T Get<T>(string champ)
        {
            // Reads a private instance field of Form1 by name and casts it to T. A wrong name
            // makes GetField return null, so GetValue throws NullReferenceException, and a wrong T
            // throws InvalidCastException.
            return (T) typeof(Form1).GetField(champ, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
        }

        public void Clic(string bouton) { Get<Button>(bouton).PerformClick(); }

        public string[] Journal
        {
            // Log lines are trimmed, so leading or trailing spaces in the list box do not affect
            // comparisons.
            get { return Get<ListBox>("lstActions").Items.Cast<object>().Select(l => l.ToString().Trim()).ToArray(); }
        }

        /// <summary>Les lignes de la liste : type, nom, taille, date.</summary>
        public string[][] Liste
        {
            get
            {
                // Each row holds its subitem texts in order, and index 1 is the name that Noms and
                // Selectionner rely on.
                return Get<ListView>("lstDir").Items.Cast<ListViewItem>()
                    .Select(l => l.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray()).ToArray();
            }
        }

        public string[] Noms { get { return Liste.Select(l => l[1]).ToArray(); } }

        public void Selectionner(string nom)
        {
            // The selection is cleared first so that only the named row ends up selected. First
            // throws if no row has that name.
            Get<ListView>("lstDir").SelectedItems.Clear();
            Get<ListView>("lstDir").Items.Cast<ListViewItem>().First(l => l.SubItems[1].Text == nom).Selected = true;
        }

        public void Dispose() { Form.Dispose(); }
    }

    public static class Ui
    {
        /// <summary>Exécute le test sur un thread STA, comme le programme.</summary>
        public static void Run(Action test)
        {
            // An exception is caught on the thread and rethrown here, wrapped with the original as
            // its inner exception, so assertion failures reach xUnit. The background flag keeps a
            // hung thread from holding the process open after the 60 s timeout.
            Exception erreur = null;
            Thread t = new Thread(() => { try { test(); } catch(Exception e) { erreur = e; } });
            t.SetApartmentState(ApartmentState.STA);
            t.IsBackground = true;
            t.Start();
            if(!t.Join(60000)) throw new TimeoutException("la fenêtre ne répond plus");
            if(erreur != null) throw new Exception(erreur.Message, erreur);
        }

        /// <summary>Appelle la méthode On... protégée d'un contrôle, comme le ferait l'utilisateur.</summary>
        public static void Evenement(object controle, string methode, EventArgs e)
        {
            // Looks the method up by name and by the exact runtime type of e, which picks the
            // matching overload, for example OnKeyPress(KeyPressEventArgs), and invokes it on the
            // control.
            controle.GetType().GetMethod(methode, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance,
                null, new[] { e.GetType() }, null).Invoke(controle, new object[] { e });
        }

        /// <summary>Répond au prochain dialogue modal ouvert, comme un utilisateur.</summary>
        public static void Repondre(Action<Form> reponse)
        {
            // The timer ticks every 100 ms on the calling UI thread, including inside the nested
            // loop of a modal dialog. It does nothing until some open form is modal, then stops
            // itself so that it answers only one dialog.
            System.Windows.Forms.Timer minuterie = new System.Windows.Forms.Timer();
            minuterie.Interval = 100;
            minuterie.Tick += (s, e) =>
            {
                Form dialogue = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                if(dialogue == null) return;
                minuterie.Stop();
                reponse(dialogue);
            };
            minuterie.Start();
        }

        public static IEnumerable<Control> Controles(Control parent)
        {
            // Walks the control tree depth-first, each control before its children, so nested
            // buttons and boxes are found too.
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Controles(c)));
        }

        public static void Cliquer(Form dialogue, string bouton)
        {
            // Buttons are matched on their exact text, so the name must follow the dialog's
            // language, for example Annuler or Cancel.
            Controles(dialogue).OfType<Button>().First(b => b.Text == bouton).PerformClick();
        }

        /// <summary>Choisit un dossier comme un utilisateur : déplie l'arbre jusqu'à lui, le sélectionne, OK.</summary>
        public static void ChoisirDossier(string chemin)
        {
            Repondre(d =>
            {
                TreeView arbre = Controles(d).OfType<TreeView>().Single();
                TreeNode noeud = arbre.Nodes[0];
                while((string) noeud.Tag != chemin)
                {
                    noeud.Expand();
                    noeud = noeud.Nodes.Cast<TreeNode>().First(n => (string) n.Tag == "MyComputer://" || (string) n.Tag == "/"
                        || (chemin + "/").StartsWith(n.Tag + "/"));
                }
                arbre.SelectedNode = noeud;
                Cliquer(d, "OK");
            });
        }

        /// <summary>Le texte d'une boîte de message, puis son bouton pressé.</summary>
        public static Func<string> Message(string bouton)
        {
            string texte = null;
            Repondre(d =>
            {
                // The text comes from the private field msgbox_text of the dialog's form. The
                // returned function yields null if it is called before the box has been answered.
                texte = (string) d.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(d);
                Cliquer(d, bouton);
            });
            return () => texte;
        }
    }
}
