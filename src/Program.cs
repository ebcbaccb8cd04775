/*
 * Audits a Windows server's network adapters and the logs left by earlier setup steps against
 * values passed on the command line, then prints a change report between start and end markers.
 * Main parses switches into local flags and reads install logs. It then walks every IP-enabled
 * adapter from WMI, building two strings: the change report, whose adapter lines carry a "MAC;"
 * prefix, and a semicolon-separated table of current settings. Server-wide checks are appended
 * next. The MAC prefixes are stripped and the wording is rewritten for ADC mode before printing.
 * The static helpers keep no state of their own and share only the log file path and files on
 * disk.
 */
using System;
using System.IO;
using System.Security.Principal;
using System.Management;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using System.Diagnostics;


namespace NIC_Test
{
    class Program
    {

        /// <summary>
        /// Switches are matched by substring on lowercased text, so their order does not matter,
        /// with one exception: /sqlsku takes every argument after it. The process ends with exit
        /// code 0 for help and for a confirmed clone-only check, and 777 for the lone /mbu: form.
        /// Otherwise it returns normally after writing the log and the current-settings file.
        /// </summary>
        static void Main(string[] args)
        {
            // get a list of all the network adapters that have IP enabled 
            ManagementObjectSearcher networkAdapters = new ManagementObjectSearcher("SELECT * FROM Win32_NetworkAdapterConfiguration Where IPenabled = 'True'");
            // The collection is enumerated only later, in the adapter loop, after every argument
            // has been parsed and every log has been read.
            ManagementObjectCollection networkAdaptersManagementObjectCollection = networkAdapters.Get();

            //declare workbench strings to be used to store the semi-structured output 
            string[] sArrayOfItems;
            // sOutput and sDNSds are scratch accumulators. They are reset for every adapter before
            // the DNS server and suffix arrays are joined into comma lists.
            string sOutput = "";
            string[] sArrayOfDNSds;
            string sDNSds = "";

            // adapters that report this MAC address are ignored
            string BlacklistedAddress = "20:41:53:59:4E:FF";

            // Holds the lowercased, space-stripped binding tool output for the current adapter.
            // After the loop the same variable is reused to hold the final summary line.
            string sAdvancedNICproperties = "";
            bool bWin2008server = false;

            //these strings hold the calculated values for how the server should be configured
            string sCalculatedDNSsuffixList = "";
            string sCalculatedDNSserverList = "";
            // Kept as the text "true" or "false" so CompareTwoStrings can match it against
            // FullDNSRegistrationEnabled, whose ToString gives "True" or "False". The comparison
            // ignores case.
            string sCalculatedRegDNSsetting = "false";
            string sCalculatedDomainValue = "";
            bool bDomainNameSpecified = false;
            string sDomainOnServer = "";
            // Becomes true when DomainOnServer returned anything other than its failure text. Only
            // then is the requested domain compared with the server's domain.
            bool bDomainSpecifiedIsActuallyPartOf = false;

            //SQL inventory
            string sSQLskuString = "";
            string sSQLinventoryCompletedFile = "c:\\rs-pkgs\\ice\\SQLinventory.Complete";
            bool bSQLInServer = false;
            // The length of this message matters: the SQL-only check near the end compares the
            // whole report's length against it.
            string sSQLFailIndictor = "SQL Inventory had issues (See 'SW Inventory:' in the next ticket update).";
            string sFINALFLAGSQLonlyfail = "IntSvrSQLonlyFail";

            //MS updates and login script
            string sMSUpdatesStatusFile = "c:\\rs-pkgs\\ice\\WindowsUpdate.Complete";
            bool bMSUCheck = false;
            string sErrorMSUpdates = " Windows Updates did not complete.   Please apply manually.  Blocker logged in c:\\rs-pkgs\\ice\\wupdate.vbs.txt, c:\\rs-pkgs\\ice\\wupdate_updateautologin.txt";
            string sLoginScriptLogFile = "c:\\rs-pkgs\\ice\\go-loginexec.bat.txt";
            bool bLoginScriptCheck = false;
            string sErrorLoginScript = "Please log in to server so script c:\\rs-pkgs\\ice\\go-loginexec.bat runs. Script runs at logon and creates c:\\rs-pkgs\\ice\\go-loginexec.bat.txt when it starts. Check for text file to confirm script ran successfully.";

            //Nimbus
            string sNimbusCommentMangedSL = "This is a managed service level server, Nimbus will be installed";
            string sErrorNimbusPkgManLinAgent = "Nimbus is running, *however* the probes are not installed at this time.  Please check for the existence of this file: ";
            string sNimbusPackageFileOSarch32 = "C:\\Program Files\\Nimsoft\\Nimsoft Robot\\robot\\pkg\\ready\\ManagedProbes.pkg";
            string sNimbusPackageFileOSarch64 = "C:\\Program Files\\Nimsoft\\Nimsoft Robot x64\\robot\\pkg\\ready\\ManagedProbes.pkg";
            string sNimbusActualProbePath = "";
            bool bOSis64bit = true;

            //logic variables  
            string sNICreport = "NicName;MAC;NetBios;RegDNS;DNSsvr;DNSsuffix;IPv6;FPS;MC";
            // Adapter lines take the form "MAC;name - message". The MAC prefix lets a later pass
            // for the same MAC drop earlier lines, and CleanNICreportRemoveMACs removes the prefix
            // before output.
            string sChangeReport = "";
            string NL = "\r\n";
            // Printed in bold at the top of the data block, except in ADC mode, where it is
            // cleared.
            string sFailureIndicator = "ChangeReport";
            bool bIDE = false;
            bool bDebug = false;
            bool bADC = false;
            bool bIntensiveServiceLevel = false;
            bool bManagedServiceLevel = false;
            // Only ever assigned here, so the marker-wrapped output branch is the one taken.
            bool bRBAoutput = true;
            bool bHasDAS = false;
            bool bHasSAN = false;
            bool bWin2012server = false;
            bool bServerToBeTeamed = false;
            bool bTeamNicOnServer = false;
            // The first command-line element names both output files. For "D:\bin\Tool.exe" the
            // log becomes "D:\bin\Tool.exe.txt".
            string sProgramName = Environment.GetCommandLineArgs()[0];
            string sLog = sProgramName + ".txt";
            // Keeps the directory, lowercases the file name and swaps ".exe" for the suffix.
            // "D:\bin\Tool.exe" becomes "D:\bin\tool-Current-NIC-settings.txt". The swap only
            // happens when the name contains ".exe".
            string sNIC_current_settings = Path.Combine(Path.GetDirectoryName(sProgramName), Path.GetFileName(sProgramName).ToLower().Replace(".exe", "-Current-NIC-settings.txt"));
            string sCRLF = "\r\n";

            // Printed, followed by exit code 0, when there are no arguments or any argument
            // contains "/?".
            string help = " /s:dc;domain;suffix-list Used to set DNS Suffix values e.g. /s:dfw1;intensive.int;replace,intensive.int,dfw.intensive.int,sat.intensive.int,iad.intensive.int,ord.intensive.int,lon.intensive.int,hkg.intensive.int " + NL
                + "note: suffix-list is a standard list stored in ARIC" + NL
                + " /d Used to provide DNS Servers e.g. /d:203.0.113.5;203.0.113.6" + NL
                + " /rd:on Used to indicate a need to set primary public or ex-net nics to Register in DNS" + NL
                + " /domain:{domain-name} Used to provide the domain server is to become a member of" + NL
                + "/adc:on Used to designate the process calling the binary is WIN ADC and changes the wording of the output, indicating what steps will need to be done manually" + NL
                + "/sl:intensive Used to designate intensive service level and if !ADC displays standard comment that SCOM will be installed " + NL
                + "/checkmsu:on designates check for MS Updatesc:\\rs-pkgs\\ice\\WindowsUpdate.Complete" + NL
                + "/checklss:on designates checks for LoginScript start c:\\rs-pkgs\\ice\\go-loginexec.bat.txt" + NL
                + "/tn:true is used to designate that server is to be teamed" + NL
                + "/checkpd:on is used to check for existance of perfectdisk install file and successful install " + NL
                + "/checkClone:on is used for simple test of clone or not, no other processing done" + NL
                + "/hwcheck:on is used to check Dell HW healthlog for failure" + NL
                + "/powerchk:true/false used to designate if ADC should check if the power settings were changed to high performance" + NL
                + "/sqlsku:$[CDE_Hardware_Info:MS SQL] Used to designate sqlsku, must be last parameter";

            // Every printed result is wrapped in these start and end markers so whatever reads the
            // console output can find the status and data sections.
            string sRBAstartSuccess = "RBA START STATUS:" + sCRLF + sCRLF + "SUCCESS" + sCRLF + sCRLF + "RBA END STATUS:";
            string sRBADataStart = "RBA START DATA:";
            string sRBADataEnd = "RBA END DATA:";
            string sMBUcomplete = "ADC Process is now complete, continuing on to MBU Process. Please do not login to the system until the MBU Process has run its course.";
            string sMBUnoComplete = "The ADC (ICE) Process is now complete, this server is [b]*NOT*[/b] SKU'd for MBU." + NL + NL
                + "The final reboot has been triggered." + NL + NL + NL
                + "For the first login POST ICE:" + NL + NL
                + "No requirement to use DRAC on DELL Servers. " + NL + NL
                + "ALL servers: RDP / MSTSC is acceptable.";

            //MBU
            bool bMBUskued = false;
            string sMBUprocessName = "cvd";
            string sMBUreinstallMessage = "MBU software will be installed manually; a ticket has been created for the MBU team.";
            string sMBUbadInstallFlag = "[mbu-bad-install]";
            bool bMBUreinstallRequired = false;

            //storage and SCOM
            string sAdaptecInstallLogFile = "C:\\rs-pkgs\\DAS_installer.txt";
            string sDAStestCompleteIndicator = "SUCCESS";
            string sDASvalidationOutput = "";
            string sSANInstallLogFile = "C:\\rs-pkgs\\SAN_Installer.txt";
            string sSANtestCompleteIndicator = "SAN_Installer ending status: Success";
            string sSANvalidationOutput = "";
            string sProblemsFoundReport = "";
            string sSCOMLogFile = "C:\\rs-pkgs\\SCOM\\InstallSCOMAgent.log";
            string sSCOMSuccessIndictor = "SCOM Agent Installer completed successfully";
            string SCOMCheck = "";
            string sCondensedNoTouchReadyToGoOnline = "ADC Passed – Ready for Customer";
            bool bNoTouchReadyToOnline = false;
            bool bIntensiveDomain = false;
            bool bNoTouch = false;
            bool bScriptSuggestsServerIsClonedOntovm = false;
            string sVMglobalCloneFlagFile = "c:\\rs-pkgs\\cloned";

            //PerfectDisk
            string sErrorPdInstall = "This server needs to have Perfect Disk installed manually";
            string sPerfectDiskLogFile = "C:\\rs-pkgs\\PDInstall.txt";
            string sPdInstallSuccessIndicator = "Perfectdisk Installed successfully";
            bool bCheckPerfectDisk = false;
            bool bCheckCloneOnly = false;

            //HW health
            string sHWhealthLogFile = "c:\\rs-pkgs\\ice\\Dell-HW-HealthLog.txt";
            string sHWhealthFailIndicator = "FAIL(HW)";
            string sHWhealthNotConfirmedIndicator = "Could-not-confirm-hw-health";
            bool bValidateHWWithLogFile = false;
            bool bDell = false;
            string sHWhealthLogText = "";
            // Starts as failed, so a missing health log counts as a failure. Only a log that
            // contains neither failure marker clears it.
            bool bDellHWCheckFail = true;
            string sDellHWCheckError = "";

            //power settings
            bool bCheckPowerSettingLog = false;
            string sPowerSettingError = "ADC was unable-to-set-power-settings to High Performance for this device. Please set manually if required.";
            string sPowerSettingLogFile = "c:\\rs-pkgs\\ice\\power.txt";
            string sPowerSettingFlag = "high performance";
            string sFinalFlag = "";
            string sDomainFailMsg = "fail-cant-get-domain";

            // oNICsOnServer supplies the server-wide values used to classify adapters: non-public
            // names, the primary public name, the desired binding list and the team flag. oNIC is
            // a single record reused for every adapter and cleared at the start of each pass.
            NICs oNICsOnServer = new NICs();
            CurrentNic oNIC = new CurrentNic();
            bTeamNicOnServer = oNICsOnServer.bServerHasTeamNic;

            //check and see if we are being run in the IDE
            if (Debugger.IsAttached) bIDE = true;

            else bIDE = false;

            //determine if this is a windows 2008 or a windows 2012 server
            if (GetOSFriendlyName().Contains("2008") || GetOSFriendlyName().Contains("2012")) bWin2008server = true;
            else bWin2008server = false;

            if (GetOSFriendlyName().Contains("2012")) bWin2012server = true;

            //find out what domain we are in
            sDomainOnServer = DomainOnServer(sDomainFailMsg);

            if (sDomainOnServer.Contains(sDomainFailMsg)) bDomainSpecifiedIsActuallyPartOf = false;
            else bDomainSpecifiedIsActuallyPartOf = true;

            //compose the local string to the probe pkg file
            if (bOSis64bit) sNimbusActualProbePath = sNimbusPackageFileOSarch64;
            else sNimbusActualProbePath = sNimbusPackageFileOSarch32;

            if (bIDE) Console.WriteLine(sNimbusActualProbePath);
            

            // The manufacturer comes back uppercased and is matched by substring. This flag gates
            // the hardware health check.
            if (ServerManufactuer().ToUpper().Contains("DELL")) bDell = true;

            //write the output to console window
            Console.WriteLine("bDell evaluates to " + bDell + " Manufacturer: " + ServerManufactuer());
            
            //handle no arguments
            if (args.Length == 0) { 
                Console.WriteLine(help);
                if (bIDE) Console.ReadLine(); 
                Environment.Exit(0);
            }

            //determine what arguments have been passed in
            if (args.Length == 1 && args[0].ToLower().Contains("/mbu:"))
            {
                Console.WriteLine(sRBAstartSuccess);
                Console.WriteLine(sRBADataStart);
                if (args[0].ToLower().Contains("/mbu:true")) Console.WriteLine(sMBUcomplete);
                else Console.WriteLine(sMBUnoComplete);
                Console.WriteLine(sRBADataEnd);
                if (Debugger.IsAttached) Console.ReadLine();
                Environment.Exit(777);
            }

            for (int i = 0; i < args.Length; i++)
            {
                string curArg = args[i];
                // Lowercasing makes every switch case-insensitive. It also means the values taken
                // from arguments (domain, suffix list, DNS servers) are stored in lowercase.
                curArg = curArg.ToLower();

                //passed in dns suffix list that is valid  
                if (curArg.Contains("/s:"))
                {
                    // The value after "/s:" must hold three semicolon-separated fields. When the
                    // input is rejected, the result is "fail-bad-list", which later marks the
                    // suffix list as not provided.
                    sCalculatedDNSsuffixList = DetermineDNSsuffixList(curArg.Replace("/s:", ""), "fail-bad-list");
                }

                //passed in dns server list 
                if (curArg.Contains("/d:"))
                {
                    // DNSserversProvided guarantees at least one character other than a semicolon.
                    // FormatDNSservers relies on this, because it reads the last character of the
                    // string.
                    if (DNSserversProvided(curArg.Replace("/d:", "")))
                    {
                        sCalculatedDNSserverList = curArg.Replace("/d:", "");
                        sCalculatedDNSserverList = FormatDNSservers(sCalculatedDNSserverList);
                        // Semicolons become commas to match the comma-joined list built from WMI's
                        // DNSServerSearchOrder. For example "/d:a;b;" gives "a;b;", then "a;b",
                        // then "a,b".
                        sCalculatedDNSserverList = sCalculatedDNSserverList.Replace(";", ",");
                    }
                    else sCalculatedDNSserverList = "";
                }

                //handle reg dns 
                if (curArg.Contains("/rd:on")) { sCalculatedRegDNSsetting = "true";  }

                //handle the domain passed in
                if (curArg.Contains("/domain:")) {

                    // The test runs on the whole argument, so any domain name containing
                    // "intensive" counts as an intensive domain.
                    if (curArg.Contains("intensive")) bIntensiveDomain = true; else bIntensiveDomain = false;

                    sCalculatedDomainValue = curArg.Replace("/domain:", "");

                    // Values of three characters or fewer leave bDomainNameSpecified false. The
                    // domain comparison is then skipped and "No domain passed" is reported.
                    if (sCalculatedDomainValue.Length > 3) 
                        bDomainNameSpecified = true;

                    // Both workgroup names are reduced to "workgroup" so the case-insensitive
                    // comparison can match a server that is not joined to a domain.
                    if (sCalculatedDomainValue.Contains("workgroup.managed.int") || sCalculatedDomainValue.Contains("workgroup.intensive.int"))
                    {
                        sCalculatedDomainValue = "workgroup";
                    }

                }

                //if the script is being run from ADC, set this value 
                if (curArg.Contains("/adc:on"))
                {
                    bADC = true;
                }

                //detemine if this is an intensive service level server
                if (curArg.Contains("/sl:intensive"))
                {
                    bIntensiveServiceLevel = true;

                }

                //detertmine if this is a managed service level server
                if (curArg.Contains("/sl:managed"))
                {
                    bManagedServiceLevel = true;

                }

                //indicate debug is on
                if (curArg.Contains("/debug:on"))
                {
                    bDebug = true;
                }

                //write out the help
                if (curArg.Contains("/?"))
                {
                    Console.WriteLine(help);
                    if (bIDE) Console.ReadLine();
                    Environment.Exit(0);
                }

                //determine if the SQL SKU has been specified
                if (curArg.Contains("/sqlsku:"))
                {
                    // /sqlsku takes this argument and every later one, joined without spaces. The
                    // arguments "/sqlsku:MS", "SQL" and "Std" give "/sqlsku:MSSQLStd", then
                    // "MSSQLStd" once the prefix is removed. The later arguments are still checked
                    // by the outer loop as well.
                    for (int x = i; x < args.Length; x++)
                    {
                        sSQLskuString += args[x];
                    }
                    sSQLskuString = sSQLskuString.Replace("/sqlsku:", "");
                    // The value is accepted as a SQL SKU only when it contains "sql" in any case.
                    // That acceptance is what enables the SQL inventory check in ADC mode.
                    if (sSQLskuString.ToLower().Contains("sql")) //validate that what was passed in is a sql sku
                    {
                        bSQLInServer = true;
                    }

                }

                //User is requesting that MSU Check happen 

                if (curArg.Contains("/checkmsu:on"))
                {
                    bMSUCheck = true;
                }

                //User is requesting that the login script check happen 

                if (curArg.Contains("/checklss:on"))
                {
                    bLoginScriptCheck = true;
                }

                //Server is to be teamed ==true
                if (curArg.Contains("/tn:true"))
                {
                    bServerToBeTeamed = true;
                }

                //no touch process
                if (curArg.Contains("/notouch:on"))
                {
                    bNoTouch = true;
                }

                //if /mbu:true is passed in flip the MBU sku to on
                if (curArg.Contains("/mbu:true"))
                {

                    bMBUskued = true;

                    //mbu needs to be re-installed later manually
                    if (curArg.Contains(sMBUbadInstallFlag))
                        bMBUreinstallRequired = true;
                                      

                }
                    
                //Determine if Perfect Disk needs to be validated 
                if (curArg.Contains("/checkpd:on")) 
                {
                    bCheckPerfectDisk = true;
                }

               
                //only check whether the server is a clone
                if (curArg.Contains("/checkclone:on")) 
                { 
                    bCheckCloneOnly = true;
                }

                //determine if HW verificatinon is required 
                if (curArg.Contains("/hwcheck:on"))
                {
                    bValidateHWWithLogFile = true;
                }

                //indicate power check was passed in

                if (curArg.Contains("/powerchk:true"))
                {
                    bCheckPowerSettingLog = true;
                }

            }


            //if notouch is on and domain is not intensive, register in DNS
            if (bNoTouch && !bIntensiveDomain) { sCalculatedRegDNSsetting = "true"; }

            //if notouch is on and domain is intensive, do not register in DNS
            if (bNoTouch && bIntensiveDomain) { sCalculatedRegDNSsetting = "false"; }

            //determine if this is a VMware clone 
            if (File.Exists(sVMglobalCloneFlagFile)) bScriptSuggestsServerIsClonedOntovm = true;
            else bScriptSuggestsServerIsClonedOntovm = false;

            //check for SAN sw
            if (File.Exists(sSANInstallLogFile)) bHasSAN = true;
            else bHasSAN = false;

            //analyze the test logs an assign problems to accumulator

            if (bHasSAN)
            {

                // Both the log text and the success text are lowercased before matching. Storage
                // problems go into their own accumulator and are added to the report only in ADC
                // mode.
                sSANvalidationOutput = File.ReadAllText(sSANInstallLogFile).ToLower();
                if (sSANvalidationOutput.Contains(sSANtestCompleteIndicator.ToLower()))
                {
                    //do nothing
                }
                else
                    sProblemsFoundReport = sProblemsFoundReport + NL + "[color=red] Check SAN driver install.  It did not complete successfully. [/color]";

            }
                

            //check to verify the existence of DAS sw install file 
            if (File.Exists(sAdaptecInstallLogFile)) bHasDAS = true;
            else bHasDAS = false;

            //if it exists and has the right data 
            if (bHasDAS)
            {
                //load the file 
                sDASvalidationOutput = File.ReadAllText(sAdaptecInstallLogFile).ToLower();

                //determine if the positive string appears within the log file
                if (sDASvalidationOutput.Contains(sDAStestCompleteIndicator.ToLower()))
                {
                    //do nothing
                }
                else
                    sProblemsFoundReport = sProblemsFoundReport + NL + "[color=red] Check DAS driver install. It did not complete successfully. [/color]";

            }

            //determine if scom agent installed ok 
            if (File.Exists(sSCOMLogFile))
            {
                // SCOMCheck ends up with one of three values: empty when the install log reports
                // success and CheckScomLogForCheckIn confirms a check-in, or one of two messages,
                // each starting with a line break. It is always computed but added to the report
                // only for ADC runs at the intensive service level.
                if (File.ReadAllText(sSCOMLogFile).ToLower().Contains(sSCOMSuccessIndictor.ToLower()))
                {
                    //the install worked, confirm the agent is checking in
                    if (CheckScomLogForCheckIn(sLog)) SCOMCheck = "";
                    else SCOMCheck = NL + "Please check Operations Manager Log.  Event 21025 was not found, SCOM might not be checking in.";
                }
                else
                {
                    SCOMCheck = NL + "Check SCOM Install, " + sSCOMLogFile + " does not indicate success.";
                }
            }
            else
            {
                SCOMCheck = NL + "Check SCOM Install, install log does not exist (" + sSCOMLogFile + ").";
            }
            

            //log in log file for all modes of execution
            WriteToLog(sLog, sProgramName + " started");
            WriteToLog(sLog, "Running From IDE:\t\t" + bIDE);
            WriteToLog(sLog, "OS supports IPv6:\t\t" + bWin2008server);
            WriteToLog(sLog, "Win2012 boolean:\t\t\t" + bWin2012server);
            WriteToLog(sLog, "NIC-Calculated-DNS-SuffixList:\t" + sCalculatedDNSsuffixList);
            WriteToLog(sLog, "NIC-Calculated-DNS-ServerList:\t" + sCalculatedDNSserverList);
            WriteToLog(sLog, "NIC-RegDNSsetting:\t\t" + sCalculatedRegDNSsetting);
            WriteToLog(sLog, "Server is to be teamed:\t\t" + bServerToBeTeamed);
            WriteToLog(sLog, "Domain passed:\t\t\t" + sCalculatedDomainValue);
            WriteToLog(sLog, "Running from ADC:\t\t" + bADC);
            WriteToLog(sLog, "SQL sku:\t\t\t\t" + sSQLskuString);
            WriteToLog(sLog, "SQL sku validated:\t\t" + bSQLInServer);
            WriteToLog(sLog, "IntensiveServiceLevel:\t\t" + bIntensiveServiceLevel);
            WriteToLog(sLog, "ManagedServiceLevel:\t\t" + bManagedServiceLevel);
            WriteToLog(sLog, "Check MS Upate:\t\t\t" + bMSUCheck);
            WriteToLog(sLog, "Check LoginScript Start:\t\t" + bLoginScriptCheck);
            WriteToLog(sLog, "bHasDAS:\t\t\t\t" + bHasDAS);
            WriteToLog(sLog, "bHasSAN:\t\t\t\t" + bHasSAN);
            WriteToLog(sLog, "StorageReport:\t\t\t" + sProblemsFoundReport);
            WriteToLog(sLog, "SCOM Report:\t\t\t" + SCOMCheck);
            WriteToLog(sLog, "SCOM Report will only have content if IntensiveServiceLevel:true *and* SCOM install was bad");
            WriteToLog(sLog, "bNoTouch:\t\t\t" + bNoTouch);
            WriteToLog(sLog, "bIntensiveDomain:\t\t" + bIntensiveDomain);
            WriteToLog(sLog, "bVMClone:\t\t\t" + bScriptSuggestsServerIsClonedOntovm);
            WriteToLog(sLog, "bMBUskued:\t\t\t" + bMBUskued);
            WriteToLog(sLog, "bMBUreinstallRequired:\t\t" + bMBUreinstallRequired);
            WriteToLog(sLog, "bCheckPerfectDisk:\t\t" + bCheckPerfectDisk);
            WriteToLog(sLog, "bOSis64bit:\t\t\t\t" + bOSis64bit);
            WriteToLog(sLog, "sNimbusActualProbePath:\t\t" + sNimbusActualProbePath);
            WriteToLog(sLog, "bDell:\t\t\t\t" + bDell);
            WriteToLog(sLog, "bHWhealthCheck:\t\t\t" + bValidateHWWithLogFile);
            WriteToLog(sLog, "bPowerCheck:\t\t\t" + bCheckPowerSettingLog);

            if (bDomainSpecifiedIsActuallyPartOf) WriteToLog(sLog, "Domain on server:\t\t" + sDomainOnServer);
            else WriteToLog(sLog, "Domain on server:\t\t could not be determined");
            WriteToLog(sLog, "bCheckCloneOnly:\t\t\t" + bCheckCloneOnly);

            //handle CheckCloneOnly=true 
            if (bCheckCloneOnly && bScriptSuggestsServerIsClonedOntovm)
            {
                Console.WriteLine(sRBAstartSuccess);
                Console.WriteLine(sRBADataStart);
                Console.WriteLine("[VMClone]");
                Console.WriteLine(sRBADataEnd);
                if (Debugger.IsAttached) Console.ReadLine();
                Environment.Exit(0);
            }


            //use WMI to channel the output to this process
            foreach (ManagementObject oManObject in networkAdaptersManagementObjectCollection)
            {

                //reset the NIC current settings var for every pass through the do loop.   
                oNIC.ClearValues();

                sOutput = "";
                sDNSds = "";

                //evaulate if the MACAddress isn't null and matches the STRING blacklist value 
                if (oManObject["MacAddress"] == null || oManObject["MacAddress"].ToString() == BlacklistedAddress) { } //do nothing if server returns null or a blacklisted address
                else
                {
                    // A second WMI query looks up the adapter by MAC to get its connection name.
                    // Several adapters that share one MAC each get a pass, and the duplicate
                    // cleanup below keeps only the last one's lines.
                    ManagementObjectSearcher searcher = new ManagementObjectSearcher("Select * from Win32_NetworkAdapter Where MacAddress='" + (oManObject["MacAddress"]) + "'");
                    ManagementObjectCollection information = searcher.Get();

                    foreach (ManagementObject obj in information)
                    {

                        sOutput = "";
                        sDNSds = "";
                        // Adapters without a connection name are skipped entirely and appear in
                        // neither report.
                        if (obj["NetConnectionID"] != null && obj["NetConnectionID"].ToString().Length != 0)
                        {
                            oNIC.sNICname = Convert.ToString(obj["NetConnectionID"]);
                            Console.WriteLine(oNIC.sNICname + " has NetConnectionStatus: " + obj["NetConnectionStatus"]);

                            // Substring test against the NICs list of non-public names, ignoring
                            // case. Only adapters flagged here are checked for NetBIOS, file and
                            // print sharing, and client bindings.
                            if (oNICsOnServer.sNonPublicNonLocalNetNICnames.ToLower().Contains(oNIC.sNICname.ToLower())) 
                                oNIC.bNotPublicNotLocalNet = true;
                            else oNIC.bNotPublicNotLocalNet = false;

                            //determine if it is the one that is primarypublicNIC
                            Console.WriteLine("NICsOnServer.sPrimaryPublicNICname:{0}", oNICsOnServer.sPrimaryPublicNICname);
                            if (CompareTwoStrings(oNICsOnServer.sPrimaryPublicNICname, oNIC.sNICname)) 
                                oNIC.bPrimaryPublicNIC = true;

                            oNIC.sMACaddress = Convert.ToString(oManObject["MacAddress"]);

                            // A missing NetBIOS option counts as "0", which maps to "Default". The
                            // friendly values "Default", "On" and "Off" are later compared with
                            // the wanted "on" or "off", so only "Off" matches a wanted "off".
                            if (oManObject["TcpipNetbiosOptions"] == null) oNIC.sNetBiosSetting = NetBiosSettingFriendlyOutput("0");
                            else oNIC.sNetBiosSetting = NetBiosSettingFriendlyOutput(oManObject["TcpipNetbiosOptions"].ToString());

                            //formulate NetbiosSetting
                            oNIC.sCalculatedNetBiosSetting = DetermineNetBiosSetting(oNIC.bNotPublicNotLocalNet);

                            if (oManObject["DNSServerSearchOrder"] == null)
                                oNIC.sDNSserverList = "Not Set";
                            else
                            {

                                // The array is joined with trailing commas and the last comma is
                                // cut. Two entries a and b give "a,b," and then "a,b".
                                sArrayOfItems = (string[])oManObject["DNSServerSearchOrder"];

                                for (int i = 0; i < sArrayOfItems.Length; i++)
                                    sOutput = sOutput + sArrayOfItems[i] + ",";

                                oNIC.sDNSserverList = sOutput.Substring(0, sOutput.Length - 1);

                            }

                            oNIC.sCalculatedDNSserverList = sCalculatedDNSserverList;

                            // A list shorter than six characters counts as not provided. That
                            // covers a missing /d: switch or a value of semicolons only, and in
                            // that case the DNS servers are not compared.
                            if (sCalculatedDNSserverList.Length < 6) oNIC.bDNSserverListProvided = false;
                            else oNIC.bDNSserverListProvided = true;


                            //formulate regdns setting
                            if (oManObject["FullDNSRegistrationEnabled"] == null) oNIC.sRegDNSsetting = "false";
                            else oNIC.sRegDNSsetting = oManObject["FullDNSRegistrationEnabled"].ToString();


                            //calculate reg dns setting 
                            oNIC.sCalculatedRegDNSsetting = sCalculatedRegDNSsetting;


                            //get DNSDomainSuffixSearchOrder
                            sArrayOfDNSds = (string[])oManObject["DNSDomainSuffixSearchOrder"];
                            sDNSds = "";


                            // The cast of a missing property yields null. The property is tested
                            // for null first, so Length is never read from a null array.
                            if ((oManObject["DNSDomainSuffixSearchOrder"] == null || sArrayOfDNSds.Length == 0))
                            {
                                oNIC.sDNSsuffixList = "Not Set";

                            }
                            else
                            {
                                for (int i = 0; i < sArrayOfDNSds.Length; i++)
                                    sDNSds = sDNSds + sArrayOfDNSds[i] + ",";

                                oNIC.sDNSsuffixList = sDNSds.Substring(0, sDNSds.Length - 1);

                            }

                            oNIC.sCalculatedDNSsuffixList = sCalculatedDNSsuffixList;

                            // The suffix list counts as not provided when DetermineDNSsuffixList
                            // rejected the input or when no /s: switch was given.
                            if (sCalculatedDNSsuffixList.ToLower() == "fail-bad-list" || sCalculatedDNSsuffixList.Length == 0) oNIC.bDNSsuffixListProvided = false;
                            else oNIC.bDNSsuffixListProvided = true;

                            //get adamced NIC properties 
                            sAdvancedNICproperties = GetAdvancedNICdata(oNIC.sNICname);

                            //formulate IPv6
                            if (!bWin2008server)
                                oNIC.sIPv6 = "n/a";
                            else
                                oNIC.sIPv6 = AnalyzeAdvancedNICdata(sAdvancedNICproperties, "ipv6");

                            //formulate FPS
                            oNIC.sFPS = AnalyzeAdvancedNICdata(sAdvancedNICproperties, "fps");

                            //calculate FPS for this NIC 
                            oNIC.sCalculatedFPSsetting = DetermineFilePrintShareSetting(oNIC.bNotPublicNotLocalNet);

                            //formulate MC 
                            oNIC.sMC = AnalyzeAdvancedNICdata(sAdvancedNICproperties, "mc");

                            //calculate MC for this NIC 
                            oNIC.sCalculatedMCsetting = DetermineMicrosoftClientSetting(oNIC.bNotPublicNotLocalNet);

                            // The console dump appears only under a debugger or with /debug:on. It
                            // shows the same values that go into the table row.
                            if (bIDE || bDebug)
                            {
                                Console.WriteLine("NIC Name:\t {0}", oNIC.sNICname);
                                Console.WriteLine("NotPublic/LN:\t {0}", oNIC.bNotPublicNotLocalNet);
                                Console.WriteLine("PrimaryPublic:\t {0}", oNIC.bPrimaryPublicNIC);
                                Console.WriteLine("MAC:\t\t {0}", oNIC.sMACaddress);
                                Console.WriteLine("NetBios:\t {0}", oNIC.sNetBiosSetting);
                                Console.WriteLine("DNS Servers:\t {0}", oNIC.sDNSserverList);
                                Console.WriteLine("RegDNS:\t\t {0}", oNIC.sRegDNSsetting);
                                Console.WriteLine("DNS Suffixes:\t {0}", oNIC.sDNSsuffixList);
                                Console.WriteLine("IPv6:\t\t {0}", oNIC.sIPv6);
                                Console.WriteLine("FPS:\t\t {0}", oNIC.sFPS);
                                Console.WriteLine("MC:\t\t {0}", oNIC.sMC);
                                Console.WriteLine("HasTeamNIC:\t{0}", oNICsOnServer.bServerHasTeamNic);
                                Console.WriteLine(NL);
                            }

                            // a multifunction card is evaluated more than once, remove the entries that already appeared in the report
                            if (sChangeReport.Contains(oNIC.sMACaddress)) sChangeReport = CleanNICreportRemoveDuplicateEntries(sChangeReport, oNIC.sMACaddress);

                            // Non-public adapters should have NetBIOS, file and print sharing, and
                            // the client all off. Any other value adds a line. For other adapters
                            // the wanted value is "on", but it is never compared.
                            if (oNIC.bNotPublicNotLocalNet)
                            {
                                //check netbios setting
                                if (CompareTwoStrings(oNIC.sNetBiosSetting, oNIC.sCalculatedNetBiosSetting)) { }
                                else { sChangeReport = sChangeReport + oNIC.sMACaddress + ";" + oNIC.sNICname + " - will turn NetBios off" + NL; }

                                //check FPS for setting
                                if (CompareTwoStrings(oNIC.sFPS, oNIC.sCalculatedFPSsetting)) { }
                                else { sChangeReport = sChangeReport + oNIC.sMACaddress + ";" + oNIC.sNICname + " - will turn FilePrintShare to off" + NL; }

                                //check MC for setting
                                if (CompareTwoStrings(oNIC.sMC, oNIC.sCalculatedMCsetting)) { }
                                else { sChangeReport = sChangeReport + oNIC.sMACaddress + ";" + oNIC.sNICname + " - will turn MicroSoftClient to off" + NL; }

                            }

                            //only the primary public NIC is checked for DNS / regDNS variances from best practice
                            if (oNIC.bPrimaryPublicNIC)
                            {
                                //do not let the team ever evaluate as not valid, it will never have things the same as the primary physical NIC(s)
                                if (oNICsOnServer.bServerHasTeamNic && (oNIC.sNICname.ToLower() == "public" || oNIC.sNICname.ToLower() == "public2")) { }
                                else
                                {
                                    //check DNSsuffix
                                    if (oNIC.bDNSsuffixListProvided && !CompareTwoStrings(oNIC.sDNSsuffixList, oNIC.sCalculatedDNSsuffixList))
                                    { sChangeReport = sChangeReport + oNIC.sMACaddress + ";" + oNIC.sNICname + " - will change suffix to " + oNIC.sCalculatedDNSsuffixList + NL; }

                                    //check DNS servers 
                                    if (oNIC.bDNSserverListProvided && !CompareTwoStrings(oNIC.sDNSserverList, oNIC.sCalculatedDNSserverList))
                                    { sChangeReport = sChangeReport + oNIC.sMACaddress + ";" + oNIC.sNICname + " - will change DNS servers to " + oNIC.sCalculatedDNSserverList + NL; }

                                    //check RegDNS
                                    if (CompareTwoStrings(oNIC.sRegDNSsetting, oNIC.sCalculatedRegDNSsetting)) { }// do nothing - default value is the one we want 
                                    else
                                    {
                                        // Only a wanted "true" is reported. When the wanted value
                                        // is "false" and the adapter registers, no line is added.
                                        if (oNIC.sCalculatedRegDNSsetting == "true")
                                            sChangeReport = sChangeReport + oNIC.sMACaddress + ";" + oNIC.sNICname + " will change RegDNS to On" + NL;
                                    }
                                }

                            }

                            // Replaces any earlier row for this MAC, then appends the current row
                            // in the header's column order.
                            if (sNICreport.Contains(oNIC.sMACaddress)) sNICreport = CleanNICreportRemoveDuplicateEntries(sNICreport, oNIC.sMACaddress);
                            sNICreport = sNICreport + NL + oNIC.sNICname + ";" + oNIC.sMACaddress + ";" + oNIC.sNetBiosSetting + ";" + oNIC.sRegDNSsetting + ";" + oNIC.sDNSserverList + ";" + oNIC.sDNSsuffixList + ";" + oNIC.sIPv6 + ";" + oNIC.sFPS + ";" + oNIC.sMC;
                        }
                    }

                }
                

            }
            ///////end the loop that went through all the NICs on the system 



            string sOutputConcatNICbindingOrderCurrent = DetermineCurrentNICbindingOrder();

            // The binding order counts as correct when either list contains the other, or when the
            // current list starts with "public". For example, a desired "public,private" and a
            // current "public" pass the first test.
            if (oNICsOnServer.sBindingListInDesiredOrder.ToLower().Contains(sOutputConcatNICbindingOrderCurrent.ToLower()) ||
                sOutputConcatNICbindingOrderCurrent.ToLower().Contains(oNICsOnServer.sBindingListInDesiredOrder.ToLower()) ||
                sOutputConcatNICbindingOrderCurrent.ToLower().StartsWith("public")

                ) // works when the value is bigger than the other - need both for some reason

            {
                WriteToLog(sLog, "NIC binding order *is*: " + sOutputConcatNICbindingOrderCurrent);
                WriteToLog(sLog, "NIC binding order desired is: " + oNICsOnServer.sBindingListInDesiredOrder);
                WriteToLog(sLog, "No binding order change required");

            }
            else
            {
                // This text carries no MAC prefix, so the MAC cleanup keeps it as it stands. In
                // ADC mode "will be set" becomes "needs to be manually set".
                sChangeReport = sChangeReport + NL + NL + "NIC binding order *is*: " + sOutputConcatNICbindingOrderCurrent + NL + "NIC binding order will be set to: " + oNICsOnServer.sBindingListInDesiredOrder + NL + "***Only NICs that are cabled and enabled will be included in list above***" + NL;
            }

            //determine whether the NIC team needs to be created
            if (bServerToBeTeamed)
            {
                // A team is reported as needed only when teaming was requested and the NICs object
                // found no team NIC.
                if (bTeamNicOnServer)
                {
                    //in this case do nothing
                }
                else
                {
                    sChangeReport = sChangeReport + NL + NL + "A Teamed NIC will be created.";
                }

            }


            //report SCOM problems when run from ADC for an intensive server
            if (bADC && bIntensiveServiceLevel != false && SCOMCheck.Length > 1) 
                sChangeReport += SCOMCheck;

            //handle when a domain is passed in 
            if (bDomainNameSpecified && bDomainSpecifiedIsActuallyPartOf)
            {
                // This gives three outcomes: a mismatch line when both domains are known, "No
                // domain passed" when none was given, or an unconfirmed-domain line when the
                // server's domain could not be read.
                if (CompareTwoStrings(sDomainOnServer, sCalculatedDomainValue)) { }
                else
                { sChangeReport = sChangeReport + NL + "Domain will be set to " + sCalculatedDomainValue + " currently domain is " + sDomainOnServer; }
            }
            //handle where a domain was not passed in 
            else
            {
                if (!bDomainNameSpecified) sChangeReport = sChangeReport + NL + NL + "No domain passed, no domain checked";

                else
                {
                    //a domain was specified, but the domain on the server could not be determined
                    if (!bDomainSpecifiedIsActuallyPartOf)
                        sChangeReport = sChangeReport + NL + NL + "Could not confirm domain on server, domain in CORE is " + sCalculatedDomainValue;
                }

            }



            //check for MSU install  validate that the update has at least been started
            if (bMSUCheck)
            {
                // Only the existence of the status file is checked; its contents are not read.
                if (!File.Exists(sMSUpdatesStatusFile)) sChangeReport = sChangeReport + NL + sErrorMSUpdates;
            }

            //validate login scripting create it's log 
            if (bLoginScriptCheck)
            {
                if (!File.Exists(sLoginScriptLogFile)) sChangeReport = sChangeReport + NL + sErrorLoginScript;
            }
            
                
            //report on rule based sw issues 
            if (bSQLInServer && bADC != false)
            {
                // Runs only when the SKU was accepted and the run is in ADC mode. A missing
                // completion file adds the SQL failure line that the SQL-only check below looks
                // for.
                if (!File.Exists(sSQLinventoryCompletedFile)) sChangeReport = sChangeReport + NL + sSQLFailIndictor;
            }

            //report on nimbus for managed service level servers
            if (bManagedServiceLevel)
            {
                // CheckProcess matches the whole process name, ignoring case. If the process is
                // not running, the planned-install comment is added. If it is running but neither
                // package file exists, the error names the path chosen for this architecture.
                if (!CheckProcess("nimbus", sLog))
                    sChangeReport = sChangeReport + NL + sNimbusCommentMangedSL;
                else
                {
                    if (!(File.Exists(sNimbusPackageFileOSarch32) || File.Exists(sNimbusPackageFileOSarch64)))
                        sChangeReport = sChangeReport + NL + sErrorNimbusPkgManLinAgent + sNimbusActualProbePath;
                    else
                    {
                        if (File.Exists(sNimbusPackageFileOSarch32)) WriteToLog(sLog, "Found Nimbus Probe file " + sNimbusPackageFileOSarch32);
                        if (File.Exists(sNimbusPackageFileOSarch64)) WriteToLog(sLog, "Found Nimbus Probe file " + sNimbusPackageFileOSarch64);

                    }
                }
            }

            //handle PerfectDisk 
            if (bCheckPerfectDisk)
            {
                // A missing log adds nothing to the report. Only a log that lacks the success text
                // adds the manual-install line.
                if (File.Exists(sPerfectDiskLogFile))
                {
                    WriteToLog(sLog, "Found " + sPerfectDiskLogFile + " will check content");
                    if (File.ReadAllText(sPerfectDiskLogFile).ToLower().Contains(sPdInstallSuccessIndicator.ToLower()))
                        WriteToLog(sLog, sPerfectDiskLogFile + " contained " + sPdInstallSuccessIndicator);
                    else
                    {
                        sChangeReport = sChangeReport + NL + sErrorPdInstall;
                        WriteToLog(sLog, "FAIL " + sPerfectDiskLogFile + " did NOT contain " + sPdInstallSuccessIndicator);
                    }

                }

            }

            //handle HW Checks if DELL  
            if (bValidateHWWithLogFile && bDell)
            {
                // A missing health log counts as a failure. The failure markers are matched
                // case-sensitively against the raw text.
                if (File.Exists(sHWhealthLogFile))
                {
                    WriteToLog(sLog, "Found " + sHWhealthLogFile + " will check content");

                    sHWhealthLogText = File.ReadAllText(sHWhealthLogFile);
                    if (sHWhealthLogText.Contains(sHWhealthNotConfirmedIndicator) ||
                        sHWhealthLogText.Contains(sHWhealthFailIndicator))
                    {
                        bDellHWCheckFail = true;
                    }
                    else
                    {
                        bDellHWCheckFail = false;
                    }

                }
                else
                {
                    bDellHWCheckFail = true;
                }

                Console.WriteLine("bDellHWCheckFail was evaluated to : " + bDellHWCheckFail);
                WriteToLog(sLog, "bDellHWCheckFail was evaluated to : " + bDellHWCheckFail);

                if (bDellHWCheckFail)
                {
                    sDellHWCheckError = "Automation could not confirm hardware health, please log into the server and use the Server Administrator utility to confirm hardware health.";
                    sChangeReport = sChangeReport + NL + sDellHWCheckError;
                }

            }

                
            //handle the summarization of all the data and output it
            sChangeReport = CleanNICreportRemoveMACs(sChangeReport);

            //add the storage problems when run from ADC
            if (bADC && (bHasSAN || bHasDAS)) sChangeReport += sProblemsFoundReport;

            // The cleanup is used here only to drop empty entries and end each row with CR LF,
            // provided no row contains the text "dummy-mac".
            sNICreport = CleanNICreportRemoveDuplicateEntries(sNICreport, "dummy-mac"); //this will always run 

            //ADC: replace all "will be " with "needs to be manually "
            if (bADC) {
                // The order matters: the longer phrases are replaced first, so the catch-all
                // "will" does not turn "will be" into "manually be". "Domain will be set to"
                // becomes "Domain needs to be manually set to".
                sChangeReport = sChangeReport.Replace("will be ", "needs to be manually ");
                sChangeReport = sChangeReport.Replace("will change", "manually change");
                sChangeReport = sChangeReport.Replace("will", "manually");
                sFailureIndicator = "";
            }

            // Outside ADC mode an empty report is replaced by this sentence, so the ready flag
            // below can only become true in ADC mode.
            if (sChangeReport.Length == 0 && !bADC) sChangeReport = "No changes will need to be made to this server.";

            WriteToLog(sLog, "sChangeReport (before non-fatal fail check)=" + sChangeReport);

            //offers a true / false answer that things are ok
            if (sChangeReport.Length == 0)
            {
                bNoTouchReadyToOnline = true;
            }

            //determine if the only report line is the SQL failure
            if (bIntensiveServiceLevel && sChangeReport.Length <= sSQLFailIndictor.Length + 3 && sChangeReport.ToLower().Contains(sSQLFailIndictor.ToLower()))
            {
                sFinalFlag += sFINALFLAGSQLonlyfail;
                WriteToLog(sLog, "Added " + sFINALFLAGSQLonlyfail + " to value of var:FinalFlag");
            }
            else
            {
                //if this is an intensive server report the failure even if other failures are reported
                if (bIntensiveServiceLevel && sChangeReport.Contains(sSQLFailIndictor))
                    WriteToLog(sLog, "Intensive Server with SQL Error but other errors also , len=" + sChangeReport.Length);
            }

            //MBU needs to be installed manually
            if ((bMBUskued && !CheckProcess(sMBUprocessName, sLog)) || bMBUreinstallRequired)
            {
                // This is appended after the ADC rewording, so the MBU message keeps its original
                // wording.
                sChangeReport = sChangeReport + NL + sMBUreinstallMessage;
            }

            //check the power settings log
            if (bCheckPowerSettingLog)
            {
                // A missing or unreadable power log, or one without the flag text, adds the manual
                // power-setting line.
                if (CheckPowerSettingHighPerformance(sPowerSettingLogFile, sPowerSettingFlag, sLog))
                {
                    WriteToLog(sLog, "Success  - found " + sPowerSettingLogFile + " was found and had *" + sPowerSettingFlag + "* was found within it.");
                }
                else
                {
                    WriteToLog(sLog, "FAIL  - either did not find " + sPowerSettingLogFile + " or log was found and did not have *" + sPowerSettingFlag + "* within it.");
                    sChangeReport = sChangeReport + NL + sPowerSettingError;
                }
            }

            Console.WriteLine("bNoTouchReadyToOnline= " + bNoTouchReadyToOnline + NL + "sChangeReport (after non-fatal-fail check)=" + sChangeReport + NL + "sChangeReport (len,before analysis)=" + sChangeReport.Length);
            WriteToLog(sLog, "bNoTouchReadyToOnline= " + bNoTouchReadyToOnline);
            WriteToLog(sLog, "sChangeReport (after non-fatal-fail check)=" + sChangeReport);

            //have the output written to the console window
            if (bRBAoutput)
            {
                Console.WriteLine(sRBAstartSuccess);
                Console.WriteLine(sRBADataStart);
                if (sFailureIndicator.Length != 0) Console.WriteLine("[b] {0} [/b]", sFailureIndicator);

                //if no touch is on then include that commentary

                if (bNoTouchReadyToOnline) 
                { 
                    // The ready text, plus the clone tag when the marker file exists, goes only
                    // into the printed report. It is added before the report is logged below.
                    sChangeReport = sChangeReport + NL + sCondensedNoTouchReadyToGoOnline;
                    //if VMClone is on then include that commentary
                    if (bScriptSuggestsServerIsClonedOntovm) sChangeReport += " [VMClone]";
                }
                Console.WriteLine(sChangeReport);


                // The summary line is the boot report followed directly by any final flag, with no
                // separator, for example "LastBoot: MM.dd.yyyy HH:mm UpMins: 120
                // NoRebootPast90minIntSvrSQLonlyFail".
                sAdvancedNICproperties = LastBootTime() + sFinalFlag;

                Console.WriteLine(sAdvancedNICproperties);
                WriteToLog(sLog, "LastLine of Summary: " + sAdvancedNICproperties);
                Console.WriteLine(sRBADataEnd);
            }
            else
            {
                Console.WriteLine(sFailureIndicator);
                Console.WriteLine(sChangeReport);
            }

            WriteToLog(sLog, "**Change Report Start**" + NL + sChangeReport);
            WriteToLog(sLog, "**Change Report End**" + NL);
            
            WriteToLog(sLog, "**NIC Current Settings Start**" + NL + sNICreport);
            WriteToLog(sLog, "**NIC Current Settings End**" + NL);

            // The current-settings file is replaced on every run rather than appended to.
            WriteToFile(sNIC_current_settings, sNICreport);


            if (bIDE) Console.ReadLine();


        }


        //friendly function to name win 2008 and 2012  servers
        public static string GetOSFriendlyName()
        {
            // Returns the first operating system Caption from WMI, or an empty string when the
            // query returns no objects.
            string result = "";
 
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT Caption FROM Win32_OperatingSystem");
            foreach (ManagementObject os in searcher.Get())
            {
                result = os["Caption"].ToString();
                break;
            }
            return result;
        }


        /// <summary>
        /// Maps WMI's NetBIOS option codes 0, 1 and 2 to "Default", "On" and "Off". Any other value
        /// gives " Unknown", with a leading space.
        /// </summary>
        public static string NetBiosSettingFriendlyOutput(string sNetBiosSetting)
        {
            string sOut = " Unknown";
            if (sNetBiosSetting == "0") sOut = "Default";
            if (sNetBiosSetting == "1") sOut = "On";
            if (sNetBiosSetting == "2") sOut = "Off";
            return sOut;
        }

        
        //this function is for those situations where it does not matter if the file does or doesn't exist, it returns the command prompt output
        public static string runCmdNoFileCheck(string sCmd, string sArguments)
        {
            //variable declaration and constructor 
            Process oProcess = new Process();
            oProcess.StartInfo.UseShellExecute = false;
            oProcess.StartInfo.RedirectStandardOutput = true;
            oProcess.StartInfo.FileName = sCmd;
            oProcess.StartInfo.Arguments = sArguments;

            // actually do the  work here 
            try
            {

                oProcess.Start();
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception " + e.ToString() + " occurred");
                return "error cmd didn't complete";
            }

            return oProcess.StandardOutput.ReadToEnd();

        }

        /// <summary>
        /// Input is "datacenter;domain;list". The first three characters of the data center plus
        /// ".intensive.int" replace the word "replace", and any existing copy of that name is
        /// removed first so it does not appear twice. For
        /// "dfw1;intensive.int;replace,intensive.int,dfw.intensive.int" the list becomes
        /// "replace,intensive.int,", then "dfw.intensive.int,intensive.int,", and finally
        /// "dfw.intensive.int,intensive.int".
        /// </summary>
        public static string DetermineDNSsuffixList(string sInputString, string sFailureIndicator)
        {
            //check for validity of what has been input 
            //regular express statement                     a-domain    ;    fqdnname     ;       fqdnname1-nfqdnname2-nfqdn3
            Regex rxInputParseVerification = new Regex(@"[a-zA-Z0-9-]*[;][a-zA-Z0-9-.]*[;][a-zA-Z0-9-,.]*"); 

            //remove any spaces in the string
            sInputString = sInputString.Replace(" ", "");

            //check for input 
            if (!rxInputParseVerification.IsMatch(sInputString))
                return sFailureIndicator;
            else
            {

                string[] sArray = sInputString.Split(';');

                string sVarDataCenter = sArray[0];
                string sVarDomain = sArray[1];
                string sVarDNSsuffixList = sArray[2];

                string sVarDomainUsedToReplaceProvisioningValue = sVarDataCenter.Substring(0, 3) + ".intensive.int";

                sVarDNSsuffixList = sVarDNSsuffixList.Replace(sVarDomainUsedToReplaceProvisioningValue, "");
                sVarDNSsuffixList = sVarDNSsuffixList.Replace("replace", sVarDomainUsedToReplaceProvisioningValue);
                sVarDNSsuffixList = sVarDNSsuffixList.Replace(",,", ",");
                if (sVarDNSsuffixList.EndsWith(","))
                    sVarDNSsuffixList = sVarDNSsuffixList.Substring(0, sVarDNSsuffixList.Length - 1);

                // Intensive and workgroup domains are already represented in the list. Any other
                // domain is put first, so "corp.example" gives
                // "corp.example,dfw.intensive.int,...".
                if (sVarDomain.ToLower().Contains("intensive.int") ||
                    sVarDomain.ToLower().Contains("workgroup.intensive.int") ||
                    sVarDomain.ToLower().Contains("workgroup.managed.int"))
                { /*do nothing*/ }
                else
                //push the environment domain onto the list 
                { sVarDNSsuffixList = sVarDomain + "," + sVarDNSsuffixList; }

                return sVarDNSsuffixList;

            }



        }

        //indicates if DNS servers were provided to the "program"
        public static bool DNSserversProvided(string sDNSservers)
        {
            // Returns false when the value is empty or made only of semicolons, as in "/d:;;".
            bool bDNSserversProvided = false;

            if (sDNSservers.Replace(";", "").Length == 0) { bDNSserversProvided = false; }
            else { bDNSserversProvided = true; }

            return bDNSserversProvided;
        }

        //incorporates code to remove an unneccessary trailing semicolon in the string
        public static string FormatDNSservers(string sDNSservers)
        {
            // Strips every trailing semicolon, so "a;b;;" becomes "a;b". The input must be
            // non-empty and contain a character other than a semicolon, which DNSserversProvided
            // checks before this is called.
            string sOut = sDNSservers;
            while (sOut.Substring(sOut.Length - 1, 1) == ";")
                sOut = sOut.Substring(0, sOut.Length - 1);
            return sOut;

        }

        //call out to another process to get advanced NIC properties
        public static string GetAdvancedNICdata(string sNicName)
        {
            // Quotes in the adapter name are escaped so the name stays one argument. Spaces are
            // removed from the output and it is lowercased, which lets AnalyzeAdvancedNICdata look
            // for keys such as "enabled:ms_tcpip6".
            return runCmd("C:\\rs-pkgs\\ice\\nvspbind64.exe", " \"" + sNicName.Replace("\"", "\\\"") + "\"").Replace(" ", "").ToLower();

        }


        //analyze the advanced NIC output 

        public static string AnalyzeAdvancedNICdata(string sIn, string sProtocol)
        {
            // A protocol counts as "off" unless its enabled key appears. When the tool is missing,
            // runCmd's message becomes "failcould-not-find-exe..." after the space strip, and the
            // result is forced to "?", which never equals a wanted "on" or "off".
            string sRetVal = "off";

            if (sProtocol.ToLower() == "ipv6")
            {
                if (sIn.ToLower().Contains("enabled:ms_tcpip6")) sRetVal = "on";

            }
            if (sProtocol.ToLower() == "mc")
            {
                if (sIn.ToLower().Contains("enabled:ms_msclient")) sRetVal = "on";
            }
            if (sProtocol.ToLower() == "fps")
            {
                if (sIn.ToLower().Contains("enabled:ms_server")) sRetVal = "on";

            }
            if (sIn.ToUpper().Contains("FAILCOULD-NOT-FIND-EXE")) sRetVal = "?";


            return sRetVal;


        }

        //Advanced NIC checks - feed it a boolean if NIC is NOT the public NIC
        //True means NetBios should be off otherwise this returns ON (default)
        public static string DetermineNetBiosSetting(bool bNotPublicNotLocalNetNIC)
        {
            // For a non-public adapter the wanted value is "off"; otherwise it is "on". The two
            // methods below apply the same rule to file and print sharing and to the client
            // binding.
            string sOut = "on";
            if (bNotPublicNotLocalNetNIC) sOut = "off";

            return sOut;
        }

        public static string DetermineFilePrintShareSetting(bool bNotPublicNotLocalNetNIC)
        {
            string sOut = "on";
            if (bNotPublicNotLocalNetNIC) sOut = "off";

            return sOut;
        }

        public static string DetermineMicrosoftClientSetting(bool bNotPublicNotLocalNetNIC)
        {
            string sOut = "on";
            if (bNotPublicNotLocalNetNIC) sOut = "off";

            return sOut;
        }

        //Good for comparing strings from parameters to values set in the utility 
        public static bool CompareTwoStrings(string sIn1, string sIn2)
        {
            // Matching lengths plus lowercased containment amount to equality that ignores case
            // for ordinary text. "True" and "true" match, while "Default" and "off" fail on
            // length. A null argument throws when Length is read.
            bool bAreStringsEqual = false;
            if (sIn1.Length == sIn2.Length)
            {
                //the arguments *should* exactly match the internal variable content 
                if (sIn1.ToLower().Contains(sIn2.ToLower()))
                {
                    bAreStringsEqual = true;
                }
            }
            return bAreStringsEqual;
        }


        //determine the current binding order for the NICS on the server
        public static string DetermineCurrentNICbindingOrder()
        {
            //call nvspbind to get a list of all nics bound to the tcpip stack 
            string sCommandStringNicBindOrder = "c:\\rs-pkgs\\ice\\nvspbind64.exe";

            // Lines containing "ed:" are treated as binding entries. The text after the first
            // colon is collected when it is longer than three characters. Entries " Public" and "
            // Private" build ",Public,Private", the spaces are dropped, and the leading comma is
            // cut once the string is longer than five characters, giving "Public,Private".
            string sArgumentString = " /o ms_tcpip ";
            string sContext = "ed:";
            string sWorkArea = "";
            string sOutputConcatNICbindingOrder = "";

            sWorkArea = runCmd(sCommandStringNicBindOrder, sArgumentString);

            string[] sStringArray;
            sStringArray = sWorkArea.Split('\r');

            for (int i = 0; i < sStringArray.Length; i++)
            {
                //collect the content of the lines from the output
                if (sStringArray[i].ToLower().Contains(sContext))
                {
                    //split on ":"
                    string[] sSecondStringArray;
                    char[] separatorChar = { ':' };
                    sSecondStringArray = sStringArray[i].Split(separatorChar);

                    if (sSecondStringArray[1].Length > sContext.Length)
                    {
                        sOutputConcatNICbindingOrder = sOutputConcatNICbindingOrder + "," + sSecondStringArray[1];
                    }
                }

            }
            sOutputConcatNICbindingOrder = sOutputConcatNICbindingOrder.Replace(" ", "");
            if (sOutputConcatNICbindingOrder.Length > 5)
            {
                sOutputConcatNICbindingOrder = sOutputConcatNICbindingOrder.Substring(1, sOutputConcatNICbindingOrder.Length - 1);
            }
            return sOutputConcatNICbindingOrder;
        }

        //remove duplicate strings from report its designed to be run per string (per MAC usually)
        public static string CleanNICreportRemoveDuplicateEntries(string sIn, string sMac)
        {
            // Splitting on CR leaves LF at the start of later pieces, so a one-character piece is
            // an empty line and is dropped. Lines containing sMac are removed too. Every kept line
            // is ended with CR LF.
            string[] sStringArray;
            string sOut = "";
            sStringArray = sIn.Split('\r');
            for (int i = 0; i < sStringArray.Length; i++)

                if ((!sStringArray[i].Contains(sMac)) && (sStringArray[i].Length > 1))
                    sOut = sOut + sStringArray[i] + "\r\n";

            return sOut;
        }

        //use to remove the macs from the report when necessary
        public static string CleanNICreportRemoveMACs(string sIn)
        {
            // For lines with a semicolon only the second field is kept. Lines without one are kept
            // as they are when longer than one character, so server-wide messages pass through.
            // Empty input returns an empty string.
            string[] sStringArray;
            string sOut = "";
            sStringArray = sIn.Split('\r');

            if (sIn.Length == 0) return sOut;
            else
            {

                for (int i = 0; i < sStringArray.Length; i++)

                    if (sStringArray[i].Contains(";"))
                        sOut = sOut + sStringArray[i].Split(';')[1] + "\r\n";
                    else
                        if (sStringArray[i].Length > 1)
                        sOut = sOut + sStringArray[i] + "\r\n";



                return sOut;

            }

        }




        //simple log file write function
        public static bool WriteToLog(string sFileName, string sInputText)
        {
            // Opens the log in append mode on each call and prefixes a local timestamp. On failure
            // the exception goes to the console and the method returns false instead of throwing.
            try
            {
                StreamWriter SW = new StreamWriter(sFileName, true);
                SW.WriteLine(DateTime.Now.ToString() + " - " + sInputText);
                SW.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine("{0} Exception caught.", e);
                return false;
            }

            return true;// indicate success 

        }


        //simple file write function
        public static bool WriteToFile(string sFileName, string sInputText)
        {
            //delete the file instead of appending it 
            try
            {
                // The file is deleted first so that the append-mode writer below starts from an
                // empty file. A failed delete is recorded in the program log.
                if (File.Exists(sFileName)) File.Delete(sFileName);
            }
            catch (Exception e)
            {
                WriteToLog(Environment.GetCommandLineArgs()[0] + ".txt", e.ToString());

            }

            //write it out , this has to be done from scratch everytime
            StreamWriter SW = new StreamWriter(sFileName, true);
            try
            {
                SW.WriteLine(sInputText);

                SW.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine("{0} Exception caught.", e);
                return false;
            }

            return true; //indicate success 

        }



        /// <summary>
        /// The return value is the process's standard output. It is "0" when starting or reading
        /// fails, and a "FAIL COULD-NOT-FIND-EXE" message naming the path when the file is missing.
        /// Output is read to the end before WaitForExit so a full output pipe cannot block the
        /// child process.
        /// </summary>
        public static string runCmd(string sCmd, string sArguments)
        {
            string sOutputOfCommand = "0";
            string sCouldNotFindErrorHeader = "FAIL COULD-NOT-FIND-EXE ";
            //determine if the file exists before attempting to evaluate it (avoids exceptions)
            if (File.Exists(sCmd))
            {

                //variable declaration and constructor 
                Process oProcess = new Process();

                oProcess.StartInfo.UseShellExecute = false;
                oProcess.StartInfo.RedirectStandardOutput = true;
                oProcess.StartInfo.FileName = sCmd;
                oProcess.StartInfo.Arguments = sArguments;

                // actually do the  work here 
                try
                {

                    oProcess.Start();
                    sOutputOfCommand = oProcess.StandardOutput.ReadToEnd();
                    oProcess.WaitForExit();
                }
                catch (Exception e)
                {
                    Console.WriteLine("{0} Exception caught.", e);
                }
                oProcess.Dispose();


            }
            else
            {
                sOutputOfCommand = sCouldNotFindErrorHeader + sCmd + " will execute next cmd (if any).";
            }
            return sOutputOfCommand;

        }


        //return the domain of the server, or the fail message if it cannot be read
        public static string DomainOnServer(string sFailmsg)
        {

            // Returns the Domain of the last Win32_ComputerSystem object. A missing property
            // throws on ToString; the catch turns that into the caller's failure text.
            ConnectionOptions oConn = new ConnectionOptions();
            ManagementScope oMs = new ManagementScope("\\\\localhost\\root\\cimv2", oConn);

            //connect the Management Scope to govern the oQuery for WMI  
            oMs.Connect();

            ObjectQuery oQuery = new ObjectQuery("Select * From Win32_ComputerSystem");

            ManagementObjectSearcher oSearcher = new ManagementObjectSearcher(oMs, oQuery);
            ManagementObjectCollection oObjectCollection = oSearcher.Get();

            string sOut = sFailmsg;

            foreach (ManagementObject oManObject in oObjectCollection)
            {
                try
                {
                  sOut = oManObject["Domain"].ToString();
                }
                catch (Exception)
                {
                    sOut = sFailmsg;
                }
                  
            }

            return sOut;
        }

        //evaluate the process list against the string passed in 
        public static bool CheckProcess(string sProcess, string sLog)
        {
            // A match requires the name to contain the target, ignoring case, and to have the same
            // length, so "nimbus" does not match a longer name. Enumeration errors are logged and
            // the method returns false.
            bool bOut = false;

            Process[] oProcessEnumerationOutput = Process.GetProcesses();

            //do a process enumeration, health logging process 
            try
            {
                foreach (Process clsProcess in oProcessEnumerationOutput)
                {
                    if (clsProcess.ProcessName.ToLower().Contains(sProcess.ToLower()) && (clsProcess.ProcessName.Length == sProcess.Length))
                    {
                        bOut = true;

                        WriteToLog(sLog, "Found process: " + sProcess + " in RAM.");

                    }
                }

                return bOut;

            }
            catch (Exception ex)
            { WriteToLog(sLog, "Error occurred while enumerating proceses " + ex.ToString() ); }
             

            return bOut;
        }

        //determine if the application is running as a 32 or a 64 bit process 

        public static bool Is64BitProcess
        {
            get
            {
                return (IntPtr.Size == 8);
            }
        }

        //check scom for event id 21025 
    
        public static bool CheckScomLogForCheckIn(string sLog)
        {

            //Reset Date Variables 
            System.DateTime dtLatest21025 = System.DateTime.ParseExact("1900010100:00:03", "yyyyMMddHH:mm:ss", System.Globalization.DateTimeFormatInfo.InvariantInfo);
            // The latest event 21025 is found by masking InstanceId to its low 16 bits, starting
            // from a sentinel date in 1900. Finding any such event sets the result to true. When
            // the install log exists, the result is replaced by whether that event is at or after
            // the log's last write time. An event log read error returns false.
            System.DateTime dtLatestSCOMInstallFileTimestamp = dtLatest21025;
            System.DateTime dtSentinel = dtLatest21025;

            //reset Variables 
            string sFile = "c:\\rs-pkgs\\SCOM\\InstallSCOMAgent.log"; 
            string sEventLog = "Operations Manager";
            string sOut = "";
            bool bOut = false; 

            EventLog eventLog = new EventLog(sEventLog, ".");

            //get access to NT event log 
            try
            {
                foreach (EventLogEntry evt in eventLog.Entries)
                {
                    //collect only event 21025

                    if (((ushort)evt.InstanceId) == 21025)
                    {
                        if (dtLatest21025 == dtSentinel)
                        {
                            dtLatest21025 = evt.TimeWritten;
                            bOut = true;
                        }
                        else
                        {
                            //capture the latest event that is 21025
                            if (evt.TimeWritten > dtLatest21025)
                                dtLatest21025 = evt.TimeWritten;
                        }

                        sOut = "Found event 21025 w/DateTime: " + evt.TimeWritten + " Current Latest 21025: " + dtLatest21025;
                        WriteToLog(sLog, sOut);

                    }

                }//enumerate events

                sOut = "Event Log Analysis completed, latest 21025 entry: " + dtLatest21025;
                WriteToLog(sLog, sOut);

            }

            //handle unknown exceptions that occur while reading the event log
            catch (Exception ex)
            {
                sOut = "Exception " + ex.ToString() + " has occurred";
                WriteToLog(sLog, sOut);
                return false;
            }


            //evaluate if SCOM Install file exists 
            if (File.Exists(sFile))
            {

                //capture SCOM file date and time stamp  
                dtLatestSCOMInstallFileTimestamp = File.GetLastWriteTime(sFile);

                //determine if 21025 happens after SCOM install 
                if (dtLatestSCOMInstallFileTimestamp <= dtLatest21025)
                {
                    sOut = "Latest  Event 21025 happened after SCOM Install:  " + dtLatestSCOMInstallFileTimestamp;
                    WriteToLog(sLog, sOut);
                    bOut = true;
                }
                else
                {
                    sOut = "Latest Event 21025 happened *BEFORE* SCOM Install:  " + dtLatestSCOMInstallFileTimestamp;
                    WriteToLog(sLog, sOut);
                    bOut = false;
                }
            }
            return bOut;

        }

        //return manufacturer of hardware
        public static string ServerManufactuer()
        {
            // Returns the uppercased Manufacturer of the last Win32_ComputerSystem object, or an
            // empty string when there is none or the read fails.
            string sOut = "";
            ConnectionOptions oConn = new ConnectionOptions();

            ManagementScope oMs = new ManagementScope("\\\\localhost\\root\\cimv2", oConn);
            ObjectQuery oQuery = new ObjectQuery("Select * From Win32_ComputerSystem");
            ManagementObjectSearcher oSearcher = new ManagementObjectSearcher(oMs, oQuery);
            ManagementObjectCollection oObjectCollection = oSearcher.Get();


            foreach (ManagementObject oManObject in oObjectCollection)
            {
                try
                {
                    sOut = oManObject["Manufacturer"].ToString().ToUpper();
                }
                catch (Exception ex)
                {
                    Console.WriteLine("{0} Exception caught.", ex);

                }

            }


            return sOut;
        }

        /// <summary>
        /// Converts WMI's DMTF boot time to local time and reports the uptime in whole minutes. A
        /// boot 100 minutes ago gives "UpMins: 100 NoRebootPast90min". If reading the property
        /// fails, the method returns "CND-Boot-Time".
        /// </summary>
        public static string LastBootTime()
        {
            string sOut = "CND-Boot-Time";

            ConnectionOptions oConn = new ConnectionOptions();

            ManagementScope oMs = new ManagementScope("\\\\localhost\\root\\cimv2", oConn);
            ObjectQuery oQuery = new ObjectQuery("Select * From Win32_OperatingSystem");
            ManagementObjectSearcher oSearcher = new ManagementObjectSearcher(oMs, oQuery);
            ManagementObjectCollection oObjectCollection = oSearcher.Get();


            foreach (ManagementObject oManObject in oObjectCollection)
            {
                try
                {
                    sOut = oManObject["LastBootUpTime"].ToString();
                }
                catch (Exception ex)
                {
                    Console.WriteLine("{0} Exception caught.", ex);
                    return sOut;

                }
            }


            //Get DateTime object from WMI string.
            // WMI gives LastBootUpTime in DMTF format, which this converts to local time.
            System.DateTime dateTime = System.Management.ManagementDateTimeConverter.ToDateTime(sOut);
            System.TimeSpan uptime = System.DateTime.Now - dateTime;

            sOut = "LastBoot: " + dateTime.ToString("MM.dd.yyyy HH:mm") + " UpMins: " + (int)uptime.TotalMinutes;

            if ((int)uptime.TotalMinutes > 90) sOut= sOut + " NoRebootPast90min";

            return sOut;

        }

        //evaulate for high performance content in file the parameters indicate 

        public static bool CheckPowerSettingHighPerformance(string sPowerLogFile, string sFlag, string sLog)
        {
            // True only when the log exists and contains the flag, ignoring case. A read error
            // leaves the text empty, so the result is false and the cause is logged.
            bool bOut = false;
            string sWkArea = "";

            if (!File.Exists(sPowerLogFile))
            {
                bOut = false;
                WriteToLog(sLog, "File " + sPowerLogFile + " was not found");

            }
            else
            {
                try
                {
                    sWkArea = File.ReadAllText(sPowerLogFile);
                }

                catch (Exception ex)
                {
                    WriteToLog(sLog, "An Exception occurred when reading " + sPowerLogFile + " the error was: " + ex.ToString());
                }

                if (sWkArea.ToLower().Contains(sFlag.ToLower()))
                {
                    bOut = true;
                    WriteToLog(sLog, "Read " + sPowerLogFile + " found: *" + sFlag + "*");
                }
                else
                {
                    bOut = false;
                    WriteToLog(sLog, "Read " + sPowerLogFile + " did NOT found: *" + sFlag + "*");
                }

            }



            return bOut;
        }

    }
}
