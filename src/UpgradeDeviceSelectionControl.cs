using System;

using ZENBELIO.Utilities;
using System.Windows.Forms;

namespace GSDMLUpgrader
{
    public partial class UpgradeDeviceSelectionControl : UserControl
    {
        #region public classes

        public class DeviceCheckEventArgs : EventArgs
        {
            private string _deviceName;
            private string _controllerName;
            private bool _deviceChecked;

            public DeviceCheckEventArgs(string deviceName, string controllerName, bool deviceChecked)
            {
                // save the values
                _deviceName = deviceName;
                _controllerName = controllerName;
                _deviceChecked = deviceChecked;
            }

            public string DeviceName
            {
                get { return _deviceName; }
            }

            public string ControllerName
            {
                get { return _controllerName; }
            }

            public bool DeviceChecked
            {
                get { return _deviceChecked; }
            }
        } //DeviceCheckEventArgs 

        #endregion

        #region public events

        public event EventHandler<DeviceCheckEventArgs> DeviceChecked;
        /// <summary>
        /// Raised only when a handler is attached.
        /// </summary>
        protected void OnDeviceChecked(string deviceName, string controllerName, bool deviceChecked)
        {
            if (null != DeviceChecked)
            {
                DeviceChecked(this, new DeviceCheckEventArgs(deviceName, controllerName, deviceChecked));
            }
        }

        #endregion

        public UpgradeDeviceSelectionControl()
        {
            InitializeComponent();
            DeviceListTreeView.ExpandAll();
        }

        public void AddDeviceNode(string controllerName, string deviceName, bool deviceChecked)
        {
            // Controller nodes are shared, so several devices of one controller are grouped under
            // one node.
            TristateEnableTreeNode controllerNode = this.GetNode(DeviceListTreeView.Nodes, controllerName) as TristateEnableTreeNode;

            if (controllerNode == null)
            {
                controllerNode = new TristateEnableTreeNode(controllerName);
                controllerNode.Name = controllerName;
                DeviceListTreeView.Nodes.Add(controllerNode);
            }

            // Device nodes are always added, so adding the same device twice makes duplicate
            // nodes; GetNode then finds more than one match and returns null for that name.
            TristateEnableTreeNode devNode = new TristateEnableTreeNode(deviceName);
            devNode.Name = deviceName;
            controllerNode.Nodes.Add(devNode);
            // UpdateState is needed after setting the tristate value so the parent controller node
            // reflects its children.
            devNode.TristateChecked = deviceChecked ? Tristate.True : Tristate.False;
            devNode.UpdateState();
        }

        public TreeNode GetNode(TreeNodeCollection nodes, string nodeName)
        {
            TreeNode[] nodeResults = nodes.Find(nodeName, false);
            TreeNode tn = null;
            // Returns null both when no node and when several nodes have that name; only a direct
            // child is searched.
            if (nodeResults.Length == 1)
                tn = nodeResults[0];

            return tn;
        }

        /// <summary>
        /// Only nodes with a parent, that is device nodes, raise DeviceChecked; checking a
        /// controller node raises it for each device it changes.
        /// </summary>
        private void DeviceListTreeView_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // Note that because of Tristate code we can't simply inspect e.Action and filter on TreeViewAction.ByMouse
            // because at times we mutate the checked state during click processing (e.g. for tristate).  In these cases, we get called twice
            // but the e.Action is ByKeyboard (non-zero), ByMouse (non-zero), etc. even though it WAS from a click operation.
            // So, our current implementation is to invoke regardless of what type of Action took place.
            // Check if we have a device checked
            if (e.Node != null && e.Node.Parent != null)
            {
                OnDeviceChecked(e.Node.Name, e.Node.Parent.Name,e.Node.Checked);                
            }
        }
    }
}
