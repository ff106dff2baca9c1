/*
 * Holds one device's name, parent controller name and upgrade check state for COM callers. Every
 * member is an explicit IGEFDeviceUpgradeInfo implementation, so it can be reached only through
 * that interface.
 */
using System;
using System.Runtime.InteropServices;

namespace GSDMLUpgrader
{
    [Serializable]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("F97A392D-9F3D-4458-9726-3D60C01D5FCE")]
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IGEFDeviceUpgradeInfo))]
    public class DeviceUpgradeInfo : IGEFDeviceUpgradeInfo
    {
        #region Constructors (1) 

        public DeviceUpgradeInfo()
        {
        }

        #endregion Constructors 

        private string _deviceName;
        private string _parentName;
        private bool _deviceChecked;

        #region IGEFDeviceUpgradeInfo Members

        /// <summary>
        /// Until this runs, both names are null and Checked is false. Afterwards Checked is the
        /// only value that can change, through its setter.
        /// </summary>
        void IGEFDeviceUpgradeInfo.InitializeData(string deviceName, string parentName, bool deviceChecked)
        {
            _deviceName = deviceName;
            _parentName = parentName;
            _deviceChecked = deviceChecked;
        }

        string IGEFDeviceUpgradeInfo.Name
        {
            get { return _deviceName; }
        }

        string IGEFDeviceUpgradeInfo.ParentName
        {
            get { return _parentName; }
        }

        bool IGEFDeviceUpgradeInfo.Checked
        {
            get { return _deviceChecked; }
            set { _deviceChecked = value; }
        }

        #endregion IGEFDeviceUpgradeInfo Members
    }
}
