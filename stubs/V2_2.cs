// Stand-in for the GSDML V2.2 item classes of the maker's GSDML library
// (ZENBELIO.PROFINET.GSDML.V2_2), with only the members the upgrader reads. Value lists are
// kept as the GSDML file writes them, e.g. "1..3 7".
using System;

namespace ZENBELIO.PROFINET.GSDML.V2_2
{
    /// <summary>
    /// A DeviceAccessPointItem.
    /// </summary>
    public class DeviceAccessPointItemT
    {
        public string AllowedInSlots { get; set; }

        public string FixedInSlots { get; set; }

        public UseableModulesTModuleItemRef[] UseableModules { get; set; }
    }

    /// <summary>
    /// A ModuleItemRef of a device access point's UseableModules.
    /// </summary>
    public class UseableModulesTModuleItemRef
    {
        public string ModuleItemTarget { get; set; }

        public string AllowedInSlots { get; set; }
    }

    /// <summary>
    /// A ModuleItem.
    /// </summary>
    public class ModuleItemT
    {
        public UseableSubmodulesTSubmoduleItemRef[] UseableSubmodules { get; set; }
    }

    /// <summary>
    /// A SubmoduleItemRef of a module's UseableSubmodules.
    /// </summary>
    public class UseableSubmodulesTSubmoduleItemRef
    {
        public string SubmoduleItemTarget { get; set; }

        public string AllowedInSubslots { get; set; }
    }
}
