using System;
using System.IO;
using Xunit;

namespace NIC_Test.Tests
{
    //each job run through stubs/start, as the README starts the program
    public class ProgramTests
    {
        [Fact]
        public void Help()
        {
            Server oServer = new Server(Server.Quiet());
            foreach (string[] sArgs in new[] { new string[0], new[] { "/?" } })
            {
                Assert.Contains("/checkpd:on is used", oServer.Run(sArgs));
                Assert.Equal(0, oServer.iExitCode);
            }
        }

        [Fact]
        public void MbuNotice()
        {
            Server oServer = new Server(Server.Quiet());
            Assert.Contains("continuing on to MBU Process", oServer.Report("/mbu:true"));
            //exit code 777, of which Linux keeps the low byte
            Assert.Equal(777 & 0xFF, oServer.iExitCode);
            Assert.Contains("*NOT*[/b] SKU'd for MBU", oServer.Report("/mbu:false"));
        }

        [Fact]
        public void NicAudit()
        {
            Server oServer = new Server(Server.Quiet().Replace("TcpipNetbiosOptions = 1;", "DNSServerSearchOrder = {\"192.0.2.10\"}; DNSDomainSuffixSearchOrder = {\"intensive.int\"};")
                + Server.Nic("Backup", "00:00:5E:00:53:02", "", "ms_server ms_msclient"));

            string sReport = oServer.Report("/s:dfw1;intensive.int;replace,intensive.int", "/d:192.0.2.10;192.0.2.11", "/rd:on");
            Assert.Contains("Backup - will turn NetBios off", sReport);
            Assert.Contains("Public - will change suffix to dfw.intensive.int,intensive.int", sReport);
            Assert.Contains("Public - will change DNS servers to 192.0.2.10,192.0.2.11", sReport);
            Assert.Contains("Public will change RegDNS to On", sReport);
            Assert.DoesNotContain("Backup - will change", sReport);
            Assert.DoesNotContain("Backup will change", sReport);

            string sSettings = File.ReadAllText(Path.Combine(Server.sExeFolder, "nic_test-Current-NIC-settings.txt"));
            Assert.Contains("Public;00:00:5E:00:53:01;Default;false;192.0.2.10;intensive.int;", sSettings);
            Assert.Contains("Backup;00:00:5E:00:53:02;Default;false;Not Set;Not Set;", sSettings);

            //a suffix list without its semicolons fails its check
            Assert.DoesNotContain("change suffix", oServer.Report("/s:dfw1,intensive.int"));
        }
    
        [Fact]
        public void FilePrintShareAndClientOffOnlyWhereEnabled()
        {
            string sReport = new Server(Server.Quiet(Server.Nic("Backup", "00:00:5E:00:53:02", "TcpipNetbiosOptions = 2;")
                + Server.Nic("Storage", "00:00:5E:00:53:03", "TcpipNetbiosOptions = 2;", "ms_server ms_msclient"))).Report("/domain:intensive.int");
            Assert.Contains("Backup - will turn FilePrintShare to off", sReport);
            Assert.Contains("Backup - will turn MicroSoftClient to off", sReport);
            Assert.DoesNotContain("Storage - will", sReport);
        }

        [Fact]
        public void IPv6ColumnOnlyOn2008And2012()
        {
            string sNics = Server.Computer("intensive.int", "Dell Inc.") + Server.Nic("Public", "00:00:5E:00:53:01") + Server.Nic("Backup", "00:00:5E:00:53:02", "", "ms_tcpip6");
            foreach (string sCaption in new[] { "Microsoft Windows Server 2008 R2 Enterprise", "Microsoft Windows Server 2016 Standard" })
            {
                new Server(Server.Os(sCaption, 180) + sNics).Report("/domain:intensive.int");
                string sSettings = File.ReadAllText(Path.Combine(Server.sExeFolder, "nic_test-Current-NIC-settings.txt"));
                bool b2008 = sCaption.Contains("2008");
                Assert.Contains("Public;00:00:5E:00:53:01;On;false;Not Set;Not Set;" + (b2008 ? "on" : "n/a") + ";on;on", sSettings);
                Assert.Contains("Backup;00:00:5E:00:53:02;Default;false;Not Set;Not Set;" + (b2008 ? "off" : "n/a") + ";on;on", sSettings);
            }
        }

        [Fact]
        public void BindingOrderPublicFirst()
        {
            string sPrivate = Server.Nic("Private", "00:00:5E:00:53:02", "TcpipNetbiosOptions = 2;", "ms_server ms_msclient");
            Assert.Contains("NIC binding order will be set to: Public,Private", new Server(Server.Os("Windows Server 2012", 180) + sPrivate + Server.Nic("Public", "00:00:5E:00:53:01")).Report("/domain:intensive.int"));
            Assert.DoesNotContain("NIC binding order", new Server(Server.Quiet(sPrivate)).Report("/domain:intensive.int"));
        }
    }
}
