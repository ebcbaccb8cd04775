using System;
using System.Management;


namespace NIC_Test
{
    //the network adapters of the server and what their names say about them
    public class NICs
    {
        public string sNonPublicNonLocalNetNICnames = "";
        public string sPrimaryPublicNICname = "";
        public bool bServerHasTeamNic = false;
        public string sBindingListInDesiredOrder = "";

        public NICs()
        {
            string sPublicConnected = "";
            string sOtherConnected = "";

            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_NetworkAdapter");
            foreach (ManagementObject obj in searcher.Get())
            {
                //the Name is the driver description; Windows 2012's team driver is the multiplexor
                string sDriverName = Convert.ToString(obj["Name"]).ToLower();
                if (sDriverName.Contains("team") || sDriverName.Contains("multiplexor")) bServerHasTeamNic = true;

                string sNICname = Convert.ToString(obj["NetConnectionID"]);
                if (sNICname.Length == 0) continue;

                bool bPublic = sNICname.ToLower().StartsWith("public");

                if (bPublic)
                {
                    if (sPrimaryPublicNICname.Length == 0) sPrimaryPublicNICname = sNICname;
                }
                else if (!sNICname.ToLower().StartsWith("localnet"))
                {
                    sNonPublicNonLocalNetNICnames = sNonPublicNonLocalNetNICnames + (sNonPublicNonLocalNetNICnames.Length == 0 ? "" : ",") + sNICname;
                }

                //only NICs that are cabled and enabled (connected) go into the binding order, public ones first
                if (Convert.ToString(obj["NetConnectionStatus"]) == "2")
                {
                    if (bPublic) sPublicConnected = sPublicConnected + "," + sNICname;
                    else sOtherConnected = sOtherConnected + "," + sNICname;
                }
            }

            sBindingListInDesiredOrder = (sPublicConnected + sOtherConnected).TrimStart(',').Replace(" ", "");
        }
    }
}
