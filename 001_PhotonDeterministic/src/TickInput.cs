/*
 * Holds one player's input for one tick and serializes sequences of them into a flat byte buffer.
 * The static Encode sums each item's Size to allocate the buffer exactly, then writes tick, player
 * index, data length and data for each item in turn. The static Decode reads records back one
 * after another until the buffer is consumed. ActorId and Sent are marked NonSerialized and are
 * not written by Encode.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Photon.Deterministic
{
    public class TickInput
    {
        [NonSerialized]
        public byte ActorId;

        [NonSerialized]
        public bool Sent;

        public byte PlayerIndex;

        public Int32 Tick;

        public byte[] Data;

        public int Size
        {
            get
            {
                // Example: 3 data bytes give 4 + 1 + 4 + 3 = 12 bytes, and null Data counts as 0.
                return 4 + 1 + 4 + DataSize;
            }
        }

        int DataSize
        {
            get
            {
                return Data?.Length ?? 0;
            }
        }

        public override string ToString()
        {
            return string.Format("[Input Tick={0} PlayerIndex={1}]", Tick, PlayerIndex);
        }

        void Encode(byte[] buffer, ref int offset)
        {
            Utils.GetBytes(Tick, buffer, ref offset);
            Utils.GetBytes(PlayerIndex, buffer, ref offset);
            Utils.GetBytes(DataSize, buffer, ref offset);
            Utils.GetBytes(Data, buffer, ref offset);
        }

        void Decode(byte[] buffer, ref int offset)
        {
            Tick = Utils.GetBytesAsInt(buffer, ref offset);
            PlayerIndex = Utils.GetBytesAsByte(buffer, ref offset);
            var size = Utils.GetBytesAsInt(buffer, ref offset);
            // Rejects a negative or oversized length before reading, so a corrupt length cannot
            // read past the end of the buffer.
            if (size < 0 || size > buffer.Length - offset)
            {
                throw new ArgumentOutOfRangeException("buffer", "Input data size does not fit in the buffer.");
            }
            Data = Utils.GetBytesAsByteArray(buffer, ref offset, size);
        }

        public static byte[] Encode(IEnumerable<TickInput> inputs)
        {
            // inputs is enumerated twice, once for sizing and once for writing, so it must yield
            // the same items both times.
            var size = inputs.Select(x => x.Size).Sum();
            var buffer = new byte[size];
            var offset = 0;

            foreach (var input in inputs)
            {
                input.Encode(buffer, ref offset);
            }

            return buffer;
        }

        public static IEnumerable<TickInput> Decode(byte[] buffer)
        {
            var inputs = new List<TickInput>();
            var offset = 0;

            // An empty buffer yields an empty list.
            while (offset < buffer.Length)
            {
                var item = new TickInput();
                item.Decode(buffer, ref offset);
                inputs.Add(item);
            }

            return inputs;
        }
    }
}
