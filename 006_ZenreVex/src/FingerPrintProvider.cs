using System;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;

namespace ZenreVex
{
    /// <summary>
    /// A short hash naming this machine to the licence server and in telemetry: the same on every
    /// start of the same machine.
    /// </summary>
    public class FingerPrintProvider : IFingerPrintProvider
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetFingerPrint()
        {
            string machine = string.Join("|",
                Environment.MachineName,
                Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER"),
                Environment.ProcessorCount,
                Environment.Is64BitOperatingSystem);

            using (var sha = SHA1.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(machine));
                return BitConverter.ToString(hash, 0, 8).Replace("-", "");
            }
        }
    }
}
