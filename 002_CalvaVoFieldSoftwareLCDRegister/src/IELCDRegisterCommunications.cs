/*
 * Defines the register operations as seven getters and six setters. Every settings block has a
 * setter except sensor levels, which are only read, and each setter returns the register's
 * ProgramResponse. It extends IDisposable so the connection behind it can be released.
 */
using System;

namespace CalvaVo.FieldSoftware.LCDRegister
{
    public interface IELCDRegisterCommunications : IDisposable
    {
        AlarmConfiguration GetAlarmConfiguration();

        ManufacturingInformation GetManufacturingInformation();

        MeterConfiguration GetMeterConfiguration();

        MeterReading GetMeterReading();

        OutputDefinition GetOutputDefinition();

        MagneticTamperSet GetMagneticTamperSet();

        SensorLevels GetSensorLevel();

        ProgramResponse SetAlarmConfiguration(AlarmConfiguration data);

        ProgramResponse SetManufacturingInformation(ManufacturingInformation data);

        ProgramResponse SetMeterConfiguration(MeterConfiguration data);

        ProgramResponse SetMeterReading(MeterReading data);

        ProgramResponse SetOutputDefinition(OutputDefinition data);

        ProgramResponse SetMagneticTamperSet(MagneticTamperSet data);
    }
}
