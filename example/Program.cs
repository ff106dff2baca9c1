/*
 * Runs the configuration host's side of a GSDML upgrade from the command line. It looks up the
 * GSDML file named by the second argument in the catalog of the "IODeviceDescription" service,
 * then gives the upgrader the target, the context, that file and the existing devices before
 * showing the upgrade dialog. After OK, it records the conflict lines read from a file, shows the
 * conflicts dialog and, after a second OK, writes the HTML report. The exit code is 2 for too few
 * arguments, 1 when the file is not in the catalog, and 0 otherwise, including after Cancel.
 */
using System;
using System.IO;
using ZENBELIO.MachineEdition.PROFINET.IODeviceDescription;
using ZENBELIO.PROFINET.GSDML;
using ZENBELIO.PROFINET.IODeviceCatalog;
using ZENBELIO.Utilities.PMEInterop.WBCOM;

namespace GSDMLUpgrader.Example
{
    /// <summary>
    /// Does the configuration host's part of an upgrade: offers the devices, records the conflicts
    /// and asks for the conflicts report.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length < 4)
            {
                Console.Error.WriteLine("usage: GSDMLUpgrader.Example.exe TARGET GSDMLFILE CONFLICTSFILE true|false [DEVICE;CONTROLLER ...]");
                return 2;
            }

            // The current GSDML file is looked up in the catalog, as the host does.
            IGEFDeviceManager deviceManager = (IGEFDeviceManager)FrameworxPointers.GetService("IODeviceDescription");
            IGEFDeviceCatalog catalog;
            deviceManager.GetCatalog(out catalog);
            IGEFFileIdentifier fileId;
            // The catalog matches the exact file name with ==, so "Dev.xml" does not find
            // "dev.xml".
            if (!((IGEFFileManagement)catalog).FindFileByName(args[1], out fileId))
            {
                Console.Error.WriteLine("{0} is not in the GSDML_CATALOG folder", args[1]);
                return 1;
            }

            GSDMLUpgraderClass upgrader = new GSDMLUpgraderClass();
            upgrader.SetTargetName(args[0]);
            // For example, target "Target1" gives the context "Target1.HardwareConfiguration".
            upgrader.SetContext(args[0] + ".HardwareConfiguration");
            upgrader.SetFileID(fileId);
            for (int i = 4; i < args.Length; i++)
            {
                // names[0] is the device and names[1] is its controller, so each device argument
                // must contain the semicolon.
                string[] names = args[i].Split(';');
                IGEFDeviceUpgradeInfo device = new DeviceUpgradeInfo();
                device.InitializeData(names[0], names[1], true);
                upgrader.AddExistingDevice(device);
            }

            SelectionResult result = upgrader.ShowUpgradeDialog();
            string[] selectedDevices;
            upgrader.GetSelectedDevices(out selectedDevices);
            // The file id is read back after the dialog, so the name printed below is the
            // upgrader's own.
            upgrader.GetFileID(out fileId);
            Console.WriteLine("Upgrade dialog: {0}", result);
            Console.WriteLine("Selected devices: {0}", string.Join(" ", selectedDevices));
            Console.WriteLine("GSDML file: {0}", fileId.Filename);
            if (result != SelectionResult.OK)
                return 0;

            // Each line: level, node names, message text, destructive; tab-separated.
            foreach (string line in File.ReadAllLines(args[2]))
            {
                // A line with any other number of fields is skipped without a message.
                string[] fields = line.Split('\t');
                if (fields.Length == 4)
                {
                    // "Level" is appended to the first field, so "Device" parses to DeviceLevel;
                    // an unknown name makes Enum.Parse throw.
                    ErrorMsgLevel level = (ErrorMsgLevel)Enum.Parse(typeof(ErrorMsgLevel), fields[0] + "Level");
                    upgrader.SetConflictMessage(fields[1], fields[2], level, bool.Parse(fields[3]));
                }
            }

            result = upgrader.ShowConflictsDialog(bool.Parse(args[3]));
            Console.WriteLine("Conflicts dialog: {0}", result);
            if (result == SelectionResult.OK)
            {
                // What the host's report engine does on DoReport2.
                ConflictsReport report = new ConflictsReport();
                report.Prepare(upgrader, 1);
                // The report goes to the current directory, for example "Target1_Conflicts.htm".
                string reportPath = Path.GetFullPath(args[0] + "_Conflicts.htm");
                File.WriteAllText(reportPath, report.Report);
                Console.WriteLine("Report: {0}", reportPath);
            }
            return 0;
        }
    }
}
