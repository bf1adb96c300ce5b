/*
 * A bounded blocking queue of objects over a fixed ring of slots, shared by producer and consumer
 * threads. Writers wait on a free-slot semaphore and readers on a filled-slot semaphore. A binary
 * semaphore guards the array and both indices. As a result, a full buffer blocks writes and an
 * empty one blocks reads; with size 4, a fifth write blocks until one read happens.
 */
using System.Threading;

namespace CortexUtility
{
    public class Cirbuffer
    {
        readonly int _buffsize;
        readonly Semaphore _semlock;
        readonly Semaphore _readslotsem;
        readonly Semaphore _writeslotsem;
        readonly object[] _buffobjects;
        int _writeIndex;
        int _readIndex;
    
        public Cirbuffer(int size)
        {
            _buffsize = size;
            _semlock = new Semaphore(1, 1);
            _writeslotsem = new Semaphore(_buffsize, _buffsize);
            _readslotsem = new Semaphore(0, _buffsize);
            _buffobjects = new object[_buffsize];
            _writeIndex = 0;
            _readIndex = 0;
        }

        private void increment_write_index()
        {
            if (_buffsize > 0)
            {
                _writeIndex = (_writeIndex + 1) % _buffsize;
            }
        }

        private void increment_read_index()
        {
            if (_buffsize > 0)
            {
                _readIndex = (_readIndex + 1) % _buffsize;
            }
        }

        public void write_to_buffer(object cyfvData)
        {
            _writeslotsem.WaitOne();
            _semlock.WaitOne();

            _buffobjects[_writeIndex] = cyfvData;
            increment_write_index();

            _semlock.Release();
            // Signalled only after the slot is stored and the lock released, so a reader woken by
            // it always finds the item.
            _readslotsem.Release();
        }

        public object read_from_buffer()
        {
            _readslotsem.WaitOne();
            _semlock.WaitOne();

            var obj = _buffobjects[_readIndex];
            increment_read_index();

            _semlock.Release();
            // Freeing the slot after the read lets exactly one blocked writer proceed.
            _writeslotsem.Release();

            return obj;
        }
    }
}
