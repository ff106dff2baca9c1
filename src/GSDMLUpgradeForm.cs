/*
 * Lets the user pick the GSDML file to upgrade to and tick which devices to upgrade, and writes
 * both choices back into the shared GSDMLUpgraderClass. The constructor looks up the
 * device-description service and its catalog. It offers the current file plus each catalog file
 * with the same vendor and device id, and adds one node per entry in upgrader.UpgradeDeviceList.
 * Changing the combo selection calls upgrader.SetFileID when the chosen file differs, and ticking
 * a device sets Checked on the matching list entries.
 */
using System;
using System.Windows.Forms;
using ZENBELIO.MachineEdition.PROFINET.IODeviceDescription;
using ZENBELIO.PROFINET.IODeviceCatalog;
using ZENBELIO.PROFINET.GSDML;
using ZENBELIO.Utilities;
using ZENBELIO.Utilities.PMEInterop.WBCOM;

namespace GSDMLUpgrader
{
    public class GSDMLUpgradeForm : Form
    {

        #region Fields (3) 

        protected GSDMLUpgraderClass upgrader;
        /// <summary>
        /// Null when the service lookup throws. deviceCatalog then stays null, and the file list is
        /// left empty.
        /// </summary>
        protected IGEFDeviceManager deviceManager;
        protected IGEFDeviceCatalog deviceCatalog;

        #endregion Fields 

        #region Constructors (1) 

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button OKButton;
        private UpgradeDeviceSelectionControl UpgradeSelectionControl;
        private System.Windows.Forms.Label UpgradeTextLabel;
        private System.Windows.Forms.Button CancelButton;
        private System.Windows.Forms.Label BackupWarningLabel;
        private System.Windows.Forms.ComboBox NewGSDMLComboBox;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.GroupBox GSDMLFileGroup;
        private System.Windows.Forms.Button HaveGSDMLButton;
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(global::GSDMLUpgrader.GSDMLUpgradeForm));
            this.OKButton = new System.Windows.Forms.Button();
            this.UpgradeTextLabel = new System.Windows.Forms.Label();
            this.CancelButton = new System.Windows.Forms.Button();
            this.BackupWarningLabel = new System.Windows.Forms.Label();
            this.NewGSDMLComboBox = new System.Windows.Forms.ComboBox();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.GSDMLFileGroup = new System.Windows.Forms.GroupBox();
            this.HaveGSDMLButton = new System.Windows.Forms.Button();
            this.UpgradeSelectionControl = new GSDMLUpgrader.UpgradeDeviceSelectionControl();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.GSDMLFileGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // OKButton
            // 
            resources.ApplyResources(this.OKButton, "OKButton");
            this.OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OKButton.Name = "OKButton";
            this.OKButton.UseVisualStyleBackColor = true;
            // 
            // UpgradeTextLabel
            // 
            resources.ApplyResources(this.UpgradeTextLabel, "UpgradeTextLabel");
            this.UpgradeTextLabel.Name = "UpgradeTextLabel";
            // 
            // CancelButton
            // 
            resources.ApplyResources(this.CancelButton, "CancelButton");
            this.CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelButton.Name = "CancelButton";
            this.CancelButton.UseVisualStyleBackColor = true;
            // 
            // BackupWarningLabel
            // 
            resources.ApplyResources(this.BackupWarningLabel, "BackupWarningLabel");
            this.BackupWarningLabel.Name = "BackupWarningLabel";
            // 
            // NewGSDMLComboBox
            // 
            resources.ApplyResources(this.NewGSDMLComboBox, "NewGSDMLComboBox");
            this.NewGSDMLComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.NewGSDMLComboBox.FormattingEnabled = true;
            this.NewGSDMLComboBox.Name = "NewGSDMLComboBox";
            this.NewGSDMLComboBox.Sorted = true;
            this.NewGSDMLComboBox.SelectedIndexChanged += new System.EventHandler(this.NewGSDMLComboBox_SelectedIndexChanged);
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.GSDMLFileGroup);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.UpgradeSelectionControl);
            this.splitContainer1.Panel2.Controls.Add(this.UpgradeTextLabel);
            // 
            // GSDMLFileGroup
            // 
            this.GSDMLFileGroup.Controls.Add(this.HaveGSDMLButton);
            this.GSDMLFileGroup.Controls.Add(this.NewGSDMLComboBox);
            resources.ApplyResources(this.GSDMLFileGroup, "GSDMLFileGroup");
            this.GSDMLFileGroup.Name = "GSDMLFileGroup";
            this.GSDMLFileGroup.TabStop = false;
            // 
            // HaveGSDMLButton
            // 
            resources.ApplyResources(this.HaveGSDMLButton, "HaveGSDMLButton");
            this.HaveGSDMLButton.Name = "HaveGSDMLButton";
            this.HaveGSDMLButton.UseVisualStyleBackColor = true;
            this.HaveGSDMLButton.Click += new System.EventHandler(this.HaveGSDMLButton_Click);
            // 
            // UpgradeSelectionControl
            // 
            this.UpgradeSelectionControl.BackColor = System.Drawing.SystemColors.Window;
            this.UpgradeSelectionControl.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.UpgradeSelectionControl, "UpgradeSelectionControl");
            this.UpgradeSelectionControl.Name = "UpgradeSelectionControl";
            // 
            // GSDMLUpgradeForm
            // 
            this.AcceptButton = this.OKButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.BackupWarningLabel);
            this.Controls.Add(this.CancelButton);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.splitContainer1);
            this.MinimizeBox = false;
            this.Name = "GSDMLUpgradeForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            this.splitContainer1.ResumeLayout(false);
            this.GSDMLFileGroup.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        public GSDMLUpgradeForm(GSDMLUpgraderClass upgrader)
        {

            InitializeComponent();
            // upgrader has to be set before FillGSDMLList and AddDeviceNodes, which both read it.
            // Any exception from the service lookup below is swallowed.
            this.upgrader = upgrader;
            try
            {
                deviceManager = (IGEFDeviceManager)FrameworxPointers.GetService("IODeviceDescription");
            }
            catch (Exception) { deviceManager = null; }
            if (deviceManager != null)
            {
                deviceManager.GetCatalog(out deviceCatalog);
            }

            FillGSDMLList();
            AddDeviceNodes();

            // The handler is attached only after the initial device nodes are in place.
            UpgradeSelectionControl.DeviceChecked += 
                new System.EventHandler<UpgradeDeviceSelectionControl.DeviceCheckEventArgs>(UpgradeSelectionControl_DeviceChecked);
        }
        #endregion Constructors 

        #region Methods (2) 

        private void UpgradeSelectionControl_DeviceChecked(object sender, UpgradeDeviceSelectionControl.DeviceCheckEventArgs e)
        {
            foreach (WrappedCOMObject<IGEFDeviceUpgradeInfo> obj in upgrader.UpgradeDeviceList)
            {
                // A device is identified by its name together with its controller name, and every
                // entry matching both is updated.
                if (obj.COMObject.Name == e.DeviceName && obj.COMObject.ParentName == e.ControllerName)
                {
                    obj.COMObject.Checked = e.DeviceChecked;
                }
            }
        }

        private void HaveGSDMLButton_Click(object sender, EventArgs e)
        {
            if (deviceCatalog != null)
            {
                // Assumes the catalog also implements IGEFFileManagement; otherwise fileManagement
                // is null and the call throws.
                IGEFFileManagement fileManagement = deviceCatalog as IGEFFileManagement;

                System.Windows.Forms.DialogResult result;
                fileManagement.ImportFile(out result);
                if (result == DialogResult.OK)
                {
                    // Items are cleared first because FillGSDMLList only appends. The refill then
                    // selects the current file again.
                    NewGSDMLComboBox.Items.Clear();
                    FillGSDMLList();
                }
            }
        }

        private void NewGSDMLComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            string selectedGsdmlFile = NewGSDMLComboBox.SelectedItem.ToString();
            IGEFFileManagement fileManagement =
                deviceCatalog as IGEFFileManagement;
            IGEFFileIdentifier fileId;
            if (fileManagement.FindFileByName(selectedGsdmlFile, out fileId))
            {
                // SetFileID is called only when the chosen file differs from the current one, so
                // the initial selection made by FillGSDMLList leaves the upgrader unchanged.
                if (!upgrader.FileIdentifier.AreEqual(fileId))
                {
                    upgrader.SetFileID(fileId);
                }
            }
            else
            {
                // A name the catalog cannot find sends the selection back to the upgrader's
                // current file. FindString takes the first item that starts with that name, and
                // setting SelectedIndex raises this event again.
                int fileIndex = NewGSDMLComboBox.FindString(upgrader.FileIdentifier.Filename);
                NewGSDMLComboBox.SelectedIndex = fileIndex;
            }
        }

        // fills the droplist box
        protected void FillGSDMLList()
        {
            IGEFDeviceInfo deviceInfo;
            // FindDeviceByFileId supplies the vendor and device ids of the current file. Without a
            // catalog or a match, the combo stays empty.
            if (deviceCatalog != null && deviceCatalog.FindDeviceByFileId(upgrader.FileIdentifier,
                out deviceInfo))
            {
                // only allow upgrades to the same device id and vendor
                NewGSDMLComboBox.Items.Add(upgrader.FileIdentifier.Filename);
                // Example: with current file A for vendor 1 and device 2, catalog files B (1,2)
                // and C (1,3) give the list A, B. C has another device id, and A is skipped here
                // because it was added first. The combo is Sorted, so items show alphabetically.
                foreach (IGEFDeviceInfo info in deviceCatalog)
                {
                    if (info.VendorId == deviceInfo.VendorId &&
                        info.DeviceId == deviceInfo.DeviceId &&
                        info.FileName != deviceInfo.FileName)
                    {
                        NewGSDMLComboBox.Items.Add(info.FileName);
                    }
                }

                // Selecting the current file raises SelectedIndexChanged, which runs the handler
                // above.
                NewGSDMLComboBox.SelectedItem = upgrader.FileIdentifier.Filename;
            }
        }

        protected void AddDeviceNodes()
        {

            foreach (WrappedCOMObject<IGEFDeviceUpgradeInfo> obj in upgrader.UpgradeDeviceList)
            {
                // Adds one node per list entry, placed by controller name and device name, with
                // the check state taken from the entry.
                UpgradeSelectionControl.AddDeviceNode(obj.COMObject.ParentName, obj.COMObject.Name, obj.COMObject.Checked);
            }

        }
        #endregion Methods 
    }
}
