using System;
using System.Runtime.InteropServices;

using ZENBELIO.PROFINET.GSDML.ProxyObjects;

namespace GSDMLUpgrader
{
    /// <summary>
    /// Interface with helper methods for checking slot and subslot limits during an upgrade
    /// </summary>
    [Guid("5FEFF816-B4CC-49bf-85AD-AD4F97CC4D70")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IGSDMLUpgradeHelper
    {
        /// <summary>
        /// Determines whether the device access point may be placed in the slot
        /// </summary>
        bool IsDAPInLimit(IGEFDeviceAccessPoint dap, int slot);

        /// <summary>
        /// Determines whether the module may be placed in the slot of the device access point
        /// </summary>
        bool IsModuleInLimit(IGEFDeviceAccessPoint dap, string moduleID, int slot);

        /// <summary>
        /// Gets the slots the module may be placed in
        /// </summary>
        void GetModuleAllowedSlots(IGEFDeviceAccessPoint dap, string moduleID, out int[] allowedSlots);

        /// <summary>
        /// Determines whether the submodule may be placed in the subslot of the module
        /// </summary>
        bool IsSubmoduleInLimit(IGEFModuleBase module, string submoduleID, int subslot);

        /// <summary>
        /// Gets the subslots the submodule may be placed in
        /// </summary>
        void GetSubmoduleAllowedSubslots(IGEFModuleBase module, string submoduleID, out int[] allowedSubslots);
    }
}
