using System.Windows.Forms;
using System.Diagnostics;

namespace PrinoRa // Début de l'espace de noms de notre application
{
    /// <summary>
    /// Reads a launched process's standard output one line per call, so callers loop until they get
    /// the word "null".
    /// </summary>
    public class CmdRedirect
    {
        internal static string Run(Process ceProcessus)
        {
            string ceSortie = ceProcessus.StandardOutput.ReadLine();

            // End of output gives null, turned into the literal text "null"; a real line reading
            // "null" looks the same.
            if (ceSortie == null)
                ceSortie = "null";

            return ceSortie; // on renvoit la chaine de la sortie standard
        }
    }
}
