// Stand-in for the file types of the maker's GSDML library (ZENBELIO.PROFINET.GSDML): a GSDML
// file of the host's catalog is known by its file name.
using System;
using System.Windows.Forms;

namespace ZENBELIO.PROFINET.GSDML
{
    /// <summary>
    /// Identifies a GSDML file of the catalog.
    /// </summary>
    public interface IGEFFileIdentifier
    {
        string Filename { get; }

        bool AreEqual(IGEFFileIdentifier other);
    }

    /// <summary>
    /// Finds and imports the GSDML files of the catalog.
    /// </summary>
    public interface IGEFFileManagement
    {
        /// <summary>
        /// Lets the user choose a GSDML file and adds it to the catalog.
        /// </summary>
        void ImportFile(out DialogResult result);

        bool FindFileByName(string filename, out IGEFFileIdentifier fileId);
    }

    public class GEFFileIdentifier : IGEFFileIdentifier
    {
        private string m_filename;

        public GEFFileIdentifier(string filename)
        {
            m_filename = filename;
        }

        public string Filename
        {
            get { return m_filename; }
        }

        /// <summary>
        /// Two identifiers are equal when they name the same file.
        /// </summary>
        public bool AreEqual(IGEFFileIdentifier other)
        {
            return other != null && other.Filename == m_filename;
        }
    }
}
