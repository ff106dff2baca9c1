// Stand-in for the configuration host's FrameworxPointers (ZENBELIO.Utilities.PMEInterop.WBCOM):
// the host's window, its services and its report engine. The host itself is not rebuilt here.
using System;
using System.Windows.Forms;
using ZENBELIO.MachineEdition.PROFINET.IODeviceDescription;

namespace ZENBELIO.Utilities.PMEInterop.WBCOM
{
    public static class FrameworxPointers
    {
        private static ExtReportEngine m_extReport = new ExtReportEngine();

        /// <summary>
        /// The host's report engine.
        /// </summary>
        public static ExtReportEngine ExtReport
        {
            get { return m_extReport; }
        }

        /// <summary>
        /// There is no host window here, so dialogs have no owner.
        /// </summary>
        public static IWin32Window GetFrameworxWindow()
        {
            return null;
        }

        /// <summary>
        /// "IODeviceDescription" gives the device manager over the GSDML_CATALOG folder; any other
        /// service is unknown.
        /// </summary>
        public static object GetService(string serviceName)
        {
            if (serviceName == "IODeviceDescription")
                return new DeviceManager();
            return null;
        }
    }

    /// <summary>
    /// Stand-in for the host's report engine: names the report it is asked for on standard output.
    /// </summary>
    public class ExtReportEngine
    {
        public void DoReport2(string context, string scope, string reportName)
        {
            Console.WriteLine("DoReport2: context {0}, scope {1}, report {2}", context, scope, reportName);
        }
    }
}
