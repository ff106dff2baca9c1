using System;
using System.IO;
using Xunit;
using ZENBELIO.PROFINET.GSDML;
using ZENBELIO.PROFINET.IODeviceCatalog;

namespace GSDMLUpgrader.Tests
{
    /// <summary>
    /// Job 1: the devices offered.
    /// </summary>
    public class UpgradeSelectionTests : IDisposable
    {
        private readonly string m_catalog = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly GSDMLUpgraderClass m_upgrader = new GSDMLUpgraderClass();

        public UpgradeSelectionTests()
        {
            Directory.CreateDirectory(m_catalog);
            WriteGsdml(m_catalog, "A-2020.xml", "0x0123", "0x0001");
            WriteGsdml(m_catalog, "A-2021.xml", "0x0123", "0x0001");
            WriteGsdml(m_catalog, "B-2021.xml", "0x0123", "0x0002");
            Environment.SetEnvironmentVariable("GSDML_CATALOG", m_catalog);

            m_upgrader.SetFileID(FindFile("A-2020.xml"));
            AddDevice("IO1", "PLC1", true);
            AddDevice("IO2", "PLC1", true);
            AddDevice("IO3", "PLC2", false);
        }

        public void Dispose()
        {
            Directory.Delete(m_catalog, true);
        }

        private static void WriteGsdml(string folder, string name, string vendorId, string deviceId)
        {
            File.WriteAllText(Path.Combine(folder, name),
                "<ISO15745Profile xmlns=\"http://www.profibus.com/GSDML/2003/11/DeviceProfile\"><ProfileBody>" +
                "<DeviceIdentity VendorID=\"" + vendorId + "\" DeviceID=\"" + deviceId + "\"/></ProfileBody></ISO15745Profile>");
        }

        private IGEFFileIdentifier FindFile(string name)
        {
            IGEFFileIdentifier fileId;
            Assert.True(new DeviceCatalog(m_catalog).FindFileByName(name, out fileId));
            return fileId;
        }

        private void AddDevice(string name, string parentName, bool isChecked)
        {
            IGEFDeviceUpgradeInfo info = new DeviceUpgradeInfo();
            info.InitializeData(name, parentName, isChecked);
            m_upgrader.AddExistingDevice(info);
        }

        private string[] SelectedDevices()
        {
            string[] devices;
            m_upgrader.GetSelectedDevices(out devices);
            return devices;
        }

        [Fact]
        public void GetSelectedDevices_GivesTheCheckedDevicesAsNameAndParent()
        {
            Assert.Equal(new[] { "IO1;PLC1", "IO2;PLC1" }, SelectedDevices());
        }
    }
}
