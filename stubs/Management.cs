// Stand-in for WMI off Windows: only what MyInstallerClassDll.Detect3264 calls. It answers
// "select AddressWidth from Win32_Processor" from this machine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace System.Management
{
    public class ConnectionOptions
    {
    }

    public class ManagementScope
    {
        public ManagementScope(string path, ConnectionOptions options)
        {
        }
    }

    public class ObjectQuery
    {
        public string QueryString;

        public ObjectQuery(string query)
        {
            QueryString = query;
        }
    }

    public class ManagementObject
    {
        private Dictionary<string, object> properties = new Dictionary<string, object>();

        public object this[string propertyName]
        {
            get { return properties[propertyName]; }
            set { properties[propertyName] = value; }
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        internal List<ManagementObject> objects = new List<ManagementObject>();

        public IEnumerator GetEnumerator()
        {
            return objects.GetEnumerator();
        }
    }

    public class ManagementObjectSearcher
    {
        private ObjectQuery query;

        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query)
        {
            this.query = query;
        }

        /// <summary>
        /// One Win32_Processor object per processor, its AddressWidth that of the OS.
        /// </summary>
        public ManagementObjectCollection Get()
        {
            if (!query.QueryString.EndsWith("from Win32_Processor", StringComparison.OrdinalIgnoreCase))
            {
                throw new NotSupportedException(query.QueryString);
            }
            ManagementObjectCollection collection = new ManagementObjectCollection();
            // Real WMI gives one Win32_Processor per processor socket, but this loop makes one per
            // logical processor from Environment.ProcessorCount; other queries, which WMI would
            // run, throw NotSupportedException here.
            for (int i = 0; i < Environment.ProcessorCount; i++)
            {
                ManagementObject mo = new ManagementObject();
                mo["AddressWidth"] = (ushort)(Environment.Is64BitOperatingSystem ? 64 : 32);
                collection.objects.Add(mo);
            }
            return collection;
        }
    }
}
