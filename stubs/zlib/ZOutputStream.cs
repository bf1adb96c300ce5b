// Stand-in for ComponentAce.Compression.Libs.zlib.ZOutputStream (zlib.net, not served), as
// quarovel's Compression.cs uses it: given a level it deflates what is written into the zlib format
// (RFC 1950: header, deflate data, Adler-32); without one it inflates what is written. The work is
// done by SharpZipLib. finish() ends the stream; closing it also closes the stream written to.
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip.Compression;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

namespace ComponentAce.Compression.Libs.zlib
{
    public class ZOutputStream : Stream
    {
        readonly Stream output;
        readonly DeflaterOutputStream deflater;
        readonly Inflater inflater;
        bool closed;

        /// <summary>Deflates what is written (zlib format) at the given level (0-9).</summary>
        public ZOutputStream(Stream output, int level)
        {
            this.output = output;
            deflater = new DeflaterOutputStream(output, new Deflater(level)) { IsStreamOwner = false };
        }

        /// <summary>Inflates what is written (zlib format).</summary>
        public ZOutputStream(Stream output)
        {
            this.output = output;
            inflater = new Inflater();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (deflater != null)
            {
                deflater.Write(buffer, offset, count);
                return;
            }
            inflater.SetInput(buffer, offset, count);
            var chunk = new byte[4096];
            int n;
            while ((n = inflater.Inflate(chunk)) > 0) output.Write(chunk, 0, n);
        }

        /// <summary>Writes out what is pending; for deflating, also the last block and the Adler-32.</summary>
        public void finish()
        {
            if (deflater != null) deflater.Finish();
            output.Flush();
        }

        public override void Flush() { output.Flush(); }

        protected override void Dispose(bool disposing)
        {
            if (disposing && !closed)
            {
                closed = true;
                finish();
                output.Dispose();
            }
            base.Dispose(disposing);
        }

        public override bool CanRead { get { return false; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return !closed; } }
        public override long Length { get { throw new NotSupportedException(); } }
        public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public override int Read(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
        public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
        public override void SetLength(long value) { throw new NotSupportedException(); }
    }
}
