/*
 * Serialises ints, bytes and byte arrays into a caller-owned buffer and reads them back in the
 * same order, each call moving the shared offset past what it handled. Writes and reads must match
 * field for field, since nothing marks where a field begins or ends.
 */
using System;

namespace Photon.Deterministic
{
    /// <summary>
    /// Writes and reads the fields of a record into a byte buffer, little-endian, moving the offset
    /// past each field.
    /// </summary>
    public static class Utils
    {
        public static void GetBytes(Int32 value, byte[] buffer, ref int offset)
        {
            // Low byte first: 0x01020304 is stored as 04 03 02 01.
            buffer[offset++] = (byte)value;
            buffer[offset++] = (byte)(value >> 8);
            buffer[offset++] = (byte)(value >> 16);
            buffer[offset++] = (byte)(value >> 24);
        }

        public static void GetBytes(byte value, byte[] buffer, ref int offset)
        {
            buffer[offset++] = value;
        }

        public static void GetBytes(byte[] data, byte[] buffer, ref int offset)
        {
            // A null array writes nothing and leaves offset unchanged. No length is stored, so the
            // reader must pass the size itself.
            if (data == null)
            {
                return;
            }
            Buffer.BlockCopy(data, 0, buffer, offset, data.Length);
            offset += data.Length;
        }

        public static Int32 GetBytesAsInt(byte[] buffer, ref int offset)
        {
            var value = buffer[offset] | buffer[offset + 1] << 8 | buffer[offset + 2] << 16 | buffer[offset + 3] << 24;
            offset += 4;
            return value;
        }

        public static byte GetBytesAsByte(byte[] buffer, ref int offset)
        {
            return buffer[offset++];
        }

        public static byte[] GetBytesAsByteArray(byte[] buffer, ref int offset, int size)
        {
            // Returns a new array rather than a view into buffer.
            var data = new byte[size];
            Buffer.BlockCopy(buffer, offset, data, 0, size);
            offset += size;
            return data;
        }
    }
}
