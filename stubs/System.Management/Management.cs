// Stand-in for WMI's System.Management, which has no service behind it off Windows. It holds
// only what CommonService.GetLocalMac calls, and answers
// "SELECT * FROM Win32_NetworkAdapterConfiguration" from this machine's network adapters.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;

namespace System.Management
{
    /// <summary>
    /// Runs a WQL query. Only Win32_NetworkAdapterConfiguration can be asked for.
    /// </summary>
    public class ManagementObjectSearcher
    {
        private readonly string queryString;

        public ManagementObjectSearcher(string queryString)
        {
            this.queryString = queryString;
        }

        /// <summary>
        /// One object per network adapter, loopback left out.
        /// </summary>
        public ManagementObjectCollection Get()
        {
            string className = queryString.Substring(queryString.IndexOf(" FROM ", StringComparison.OrdinalIgnoreCase) + 6).Trim();
            if (!className.Equals("Win32_NetworkAdapterConfiguration", StringComparison.OrdinalIgnoreCase))
            {
                throw new NotSupportedException("WMI class not available: " + className);
            }
            List<ManagementObject> adapters = new List<ManagementObject>();
            foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (adapter.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                {
                    continue;
                }
                byte[] address = adapter.GetPhysicalAddress().GetAddressBytes();
                ManagementObject mo = new ManagementObject();
                mo.Properties["IPEnabled"] = adapter.OperationalStatus == OperationalStatus.Up
                    && adapter.GetIPProperties().UnicastAddresses.Count > 0;
                mo.Properties["MacAddress"] = address.Length == 0 ? null : string.Join(":", address.Select(b => b.ToString("X2")));
                adapters.Add(mo);
            }
            return new ManagementObjectCollection(adapters);
        }
    }

    /// <summary>
    /// The objects that a query returns.
    /// </summary>
    public class ManagementObjectCollection : IEnumerable
    {
        private readonly List<ManagementObject> objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            this.objects = objects;
        }

        public IEnumerator GetEnumerator()
        {
            return objects.GetEnumerator();
        }
    }

    /// <summary>
    /// One WMI object; its properties are read by name.
    /// </summary>
    public class ManagementObject
    {
        internal readonly Dictionary<string, object> Properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public object this[string propertyName]
        {
            get { return Properties[propertyName]; }
        }
    }
}
