using System;

using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Windows.Forms;

namespace GSDMLUpgrader
{
    /// <summary>
    /// The numeric order of these values matters; SetConflictMessage uses &gt;= comparisons to
    /// decide how many names to strip from the path.
    /// </summary>
    [ComVisible(true)]
    public enum ErrorMsgLevel
    {
        /// <summary>
        /// Controller level
        /// </summary>
        ControllerLevel = 0,

        /// <summary>
        /// Device level
        /// </summary>
        DeviceLevel = 1,

        /// <summary>
        /// Module level
        /// </summary>
        ModuleLevel = 2,

        /// <summary>
        /// Submodule level
        /// </summary>
        SubmoduleLevel = 3
    }

    /// <summary>
    /// Interface for the GSDML Conflicts Tool
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("C5C084E6-866E-4493-8873-A3CE14827C4F")]
    [ComVisible(true)]
    public interface IGSDMLConflictsReport
    {
        void Prepare([MarshalAs(UnmanagedType.IUnknown)] object punkConflictsDialog, int nTargetId);

        [DispId(100)]
        string Report { get; }
    }
}
