// Stand-in for Windows' WMI service (System.Management), which Linux lacks and Mono's own
// System.Management does not implement. Get() answers the program's WQL from the instances of
// the MOF file named by the environment variable WMI_MOF; no WMI_MOF, no instances.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ConnectionOptions
    {
    }

    public class ManagementScope
    {
        //there is only the local machine
        public ManagementScope(string sPath, ConnectionOptions oOptions)
        {
        }

        /// <summary>
        /// Connect does nothing in this stub, whereas System.Management's Connect binds to the
        /// scope's WMI namespace and can fail there.
        /// </summary>
        public void Connect()
        {
        }
    }

    public class ObjectQuery
    {
        public string QueryString = "";

        public ObjectQuery(string sQuery)
        {
            QueryString = sQuery;
        }
    }

    public class ManagementObject
    {
        internal string sClassName = "";

        //WMI property names are case-insensitive
        internal Dictionary<string, object> oProperties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        //null where the instance has no such property
        public object this[string sPropertyName]
        {
            // A property the instance lacks gives null here, whereas System.Management throws a
            // ManagementException (Not found), so reading a missing property behaves differently
            // under this stub.
            get
            {
                object oValue;
                if (oProperties.TryGetValue(sPropertyName, out oValue)) return oValue;
                return null;
            }
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        List<ManagementObject> oObjects;

        public ManagementObjectCollection(List<ManagementObject> oObjects)
        {
            this.oObjects = oObjects;
        }

        public IEnumerator GetEnumerator()
        {
            return oObjects.GetEnumerator();
        }
    }

    public class ManagementObjectSearcher
    {
        ObjectQuery oQuery;

        // SELECT … FROM Class [WHERE Property = 'value']
        static Regex rxWQL = new Regex(@"^\s*select\s+.+?\s+from\s+(\w+)(?:\s+where\s+(\w+)\s*=\s*'([^']*)')?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        public ManagementObjectSearcher(string sQuery)
        {
            oQuery = new ObjectQuery(sQuery);
        }

        /// <summary>
        /// The scope is ignored, and every query is answered from the WMI_MOF file, where
        /// System.Management would run it against the scope's namespace.
        /// </summary>
        public ManagementObjectSearcher(ManagementScope oScope, ObjectQuery oQuery)
        {
            this.oQuery = oQuery;
        }

        public ManagementObjectCollection Get()
        {
            Match mQuery = rxWQL.Match(oQuery.QueryString);
            if (!mQuery.Success) throw new ArgumentException("Invalid query: " + oQuery.QueryString);

            List<ManagementObject> oFound = new List<ManagementObject>();
            string sMofFile = Environment.GetEnvironmentVariable("WMI_MOF");
            if (String.IsNullOrEmpty(sMofFile)) return new ManagementObjectCollection(oFound);

            foreach (ManagementObject oInstance in ReadMof(File.ReadAllText(sMofFile)))
            {
                if (!String.Equals(oInstance.sClassName, mQuery.Groups[1].Value, StringComparison.OrdinalIgnoreCase)) continue;

                //the value is compared with the property's text, whatever its type
                if (mQuery.Groups[2].Success && !String.Equals(Convert.ToString(oInstance[mQuery.Groups[2].Value], CultureInfo.InvariantCulture), mQuery.Groups[3].Value, StringComparison.OrdinalIgnoreCase)) continue;

                oFound.Add(oInstance);
            }
            return new ManagementObjectCollection(oFound);
        }

        //a string with MOF's backslash escapes, and a {…} list of strings
        const string sMofString = @"""(?:\\.|[^""\\])*""";
        const string sMofList = @"\{(?:" + sMofString + @"|[^{}""])*\}";
        static Regex rxInstance = new Regex(@"instance\s+of\s+(\w+)\s*\{((?:" + sMofString + "|" + sMofList + @"|[^{}""])*)\}\s*;", RegexOptions.IgnoreCase);
        static Regex rxProperty = new Regex(@"(\w+)\s*=\s*(" + sMofString + "|" + sMofList + @"|[^;]*?)\s*;");
        static Regex rxString = new Regex(sMofString);

        //instance of Class { Name = "text"; Count = 2; Flag = TRUE; List = {"a", "b"}; };
        static List<ManagementObject> ReadMof(string sMof)
        {
            List<ManagementObject> oInstances = new List<ManagementObject>();
            foreach (Match mInstance in rxInstance.Matches(sMof))
            {
                ManagementObject oInstance = new ManagementObject();
                oInstance.sClassName = mInstance.Groups[1].Value;

                foreach (Match mProperty in rxProperty.Matches(mInstance.Groups[2].Value))
                {
                    string sValue = mProperty.Groups[2].Value;
                    object oValue;

                    // Each bare number becomes a UInt32, where System.Management returns the
                    // property's CIM type (a uint16 property gives a UInt16), so casts written for
                    // Windows can fail here.
                    if (sValue.StartsWith("{"))
                    {
                        List<string> sItems = new List<string>();
                        foreach (Match mItem in rxString.Matches(sValue)) sItems.Add(MofText(mItem.Value));
                        oValue = sItems.ToArray();
                    }
                    else if (sValue.StartsWith("\"")) oValue = MofText(sValue);
                    else if (sValue.ToUpper() == "TRUE" || sValue.ToUpper() == "FALSE") oValue = sValue.ToUpper() == "TRUE";
                    else oValue = UInt32.Parse(sValue, CultureInfo.InvariantCulture);

                    oInstance.oProperties[mProperty.Groups[1].Value] = oValue;
                }
                oInstances.Add(oInstance);
            }
            return oInstances;
        }

        //strip the quotes and undo the escapes
        static string MofText(string sQuoted)
        {
            return Regex.Replace(sQuoted.Substring(1, sQuoted.Length - 2), @"\\(.)", "$1");
        }
    }

    public class ManagementDateTimeConverter
    {
        // DMTF yyyymmddHHMMSS.ffffff+UUU, UUU being minutes from UTC, to local time
        public static DateTime ToDateTime(string sDmtfDate)
        {
            Match mDate = Regex.Match(sDmtfDate ?? "", @"^(\d{14})\.(\d{6})([+-]\d{3})$");
            if (!mDate.Success) throw new ArgumentOutOfRangeException("dmtfDate");

            DateTime dtUtc = DateTime.ParseExact(mDate.Groups[1].Value, "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal)
                .AddTicks(Int64.Parse(mDate.Groups[2].Value) * 10)
                .AddMinutes(-Int32.Parse(mDate.Groups[3].Value));
            return dtUtc.ToLocalTime();
        }
    }
}
