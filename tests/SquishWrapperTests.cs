using System;
using System.Linq;
using VelmeRa.Graphics.SquishWrapper;
using Xunit;

public class SquishWrapperTests
{
    static readonly byte[] Red = { 255, 0, 0 }, Blue = { 0, 0, 255 };

    // Row-major RGBA pixels: the left 4 columns one colour, the rest another, all with one alpha.
    static byte[] Image(int width, int height, byte[] left, byte[] right, byte alpha) =>
        Enumerable.Range(0, width * height)
            .SelectMany(i => (i % width < 4 ? left : right).Append(alpha)).ToArray();

    // Asserts the colour of the first texel of the DXT colour block at offset o: its 2-bit index
    // picks an RGB565 end point or a blend of both (in thirds, or a half in DXT1's three-colour
    // mode, whose black index 3 opaque colours don't use).
    static void AssertColour(byte[] expected, byte[] blocks, int o)
    {
        int c0 = blocks[o] | blocks[o + 1] << 8, c1 = blocks[o + 2] | blocks[o + 3] << 8;
        double w = new[] { 1, 0, c0 > c1 ? 2 / 3.0 : 0.5, 1 / 3.0 }[blocks[o + 4] & 3];
        int[] Rgb(int c) => new[] { (c >> 11) * 255 / 31, (c >> 5 & 63) * 255 / 63, (c & 31) * 255 / 31 };
        int[] a = Rgb(c0), b = Rgb(c1);
        for (int k = 0; k < 3; k++)
            Assert.InRange(a[k] * w + b[k] * (1 - w), expected[k] - 8, expected[k] + 8);
    }

    [Fact]
    public void Dxt1KeepsEachBlocksColourInImageOrder()
    {
        byte[] blocks = SquishWrapper.CompressImage(Image(8, 4, Red, Blue, 255), 8, 4, (int)SquishFlags.kDxt1);

        Assert.Equal(16, blocks.Length);
        AssertColour(Red, blocks, 0);
        AssertColour(Blue, blocks, 8);
    }

    [Theory]
    [InlineData(SquishFlags.kDxt3 | SquishFlags.kColourRangeFit)]
    [InlineData(SquishFlags.kDxt5 | SquishFlags.kColourClusterFit)]
    [InlineData(SquishFlags.kDxt5 | SquishFlags.kColourIterativeClusterFit | SquishFlags.kColourMetricUniform | SquishFlags.kWeightColourByAlpha)]
    public void Dxt3AndDxt5CarryAlphaAndColour(SquishFlags flags)
    {
        byte[] blocks = SquishWrapper.CompressImage(Image(4, 4, Blue, Blue, 0x88), 4, 4, (int)flags);

        Assert.Equal(16, blocks.Length);
        if (flags.HasFlag(SquishFlags.kDxt3))
            Assert.All(blocks.Take(8), b => Assert.Equal(0x88, b)); // sixteen 4-bit alphas of 8
        else
            Assert.Equal(0x88, blocks[blocks[2] & 7]); // the first texel's index picks end point 0 or 1
        AssertColour(Blue, blocks, 8);
    }

    [Theory]
    [InlineData(SquishFlags.kDxt1, 48)]
    [InlineData(SquishFlags.kDxt5, 96)]
    public void SizeRoundsUpToWholeBlocks(SquishFlags flags, int length)
    {
        Assert.Equal(length, SquishWrapper.CompressImage(Image(10, 6, Red, Blue, 255), 10, 6, (int)flags).Length);
    }
}
