/*
 * Builds tester memory images byte by byte. Record fills one 96-byte slot at fixed offsets, Memory
 * places records in the first slots of a 256-slot image, and SaveList serializes an image with
 * BinaryFormatter as a saved results file. The prepared records at the end are the ones the
 * results tests list and view.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;

namespace CableProwler.Tests
{
    /// <summary>
    /// Test records in the tester's layout: 256 slots of 96 bytes, each slot one file_type
    /// record (little-endian, 95 bytes); a slot holds a record when its valid word is A5A5A5A5.
    /// </summary>
    static class Records
    {
        public const int Slot = 96;

        public static byte[] Record(string name, ushort mode, float[] lengths = null, float nvp = 0.68f, byte id = 0,
            ushort[] xVal = null, byte[] split = null, byte pairShort = 0,
            float voltsMin = 0, float voltsHigh = 0, ushort capability = 0, ushort link = 0)
        {
            var record = new byte[Slot];
            BitConverter.GetBytes(0xA5A5A5A5).CopyTo(record, 0);
            // When lengths and xVal are given, they must hold at least 4 and 9 values; only that
            // many are written.
            for (int i = 0; i < 4 && lengths != null; i++) BitConverter.GetBytes(lengths[i]).CopyTo(record, 4 + 4 * i);
            BitConverter.GetBytes(nvp).CopyTo(record, 20);
            BitConverter.GetBytes(voltsMin).CopyTo(record, 24);
            BitConverter.GetBytes(voltsHigh).CopyTo(record, 28);
            // The name starts at offset 38 and mode is written at 60 afterwards, so only the first
            // 22 characters survive. Bytes 32 to 37 stay 0.
            Encoding.ASCII.GetBytes(name).CopyTo(record, 38);
            BitConverter.GetBytes(mode).CopyTo(record, 60);
            BitConverter.GetBytes(capability).CopyTo(record, 62);
            BitConverter.GetBytes(link).CopyTo(record, 64);
            for (int i = 0; i < 9 && xVal != null; i++) BitConverter.GetBytes(xVal[i]).CopyTo(record, 66 + 2 * i);
            // Nine split values fill bytes 84 to 92, just before pairShort at 93 and id at 94,
            // which are written after them.
            if (split != null) split.CopyTo(record, 84);
            record[93] = pairShort;
            record[94] = id;
            return record;
        }

        /// <summary>A whole memory image with the records in the first slots.</summary>
        public static byte[] Memory(params byte[][] records)
        {
            var memory = new byte[256 * Slot];
            // Slots after the last record stay zero, so they carry no valid word. More than 256
            // records do not fit, and the copy throws.
            for (int i = 0; i < records.Length; i++) records[i].CopyTo(memory, i * Slot);
            return memory;
        }

        /// <summary>A results file as the program saves its list.</summary>
        public static void SaveList(string path, byte[] memory)
        {
            using (FileStream file = File.Create(path)) new BinaryFormatter().Serialize(file, memory);
        }

        public static readonly byte[] Coax = Record("Coax A", 1 | 8 | 16, new[] { 100f, 0, 0, 0 }, nvp: 0.82f, id: 3, pairShort: 1);
        public static readonly byte[] Cable = Record("Cable B", 2 | 0x20 | 0x40 | 0x80 | 0x200, new[] { 50f, 51, 52, 0 }, nvp: 0.7f, id: 1,
            xVal: new ushort[] { 42, 57, 77, 92, 112, 127, 0, 0, 0 }, split: new byte[] { 0, 7, 6, 5, 4, 3, 2, 0, 0 });
        public static readonly byte[] Network = Record("Net C", 3 | 0x20 | 0x80 | 0x200, voltsMin: 47.5f, voltsHigh: 52.25f,
            capability: 0x004F, link: 0x26A0);
    }
}
