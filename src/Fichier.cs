/*
 * Holds one file entry's type, date, size and name as plain strings, read and replaced through
 * matching getter and setter pairs.
 */
namespace PrinoRa
{
    public class Fichier
    {
        string typeFic;
        string dateFic;
        string tailleFic;
        string nomFic;

        /// <summary>
        /// Placeholder defaults mean every getter returns a non-null string even if no setter has
        /// run.
        /// </summary>
        public Fichier()
        {
            typeFic = "-";
            dateFic = "00/00/00";
            tailleFic = "0";
            nomFic = "none";

        }

        public string getTypeFic() { return typeFic; }
        public string getDateFic() { return dateFic; }
        public string getTailleFic() { return tailleFic; }
        public string getNomFic() { return nomFic; }

        public void setTypeFic(string ceTypeFic) { typeFic = ceTypeFic; }
        public void setDateFic(string ceDateFic) { dateFic = ceDateFic; }
        public void setTailleFic(string ceTailleFic) { tailleFic = ceTailleFic; }
        public void setNomFic(string ceNomFic) { nomFic = ceNomFic; }

    }


}
