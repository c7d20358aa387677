using System;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.LCDEncoder
{
    /// <summary>
    /// Wraps a suspended link that is woken before exchanges, and builds a new command object for
    /// each call over the shared link.
    /// </summary>
    public class LCDEncoderCommunications : ILCDEncoderCommunications
    {
        private ISuspendedCommunications coms;

        public LCDEncoderCommunications(ISuspendedCommunications coms)
        {
            this.coms = coms;
            // Installs the LCD wake-up sender and a 1000 wake delay on the injected link,
            // replacing whatever the link had before.
            this.coms.WakeupSender = new LCDWakeUpSender();
            this.coms.WakeupDelay = 1000;
        }

        ~LCDEncoderCommunications()
        {
            Dispose(false);
        }

        protected Boolean Disposed { get; private set; }

        /// <summary>
        /// The link is released only on explicit Dispose; the finalizer path just marks the object
        /// disposed and never touches the managed link.
        /// </summary>
        protected virtual void Dispose(Boolean disposing)
        {
            if (!Disposed)
            {
                if (disposing)
                {
                    coms.SafeDispose();
                    // Nulling the link makes any later Get or Set fail instead of using a released
                    // link.
                    coms = null;
                }

                Disposed = true;
            }
        }

        public AlarmConfiguration GetAlarmConfiguration()
        {
            return new AlarmConfigurationCommand(coms).Get();
        }

        public ManufacturingInformation GetManufacturingInformation()
        {
            return new ManufacturingInformationCommand(coms).Get();
        }

        public MeterConfiguration GetMeterConfiguration()
        {
            return new MeterConfigurationCommand(coms).Get();
        }

        public MeterReading GetMeterReading()
        {
            return new MeterReadingCommand(coms).Get();
        }

        public OutputDefinition GetOutputDefinition()
        {
            return new OutputDefinitionCommand(coms).Get();
        }

        public MagneticTamperSet GetMagneticTamperSet()
        {
            return new MagneticTamperSetCommand(coms).Get();
        }

        public SensorLevels GetSensorLevel()
        {
            return new SensorLevelCommand(coms).Get();
        }

        public ProgramResponse SetAlarmConfiguration(AlarmConfiguration data)
        {
            return new AlarmConfigurationCommand(coms).Set(data);
        }

        public ProgramResponse SetManufacturingInformation(ManufacturingInformation data)
        {
            return new ManufacturingInformationCommand(coms).Set(data);
        }

        public ProgramResponse SetMeterConfiguration(MeterConfiguration data)
        {
            return new MeterConfigurationCommand(coms).Set(data);
        }

        public ProgramResponse SetMeterReading(MeterReading data)
        {
            return new MeterReadingCommand(coms).Set(data);
        }

        public ProgramResponse SetOutputDefinition(OutputDefinition data)
        {
            return new OutputDefinitionCommand(coms).Set(data);
        }

        public ProgramResponse SetMagneticTamperSet(MagneticTamperSet data)
        {
            return new MagneticTamperSetCommand(coms).Set(data);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
