// Stand-in for WMI, which Mono leaves unimplemented, on a machine with no graphics card: the cards
// are the names in the environment variable GPUS, separated by ';' (none when it is unset).
using System.Collections.Generic;
using System.Linq;

namespace System.Management
{
    public class ManagementObjectSearcher
    {
        public ManagementObjectSearcher(string query)
        {
        }

        public IEnumerable<ManagementObject> Get()
        {
            return (Environment.GetEnvironmentVariable("GPUS") ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(name => new ManagementObject { name = name });
        }
    }

    public class ManagementObject
    {
        internal string name;

        public object this[string property] => property == "Name" ? name : null;
    }
}
