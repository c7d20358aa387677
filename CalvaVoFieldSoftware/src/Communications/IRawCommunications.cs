using System;

namespace CalvaVo.FieldSoftware.Communications
{
    /// <summary>
    /// A byte link to a device. Reads throw TimeoutException when the device stays silent; Locker
    /// is held across a request and its reply.
    /// </summary>
    public interface IRawCommunications : IDisposable
    {
        event EventHandler<EventArgs<byte[]>> DataReceived;

        object Locker { get; }

        void Write(byte[] data);

        int ReadByte();

        int Read(byte[] buffer, int offset, int count);
    }
}
