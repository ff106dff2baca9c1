// Stand-in for the configuration host's device manager and GSDML catalog
// (ZENBELIO.MachineEdition.PROFINET.IODeviceDescription, ZENBELIO.PROFINET.IODeviceCatalog):
// the catalog is the folder that the environment variable GSDML_CATALOG names, one entry for
// each *.xml file in it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using ZENBELIO.PROFINET.GSDML;
using ZENBELIO.PROFINET.IODeviceCatalog;

namespace ZENBELIO.MachineEdition.PROFINET.IODeviceDescription
{
    public interface IGEFDeviceManager
    {
        void GetCatalog(out IGEFDeviceCatalog catalog);
    }

    public class DeviceManager : IGEFDeviceManager
    {
        public void GetCatalog(out IGEFDeviceCatalog catalog)
        {
            catalog = new DeviceCatalog(Environment.GetEnvironmentVariable("GSDML_CATALOG"));
        }
    }
}

namespace ZENBELIO.PROFINET.IODeviceCatalog
{
    /// <summary>
    /// The GSDML files known to the host; enumerates <see cref="IGEFDeviceInfo"/>.
    /// </summary>
    public interface IGEFDeviceCatalog : IEnumerable
    {
        bool FindDeviceByFileId(IGEFFileIdentifier fileId, out IGEFDeviceInfo deviceInfo);
    }

    public interface IGEFDeviceInfo
    {
        int VendorId { get; }

        int DeviceId { get; }

        string FileName { get; }
    }

    /// <summary>
    /// A GSDML file of the catalog, with the ids of its DeviceIdentity element.
    /// </summary>
    public class DeviceInfo : IGEFDeviceInfo
    {
        private int m_vendorId;
        private int m_deviceId;
        private string m_fileName;

        public DeviceInfo(string path)
        {
            XmlDocument document = new XmlDocument();
            document.Load(path);
            XmlElement identity = (XmlElement)document.GetElementsByTagName("DeviceIdentity")[0];
            // The ids are written in hex, e.g. "0x002A".
            m_vendorId = Convert.ToInt32(identity.GetAttribute("VendorID"), 16);
            m_deviceId = Convert.ToInt32(identity.GetAttribute("DeviceID"), 16);
            m_fileName = Path.GetFileName(path);
        }

        public int VendorId
        {
            get { return m_vendorId; }
        }

        public int DeviceId
        {
            get { return m_deviceId; }
        }

        public string FileName
        {
            get { return m_fileName; }
        }
    }

    /// <summary>
    /// The catalog folder, read anew on each enumeration so that imported files show.
    /// </summary>
    public class DeviceCatalog : IGEFDeviceCatalog, IGEFFileManagement
    {
        private string m_folder;

        public DeviceCatalog(string folder)
        {
            m_folder = folder;
        }

        public IEnumerator GetEnumerator()
        {
            List<IGEFDeviceInfo> entries = new List<IGEFDeviceInfo>();
            foreach (string path in Directory.GetFiles(m_folder, "*.xml"))
                entries.Add(new DeviceInfo(path));
            return entries.GetEnumerator();
        }

        public bool FindDeviceByFileId(IGEFFileIdentifier fileId, out IGEFDeviceInfo deviceInfo)
        {
            deviceInfo = null;
            foreach (IGEFDeviceInfo info in this)
            {
                if (info.FileName == fileId.Filename)
                    deviceInfo = info;
            }
            return deviceInfo != null;
        }

        public bool FindFileByName(string filename, out IGEFFileIdentifier fileId)
        {
            fileId = null;
            foreach (IGEFDeviceInfo info in this)
            {
                if (info.FileName == filename)
                    fileId = new GEFFileIdentifier(filename);
            }
            return fileId != null;
        }

        /// <summary>
        /// Copies the GSDML file the user chooses into the catalog folder.
        /// </summary>
        public void ImportFile(out DialogResult result)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "GSDML files (*.xml)|*.xml";
                result = dialog.ShowDialog();
                if (result == DialogResult.OK)
                    File.Copy(dialog.FileName, Path.Combine(m_folder, Path.GetFileName(dialog.FileName)), true);
            }
        }
    }
}
