using System;
using System.Runtime.InteropServices;

namespace GSDMLUpgrader
{
    /// <summary>
    /// Result of the upgrade and conflicts dialogs
    /// </summary>
    [ComVisible(true)]
    public enum SelectionResult
    {
        /// <summary>
        /// The user accepted the dialog
        /// </summary>
        OK,

        /// <summary>
        /// The user cancelled the dialog
        /// </summary>
        Cancel
    }
}
