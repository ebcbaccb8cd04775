using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

// the runs share the run log beside NIC_Test.exe
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NIC_Test.Tests
{
    //a fresh folder that stands for the server, with a machine.mof of the test's own; a Windows
    //path is a file of exactly that name in it
    public class Server
    {
        public static string sRoot = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../.."));
        public static string sExeFolder = Path.Combine(sRoot, "src/bin/Debug/net48");
        public static string NL = Environment.NewLine;

        public string sFolder = Path.Combine(Path.GetTempPath(), "nic_test-" + Guid.NewGuid().ToString("N"));
        public int iExitCode;

        public Server(string sMof)
        {
            Directory.CreateDirectory(sFolder);
            File.WriteAllText(Path.Combine(sFolder, "machine.mof"), sMof);
        }

        //a 2012 R2 Dell in intensive.int, booted three hours ago, with a Public NIC that needs no change
        public static string Quiet(string sMoreMof = "")
        {
            return Os("Microsoft Windows Server 2012 R2 Standard", 180) + Computer("intensive.int", "Dell Inc.") + Nic("Public", "00:00:5E:00:53:01") + sMoreMof;
        }

        public static string Os(string sCaption, int iBootMinutesAgo)
        {
            return "instance of Win32_OperatingSystem { Caption = \"" + sCaption + "\"; LastBootUpTime = \"" + DateTime.UtcNow.AddMinutes(-iBootMinutesAgo).ToString("yyyyMMddHHmmss") + ".000000+000\"; };\n";
        }

        public static string Computer(string sDomain, string sManufacturer)
        {
            return "instance of Win32_ComputerSystem { Domain = \"" + sDomain + "\"; Manufacturer = \"" + sManufacturer + "\"; };\n";
        }

        //a connected, ip-enabled NIC and its bindings, those named in sDisabled disabled; sSettings adds to
        //its Win32_NetworkAdapterConfiguration
        public static string Nic(string sName, string sMac, string sSettings = "TcpipNetbiosOptions = 1;", string sDisabled = "", string sDriver = "Ethernet Adapter")
        {
            string sMof = "instance of Win32_NetworkAdapter { Name = \"" + sDriver + "\"; NetConnectionID = \"" + sName + "\"; MACAddress = \"" + sMac + "\"; NetConnectionStatus = 2; };\n"
                + "instance of Win32_NetworkAdapterConfiguration { IPEnabled = TRUE; MACAddress = \"" + sMac + "\"; " + sSettings + " };\n";
            foreach (string sComponent in new[] { "ms_tcpip", "ms_tcpip6", "ms_server", "ms_msclient" })
                sMof += "instance of MSFT_NetAdapterBindingSettingData { Name = \"" + sName + "\"; ComponentID = \"" + sComponent + "\"; Enabled = " + (sDisabled.Split(' ').Contains(sComponent) ? "FALSE" : "TRUE") + "; };\n";
            return sMof;
        }

        public void WriteFile(string sWindowsPath, string sText)
        {
            File.WriteAllText(Path.Combine(sFolder, sWindowsPath), sText);
        }

        //a successful SCOM install five minutes ago, under both spellings that the program uses
        public void ScomInstalled()
        {
            foreach (string sLog in new[] { "C:\\rs-pkgs\\SCOM\\InstallSCOMAgent.log", "c:\\rs-pkgs\\SCOM\\InstallSCOMAgent.log" })
            {
                WriteFile(sLog, "SCOM Agent Installer completed successfully");
                File.SetLastWriteTime(Path.Combine(sFolder, sLog), DateTime.Now.AddMinutes(-5));
            }
        }

        //the agent checks in: event 21025 in the server's "Operations Manager" log, which stubs/start keeps in eventlog
        public void Event21025()
        {
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + Path.Combine(sFolder, "eventlog"));
            if (!EventLog.SourceExists("Health Service")) EventLog.CreateEventSource("Health Service", "Operations Manager");
            EventLog.WriteEntry("Health Service", "The health service checked in.", EventLogEntryType.Information, 21025);
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", null);
        }

        public static string Settings()
        {
            return File.ReadAllText(Path.Combine(sExeFolder, "nic_test-Current-NIC-settings.txt"));
        }

        //runs the program as the README starts it and gives back what it prints
        public string Run(params string[] sArgs)
        {
            ProcessStartInfo oStart = new ProcessStartInfo("bash", "\"" + sRoot + "/stubs/start\" " + String.Join(" ", sArgs.Select(s => "\"" + s + "\"")));
            oStart.WorkingDirectory = sFolder;
            oStart.UseShellExecute = false;
            oStart.RedirectStandardOutput = true;
            oStart.EnvironmentVariables.Remove("WMI_MOF");
            Process oProcess = Process.Start(oStart);
            string sOutput = oProcess.StandardOutput.ReadToEnd();
            oProcess.WaitForExit();
            iExitCode = oProcess.ExitCode;
            return sOutput;
        }

        //the change report, between the RBA markers
        public string Report(params string[] sArgs)
        {
            string sOutput = Run(sArgs);
            int iStart = sOutput.IndexOf("RBA START DATA:");
            Assert.True(iStart >= 0 && sOutput.IndexOf("RBA END DATA:") > iStart, sOutput);
            return sOutput.Substring(iStart, sOutput.IndexOf("RBA END DATA:") - iStart);
        }
    }
}
