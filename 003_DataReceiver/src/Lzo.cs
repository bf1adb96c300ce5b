/*
 * Wraps a native LZO library for block compression: the static constructor initialises the library
 * once, and each instance passes its own scratch buffer to the native compress and decompress
 * calls. Compress appends the original length as a 4-byte trailer after the compressed bytes.
 * Decompress reads that trailer to size its output, so each method expects the other's format.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace DataReceiver
{
    public class Lzo
    {
        private static readonly TraceSwitch TraceSwitch;

        [DllImport("lzo.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int __lzo_init3();
        [DllImport("lzo.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr lzo_version_string();
        [DllImport("lzo.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr lzo_version_date();
        [DllImport("lzo.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int lzo1z_1_compress(byte[] src, int srcLen, byte[] dst, ref int dstLen, byte[] wrkmem);
        [DllImport("lzo.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int lzo1z_decompress(byte[] src, int srcLen, byte[] dst, ref int dstLen, byte[] wrkmem);

        /// <summary>
        /// Runs once, before the type is first used. A non-zero init result throws here, and every
        /// later use of Lzo then fails with a TypeInitializationException.
        /// </summary>
        static Lzo()
        {
            TraceSwitch = new TraceSwitch("nseparser", "Switch for tracing of the LZO-Class");

            int Result = __lzo_init3();
            if (Result != 0)
                throw new Exception("Initialization of LZO failed !");
        }

        private byte[] _workMemory = new byte[65536 * 7];

        public Lzo()
        { }

        public string Version
        {
            get { return Marshal.PtrToStringAnsi(lzo_version_string()); }
        }

        public string VersionDate
        {
            get { return Marshal.PtrToStringAnsi(lzo_version_date()); }
        }

        public byte[] Compress(byte[] src)
        {
            if (TraceSwitch.TraceVerbose)
                Debug.WriteLine("Call lzo1x_1_compress (" + src.Length + ")", "nseparser");

            // This leaves room for input that does not compress: 1000 source bytes get 1000 + 15 +
            // 23 = 1038 bytes.
            byte[] dst = new byte[src.Length + src.Length / 64 + 16 + 3 + 4];
            int dstLen = 0;

            lzo1z_1_compress(src, src.Length, dst, ref dstLen, _workMemory);

            if (TraceSwitch.TraceVerbose)
                Debug.WriteLine("Result from lzo1x_1_compress (" + dstLen + ")", "nseparser");

            // The result is the compressed bytes followed by a 4-byte trailer holding src.Length
            // in machine byte order, which Decompress reads back.
            byte[] RetVal = new byte[dstLen + 4];
            Array.Copy(dst, 0, RetVal, 0, dstLen);

            byte[] srcLen = BitConverter.GetBytes(src.Length);
            Array.Copy(srcLen, 0, RetVal, dstLen, 4);

            return RetVal;
        }

        public byte[] Decompress(byte[] src)
        {
            if (TraceSwitch.TraceVerbose)
                Debug.WriteLine("Call lzo1x_decompress (" + src.Length + ")", "nseparser");

            // The last 4 bytes are the trailer that Compress wrote. They set the output size and
            // are left out of the compressed length passed below.
            Int32 dstLen = BitConverter.ToInt32(src, src.Length - 4);
            byte[] result = new byte[dstLen];

            int newLen = dstLen;

            if (lzo1z_decompress(src, src.Length - 4, result, ref newLen, _workMemory) != 0)
                throw new Exception("Decompression with LZO failed !");
            // newLen goes in as the buffer capacity and comes back as the number of bytes actually
            // written, and the array is trimmed to that.
            Array.Resize(ref result, newLen);

            if (TraceSwitch.TraceVerbose)
                Debug.WriteLine("Result from lzo1x_decompress (" + result.Length + ")", "nseparser");

            return result;
        }
    }
}
