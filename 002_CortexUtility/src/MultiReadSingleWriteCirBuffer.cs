/*
 * A ring of object slots that one writer fills while any number of readers follow, each keeping
 * its own position in a ref int. Writes take a binary semaphore and never wait for readers. A read
 * spins until its position differs from the write index, then returns that slot and advances the
 * position modulo the size.
 */
using System.Threading;

namespace CortexUtility
{
    public class MultiReadSingleWriteCirBuffer
    {
        readonly int _buffsize;
        readonly Semaphore _semlock;
        readonly object[] _buffobjects;
        int _writeIndex;

        public MultiReadSingleWriteCirBuffer(int size)
        {
            _buffsize = size;
            _semlock = new Semaphore(1, 1);
            _buffobjects = new object[_buffsize];
            _writeIndex = 0;
        }

        private void increment_write_index()
        {
            _writeIndex = (_writeIndex + 1) % _buffsize;
        }

        private void increment_read_index(ref int readIndex)
        {
            readIndex = (readIndex + 1) % _buffsize;
        }

        public void write_to_buffer(object cyfvData)
        {
            _semlock.WaitOne();
            _buffobjects[_writeIndex] = cyfvData;
            increment_write_index();
            _semlock.Release();
        }

        public object read_from_buffer(ref int readIndex)
        {
            while (readIndex == _writeIndex)
                ;

            var obj = _buffobjects[readIndex];
            increment_read_index(ref readIndex);

            return obj;
        }
    }
}
