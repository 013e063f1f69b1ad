/*
 * Checks that TickInput.Encode and Decode round-trip records in order, that the encoded length is
 * the sum of each record's Size, that an empty buffer decodes to nothing, and that a corrupted
 * length makes decoding throw.
 */
using System;
using System.Linq;
using Photon.Deterministic;
using Xunit;

public class TickInputTests
{
    [Fact]
    public void EncodeThenDecodeGivesBackEveryRecord()
    {
        // Edge values: a negative tick, null Data (expected back as an empty array), a tick above
        // 65535 and player index 255.
        var inputs = new[]
        {
            new TickInput { Tick = 7, PlayerIndex = 0, Data = new byte[] { 1, 2, 3 } },
            new TickInput { Tick = -1, PlayerIndex = 1, Data = null },
            new TickInput { Tick = 300000, PlayerIndex = 255, Data = new byte[] { 9 } },
        };

        var buffer = TickInput.Encode(inputs);
        var decoded = TickInput.Decode(buffer).ToList();

        Assert.Equal(inputs.Sum(x => x.Size), buffer.Length);
        Assert.Equal(3, decoded.Count);
        for (int i = 0; i < inputs.Length; i++)
        {
            Assert.Equal(inputs[i].Tick, decoded[i].Tick);
            Assert.Equal(inputs[i].PlayerIndex, decoded[i].PlayerIndex);
            Assert.Equal(inputs[i].Data ?? new byte[0], decoded[i].Data);
        }
    }

    [Fact]
    public void EmptyBufferDecodesToNoInputs()
    {
        Assert.Empty(TickInput.Decode(new byte[0]));
    }

    [Fact]
    public void LengthRunningPastTheBufferThrows()
    {
        var buffer = TickInput.Encode(new[] { new TickInput { Tick = 1, Data = new byte[] { 1, 2 } } });
        buffer[5] = 200;

        // ToList reads the whole sequence inside the lambda, where Assert.Throws can catch the
        // exception.
        Assert.Throws<ArgumentOutOfRangeException>(() => TickInput.Decode(buffer).ToList());
    }
}
