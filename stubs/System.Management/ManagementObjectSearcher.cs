// Stand-in for WMI (System.Management), which Mono does not implement. Only the members that PRIBEVIO calls:
// it answers the baseboard query with one object whose SerialNumber is this machine's id (/etc/machine-id).
using System.Collections.Generic;
using System.IO;

namespace System.Management
{
    public class ManagementObjectSearcher : IDisposable
    {
        private readonly string query;

        public ManagementObjectSearcher(string queryString)
        {
            query = queryString;
        }

        public ManagementObjectCollection Get()
        {
            ManagementObjectCollection found = new ManagementObjectCollection();
            if (query.IndexOf("Win32_BaseBoard", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                ManagementObject board = new ManagementObject();
                board.Properties.Add(new PropertyData("SerialNumber", File.ReadAllText("/etc/machine-id").Trim()));
                found.Add(board);
            }
            return found;
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObjectCollection : List<ManagementObject>
    {
    }

    public class ManagementObject
    {
        public List<PropertyData> Properties { get; } = new List<PropertyData>();
    }

    public class PropertyData
    {
        public PropertyData(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public object Value { get; }
    }
}
