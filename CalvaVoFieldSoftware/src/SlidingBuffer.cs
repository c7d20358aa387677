/*
 * Holds the most recently pushed bytes and drops the oldest once more than size are held. After
 * each push a caller can test whether the bytes so far end with a given marker sequence, and Flush
 * empties the buffer.
 */
using System.Collections.Generic;
using System.Linq;

namespace CalvaVo.FieldSoftware
{
    /// <summary>
    /// Keeps the last bytes pushed, up to its size.
    /// </summary>
    public class SlidingBuffer
    {
        private readonly int size;
        private readonly Queue<byte> items = new Queue<byte>();

        public SlidingBuffer(int size)
        {
            this.size = size;
        }

        public void Push(int value)
        {
            // The cast keeps only the low 8 bits, so pushing 0x1FF stores 0xFF.
            items.Enqueue((byte)value);
            if (items.Count > size)
            {
                items.Dequeue();
            }
        }

        public bool SequenceEndsWith(byte[] sequence)
        {
            return items.Count >= sequence.Length && items.Skip(items.Count - sequence.Length).SequenceEqual(sequence);
        }

        public void Flush()
        {
            items.Clear();
        }
    }
}
