/*
 * Lists this machine's IPv4 TCP connections with their owning process ids by calling
 * GetExtendedTcpTable twice: first with no buffer to learn the table's size, then into unmanaged
 * memory of that size. Each row is read as MIB_TCPROW_OWNER_PID, its addresses and ports turned
 * into IPPort values, and the memory is freed however the method ends.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Runtime.InteropServices;

namespace ZenreVex.Common
{
    /// <summary>
    /// The IPv4 TCP connections of this machine with the process that owns each, read from the
    /// system's extended TCP table.
    /// </summary>
    public class LocalConnectionsProvider
    {
        private const int AF_INET = 2;
        private const int TCP_TABLE_OWNER_PID_ALL = 5;

        /// <summary>
        /// Sequential layout keeps the fields in the native row order; six 4-byte fields make each
        /// row 24 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct MIB_TCPROW_OWNER_PID
        {
            public uint State;
            public uint LocalAddr;
            public uint LocalPort;
            public uint RemoteAddr;
            public uint RemotePort;
            public int OwningPid;
        }

        [DllImport("iphlpapi.dll", SetLastError = true)]
        private static extern uint GetExtendedTcpTable(IntPtr tcpTable, ref int size, bool order, int ipVersion, int tableClass, uint reserved);

        public List<LocalIPConnection> GetLocalConnectionsList()
        {
            var connections = new List<LocalIPConnection>();
            int size = 0;
            // With a null buffer the call only writes the needed byte count into size.
            GetExtendedTcpTable(IntPtr.Zero, ref size, false, AF_INET, TCP_TABLE_OWNER_PID_ALL, 0);
            IntPtr table = Marshal.AllocHGlobal(size);
            try
            {
                // A nonzero result is a failure code; the caller then gets an empty list instead
                // of an exception.
                if (GetExtendedTcpTable(table, ref size, false, AF_INET, TCP_TABLE_OWNER_PID_ALL, 0) != 0)
                {
                    return connections;
                }

                // The table is a row count followed by the rows.
                int count = Marshal.ReadInt32(table);
                IntPtr row = table + 4;
                int rowSize = Marshal.SizeOf(typeof(MIB_TCPROW_OWNER_PID));
                for (int i = 0; i < count; i++, row += rowSize)
                {
                    var r = (MIB_TCPROW_OWNER_PID)Marshal.PtrToStructure(row, typeof(MIB_TCPROW_OWNER_PID));
                    connections.Add(new LocalIPConnection
                    {
                        LocalAddress = ToIPPort(r.LocalAddr, r.LocalPort),
                        OuterAddress = ToIPPort(r.RemoteAddr, r.RemotePort),
                        ProcessId = r.OwningPid,
                        Protocol = NetworkProtocols.Tcp
                    });
                }
            }
            finally
            {
                // Runs on the early return too.
                Marshal.FreeHGlobal(table);
            }

            return connections;
        }

        /// <summary>
        /// The address is in network order as stored; the port's two bytes are in network order.
        /// </summary>
        private static IPPort ToIPPort(uint address, uint port)
        {
            // A port stored as 0x5000 gives (0x00 << 8) | 0x50 = 80.
            return new IPPort(new IPEndPoint(new IPAddress(address), (int)(((port & 0xFF) << 8) | ((port >> 8) & 0xFF))));
        }
    }
}
