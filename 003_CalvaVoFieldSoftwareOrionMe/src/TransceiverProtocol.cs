using System;
using System.Collections.Generic;
using System.Linq;
using CalvaVo.FieldSoftware.Communications;
using System.Threading;

namespace CalvaVo.FieldSoftware.OrionMe
{
    /// <summary>
    /// Turns the raw byte stream into parsed packets and fans each one out to registered callbacks;
    /// also sends commands and waits for their replies.
    /// </summary>
    public class TransceiverProtocol : ITransceiverProtocol, IDisposable
    {
        private IRawCommunications communications;
        private TransceiverPacketParser packetParser;

        private object callbackLocker;
        private List<Reference<Action<ParsedTransceiverReceivedPacket>>> callbacks;

        public TransceiverProtocol(IRawCommunications communications)
        {
            this.communications = communications;
            // The parser keeps partial frames between reads and calls OnPacketReceived once a
            // whole packet checks out.
            this.packetParser = new TransceiverPacketParser(OnPacketReceived);

            this.callbackLocker = new object();
            this.callbacks = new List<Reference<Action<ParsedTransceiverReceivedPacket>>>();

            // hook up the receive
            communications.DataReceived += OnDataReceived;
        }

        ~TransceiverProtocol()
        {
            Dispose(false);
        }

        protected bool Disposed { get; private set; }

        private void AddCallback(Reference<Action<ParsedTransceiverReceivedPacket>> reference)
        {
            lock (callbackLocker)
            {
                callbacks.Add(reference);
            }
        }

        /// <summary>
        /// The communications object is disposed only on an explicit Dispose, never from the
        /// finalizer, since it may already have been collected by then.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!Disposed)
            {
                if (disposing && (communications != null))
                {
                    communications.Dispose();
                    communications = null;
                }
                Disposed = true;
            }
        }

        private void OnDataReceived(object sender, EventArgs<byte[]> e)
        {
            packetParser.Process(e.Value);
        }

        protected virtual void OnPacketReceived(ParsedTransceiverReceivedPacket packet)
        {
            // we must ensure that the collection is obtained safely and quickly
            // locking is evil blah blah but we must
            List<Reference<Action<ParsedTransceiverReceivedPacket>>> callbacks = null;
            // The list is pruned and copied under the lock, and callbacks run outside it, so a
            // callback may add or remove callbacks without deadlocking or changing the list while
            // it is walked.
            lock (callbackLocker)
            {
                // remove the stale items from the original callback collection and obtain
                // a clone of the items
                this.callbacks.RemoveAll(item => item.IsStale);
                callbacks = this.callbacks.ToList();
            }

            // now out of the lock iterate our stuff
            callbacks.ForEach(item => item.Value(packet));
        }

        private void RemoveCallback(Reference<Action<ParsedTransceiverReceivedPacket>> reference)
        {
            lock (callbackLocker)
            {
                callbacks.Remove(reference);
            }
        }

        /// <summary>
        /// Runs the action on the next packet of any type, then removes itself.
        /// </summary>
        public void RegisterAutoRemoveCallback(Action<ParsedTransceiverReceivedPacket> action)
        {
            // if this is getting lost and causing problems use a strong reference
            var timeoutReference = new TimeoutReference<Action<ParsedTransceiverReceivedPacket>>();
            // The lambda captures timeoutReference so it can remove its own entry once it has
            // fired.
            timeoutReference.Value = (packet) =>
                {
                    // execute the action
                    action(packet);
                    // RemoveCallback the callback
                    RemoveCallback(timeoutReference);
                };
            AddCallback(timeoutReference);
        }

        /// <summary>
        /// Unlike the overload above, a non-matching packet leaves the callback in place; it fires
        /// once, on the first packet the filter accepts.
        /// </summary>
        public void RegisterAutoRemoveCallback(Action<ParsedTransceiverReceivedPacket> action, Func<ParsedTransceiverReceivedPacket, bool> filter)
        {
            // if this is getting lost and causing problems use a strong reference
            var timeoutReference = new TimeoutReference<Action<ParsedTransceiverReceivedPacket>>();
            timeoutReference.Value = (packet) =>
                {
                    // execute the action if the predicate returns true
                    if (filter(packet))
                    {
                        action(packet);
                        RemoveCallback(timeoutReference);
                    }
                };
            AddCallback(timeoutReference);
        }

        /// <summary>
        /// Stays registered until removed or stale, and receives every packet.
        /// </summary>
        public void RegisterCallback(Action<ParsedTransceiverReceivedPacket> action)
        {
            Reference<Action<ParsedTransceiverReceivedPacket>> reference = new Reference<Action<ParsedTransceiverReceivedPacket>>(action);
            AddCallback(reference);
        }

        public void RegisterCallback(Action<ParsedTransceiverReceivedPacket> action, Func<ParsedTransceiverReceivedPacket, bool> filter)
        {
            RegisterCallback((packet) =>
            {
                // execute the action if the predicate returns true
                if (filter(packet))
                {
                    action(packet);
                }
            });
        }

        /// <summary>
        /// Registers for the reply first, then writes, then waits up to 16 seconds; writing first
        /// could miss a quick reply.
        /// </summary>
        public ParsedTransceiverReceivedPacket SendCommand(byte[] buffer, byte expectedResponseMessageType)
        {
            ParsedTransceiverReceivedPacket receivedPacket = null;

            // wait for a packet to be received here...
            ManualResetEvent waitHandle = new ManualResetEvent(false);

            // register the callback to process the packet
            RegisterAutoRemoveCallback(
                (packet) =>
                {
                    receivedPacket = packet;
                    waitHandle.Set();
                },
                (packet) =>
                {
                    // check this is the packet we were waiting for
                    return packet.MessageType == expectedResponseMessageType;
                }
                );


            // The lock on the communications object stops writes from other callers interleaving
            // bytes with this frame.
            lock(communications.Locker)
            {
                // send the command
                communications.Write(buffer);
            }
            // wait for the response
            waitHandle.WaitOne(16000, false);

            // throw an exception if the packet was not received this is required for legacy reasons
            if (receivedPacket == null)
            {
                // No matching reply within 16 seconds throws TimeoutException, not null, which
                // callers depend on.
                throw new TimeoutException();
            }

            return receivedPacket;
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
