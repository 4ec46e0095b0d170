// Stand-in for the Bootloader_Utils library (the host side of the tester's bootloader), which no
// package registry serves: a small working replacement written from its callers, with only what
// they use. It reads a .cyacd file and programs it row by row over the caller's connection.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using CableProwler.Code;

namespace Bootloader_Utils
{
    public delegate int CyBtldr_OpenConnection();
    public delegate int CyBtldr_CloseConnection();
    public delegate int CyBtldr_ReadData(IntPtr buffer, int size);
    public delegate int CyBtldr_WriteData(IntPtr buffer, int size);
    public delegate void CyBtldr_ProgressUpdate(byte arrayID, ushort rowNum);

    public struct CyBtldr_CommunicationsData
    {
        public CyBtldr_OpenConnection OpenConnection;
        public CyBtldr_CloseConnection CloseConnection;
        public CyBtldr_ReadData ReadData;
        public CyBtldr_WriteData WriteData;
        public uint MaxTransferSize;
    }

    /// <summary>
    /// Packets between host and bootloader, each at most MaxTransferSize bytes. Host to device:
    /// command, payload length, payload. Device to host: status (a ReturnCodes value), data
    /// length, data. A row goes as SEND_DATA packets of its leading data, then one PROGRAM_ROW
    /// packet of array ID, row number (high, low), row checksum and the rest of the data.
    /// </summary>
    internal static class BootloaderPacket
    {
        public const byte SEND_DATA = 0x37, ENTER = 0x38, PROGRAM_ROW = 0x39, EXIT = 0x3B;

        /// <summary>Sum of the bytes, mod 256: 0 for a row record whose checksum is right.</summary>
        public static byte Sum(byte[] bytes)
        {
            byte sum = 0;
            foreach (byte b in bytes) sum += b;
            return sum;
        }

        public static string ToHex(byte[] bytes)
        {
            return BitConverter.ToString(bytes).Replace("-", "");
        }

        /// <summary>The bytes of a hex string, or null when it is not one.</summary>
        public static byte[] FromHex(string hex)
        {
            if (hex.Length % 2 != 0) return null;
            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
                if (!byte.TryParse(hex.Substring(2 * i, 2), System.Globalization.NumberStyles.AllowHexSpecifier, null, out bytes[i]))
                    return null;
            return bytes;
        }
    }

    public static class Bootloader_Utils
    {
        /// <summary>
        /// Programs every row of a .cyacd file: a header line (silicon ID, silicon revision,
        /// checksum type, all hex) and then one row a line (":", array ID, row number, data
        /// length, data, checksum; the checksum makes the row's bytes sum to 0 mod 256). The file
        /// is checked whole before the device is opened. Returns a ReturnCodes value.
        /// </summary>
        public static int CyBtldr_Program(string file, ref CyBtldr_CommunicationsData comm, CyBtldr_ProgressUpdate update)
        {
            string[] lines;
            try
            {
                lines = File.ReadAllLines(file);
            }
            catch (IOException)
            {
                return (int)ReturnCodes.CYRET_ERR_FILE;
            }
            byte[] header = lines.Length == 0 ? null : BootloaderPacket.FromHex(lines[0].Trim());
            if (header == null || header.Length != 6) return (int)ReturnCodes.CYRET_ERR_DATA;
            var rows = new List<byte[]>();
            for (int i = 1; i < lines.Length; i++)
            {
                if (lines[i].Trim() == "") continue;
                byte[] row = BootloaderPacket.FromHex(lines[i].Trim().TrimStart(':'));
                if (row == null || row.Length < 6 || row.Length != 6 + (row[3] << 8 | row[4]))
                    return (int)ReturnCodes.CYRET_ERR_DATA;
                if (BootloaderPacket.Sum(row) != 0) return (int)ReturnCodes.CYRET_ERR_CHECKSUM;
                rows.Add(row);
            }

            int result = comm.OpenConnection();
            if (result != 0) return (int)ReturnCodes.CYRET_ERR_COMM_MASK | result;
            var link = new Link(comm);
            try
            {
                byte[] answer = link.Send(BootloaderPacket.ENTER, new byte[0]);
                if (answer == null) return link.Error;
                if (BitConverter.ToUInt32(answer, 2) != (uint)(header[0] << 24 | header[1] << 16 | header[2] << 8 | header[3]))
                    return (int)ReturnCodes.CYRET_ERR_DEVICE;
                foreach (byte[] row in rows)
                {
                    int dataLength = row.Length - 6, sent = 0;
                    for (; dataLength - sent > link.MaxPayload - 4; sent += link.MaxPayload)
                    {
                        byte[] chunk = new byte[link.MaxPayload];
                        Array.Copy(row, 5 + sent, chunk, 0, chunk.Length);
                        if (link.Send(BootloaderPacket.SEND_DATA, chunk) == null) return link.Error;
                    }
                    byte[] last = new byte[4 + dataLength - sent];
                    last[0] = row[0];
                    last[1] = row[1];
                    last[2] = row[2];
                    last[3] = row[row.Length - 1];
                    Array.Copy(row, 5 + sent, last, 4, dataLength - sent);
                    if (link.Send(BootloaderPacket.PROGRAM_ROW, last) == null) return link.Error;
                    update(row[0], (ushort)(row[1] << 8 | row[2]));
                }
                // The bootloader leaves for the new firmware at once and sends no answer.
                return link.Post(BootloaderPacket.EXIT, new byte[0]) ? (int)ReturnCodes.CYRET_SUCCESS : link.Error;
            }
            finally
            {
                link.Dispose();
                comm.CloseConnection();
            }
        }

        /// <summary>One packet buffer over the caller's ReadData and WriteData.</summary>
        private sealed class Link : IDisposable
        {
            private readonly CyBtldr_CommunicationsData comm;
            private readonly int size;
            private readonly IntPtr buffer;
            public int Error;

            public Link(CyBtldr_CommunicationsData comm)
            {
                this.comm = comm;
                size = (int)comm.MaxTransferSize;
                buffer = Marshal.AllocHGlobal(size);
            }

            public int MaxPayload
            {
                get { return size - 2; }
            }

            public bool Post(byte command, byte[] payload)
            {
                byte[] packet = new byte[2 + payload.Length];
                packet[0] = command;
                packet[1] = (byte)payload.Length;
                payload.CopyTo(packet, 2);
                Marshal.Copy(packet, 0, buffer, packet.Length);
                int result = comm.WriteData(buffer, packet.Length);
                if (result != 0) Error = (int)ReturnCodes.CYRET_ERR_COMM_MASK | result;
                return result == 0;
            }

            /// <summary>Sends a packet and returns the answer, or null with Error set.</summary>
            public byte[] Send(byte command, byte[] payload)
            {
                if (!Post(command, payload)) return null;
                int result = comm.ReadData(buffer, size);
                if (result != 0)
                {
                    Error = (int)ReturnCodes.CYRET_ERR_COMM_MASK | result;
                    return null;
                }
                byte[] answer = new byte[size];
                Marshal.Copy(buffer, answer, 0, size);
                Error = answer[0];
                return answer[0] == (int)ReturnCodes.CYRET_SUCCESS ? answer : null;
            }

            public void Dispose()
            {
                Marshal.FreeHGlobal(buffer);
            }
        }
    }
}
