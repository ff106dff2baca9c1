using System;


using System.Runtime.InteropServices;


namespace GSDMLUpgrader
{
    /// <summary>
    /// Interface holding Device Upgrade info.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("4CEE5FCC-34BC-41ca-ACA0-CFB653AA3827")]
    [ComVisible(true)]
    public interface IGEFDeviceUpgradeInfo
    {
        /// <summary>
        /// This is used internally by the UpgraderClass to initialize data from outside sources
        /// </summary>
        /// <param name="deviceName">Name of this device</param>
        /// <param name="parentName">Name of this device's parent, i.e controller name</param>
        /// <param name="deviceChecked">True to check this device, false otherwise</param>
        void InitializeData(string deviceName, string parentName, bool deviceChecked);

        /// <summary>
        /// Gets the name associated with this device
        /// </summary>
        /// <returns>Name of device</returns>
        string Name { get; }

        /// <summary>
        /// Gets the name of the parent of this device
        /// </summary>
        /// <returns>Name of the parent</returns>
        string ParentName { get; }

        /// <summary>
        /// Determines the status of the checked property of a device
        /// </summary>
        /// <returns>True if device should be included, false otherwise</returns>
        bool Checked { get; set; }
    }
}
