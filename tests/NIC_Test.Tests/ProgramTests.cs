/*
 * Runs the built program end to end through Server, with a fresh folder and machine.mof for each
 * case, and checks the text between the RBA markers, the exit code, or the files written beside
 * the exe. Most cases start from Server.Quiet and add one MOF instance, file or switch, so each
 * assertion traces to that one difference. Settings() and the run log are shared files beside the
 * exe, so each one is read right after the run that wrote it.
 */
using System;
using System.Diagnostics;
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
            // Run is used instead of Report, so no RBA markers are required, and both an empty
            // argument list and /? are expected to print help and exit 0.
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
            // Replace removes Public's TcpipNetbiosOptions and gives it one DNS server and one
            // suffix. Backup gets no settings at all and has ms_server and ms_msclient disabled,
            // so both NICs show Default NetBios in the settings file.
            Server oServer = new Server(Server.Quiet().Replace("TcpipNetbiosOptions = 1;", "DNSServerSearchOrder = {\"192.0.2.10\"}; DNSDomainSuffixSearchOrder = {\"intensive.int\"};")
                + Server.Nic("Backup", "00:00:5E:00:53:02", "", "ms_server ms_msclient"));

            // Expected: /s:dfw1;intensive.int;replace,intensive.int yields the suffix list
            // dfw.intensive.int,intensive.int, and the servers follow /d order. Backup, a
            // non-public NIC, gets the NetBios change but no DNS, suffix or RegDNS change.
            string sReport = oServer.Report("/s:dfw1;intensive.int;replace,intensive.int", "/d:192.0.2.10;192.0.2.11", "/rd:on");
            Assert.Contains("Backup - will turn NetBios off", sReport);
            Assert.Contains("Public - will change suffix to dfw.intensive.int,intensive.int", sReport);
            Assert.Contains("Public - will change DNS servers to 192.0.2.10,192.0.2.11", sReport);
            Assert.Contains("Public will change RegDNS to On", sReport);
            Assert.DoesNotContain("Backup - will change", sReport);
            Assert.DoesNotContain("Backup will change", sReport);

            string sSettings = Server.Settings();
            Assert.Contains("Public;00:00:5E:00:53:01;Default;false;192.0.2.10;intensive.int;", sSettings);
            Assert.Contains("Backup;00:00:5E:00:53:02;Default;false;Not Set;Not Set;", sSettings);

            //a suffix list without its semicolons fails its check
            Assert.DoesNotContain("change suffix", oServer.Report("/s:dfw1,intensive.int"));
        }

        [Fact]
        public void FilePrintShareAndClientOffOnlyWhereEnabled()
        {
            // Both NICs already have NetBios off (2), and only Backup keeps ms_server and
            // ms_msclient enabled, so only Backup is expected to have them turned off.
            string sReport = new Server(Server.Quiet(Server.Nic("Backup", "00:00:5E:00:53:02", "TcpipNetbiosOptions = 2;")
                + Server.Nic("Storage", "00:00:5E:00:53:03", "TcpipNetbiosOptions = 2;", "ms_server ms_msclient"))).Report("/domain:intensive.int");
            Assert.Contains("Backup - will turn FilePrintShare to off", sReport);
            Assert.Contains("Backup - will turn MicroSoftClient to off", sReport);
            Assert.DoesNotContain("Storage - will", sReport);
        }

        [Fact]
        public void IPv6ColumnOnlyOn2008And2012()
        {
            // Public has all four bindings enabled, while Backup disables only ms_tcpip6.
            string sNics = Server.Computer("intensive.int", "Dell Inc.") + Server.Nic("Public", "00:00:5E:00:53:01") + Server.Nic("Backup", "00:00:5E:00:53:02", "", "ms_tcpip6");
            foreach (string sCaption in new[] { "Microsoft Windows Server 2008 R2 Enterprise", "Microsoft Windows Server 2016 Standard" })
            {
                new Server(Server.Os(sCaption, 180) + sNics).Report("/domain:intensive.int");
                string sSettings = Server.Settings();
                bool b2008 = sCaption.Contains("2008");
                // After the suffixes, the IPv6 column reads on or off under 2008 R2 and n/a under
                // 2016. FPS and MC follow, and both are on for Backup too, since it keeps
                // ms_server and ms_msclient enabled.
                Assert.Contains("Public;00:00:5E:00:53:01;On;false;Not Set;Not Set;" + (b2008 ? "on" : "n/a") + ";on;on", sSettings);
                Assert.Contains("Backup;00:00:5E:00:53:02;Default;false;Not Set;Not Set;" + (b2008 ? "off" : "n/a") + ";on;on", sSettings);
            }
        }

        [Fact]
        public void BindingOrderPublicFirst()
        {
            string sPrivate = Server.Nic("Private", "00:00:5E:00:53:02", "TcpipNetbiosOptions = 2;", "ms_server ms_msclient");
            // In the first server Private precedes Public in the MOF, and the report is expected
            // to put Public first. In the second, Quiet lists Public first, and no binding-order
            // line is expected.
            Assert.Contains("NIC binding order will be set to: Public,Private", new Server(Server.Os("Windows Server 2012", 180) + sPrivate + Server.Nic("Public", "00:00:5E:00:53:01")).Report("/domain:intensive.int"));
            Assert.DoesNotContain("NIC binding order", new Server(Server.Quiet(sPrivate)).Report("/domain:intensive.int"));
        }

        [Fact]
        public void CloneOnly()
        {
            Server oServer = new Server(Server.Quiet());
            oServer.WriteFile("c:\\rs-pkgs\\cloned", "");
            // With only /checkclone:on and the cloned file present, the whole report is expected
            // to be just the VMClone tag, with exit code 0.
            Assert.Equal("RBA START DATA:" + Server.NL + "[VMClone]" + Server.NL, oServer.Report("/checkclone:on"));
            Assert.Equal(0, oServer.iExitCode);
        }

        [Fact]
        public void Domain()
        {
            Server oServer = new Server(Server.Quiet());
            // Quiet's computer is in intensive.int, so a different /domain is expected to be
            // reported with both names. With no /domain at all, the report says none was checked.
            Assert.Contains("Domain will be set to other.int currently domain is intensive.int", oServer.Report("/domain:other.int"));
            Assert.Contains("No domain passed, no domain checked", oServer.Report("/rd:on"));
        }

        [Fact]
        public void Team()
        {
            Assert.Contains("A Teamed NIC will be created.", new Server(Server.Quiet()).Report("/tn:true"));
            // An adapter whose driver name contains Multiplexor makes NICs see a team, and the
            // team notice is then expected to disappear.
            Assert.DoesNotContain("Teamed", new Server(Server.Quiet(Server.Nic("Team", "00:00:5E:00:53:09", sDriver: "Microsoft Network Adapter Multiplexor Driver"))).Report("/tn:true"));
        }

        [Fact]
        public void Storage()
        {
            Server oServer = new Server(Server.Quiet());
            oServer.WriteFile("C:\\rs-pkgs\\SAN_Installer.txt", "SAN_Installer ending status: Failed");
            oServer.WriteFile("C:\\rs-pkgs\\DAS_installer.txt", "Adaptec driver install: SUCCESS");
            // The SAN log reports Failed and is expected to be flagged, while the DAS log says
            // SUCCESS and adds no DAS line.
            string sReport = oServer.Report("/adc:on", "/domain:intensive.int");
            Assert.Contains("Check SAN driver install.", sReport);
            Assert.DoesNotContain("DAS", sReport);
        }

        [Fact]
        public void Scom()
        {
            Server oServer = new Server(Server.Quiet());
            oServer.ScomInstalled();
            // The agent log is present but no 21025 event exists yet, so a missing-event line is
            // expected. After Event21025 writes the event into this server's eventlog folder, no
            // SCOM line is expected.
            Assert.Contains("Event 21025 was not found", oServer.Report("/adc:on", "/sl:intensive", "/domain:intensive.int"));
            oServer.Event21025();
            Assert.DoesNotContain("SCOM", oServer.Report("/adc:on", "/sl:intensive", "/domain:intensive.int"));
        }

        [Fact]
        public void WindowsUpdatesAndLoginScript()
        {
            string sReport = new Server(Server.Quiet()).Report("/checkmsu:on", "/checklss:on");
            Assert.Contains("Windows Updates did not complete.", sReport);
            Assert.Contains("Please log in to server so script", sReport);
        }

        [Fact]
        public void SqlInventory()
        {
            Server oServer = new Server(Server.Quiet());
            oServer.ScomInstalled();
            oServer.Event21025();
            // SQL and 2012 go as separate arguments after /sqlsku:MS. With SCOM set up as in Scom,
            // the report is expected to end with the SQL failure tag.
            string sReport = oServer.Report("/adc:on", "/sl:intensive", "/domain:intensive.int", "/sqlsku:MS", "SQL", "2012");
            Assert.Contains("SQL Inventory had issues", sReport);
            Assert.EndsWith("IntSvrSQLonlyFail" + Server.NL, sReport);
        }

        [Fact]
        public void Nimbus()
        {
            Server oServer = new Server(Server.Quiet());
            Assert.Contains("Nimbus will be installed", oServer.Report("/sl:managed"));

            string sNimbus = Path.Combine(oServer.sFolder, "nimbus");
            // A process named nimbus, a copy of sleep that lives for 60 seconds, is expected to
            // switch the report to the probes notice. The finally block kills it so it cannot
            // outlive the test.
            File.Copy("/bin/sleep", sNimbus);
            Process oNimbus = Process.Start(sNimbus, "60");
            try
            {
                Assert.Contains("the probes are not installed", oServer.Report("/sl:managed"));
            }
            finally
            {
                oNimbus.Kill();
            }
        }

        [Fact]
        public void PerfectDisk()
        {
            Server oServer = new Server(Server.Quiet());
            oServer.WriteFile("C:\\rs-pkgs\\PDInstall.txt", "Perfectdisk install failed");
            Assert.Contains("needs to have Perfect Disk installed manually", oServer.Report("/checkpd:on"));
        }

        [Fact]
        public void DellHardware()
        {
            Server oServer = new Server(Server.Quiet());
            oServer.WriteFile("c:\\rs-pkgs\\ice\\Dell-HW-HealthLog.txt", "FAIL(HW) power supply 2");
            Assert.Contains("Automation could not confirm hardware health", oServer.Report("/hwcheck:on"));
        }

        [Fact]
        public void MbuManualInstall()
        {
            Assert.Contains("MBU software will be installed manually", new Server(Server.Quiet()).Report("/domain:intensive.int", "/mbu:true"));
        }

        [Fact]
        public void PowerSettings()
        {
            Assert.Contains("unable-to-set-power-settings", new Server(Server.Quiet()).Report("/powerchk:true"));
        }

        [Fact]
        public void AdcSummary()
        {
            Server oServer = new Server(Server.Quiet());
            oServer.WriteFile("c:\\rs-pkgs\\cloned", "");
            string sReport = oServer.Report("/adc:on", "/domain:intensive.int");
            Assert.Contains("ADC Passed – Ready for Customer [VMClone]", sReport);
            // Quiet's Os boots the server 180 minutes ago, so UpMins is expected to be 180, with
            // the boot time printed as dd.dd.dddd dd:dd.
            Assert.Matches(@"LastBoot: \d\d\.\d\d\.\d{4} \d\d:\d\d UpMins: 180 NoRebootPast90min", sReport);

            // Without /adc, the same server's report is expected to open with the ChangeReport
            // heading.
            Assert.StartsWith("RBA START DATA:" + Server.NL + "[b] ChangeReport [/b]", oServer.Report("/domain:intensive.int"));
        }

        [Fact]
        public void RunLog()
        {
            // A fresh GUID domain ties the matched log line to this run, because the run log
            // beside the exe is shared by every run.
            string sDomain = Guid.NewGuid().ToString("N") + ".int";
            new Server(Server.Quiet()).Run("/domain:" + sDomain);
            Assert.Contains("Domain passed:\t\t\t" + sDomain, File.ReadAllText(Path.Combine(Server.sExeFolder, "NIC_Test.exe.txt")));
        }
    }
}
