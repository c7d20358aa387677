/*
 * Exposes RF endpoint operations over a transceiver protocol, which it owns and disposes.
 * Construction immediately sends a channel setup command. Every operation comes in two forms: a
 * blocking one that runs the matching command, returns null when the command yields no packet and
 * otherwise extracts one field, and one that passes that field to a callback when the reply
 * arrives. Each call creates a new command object, so no per-call state is kept here.
 */
using System;
using CalvaVo.FieldSoftware.OrionMe.TransceiverCommands;
using CalvaVo.FieldSoftware.OrionMe.OrionMeRFCommands;

namespace CalvaVo.FieldSoftware.OrionMe
{
    public class OrionMeRFCommunications : IOrionMeRFCommunications, IDisposable
    {
        private ITransceiverProtocol protocol;

        public OrionMeRFCommunications(ITransceiverProtocol protocol)
        {
            this.protocol = protocol;
            // With TransceiverProtocol, SetupChannels blocks until a 0xfe reply arrives and throws
            // TimeoutException after 16 seconds without one, so the constructor can throw.
            new TransceiverCommands.ChannelSetupCommand(protocol).SetupChannels();
        }

        /// <summary>
        /// Passes false so the protocol, which may already have been finalized, is not touched from
        /// the finalizer.
        /// </summary>
        ~OrionMeRFCommunications()
        {
            Dispose(false);
        }

        /// <summary>
        /// The Disposed flag makes repeat calls do nothing; the protocol is released only on an
        /// explicit Dispose.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!Disposed)
            {
                if (disposing)
                {
                    protocol.SafeDispose();
                }
                Disposed = true;
            }
        }

        protected bool Disposed { get; private set; }

        /// <summary>
        /// Returns null when no calibration packet comes back, otherwise the packet's Calibration
        /// byte.
        /// </summary>
        public byte? GetCalibration(UInt32 serialNumber)
        {
            byte? calibration = null;
            var packet = new CalibrationCommand(protocol).Get(serialNumber);
            if (packet != null)
            {
                calibration = packet.Calibration;
            }
            return calibration;
        }

        /// <summary>
        /// The callback gets only the calibration byte; the lambda reads it from the packet, so the
        /// packet passed in must not be null.
        /// </summary>
        public void GetCalibration(UInt32 serialNumber, Action<byte> callback)
        {
            new CalibrationCommand(protocol).Get(serialNumber, (packet) => { callback(packet.Calibration); });
        }


        /// <summary>
        /// The blocking ExtendedStatusCommand.Get waits up to 16 seconds and gives null on timeout,
        /// which becomes a null Status; a missing 0xfe acknowledgement instead ends in
        /// TimeoutException from SendCommand.
        /// </summary>
        public Status GetExtendedStatus(UInt32 serialNumber)
        {
            Status status = null;
            var packet = new ExtendedStatusCommand(protocol).Get(serialNumber);
            if (packet != null)
            {
                status = packet.Status;
            }
            return status;
        }

        public void GetExtendedStatus(UInt32 serialNumber, Action<Status> callback)
        {
            // Reading packet.Status requires the matched reply to be an
            // ExtendedStatusReceivedPacket, since the command passes on the result of an as-cast.
            new ExtendedStatusCommand(protocol).Get(serialNumber, (packet) => { callback(packet.Status); });
        }

        public FixedConfiguration GetFixedConfiguration(UInt32 serialNumber)
        {
            FixedConfiguration config = null;
            var packet = new FixedConfigurationCommand(protocol).Get(serialNumber);
            if (packet != null)
            {
                config = packet.FixedConfiguration;
            }
            return config;
        }

        public void GetFixedConfiguration(UInt32 serialNumber, Action<FixedConfiguration> callback)
        {
            new FixedConfigurationCommand(protocol).Get(serialNumber, (packet) => { callback(packet.FixedConfiguration); });
        }

        /// <summary>
        /// Results come from FlowRateStudyCommand.GetResults; null means no result packet came
        /// back.
        /// </summary>
        public FlowRateResults GetFlowRateStudyResults(UInt32 serialNumber)
        {
            FlowRateResults study = null;
            var packet = new FlowRateStudyCommand(protocol).GetResults(serialNumber);
            if (packet != null)
            {
                study = packet.FlowRateResults;
            }
            return study;
        }

        public void GetFlowRateStudyResults(UInt32 serialNumber, Action<FlowRateResults> callback)
        {
            new FlowRateStudyCommand(protocol).GetResults(serialNumber, (packet) => { callback(packet.FlowRateResults); });
        }

        public MobileConfiguration GetMobileConfiguration(UInt32 serialNumber)
        {
            MobileConfiguration config = null;
            var packet = new MobileConfigurationCommand(protocol).Get(serialNumber);
            if (packet != null)
            {
                config = packet.MobileConfiguration;
            }
            return config;
        }

        public void GetMobileConfiguration(UInt32 serialNumber, Action<MobileConfiguration> callback)
        {
            new MobileConfigurationCommand(protocol).Get(serialNumber, (packet) => { callback(packet.MobileConfiguration); });
        }

        public FirmwareVersion GetVersion(UInt32 serialNumber)
        {
            FirmwareVersion version = null;
            var packet = new FirmwareVersionCommand(protocol).GetVersion(serialNumber);
            if (packet != null)
            {
                version = packet.Version;
            }
            return version;
        }

        public void GetVersion(UInt32 serialNumber, Action<FirmwareVersion> callback)
        {
            new FirmwareVersionCommand(protocol).GetVersion(serialNumber, (packet) => { callback(packet.Version); });
        }

        /// <summary>
        /// Returns the calibration value carried by the reply packet, which may differ from the
        /// requested one, or null without a reply.
        /// </summary>
        public byte? SetCalibration(UInt32 serialNumber, byte calibration)
        {
            byte? setCalibration = null;
            var packet = new CalibrationCommand(protocol).Set(serialNumber, calibration);
            if (packet != null)
            { 
                setCalibration=packet.Calibration;   
            }
            return setCalibration;     
        }

        public void SetCalibration(UInt32 serialNumber, byte calibration, Action<byte> callback)
        {
            new CalibrationCommand(protocol).Set(serialNumber, calibration, (packet) => { callback(packet.Calibration); });
        }

        /// <summary>
        /// Returns the configuration read from the reply, not the argument passed in, or null when
        /// the command yields no packet.
        /// </summary>
        public FixedConfiguration SetFixedConfiguration(UInt32 serialNumber, FixedConfiguration configuration)
        {
            FixedConfiguration setConfig = null;
            var packet = new FixedConfigurationCommand(protocol).Set(serialNumber, configuration);
            if (packet != null)
            {
                setConfig = packet.FixedConfiguration;
            }
            return setConfig;
        }

        public void SetFixedConfiguration(UInt32 serialNumber, FixedConfiguration configuration, Action<FixedConfiguration> callback)
        {
            new FixedConfigurationCommand(protocol).Set(serialNumber, configuration, (packet) => { callback(packet.FixedConfiguration); });
        }

        public MobileConfiguration SetMobileConfiguration(UInt32 serialNumber, MobileConfiguration configuration)
        {
            MobileConfiguration setConfig = null;
            var packet = new MobileConfigurationCommand(protocol).Set(serialNumber, configuration);
            if (packet != null)
            {
                setConfig = packet.MobileConfiguration;
            }
            return setConfig;
        }

        public void SetMobileConfiguration(UInt32 serialNumber, MobileConfiguration configuration, Action<MobileConfiguration> callback)
        {
            new MobileConfigurationCommand(protocol).Set(serialNumber, configuration, (packet) => { callback(packet.MobileConfiguration); });
        }

        /// <summary>
        /// The nullable result separates no reply (null) from an acknowledgement value the device
        /// sent.
        /// </summary>
        public AcknowledgementResponse? StartFlowRateStudy(UInt32 serialNumber)
        {
            AcknowledgementResponse? response = null;
            var packet = new FlowRateStudyCommand(protocol).Start(serialNumber);
            if (packet != null)
            {
                response = packet.Response;
            }
            return response;
        }

        public void StartFlowRateStudy(UInt32 serialNumber, Action<AcknowledgementResponse> callback)
        {
            new FlowRateStudyCommand(protocol).Start(serialNumber, (packet) => { callback(packet.Response); });
        }

        /// <summary>
        /// Disposes the owned protocol and suppresses the finalizer, since nothing remains for it
        /// to release.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
