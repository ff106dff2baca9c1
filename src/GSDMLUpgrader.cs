using System;
using System.Collections.Generic;

using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Win32;

using ZENBELIO.PROFINET.GSDML;
using ZENBELIO.PROFINET.GSDML.ProxyObjects;
using ZENBELIO.PROFINET.GSDML.V2_2;

using ZENBELIO.Utilities;
using ZENBELIO.Utilities.PMEInterop.WBCOM;

using System.Windows.Forms;
namespace GSDMLUpgrader
{
    /// <summary>
    /// Interface for the GSDML Upgrade Tool
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("7B3CBF12-7011-4f19-8E08-A228A7F25BB3")]
    [ComVisible(true)]    
    public interface IGSDMLUpgrader
    {
        /// <summary>
        /// Adds an existing family in the controller to the upgrade tool
        /// </summary>
        /// <param name="deviceUpgradeInfo">The family information</param>
        void AddExistingDevice(IGEFDeviceUpgradeInfo deviceUpgradeInfo);

        /// <summary>
        /// Sets the file identification information of the GSDML target
        /// </summary>
        /// <param name="fileID">The file ID information</param>
        void SetFileID(ZENBELIO.PROFINET.GSDML.IGEFFileIdentifier fileID);

        /// <summary>
        /// Get the file identification information of the GSDML target
        /// </summary>
        /// <param name="fileID">Receives the file ID information</param>
        void GetFileID(out ZENBELIO.PROFINET.GSDML.IGEFFileIdentifier fileID);

        /// <summary>
        /// Sets the name of the calling target
        /// </summary>
        /// <param name="targetName"></param>
        void SetTargetName(string targetName);

        /// <summary>
        /// Sets the context of the calling target
        /// </summary>
        /// <param name="hwcContext"></param>
        void SetContext(string hwcContext);

        /// <summary>
        /// Shows the upgrade device selection dialog
        /// </summary>
        /// <returns>Result of the dialog either OK or Cancel</returns>
        SelectionResult ShowUpgradeDialog();

        /// <summary>
        /// Returns an array of strings, each string contains a selected device in the format NAME;PARENTNAME
        /// </summary>
        /// <param name="deviceList">Receives the list of devices</param>
        void GetSelectedDevices(out string[] deviceList);


        /// <summary>
        /// Sets the conflict message for the node
        /// </summary>
        /// <param name="nodeNames">String of nodes formatted EmbeddedNodeName;ModuleName;SubModuleName</param>
        /// <param name="messageText">Text of the message</param>
        /// <param name="messageLevel">Level of the message</param>
        /// <param name="bDestructiveChange">True if this is a change that would be destructive</param>
        void SetConflictMessage(string nodeNames, string messageText, ErrorMsgLevel messageLevel, bool bDestructiveChange);

        /// <summary>
        /// Displays the upgrade conflicts dialog box
        /// </summary>
        /// <param name="allowProceed">True to allow upgrade, false to enforce cancel</param>
        /// <returns>OK of the 'Proceed button was pushed, Cancel if the 'Cancel' button was pushed</returns>
        SelectionResult ShowConflictsDialog(bool allowProceed);
    }

    /// <summary>
    /// COM-creatable upgrader exposed through IGSDMLUpgrader by default, which also serves
    /// IGSDMLUpgradeHelper. One instance keeps the device list and a single conflicts dialog for
    /// its whole lifetime, so conflict messages build up across calls to SetConflictMessage.
    /// </summary>
    [Guid("338657E3-FCFB-4d64-A054-7C57454E028E")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IGSDMLUpgrader))]
    public class GSDMLUpgraderClass : IGSDMLUpgrader, IGSDMLUpgradeHelper
    {
        #region IGSDMLUpgrader

        #region private member variables
        /// <summary>
        /// Name of the target that calls this object
        /// </summary>
        protected string targetName;

        /// <summary>
        /// The context in which the GSDML file is contained
        /// </summary>
        protected string hwcContext;

        /// <summary>
        /// List of devices associated with that <see cref="IGEFFileIdentifier"/>, 
        /// i.e. all devices contained in the GSDML file with the correct vendor and device ID
        /// </summary>
        protected List<WrappedCOMObject<IGEFDeviceUpgradeInfo>> upgradeDeviceList = new List<WrappedCOMObject<IGEFDeviceUpgradeInfo>>();

        /// <summary>
        /// Dialog used to display conflicts
        /// </summary>
        protected ConflictsForm conflictsDialog;

        /// <summary>
        /// Holds file identification information
        /// </summary>
        protected IGEFFileIdentifier fileIdentifier;
        #endregion

        #region public properties
        /// <summary>
        /// Holds file identification information
        /// </summary>
        public IGEFFileIdentifier FileIdentifier
        {
            get { return fileIdentifier; }
        }

        /// <summary>
        /// List of devices associated with that <see cref="IGEFDeviceUpgradeInfo"/>, 
        /// i.e. all devices contained in the GSDML file with the correct vendor and device ID
        /// </summary>
        public List<WrappedCOMObject<IGEFDeviceUpgradeInfo>> UpgradeDeviceList
        {
            get { return upgradeDeviceList; }
        }

        /// <summary>
        /// Name of the target that calls this object
        /// </summary>
        public string TargetName
        {
            get { return targetName; }
        }

        /// <summary>
        /// The context in which the GSDML file is contained
        /// </summary>
        public string HWCContext
        {
            get { return hwcContext; }
        }

        /// <summary>
        /// Dialog used to display conflicts
        /// </summary>
        public ConflictsForm ConflictsDialog
        {
            get { return conflictsDialog; }
        }
        #endregion

        /// <summary>
        /// The class constructor
        /// </summary>
        public GSDMLUpgraderClass()
        {
            // The conflicts dialog is made once here so every SetConflictMessage call adds to the
            // same tree that ShowConflictsDialog later shows.
            conflictsDialog = new ConflictsForm(this);
        }


        /// <summary>
        /// The class deconstructor
        /// </summary>
        ~GSDMLUpgraderClass()
        {
            // Runs on the finalizer thread, so the wrapped COM references are released only when
            // the garbage collector collects this object.
            DisposeWrappedObjects();
        }

        /// <summary>
        /// Makes sure the <see cref="UpgradeDeviceList"/> is properly disposed of
        /// </summary>
        protected void DisposeWrappedObjects()
        {
            foreach (WrappedCOMObject<IGEFDeviceUpgradeInfo> wrappedObject in upgradeDeviceList)
            {
                wrappedObject.Dispose();
            }
            // Clearing after disposing keeps a second call from disposing the same wrappers again.
            upgradeDeviceList.Clear();
        }

        /// <summary>
        /// Add a device upgrade info to the internal list of such items
        /// </summary>
        /// <param name="deviceUpgradeInfo">Device Upgrad Info to be added</param>
        public void AddExistingDevice(IGEFDeviceUpgradeInfo deviceUpgradeInfo)
        {
            // Each device info is wrapped so its COM reference can be released by
            // DisposeWrappedObjects; adding the same info twice gives two entries.
            WrappedCOMObject<IGEFDeviceUpgradeInfo> wrappedInfo = new WrappedCOMObject<IGEFDeviceUpgradeInfo>(deviceUpgradeInfo);
            upgradeDeviceList.Add(wrappedInfo);
        }

        /// <summary>
        /// Set the file identification information
        /// </summary>
        /// <param name="fileID"></param>
        public void SetFileID(IGEFFileIdentifier fileID)
        {
            fileIdentifier = fileID;
        }

        /// <summary>
        /// Get the file identification information
        /// </summary>
        /// <param name="fileID"></param>
        public void GetFileID(out IGEFFileIdentifier fileID)
        {
            fileID = FileIdentifier;
        }

        /// <summary>
        /// Set the target name
        /// </summary>
        /// <param name="targetName">the name of the target</param>
        public void SetTargetName(string targetName)
        {
            this.targetName = targetName;
        }

        /// <summary>
        /// Set the HWC context
        /// </summary>
        /// <param name="hwcContext"></param>
        public void SetContext(string hwcContext)
        {
            this.hwcContext = hwcContext;
        }

        /// <summary>
        /// Show the upgrade dialog
        /// </summary>
        /// <returns>The result of the modal dialog</returns>
        public SelectionResult ShowUpgradeDialog()
        {
            SelectionResult dialogResult = SelectionResult.Cancel;

            using (GSDMLUpgradeForm f = new GSDMLUpgradeForm(this))
            {
                // The dialog is owned by the host window so it stays modal to the host
                // application.
                DialogResult result = f.ShowDialog(FrameworxPointers.GetFrameworxWindow());

                // Any result other than OK, including closing the window, is reported as Cancel.
                if (result == DialogResult.OK)
                    dialogResult = SelectionResult.OK;
            }

            return dialogResult;
        }

        /// <summary>
        /// Gets the selected devices
        /// </summary>
        /// <param name="deviceList">List of selected devices</param>
        public void GetSelectedDevices(out string[] deviceList)
        {
            List<string> deviceStringList = new List<string>();

            foreach (WrappedCOMObject<IGEFDeviceUpgradeInfo> deviceWrappedObject in UpgradeDeviceList)
            {
                // Only devices still checked after the selection dialog are returned; with none
                // checked the array is empty, not null.
                if (deviceWrappedObject.COMObject.Checked)
                {
                    // Format is NAME;PARENTNAME, e.g. "IO1;PLC1". A ';' inside a name would make
                    // the string ambiguous to the caller.
                    string strDevice = deviceWrappedObject.COMObject.Name + ";" + deviceWrappedObject.COMObject.ParentName;
                    deviceStringList.Add(strDevice);
                }
            }

            deviceList = deviceStringList.ToArray();
        }

        /// <summary>
        /// Set the conflict node text
        /// </summary>
        /// <param name="nodeNames">Node names seperated by ';', i.e. EmbeddedController;Module;Submodule</param>
        /// <param name="messageText">Text of message to add</param>
        /// <param name="messageLevel">Level of message (module, submodule)</param>
        /// <param name="destructiveChange">True if change would be destructive (ok to skip inclusion),
        /// false if change would render device non-functional/unable to go online</param>
        public void SetConflictMessage(string nodeNames, string messageText, ErrorMsgLevel messageLevel, bool destructiveChange)
        {
            string strController = null;
            string strDevice = null;
            string strModule = null;
            string strSubmodule = null;

            TreeNode conflictNode = null;
            TreeNode deviceNode = null;
            TreeNode moduleNode = null;
            TreeNode submoduleNode = null;

            //get names from node list
            if (messageLevel == ErrorMsgLevel.SubmoduleLevel)
            {
                // Strip off the submodule name
                int ichName = nodeNames.LastIndexOf(';');
                // Names are taken from the right, so for "PLC1;IO1;Mod1;Sub1" at submodule level
                // this gives "Sub1" and leaves "PLC1;IO1;Mod1".
                strSubmodule = nodeNames.Substring(ichName + 1); // +1 because we don't want the ';' character
                // Length minus the name minus one drops the name and its separating ';'.
                nodeNames = nodeNames.Substring(0, nodeNames.Length - strSubmodule.Length - 1);
            }

            // The enum order Controller < Device < Module < Submodule lets each level also strip
            // every name above it; reordering the enum values breaks this parsing.
            if (messageLevel >= ErrorMsgLevel.ModuleLevel)
            {
                // Strip off the module name
                int ichName = nodeNames.LastIndexOf(';');
                strModule = nodeNames.Substring(ichName + 1);
                nodeNames = nodeNames.Substring(0, nodeNames.Length - strModule.Length - 1);
            }

            // After the module step, "PLC1;IO1;Mod1" has become "PLC1;IO1", so this takes "IO1"
            // and leaves "PLC1".
            if (messageLevel >= ErrorMsgLevel.DeviceLevel)
            {
                // Strip off the device name
                int ichName = nodeNames.LastIndexOf(';');
                strDevice = nodeNames.Substring(ichName + 1);
                nodeNames = nodeNames.Substring(0, nodeNames.Length - strDevice.Length - 1);
            }

            // Whatever is left, including any further ';' characters, becomes the controller name.
            if (messageLevel >= ErrorMsgLevel.ControllerLevel)
            {
                // The remaining string should be the embedded controller
                strController = nodeNames;
            }


            // Create the nodes for the message if they does not exist.
            if (strController != null)
            {
                // Nodes are found or created top-down, so repeated messages for the same path
                // share one branch instead of duplicating it.
                conflictNode = conflictsDialog.GetNode(conflictsDialog.DeviceConflictsListTreeView.Nodes, strController);
                if (conflictNode == null)
                    conflictNode = conflictsDialog.AddNode(conflictsDialog.DeviceConflictsListTreeView.Nodes, strController);
            }

            if (strDevice != null)
            {
                // Relies on conflictNode being set above; every level from Device up also sets the
                // controller name, so the parent node always exists here.
                deviceNode = conflictsDialog.GetNode(conflictNode.Nodes, strDevice);
                if (deviceNode == null)
                    deviceNode = conflictsDialog.AddNode(conflictNode.Nodes, strDevice);
            }

            if (strModule != null)
            {
                moduleNode = conflictsDialog.GetNode(deviceNode.Nodes, strModule);
                if (moduleNode == null)
                    moduleNode = conflictsDialog.AddNode(deviceNode.Nodes, strModule);
            }

            if (strSubmodule != null)
            {
                submoduleNode = conflictsDialog.GetNode(moduleNode.Nodes, strSubmodule);
                if (submoduleNode == null)
                    submoduleNode = conflictsDialog.AddNode(moduleNode.Nodes, strSubmodule);
            }

            // Add the message to the appropiate node
            MessageTreeNode messageNode = null;

            // The message goes under the deepest node for its level, so a module-level message
            // sits beside, not inside, that module's submodule nodes.
            switch (messageLevel)
            {
                case ErrorMsgLevel.ControllerLevel:
                    messageNode = conflictsDialog.AddMessage(conflictNode.Nodes, messageText);
                    break;

                case ErrorMsgLevel.DeviceLevel:
                    messageNode = conflictsDialog.AddMessage(deviceNode.Nodes, messageText);
                    break;

                case ErrorMsgLevel.ModuleLevel:
                    messageNode = conflictsDialog.AddMessage(moduleNode.Nodes, messageText);
                    break;

                case ErrorMsgLevel.SubmoduleLevel:
                    messageNode = conflictsDialog.AddMessage(submoduleNode.Nodes, messageText);
                    break;
            }

            // Stays null only for a level outside the four enum values, in which case no message
            // node is added.
            if (messageNode != null)
                messageNode.DestructiveChange = destructiveChange;
        }

        /// <summary>
        /// Show the conflicts after upgrading
        /// </summary>
        /// <param name="allowProceed">True to allow user to proceed with upgrade, false to only cancel</param>
        /// <returns>The result of the modal dialog</returns>
        public SelectionResult ShowConflictsDialog(bool allowProceed)
        {
            SelectionResult dialogResult = SelectionResult.Cancel;

            // This reuses the single dialog built in the constructor rather than making a new one,
            // so the messages added earlier are shown.

            // Expand all nodes
            conflictsDialog.DeviceConflictsListTreeView.ExpandAll();

            // Sort the list
            conflictsDialog.DeviceConflictsListTreeView.Sort();

            // Generate a default message if needed.
            conflictsDialog.GenerateDefaultMessageIfNeeded();

            // Allow proceed or not?
            conflictsDialog.AllowProceedButton(allowProceed);

            // Show the dialog
            if (conflictsDialog.ShowDialog(FrameworxPointers.GetFrameworxWindow()) == DialogResult.OK)
            {
                dialogResult = SelectionResult.OK;
            }

            return dialogResult;
        }
        #endregion

        #region IGSDMLUpgradeHelper


        /// <summary>
        /// Returns false when the access point is not a DeviceAccessPointProxy or lists neither
        /// allowed nor fixed slots.
        /// </summary>
        public bool IsDAPInLimit(ZENBELIO.PROFINET.GSDML.ProxyObjects.IGEFDeviceAccessPoint dap, int slot)
        {
            bool bIsInLimit = false;
            DeviceAccessPointProxy dapProxy = dap as DeviceAccessPointProxy;
            if (dapProxy != null)
            {
                // Get the list of allowed but restricted slots
                IntegerValueList limitsList = null;
                // AllowedInSlots takes precedence; FixedInSlots is used only when no allowed list
                // is given.
                if (dapProxy.Value.AllowedInSlots != null)
                {
                    limitsList = new IntegerValueList(dapProxy.Value.AllowedInSlots);
                }
                else if (dapProxy.Value.FixedInSlots != null)
                {
                    limitsList = new IntegerValueList(dapProxy.Value.FixedInSlots);
                }

                if (limitsList != null)
                {
                    bIsInLimit = limitsList.Contains(slot);
                }

            }

            return bIsInLimit;
        }

        /// <summary>
        /// A module with no allowed-slot list may go in any slot, so a null list counts as in
        /// limit.
        /// </summary>
        public bool IsModuleInLimit(IGEFDeviceAccessPoint dap, string moduleID, int slot)
        {
            bool bIsInLimit = false;
            DeviceAccessPointProxy dapProxy = dap as DeviceAccessPointProxy;
            if (dapProxy != null)
            {
                string allowedInSlots = dapProxy.GetAllowedInSlotsForModule(moduleID);
                if (allowedInSlots == null)
                {
                    bIsInLimit = true;
                }
                else
                {
                    IntegerValueList limitsList = new IntegerValueList(allowedInSlots);
                    bIsInLimit = limitsList.Contains(slot);
                }
            }
            return bIsInLimit;
        }

        /// <summary>
        /// allowedSlots stays null when the access point is not a DeviceAccessPointProxy.
        /// </summary>
        public void GetModuleAllowedSlots(IGEFDeviceAccessPoint dap, string moduleID, out int[] allowedSlots)
        {
            allowedSlots = null;

            DeviceAccessPointProxy dapProxy = dap as DeviceAccessPointProxy;
            if (dapProxy != null)
            {

                IntegerValueList allowedList = new IntegerValueList(dapProxy.GetAllowedInSlotsForModule(moduleID));

                // Convert the integer value list to an int[]
                List<int> slots = new List<int>();
                // The list yields decimal values; the cast to int truncates any fractional part.
                foreach (decimal number in allowedList.GetValueEnumerator())
                {
                    slots.Add((int)number);
                }

                allowedSlots = slots.ToArray();
            }
        }

        /// <summary>
        /// False when the submodule is not listed as useable in the module; an empty subslot list
        /// permits every subslot.
        /// </summary>
        public bool IsSubmoduleInLimit(IGEFModuleBase module, string submoduleID, int subslot)
        {
            bool bIsInLimit = false;
            ModuleProxy modProxy = module as ModuleProxy;
            if (modProxy != null)
            {
                IntegerValueList limitsList = this.getSubModuleLimits(modProxy, submoduleID);
                if (limitsList != null)
                {
                    if (limitsList.Count == 0)
                        bIsInLimit = true;
                    else
                        bIsInLimit = limitsList.Contains(subslot);
                }

            }
            return bIsInLimit;
        }

        /// <summary>
        /// Null when the submodule is not listed; an empty array means no subslot restriction was
        /// given.
        /// </summary>
        public void GetSubmoduleAllowedSubslots(IGEFModuleBase module, string submoduleID, out int[] allowedSubslots)
        {
            allowedSubslots = null;

            ModuleProxy modProxy = module as ModuleProxy;
            if (modProxy != null)
            {
                IntegerValueList limitsList = this.getSubModuleLimits(modProxy, submoduleID);
                if (limitsList != null)
                {
                    // Convert the integer value list to an int[]
                    List<int> slots = new List<int>();
                    foreach (decimal number in limitsList.GetValueEnumerator())
                    {
                        slots.Add((int)number);
                    }

                    allowedSubslots = slots.ToArray();
                }
            }
        }

        /// <summary>
        /// Only the first useable-submodule entry whose target matches submoduleID is used; null
        /// means none matched.
        /// </summary>
        protected IntegerValueList getSubModuleLimits(ModuleProxy module, string submoduleID)
        {
            IntegerValueList limitsList = null;

            foreach (UseableSubmodulesTSubmoduleItemRef sub in module.Value.UseableSubmodules)
            {
                if (sub.SubmoduleItemTarget == submoduleID)
                {
                    limitsList = new IntegerValueList(sub.AllowedInSubslots);
                    break;
                }
            }
            return limitsList;
        }

        #endregion

    }
}
