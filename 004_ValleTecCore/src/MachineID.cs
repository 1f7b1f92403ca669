using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;

namespace ValleTec.Core
{
    /// <summary>
    /// Identifies this computer to the licence server and the shop, so a licence is tied to one
    /// machine.
    /// </summary>
    public static class MachineID
    {
        /// <summary>
        /// The id worked out by CalculateMachineID; null until it has run.
        /// </summary>
        public static string CurrentMachineID { get; private set; }

        /// <summary>
        /// Works out the id from what stays the same on one machine: its name, its processor count
        /// and the hardware addresses of its network adapters. The same machine always gives the
        /// same 32 hex digits.
        /// </summary>
        public static string CalculateMachineID()
        {
            StringBuilder source = new StringBuilder();
            source.Append(Environment.MachineName);
            source.Append('|');
            source.Append(Environment.ProcessorCount);

            try
            {
                string[] addresses = NetworkInterface.GetAllNetworkInterfaces()
                    .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    .Select(n => n.GetPhysicalAddress().ToString())
                    .Where(a => !string.IsNullOrEmpty(a))
                    .OrderBy(a => a, StringComparer.Ordinal)
                    .ToArray();
                foreach (string address in addresses)
                {
                    source.Append('|');
                    source.Append(address);
                }
            }
            catch (Exception e)
            {
                Logger.WriteLine("Unable to read the network adapters for the machine id");
                Logger.WriteLine(e);
            }

            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(source.ToString()));
                CurrentMachineID = BitConverter.ToString(hash).Replace("-", "");
            }

            return CurrentMachineID;
        }
    }
}
