/*
 * Gives one entry point for talking to the register. The constructor installs an ELCDWakeUpSender
 * on the suspended communications layer. Every Get or Set method then builds a fresh command
 * object over that same layer and returns the command's result. The command objects hold nothing
 * but the layer, so the methods may be called in any order. Disposal follows the standard dispose
 * pattern and releases the layer.
 */
using System;

namespace CalvaVo.FieldSoftware.LCDRegister
{
    public class ELCDRegisterCommunications : IELCDRegisterCommunications
    {
        private Communications.ISuspendedCommunications communications;

        /// <summary>
        /// WakeupSender is set before any command can use the layer. From this point the layer is
        /// owned here and is disposed together with this object.
        /// </summary>
        public ELCDRegisterCommunications(Communications.ISuspendedCommunications communications)
        {
            this.communications = communications;
            this.communications.WakeupSender = new ELCDWakeUpSender();
        }

        /// <summary>
        /// The finalizer calls Dispose(false), which only marks the object as disposed and leaves
        /// the layer alone, since other managed objects may already have been finalized.
        /// </summary>
        ~ELCDRegisterCommunications()
        {
            this.Dispose(false);
        }

        protected bool Disposed { get; private set; }

        /// <summary>
        /// The body runs only once. With disposing true, it disposes the layer through SafeDispose
        /// and clears the field, so every Get and Set must be called before Dispose.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.Disposed)
            {
                if (disposing)
                {
                    this.communications.SafeDispose();
                    this.communications = null;
                }
                this.Disposed = true;
            }
        }

        public AlarmConfiguration GetAlarmConfiguration()
        {
            return new AlarmConfigurationCommand(this.communications).Get();
        }

        public ManufacturingInformation GetManufacturingInformation()
        {
            return new ManufacturingInformationCommand(this.communications).Get();
        }

        public MeterConfiguration GetMeterConfiguration()
        {
            return new MeterConfigurationCommand(this.communications).Get();
        }

        public MeterReading GetMeterReading()
        {
            return new MeterReadingCommand(this.communications).Get();
        }

        public OutputDefinition GetOutputDefinition()
        {
            return new OutputDefinitionCommand(this.communications).Get();
        }

        public MagneticTamperSet GetMagneticTamperSet()
        {
            return new MagneticTamperSetCommand(this.communications).Get();
        }

        public SensorLevels GetSensorLevel()
        {
            return new SensorLevelCommand(this.communications).Get();
        }

        public ProgramResponse SetAlarmConfiguration(AlarmConfiguration data)
        {
            return new AlarmConfigurationCommand(this.communications).Set(data);
        }

        public ProgramResponse SetManufacturingInformation(ManufacturingInformation data)
        {
            return new ManufacturingInformationCommand(this.communications).Set(data);
        }

        public ProgramResponse SetMeterConfiguration(MeterConfiguration data)
        {
            return new MeterConfigurationCommand(this.communications).Set(data);
        }

        public ProgramResponse SetMeterReading(MeterReading data)
        {
            return new MeterReadingCommand(this.communications).Set(data);
        }

        public ProgramResponse SetOutputDefinition(OutputDefinition data)
        {
            return new OutputDefinitionCommand(this.communications).Set(data);
        }

        public ProgramResponse SetMagneticTamperSet(MagneticTamperSet data)
        {
            return new MagneticTamperSetCommand(this.communications).Set(data);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
