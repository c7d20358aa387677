/*
 * Defines the encoder operations a caller sees: seven reads and six writes, one pair per record,
 * with sensor levels read-only. Each write returns the encoder's ProgramResponse. The interface is
 * disposable so the link underneath can be released.
 */
using System;

namespace CalvaVo.FieldSoftware.LCDEncoder
{
    public interface ILCDEncoderCommunications : IDisposable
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
