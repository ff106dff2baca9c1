using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using ZENBELIO.PROFINET.GSDML;
using ZENBELIO.PROFINET.IODeviceCatalog;
using ZENBELIO.Utilities;

namespace GSDMLUpgrader.Tests
{
    /// <summary>
    /// The devices offered, the upgrade selection dialog, the choice of another GSDML file and the
    /// import of one.
    /// </summary>
    public class UpgradeSelectionTests : IDisposable
    {
        /// <summary>
        /// Each test gets its own random catalog folder under the temp path, because xUnit builds a
        /// new instance of the class for every test.
        /// </summary>
        private readonly string m_catalog = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly GSDMLUpgraderClass m_upgrader = new GSDMLUpgraderClass();

        public UpgradeSelectionTests()
        {
            Directory.CreateDirectory(m_catalog);
            // The two A files share VendorID 0x0123 and DeviceID 0x0001, while B-2021 differs only
            // in DeviceID. This is what lets the dialog test expect the two A files and not B.
            WriteGsdml(m_catalog, "A-2020.xml", "0x0123", "0x0001");
            WriteGsdml(m_catalog, "A-2021.xml", "0x0123", "0x0001");
            WriteGsdml(m_catalog, "B-2021.xml", "0x0123", "0x0002");
            // The variable is set before any upgrader call below, so it already names this test's
            // folder when the upgrader uses it.
            Environment.SetEnvironmentVariable("GSDML_CATALOG", m_catalog);

            // The current file is A-2020, so any file offered as an upgrade must match its vendor
            // and device IDs.
            m_upgrader.SetFileID(FindFile("A-2020.xml"));
            // IO1 and IO2 sit under PLC1 and start checked, and IO3 sits under PLC2 and starts
            // unchecked. The selection tests depend on this layout.
            AddDevice("IO1", "PLC1", true);
            AddDevice("IO2", "PLC1", true);
            AddDevice("IO3", "PLC2", false);
        }

        public void Dispose()
        {
            // The recursive delete also removes files that a test imports into the catalog, such
            // as A-2022.xml.
            Directory.Delete(m_catalog, true);
        }

        private static void WriteGsdml(string folder, string name, string vendorId, string deviceId)
        {
            // The GSDML written here is minimal and holds only the DeviceIdentity that the catalog
            // matches on.
            File.WriteAllText(Path.Combine(folder, name),
                "<ISO15745Profile xmlns=\"http://www.profibus.com/GSDML/2003/11/DeviceProfile\"><ProfileBody>" +
                "<DeviceIdentity VendorID=\"" + vendorId + "\" DeviceID=\"" + deviceId + "\"/></ProfileBody></ISO15745Profile>");
        }

        private IGEFFileIdentifier FindFile(string name)
        {
            IGEFFileIdentifier fileId;
            // A failed lookup fails the test right here, so later code never works with an unset
            // identifier.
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

        /// <summary>
        /// Shows the upgrade dialog, lets act do what the user does, then presses the button.
        /// </summary>
        private SelectionResult ShowUpgradeDialog(Action<GSDMLUpgradeForm> act, string button)
        {
            // The callback is registered before the call because it runs while the dialog is shown
            // during ShowUpgradeDialog. It does its work and then presses the button that closes
            // the dialog.
            Dialogs.WhenShown<GSDMLUpgradeForm>(form =>
            {
                act(form);
                Dialogs.Find<Button>(form, button).PerformClick();
            });
            SelectionResult result = m_upgrader.ShowUpgradeDialog();
            // This check runs after the dialog returns, so a problem raised inside the callback
            // fails the test at this point.
            Dialogs.ThrowIfFailed();
            return result;
        }

        private static ComboBox FileList(Form form)
        {
            return Dialogs.Find<ComboBox>(form, "NewGSDMLComboBox");
        }

        [Fact]
        public void GetSelectedDevices_GivesTheCheckedDevicesAsNameAndParent()
        {
            // Each selected device is reported as name;parent. Only checked devices are listed, so
            // the unchecked IO3 does not appear.
            Assert.Equal(new[] { "IO1;PLC1", "IO2;PLC1" }, SelectedDevices());
        }

        [Fact]
        public void UpgradeDialog_OffersFilesOfTheSameDevice_AndReturnsTheButtonPressed()
        {
            string[] files = null;
            string[] controllers = null;
            SelectionResult result = ShowUpgradeDialog(form =>
            {
                // The control contents are read inside the callback, while the form is still
                // showing.
                files = FileList(form).Items.Cast<string>().ToArray();
                controllers = Dialogs.Find<TreeView>(form, "DeviceListTreeView").Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
            }, "OKButton");

            Assert.Equal(SelectionResult.OK, result);
            Assert.Equal(new[] { "A-2020.xml", "A-2021.xml" }, files);
            Assert.Equal(new[] { "PLC1", "PLC2" }, controllers);
            // A second showing, closed with Cancel, returns Cancel instead of OK.
            Assert.Equal(SelectionResult.Cancel, ShowUpgradeDialog(form => { }, "CancelButton"));
        }

        [Fact]
        public void TickingDevicesAndControllers_ChangesTheSelection()
        {
            Tristate afterUntick = Tristate.False;
            string[] afterUntickDevices = null;
            string[] afterControllerUntick = null;
            ShowUpgradeDialog(form =>
            {
                TreeNodeCollection controllers = Dialogs.Find<TreeView>(form, "DeviceListTreeView").Nodes;
                // Unticking IO2 leaves PLC1 with one ticked child and one unticked child, which
                // should put PLC1 in the Indeterminate state.
                controllers[0].Nodes[1].Checked = false;
                afterUntick = ((TristateEnableTreeNode)controllers[0]).TristateChecked;
                // The selection is read while the dialog is still open, which shows that ticks
                // update the selection at once and not only on OK.
                afterUntickDevices = SelectedDevices();
                // Unticking the controller unticks all its devices, so the selection becomes
                // empty.
                controllers[0].Checked = false;
                afterControllerUntick = SelectedDevices();
                // Ticking PLC2 ticks IO3, so after OK the only device selected is IO3;PLC2.
                controllers[1].Checked = true;
            }, "OKButton");

            Assert.Equal(Tristate.Indeterminate, afterUntick);
            Assert.Equal(new[] { "IO1;PLC1" }, afterUntickDevices);
            Assert.Empty(afterControllerUntick);
            Assert.Equal(new[] { "IO3;PLC2" }, SelectedDevices());
        }

        [Fact]
        public void ChoosingAnotherFile_ChangesTheFileId_AndAFileNoLongerThereFallsBack()
        {
            string afterUnknown = null;
            ShowUpgradeDialog(form =>
            {
                FileList(form).SelectedItem = "A-2021.xml";
                // A-2020 is deleted after the list was filled, so its entry is still shown but the
                // file behind it is gone.
                File.Delete(Path.Combine(m_catalog, "A-2020.xml"));
                FileList(form).SelectedItem = "A-2020.xml";
                // Choosing the missing file falls back to the previous choice, A-2021, and the
                // file ID keeps that value.
                afterUnknown = (string)FileList(form).SelectedItem;
            }, "OKButton");

            IGEFFileIdentifier fileId;
            m_upgrader.GetFileID(out fileId);
            Assert.Equal("A-2021.xml", fileId.Filename);
            Assert.Equal("A-2021.xml", afterUnknown);
        }

        [Fact]
        public void HaveGSDML_ImportsTheChosenFile_AndRefillsTheList()
        {
            string source = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(source);
            WriteGsdml(source, "A-2022.xml", "0x0123", "0x0001");
            string[] files = null;
            ShowUpgradeDialog(form =>
            {
                // The answer is queued before the click so that the file dialog opened by
                // HaveGSDML gets this path.
                Dialogs.AnswerFileDialog(Path.Combine(source, "A-2022.xml"));
                Dialogs.Find<Button>(form, "HaveGSDMLButton").PerformClick();
                files = FileList(form).Items.Cast<string>().ToArray();
            }, "CancelButton");
            // The source folder is removed after the dialog closes, so the check below can only
            // pass if the file was copied into the catalog. The copy stays even though the dialog
            // was closed with Cancel.
            Directory.Delete(source, true);

            Assert.True(File.Exists(Path.Combine(m_catalog, "A-2022.xml")));
            Assert.Equal(new[] { "A-2020.xml", "A-2021.xml", "A-2022.xml" }, files);
        }
    }
}
