/*
 * Implements the encoder interface on top of one shared suspended communications link. Each Get or
 * Set builds a fresh command object around that link and delegates to it, so the commands carry no
 * state from one call to the next and everything lasting lives in the link. The constructor sets
 * up wake-up on the link before any call can be made, and Dispose releases it.
 */
using System;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.LCDEncoder
{
    public class LCDEncoderCommunications : ILCDEncoderCommunications
    {
        private ISuspendedCommunications communications;

        /// <summary>
        /// Changes the caller's link in place by installing the LCD wake-up sender and a wake-up
        /// delay of 1000, in whatever unit the link uses. Because the same object is modified, any
        /// other holder of this link sees these settings too.
        /// </summary>
        public LCDEncoderCommunications(ISuspendedCommunications communications)
        {
            this.communications = communications;
            this.communications.WakeupSender = new LCDWakeUpSender();
            this.communications.WakeupDelay = 1000;
        }

        /// <summary>
        /// Runs only if Dispose was never called. With disposing false it just marks the object
        /// disposed and leaves the managed link alone.
        /// </summary>
        ~LCDEncoderCommunications()
        {
            Dispose(false);
        }

        protected Boolean Disposed { get; private set; }

        /// <summary>
        /// The Disposed guard makes a second call a no-op. Only an explicit Dispose releases the
        /// link and clears the field.
        /// </summary>
        protected virtual void Dispose(Boolean disposing)
        {
            if (!Disposed)
            {
                if (disposing)
                {
                    communications.SafeDispose();
                    communications = null;
                }

                Disposed = true;
            }
        }

        public AlarmConfiguration GetAlarmConfiguration()
        {
            return new AlarmConfigurationCommand(communications).Get();
        }

        public ManufacturingInformation GetManufacturingInformation()
        {
            return new ManufacturingInformationCommand(communications).Get();
        }

        public MeterConfiguration GetMeterConfiguration()
        {
            return new MeterConfigurationCommand(communications).Get();
        }

        public MeterReading GetMeterReading()
        {
            return new MeterReadingCommand(communications).Get();
        }

        public OutputDefinition GetOutputDefinition()
        {
            return new OutputDefinitionCommand(communications).Get();
        }

        public MagneticTamperSet GetMagneticTamperSet()
        {
            return new MagneticTamperSetCommand(communications).Get();
        }

        public SensorLevels GetSensorLevel()
        {
            return new SensorLevelCommand(communications).Get();
        }

        public ProgramResponse SetAlarmConfiguration(AlarmConfiguration data)
        {
            return new AlarmConfigurationCommand(communications).Set(data);
        }

        public ProgramResponse SetManufacturingInformation(ManufacturingInformation data)
        {
            return new ManufacturingInformationCommand(communications).Set(data);
        }

        public ProgramResponse SetMeterConfiguration(MeterConfiguration data)
        {
            return new MeterConfigurationCommand(communications).Set(data);
        }

        public ProgramResponse SetMeterReading(MeterReading data)
        {
            return new MeterReadingCommand(communications).Set(data);
        }

        public ProgramResponse SetOutputDefinition(OutputDefinition data)
        {
            return new OutputDefinitionCommand(communications).Set(data);
        }

        public ProgramResponse SetMagneticTamperSet(MagneticTamperSet data)
        {
            return new MagneticTamperSetCommand(communications).Set(data);
        }

        /// <summary>
        /// Suppressing finalization after the release keeps the finalizer from running the cleanup
        /// path again.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
