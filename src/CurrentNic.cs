/*
 * Holds one network adapter's settings as paired string fields, each read value next to a
 * Calculated counterpart, plus flags. ClearValues resets every field to an empty string or false,
 * and the constructor runs it, so a new instance and a cleared one start in the same state.
 */
using System;


namespace NIC_Test
{
    //the settings of the NIC being evaluated, next to the values it should have
    public class CurrentNic
    {
        public string sNICname;
        public bool bNotPublicNotLocalNet;
        public bool bPrimaryPublicNIC;
        public string sMACaddress;

        public string sNetBiosSetting;
        public string sCalculatedNetBiosSetting;

        public string sDNSserverList;
        public string sCalculatedDNSserverList;
        public bool bDNSserverListProvided;

        public string sRegDNSsetting;
        public string sCalculatedRegDNSsetting;

        public string sDNSsuffixList;
        public string sCalculatedDNSsuffixList;
        public bool bDNSsuffixListProvided;

        public string sIPv6;
        public string sFPS;
        public string sCalculatedFPSsetting;
        public string sMC;
        public string sCalculatedMCsetting;

        public CurrentNic()
        {
            // Without this call the string fields would start as null instead of empty, and a
            // caller's Length check or comparison with "" would behave differently than after
            // ClearValues.
            ClearValues();
        }

        //put every value back to its start value before the next NIC is evaluated
        public void ClearValues()
        {
            sNICname = "";
            bNotPublicNotLocalNet = false;
            bPrimaryPublicNIC = false;
            sMACaddress = "";
            sNetBiosSetting = "";
            sCalculatedNetBiosSetting = "";
            sDNSserverList = "";
            sCalculatedDNSserverList = "";
            bDNSserverListProvided = false;
            sRegDNSsetting = "";
            sCalculatedRegDNSsetting = "";
            sDNSsuffixList = "";
            sCalculatedDNSsuffixList = "";
            bDNSsuffixListProvided = false;
            sIPv6 = "";
            sFPS = "";
            sCalculatedFPSsetting = "";
            sMC = "";
            sCalculatedMCsetting = "";
        }
    }
}
