// Stand-in for the proxy objects of the maker's GSDML library
// (ZENBELIO.PROFINET.GSDML.ProxyObjects): the host wraps each GSDML item it hands over in one.
using System;
using ZENBELIO.PROFINET.GSDML.V2_2;

namespace ZENBELIO.PROFINET.GSDML.ProxyObjects
{
    public interface IGEFDeviceAccessPoint
    {
    }

    public interface IGEFModuleBase
    {
    }

    /// <summary>
    /// A device access point of a GSDML file.
    /// </summary>
    public class DeviceAccessPointProxy : IGEFDeviceAccessPoint
    {
        private DeviceAccessPointItemT m_value;

        public DeviceAccessPointProxy(DeviceAccessPointItemT value)
        {
            m_value = value;
        }

        public DeviceAccessPointItemT Value
        {
            get { return m_value; }
        }

        /// <summary>
        /// The AllowedInSlots of the useable-module entry whose target is moduleID; null when
        /// there is no such entry or it gives no list.
        /// </summary>
        public string GetAllowedInSlotsForModule(string moduleID)
        {
            if (m_value.UseableModules != null)
            {
                foreach (UseableModulesTModuleItemRef moduleRef in m_value.UseableModules)
                {
                    if (moduleRef.ModuleItemTarget == moduleID)
                        return moduleRef.AllowedInSlots;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// A module of a GSDML file.
    /// </summary>
    public class ModuleProxy : IGEFModuleBase
    {
        private ModuleItemT m_value;

        public ModuleProxy(ModuleItemT value)
        {
            m_value = value;
        }

        public ModuleItemT Value
        {
            get { return m_value; }
        }
    }
}
