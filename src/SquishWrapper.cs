using System;
using System.Runtime.InteropServices;


namespace VelmeRa.Graphics.SquishWrapper
{
    public enum SquishFlags
    {
        kDxt1 = (1 << 0), // Use DXT1 compression.
        kDxt3 = (1 << 1), // Use DXT3 compression.
        kDxt5 = (1 << 2), // Use DXT5 compression.
        kColourClusterFit = (1 << 3), // Use a slow but high quality colour compressor (the default).
        kColourRangeFit = (1 << 4), // Use a fast but low quality colour compressor.
        kColourMetricPerceptual = (1 << 5), // Use a perceptual metric for colour error (the default).
        kColourMetricUniform = (1 << 6), // Use a uniform metric for colour error.
        kWeightColourByAlpha = (1 << 7), // Weight the colour by alpha during cluster fit (disabled by default).
        kColourIterativeClusterFit = (1 << 8) // Use a very slow but very high quality colour compressor.
    }

    public class SquishWrapper
    {
        private static bool Is64Bit()
        {
            // Pointer size is 8 bytes only in a 64-bit process, which can load only the x64
            // library.
            return Marshal.SizeOf(IntPtr.Zero) == 8;
        }

        unsafe private static void CallCompressImage(byte[] rgba, int width, int height, byte[] blocks, int flags)
        {
            // Pinning keeps the garbage collector from moving either array while the native code
            // holds raw pointers to them.
            fixed (byte* pRgba = rgba)
            fixed (byte* pBlocks = blocks)
            {
                // The native build must match the process bitness, or loading the library fails.
                if (Is64Bit())
                {
                    SquishInterface_64.CompressImage(pRgba, width, height, pBlocks, flags);
                }
                else
                {
                    SquishInterface_32.CompressImage(pRgba, width, height, pBlocks, flags);
                }
            }
        }

        /// <summary>
        /// pixelData is expected to hold width * height RGBA pixels at 4 bytes each; its length is
        /// not checked here.
        /// </summary>
        public static byte[] CompressImage(byte[] pixelData, int width, int height, int squishFlags)
        {
            // Dimensions round up to whole 4x4 blocks, so a 10x6 image needs 3x2 blocks; with DXT5
            // that is 6 * 16 = 96 bytes.
            int blocksX = (width + 3) / 4;
            int blocksY = (height + 3) / 4;
            // DXT1 stores each 4x4 block in 8 bytes; DXT3 and DXT5 add 8 bytes of alpha, giving
            // 16. Any flags without kDxt1 are sized as 16.
            int blockSize = ((squishFlags & (int)SquishFlags.kDxt1) != 0) ? 8 : 16;
            // The native call writes into this array, so it must be sized before the call; a
            // smaller buffer would be overrun.
            byte[] blocks = new byte[blocksX * blocksY * blockSize];
            CallCompressImage(pixelData, width, height, blocks, squishFlags);

            return blocks;
        }
    
        // Raw interface to squish x86 library
        sealed class SquishInterface_32
        {
            [DllImport("squishinterface_x86.dll", EntryPoint = "CompressImage")]
            unsafe internal static extern void CompressImage(
                byte* rgba, //unsigned char* rgba,
                int width, //int width, 
                int height, //int height, 
                byte* blocks, //unsigned char* blocks, 
                int flags //int flags
                );


            [DllImport("squishinterface_x86.dll", EntryPoint = "DecompressImage")]
            unsafe internal static extern void DecompressImage(
                byte* rgba, //unsigned char* rgba,
                int width, //int width, 
                int height, //int height, 
                byte* blocks, //unsigned char* blocks, 
                int flags //int flags
                );
        }

        sealed class SquishInterface_64
        {
            [DllImport("squishinterface_x64.dll", EntryPoint = "CompressImage")]
            unsafe internal static extern void CompressImage(
                byte* rgba, //unsigned char* rgba,
                int width, //int width, 
                int height, //int height, 
                byte* blocks, //unsigned char* blocks, 
                int flags //int flags
            );


            [DllImport("squishinterface_x64.dll", EntryPoint = "DecompressImage")]
            unsafe internal static extern void DecompressImage(
                byte* rgba, //unsigned char* rgba,
                int width, //int width, 
                int height, //int height, 
                byte* blocks, //unsigned char* blocks, 
                int flags //int flags
            );
        }
    }
}
