/*
 * Checks how NICs sorts adapters by their NetConnectionID, feeding it WMI instances through a
 * temporary MOF file named by WMI_MOF. The variable is process-wide, so it is cleared at the end.
 */
using System;
using System.IO;
using Xunit;

namespace NIC_Test.Tests
{
    public class NICsTests
    {
        [Fact]
        public void NamesDecideTheRoleOfEachNic()
        {
            string sMof = Path.GetTempFileName();
            File.WriteAllText(sMof, Server.Nic("Backup", "00:00:5E:00:53:03") + Server.Nic("LocalNet", "00:00:5E:00:53:04")
                + Server.Nic("Public 1", "00:00:5E:00:53:05") + Server.Nic("public2", "00:00:5E:00:53:06")
                + Server.Nic("Storage", "00:00:5E:00:53:07").Replace("NetConnectionStatus = 2", "NetConnectionStatus = 7")
                + "instance of Win32_NetworkAdapter { Name = \"WAN Miniport (IP)\"; };\n");
            Environment.SetEnvironmentVariable("WMI_MOF", sMof);

            NICs oNICs = new NICs();
            Assert.Equal("Backup,Storage", oNICs.sNonPublicNonLocalNetNICnames);
            Assert.Equal("Public 1", oNICs.sPrimaryPublicNICname);
            // Storage has status 7, so it is named as non-public but left out of the binding list.
            // Public 1 is primary because it comes first, and public2 still counts as public by
            // its lower-case prefix. Spaces are stripped, giving Public1. The miniport has no
            // NetConnectionID, so it is skipped.
            Assert.Equal("Public1,public2,Backup,LocalNet", oNICs.sBindingListInDesiredOrder);
            Assert.False(oNICs.bServerHasTeamNic);

            //Windows 2012's team driver
            File.AppendAllText(sMof, Server.Nic("Team", "00:00:5E:00:53:08", sDriver: "Microsoft Network Adapter Multiplexor Driver"));
            // Appending keeps the earlier NICs, and only the Multiplexor driver name sets the team
            // flag.
            Assert.True(new NICs().bServerHasTeamNic);

            File.WriteAllText(sMof, Server.Nic("Backup", "00:00:5E:00:53:03"));
            Assert.Equal("", new NICs().sPrimaryPublicNICname);
            Environment.SetEnvironmentVariable("WMI_MOF", null);
        }
    }
}
