// Stand-in for nvspbind, Microsoft's network binding tool, which NIC_Test runs from
// c:\rs-pkgs\ice. It reads the bindings from WMI, where Windows keeps them as
// MSFT_NetAdapterBindingSettingData, through the WMI stand-in.
//   nvspbind64 "Public"     a line per binding of that adapter
//   nvspbind64 /o ms_tcpip  a line per adapter bound to that component, in binding order
using System;
using System.Management;


namespace nvspbind
{
    class Program
    {
        static void Main(string[] args)
        {
            string sProperty = "Name";
            string sShown = "ComponentID";

            if (args.Length == 2 && args[0].ToLower() == "/o")
            {
                sProperty = "ComponentID";
                sShown = "Name";
            }
            else if (args.Length != 1)
            {
                Console.Write("usage: nvspbind64 \"adapter name\" | /o component\r\n");
                Environment.Exit(1);
            }

            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM MSFT_NetAdapterBindingSettingData WHERE " + sProperty + " = '" + args[args.Length - 1] + "'");
            foreach (ManagementObject obj in searcher.Get())
            {
                //lines end in CRLF, as on Windows
                if ((bool)obj["Enabled"]) Console.Write("enabled:  " + obj[sShown] + "\r\n");
                else Console.Write("disabled: " + obj[sShown] + "\r\n");
            }
        }
    }
}
