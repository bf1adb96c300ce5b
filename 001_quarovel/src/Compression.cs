/*
 * Compresses and decompresses whole byte arrays in memory through the zlib port's ZOutputStream,
 * feeding the input through CopyStream. The two methods differ only in the constructor: passing a
 * level (4) makes the stream deflate, and passing no level makes it inflate.
 */
using System.IO;
using ComponentAce.Compression.Libs.zlib;

namespace quarovel
{
    /// <summary>
    /// helper class to access ZLib DLL functions
    /// </summary>
    class Compression
    {
        public static void CopyStream(Stream input, Stream output)
        {
            // Copies in 2000-byte chunks until Read returns 0, then flushes; neither stream is
            // closed here.
            var buffer = new byte[2000];
            int len;

            while ((len = input.Read(buffer, 0, 2000)) > 0)
                output.Write(buffer, 0, len);
            output.Flush();
        }

        public static void CompressData(byte[] inData, out byte[] outData)
        {
            using (var outMemoryStream = new MemoryStream())
            using (var outZStream = new ZOutputStream(outMemoryStream, 4))
            using (Stream inMemoryStream = new MemoryStream(inData))
            {
                CopyStream(inMemoryStream, outZStream);
                // finish writes the remaining buffered data before ToArray reads the result.
                outZStream.finish();
                outData = outMemoryStream.ToArray();
            }
        }

        public static void DecompressData(byte[] inData, out byte[] outData)
        {
            using (var outMemoryStream = new MemoryStream())
            using (var outZStream = new ZOutputStream(outMemoryStream))
            using (Stream inMemoryStream = new MemoryStream(inData))
            {
                CopyStream(inMemoryStream, outZStream);
                outZStream.finish();
                outData = outMemoryStream.ToArray();
            }
        }
    }
}
