using System;
using System.Collections.Generic;
using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.OrionMe.IRCommands;

namespace CalvaVo.FieldSoftware.OrionMe
{
    /// <summary>
    ///  Provides APIs to communicate with an Orion ME Pro/Core via IR.
    /// </summary>
    public class OrionMeIRCommunications : IOrionMeIRCommunications, IDisposable
    {
        /// <summary>
        /// Owned by this instance; Dispose(true) disposes it and clears the field, so no command
        /// may be issued afterwards.
        /// </summary>
        private ISuspendedCommunications comLayer;

        /// <summary>
        ///  Initializes a new instance of the <see cref="OrionMeIRCommunications"/> class.
        /// </summary>
        /// <param name="comLayer">The low level Orion communications layer.</param>
        public OrionMeIRCommunications(ISuspendedCommunications comLayer)
        {
            this.comLayer = comLayer;
            // Replaces whatever wakeup sender the layer had, so every command sent through this
            // layer uses the Orion ME wakeup sequence.
            this.comLayer.WakeupSender = new OrionMeWakeUpSender();
        }

        #region IDisposable Members
        
        /// <summary>
        ///  Finalizes an instance of the <see cref="OrionMeIRCommunications"/> class.
        ///  This destructor will run only if the Dispose method does not get called.
        /// </summary>
        ~OrionMeIRCommunications()
        {
            // Only unmanaged cleanup is allowed here; the communications layer may already have
            // been finalized, so it is left alone.
            Dispose(false);
        }

        /// <summary>
        ///  Releases all resources used by this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // The finalizer would only repeat a dispose that has already run, so it is suppressed.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        ///  Releases unmanaged and - optionally - managed resources. 
        /// </summary>
        /// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Guards against a second dispose, which would otherwise call SafeDispose on a null
            // field.
            if (!this.Disposed)
            {
                if (disposing)
                {
                    // Managed cleanup happens only on an explicit Dispose, never from the
                    // finalizer.
                    this.comLayer.SafeDispose();
                    this.comLayer = null;
                }

                // Set on both paths, so a finalizer that runs after an explicit Dispose does
                // nothing.
                this.Disposed = true;
            }
        }

        /// <summary>
        ///  Gets a value indicating whether this <see cref="OrionMeIRCommunications"/> has already been disposed.
        /// </summary>
        protected bool Disposed
        {
            get;
            private set;
        }
        
        #endregion

        #region IOrionMe Members

        /// <summary>
        ///  Enter into bootloading mode.
        /// </summary>
        /// <param name="fileSize">Size of the file.</param>
        /// <param name="password">The bootload password.</param>
        /// <param name="version">The version of the program being loaded.</param>
        /// <param name="fileChecksum">The checksum of the file.</param>
        /// <returns>Response from the OrionMe.</returns>
        public SetResponse BootloadEnter(ushort fileSize, uint password, ushort version, uint fileChecksum)
        {
            // Each call builds a new command object on the shared layer; commands hold no state
            // between calls, so entering bootload and programming blocks can use separate
            // instances.
            var command = new BootloadEndpointCommand(comLayer);
            return command.Enter(fileSize, password, version, fileChecksum);
        }

        /// <summary>
        ///  Get the endpoints ADE scan interval in seconds.
        /// </summary>
        /// <returns>The endpoints ADE scan interval.</returns>
        public ushort GetADEScanInterval()
        {
            var command = new ADEScanIntervalCommand(comLayer);
            return command.Get();
        }

        /// <summary>
        ///  Get the endpoints assigned endpoints.
        /// </summary>
        /// <returns>The endpoints assigned endpoints.</returns>
        public IList<uint> GetAssignedEndpoints()
        {
            var command = new AssignedEndpointsCommand(comLayer);
            return command.Get();
        }

        /// <summary>
        ///  Gets the endpoint's current reading.
        /// </summary>
        /// <param name="unit">The measurement unit the reading should be in.</param>
        /// <returns>The endpoints current reading in the unit provided.</returns>
        public uint GetCurrentReading(Unit unit)
        {
            var command = new CurrentReadingCommand(comLayer);
            return command.Get(unit);
        }

        /// <summary>
        ///  Get the endpoint's current time.
        /// </summary>
        /// <returns>The endpoints current time.</returns>
        public DateTime GetCurrentTime()
        {
            var command = new CurrentTimeCommand(comLayer);
            return command.Get();
        }

        /// <summary>
        ///  Gets the endpoint's extended status.
        /// </summary>
        /// <param name="unit">The unit whose serial number should be used.</param>
        /// <returns>A Status that contains all of the relevant information.</returns>
        public Status GetExtendedStatus(Unit unit)
        {
            var command = new ExtendedStatusCommand(comLayer);
            return command.Get(unit);
        }

        /// <summary>
        ///  Get the endpoint's firmware version.
        /// </summary>
        /// <returns>The endpoints firmware version.</returns>
        public FirmwareVersion GetFirmwareVersion()
        {
            var command = new FirmwareVersionCommand(comLayer);
            return command.Get();
        }

        /// <summary>
        ///  Get the endpoints fixed power level.
        /// </summary>
        /// <returns>The endpoints fixed power level.</returns>
        public byte GetFixedPowerLevel()
        {
            var command = new FixedPowerLevelCommand(comLayer);
            return command.Get();
        }

        /// <summary>
        ///  Get the endpoints frequency calibration.
        /// </summary>
        /// <remarks>
        ///  Frequency inaccuracy in the IF (400 kHz) and RF (908.42 MHz) is converted to an
        ///  8-bit signed ADC value which is directly added to the CFOFFSET0 (IF) value and CFOFFSET1
        ///  (RF) value in order to correct or calibrate the frequency.
        ///  The step size for this calibration is –2,000 Hz/bit in the IF (400 kHz) and +5,500 Hz/bit
        ///  in the RF (908.42 MHz). Thus, to make a total calibration range of ±254,000 Hz in the
        ///  IF and ±699,500 Hz in the RF, the minimum step size will be 2,000 Hz for the IF and 5,500
        ///  Hz for the RF. However, the step size will increase in small increments as the absolute
        ///  value of the ADC increases.
        /// </remarks>
        /// <returns>The endpoints frequency calibration.</returns>
        public byte GetFrequencyCalibration()
        {
            var command = new FrequencyCalibrationCommand(comLayer);
            return command.Get();
        }

        /// <summary>
        ///  Get the endpoints mobile power level.
        /// </summary>
        /// <returns>The endpoints mobile power level.</returns>
        public byte GetMobilePowerLevel()
        {
            var command = new MobilePowerLevelCommand(comLayer);
            return command.Get();
        }

        /// <summary>
        ///  Get the endpoints mobile schedule (only valid on ertMOBILE-configured endpoints).
        /// </summary>
        /// <returns>The endpoints mobile schedule.</returns>
        public MobileScheduleData GetMobileSchedule()
        {
            var command = new MobileScheduleCommand(comLayer);
            return command.Get();
        }

        /// <summary>
        ///  Get the endpoints time synced reading (only valid on mobile configured and time synced endpoints).
        /// </summary>
        /// <param name="unit">The measurement unit the reading should be in.</param>
        /// <returns>The endpoints mobile time synced reading in the unit provided.</returns>
        public uint GetMobileTimeSyncedReading(Unit unit)
        {
            var command = new MobileTimeSyncedReadingCommand(comLayer);
            return command.Get(unit);
        }

        /// <summary>
        ///  Get the endpoints mobile transmit mode (only valid on ertMOBILE-configured endpoints).
        /// </summary>
        /// <returns>The endpoints mobile transmit mode.</returns>
        public TransmitModeData GetMobileTransmitMode()
        {
            var command = new MobileTransmitModeCommand(comLayer);
            return command.Get();
        }
        /// <summary>
        ///  Get the endpoints narrowband power level.
        /// </summary>
        /// <returns>The endpoints narrowband power level.</returns>
        public byte GetNarrowbandPowerLevel()
        {
            var command = new NarrowbandPowerLevelCommand(comLayer);
            return command.Get();
        }

        /// <summary>
        ///  Retrieves the endpoint's serial number.
        /// </summary>
        /// <param name="unit">The unit whose serial number should be used.</param>
        /// <returns>a 32 bit unsigned integer of the endpoint's serial number.</returns>
        public uint GetSerialNumber(Unit unit)
        {
            var command = new SerialNumberCommand(comLayer);
            return command.Get(unit);
        }

        /// <summary>
        ///  Gets the endpoints transmit timeslot, seconds between consecutive transmissions.
        /// </summary>
        /// <returns><see cref="ushort"/> with the number of seconds between consecutive transmissions.</returns>
        /// <value>
        ///  A value of 0 indicates the transmit timeslot HAS NOT been determined. A value between
        ///  1 and 54,000 represents the number of seconds between consecutive IR transmissions.
        /// </value>
        public ushort GetTransmitTimeSlot()
        {
            var command = new TransmitTimeSlotCommand(comLayer);
            return command.Get();
        }

        /// <summary>
        ///  Gets the endpoints profiling interval.
        /// </summary>
        /// <returns><see cref="byte"/> value of recording interval.</returns>
        public byte GetProfileInterval()
        {
            var command = new ProfileIntervalCommand(comLayer);
            return command.Get();
        }

        /// <summary>
        ///  Program a block of data.
        /// </summary>
        /// <param name="data">The data to be programmed.</param>
        /// <returns>Response from an <see cref="OrionMe"/>.</returns>
        public SetResponse ProgramBlock(byte[] data)
        {
            // Uses the same command type as BootloadEnter; blocks are expected only after a
            // successful enter on the same link.
            var command = new BootloadEndpointCommand(comLayer);
            return command.ProgramBlock(data);
        }

        /// <summary>
        ///  Gets the endpoint's operating mode
        /// </summary>
        /// <returns><see cref="OperatingMode"/></returns>
        public OperatingMode GetOperatingMode()
        {
            var command = new OperatingModeCommand(comLayer);
            return command.Get();
        }

        /// <summary>
        ///  Gets the repeater's operational mode
        /// </summary>
        /// <returns><see cref="RepeaterOperationalMode"/></returns>
        public RepeaterOperationalMode GetRepeaterOperationalMode()
        {
            var command = new RepeaterOperationalModeCommand(comLayer);
            return command.Get();
        }

        /// <summary>
        ///  Sets the endpoints ADE scan interval.
        /// </summary>
        /// <param name="interval">The interval in seconds.</param>
        /// <returns><see cref="SetResponse"/> indicating success or failure.</returns>
        public SetResponse SetADEScanInterval(ushort interval)
        {
            var command = new ADEScanIntervalCommand(comLayer);
            return command.Set(interval);
        }

        /// <summary>
        ///  Sets the endpoints assigned endpoints, up to 250 in a repeater.
        /// </summary>
        /// <param name="endpoints">Array of endpoint IDs to store in the repeaters internal table.</param>
        /// <returns><see cref="SetResponse"/> indicating success or failure.</returns>
        /// <remarks>
        ///  Applies only to an endpoint in repeater mode. For future expansion, this function call
        ///  can set up to 2,000 endpoint IDs in the endpoint's EEPROM. However, only the Orion
        ///  ME repeater can respond to 250 or fewer assigned endpoint IDs.
        /// </remarks>
        public SetResponse SetAssignedEndpoints(IList<uint> endpoints)
        {
            var command = new AssignedEndpointsCommand(comLayer);
            return command.Set(endpoints);
        }

        /// <summary>
        ///  Sets the endpoint's current reading.
        /// </summary>
        /// <param name="unit">The unit of measure(cf, gal, pulse, etc.) the reading is in.</param>
        /// <param name="curentReading">The reading the endpoint should have.</param>
        /// <returns><see cref="SetResponse"/> indicating success or failure.</returns>
        public SetResponse SetCurrentReading(Unit unit, uint curentReading)
        {
            var command = new CurrentReadingCommand(comLayer);
            return command.Set(unit, curentReading);
        }

        /// <summary>
        ///  Sets the endpoints current time.
        /// </summary>
        /// <param name="time">The new time the endpoint should have.</param>
        /// <returns><see cref="SetResponse"/> indicating success or failure.</returns>
        public SetResponse SetCurrentTime(DateTime time)
        {
            var command = new CurrentTimeCommand(comLayer);
            return command.Set(time);
        }

        /// <summary>
        ///  Sets the endpoint's extended status.
        /// </summary>
        /// <param name="data">The data to be set.</param>
        /// <param name="unit">The unit whose status is being set.</param>
        /// <returns><see cref="SetResponse"/> indicating success or failure.</returns>
        public SetResponse SetExtendedStatus(Status data, Unit unit)
        {
            var command = new ExtendedStatusCommand(comLayer);
            return command.Set(data, unit);
        }

        /// <summary>
        ///  Sets the endpoint's fixed power level.
        /// </summary>
        /// <param name="value">Value between 0 and 6, where 0 is high and 6 is low.</param>
        /// <returns><see cref="SetResponse"/> indicating success or failure.</returns>
        /// <remarks>
        ///  Orion ILS has 7 discrete power levels to which a server can adjust the power output of
        ///  the ILS for anti-tow security. Setting the fixed power level with this function call is
        ///  only applicable to ILS configured endpoints.
        /// </remarks>
        public SetResponse SetFixedPowerLevel(byte value)
        {
            // The value is passed through unchecked; the documented 0 to 6 range is not enforced
            // here.
            return new FixedPowerLevelCommand(comLayer).Set(value);
        }

        /// <summary>
        ///  Sets the endpoint's frequency calibration.
        /// </summary>
        /// <param name="value">Value between -128 and 127.</param>
        /// <returns><see cref="SetResponse"/> indicating success or failure.</returns>
        /// <remarks>
        ///  Frequency inaccuracy in the IF (400 kHz) and RF (908.42 MHz) is converted to an
        ///  8-bit signed ADC value which is directly added to the CFOFFSET0 (IF) value and CFO-
        ///  FFSET1 (RF) value in order to correct or calibrate the frequency.
        ///  The step size for this calibration is –2,000 Hz/bit in the IF (400 kHz) and +5,500 Hz/bit
        ///  in the RF (908.42 MHz). Thus, to make a total calibration range of ±254,000 Hz in the
        ///  IF and ±699,500 Hz in the RF, the minimum step size will be 2,000 Hz for the IF and
        ///  5,500 Hz for the RF. However, the step size will increase in small increments as the
        ///  absolute value of the ADC increases.
        /// </remarks>
        public SetResponse SetFrequencyCalibration(byte value)
        {
            // The byte carries a signed value from -128 to 127, so a negative calibration must be
            // cast to byte in two's complement before the call (-1 becomes 0xFF).
            return new FrequencyCalibrationCommand(comLayer).Set(value);
        }

        /// <summary>
        ///  Sets the endpoint's mobile power level.
        /// </summary>
        /// <param name="value">Value between 0 and 6, where 0 is high and 6 is low.</param>
        /// <returns><see cref="SetResponse"/> indicating success or failure.</returns>
        /// <remarks>
        ///  Orion ILS has 7 discrete power levels to which a server can adjust the power output of
        ///  the ILS for anti-tow security. The command “Set Mobile Power Level (command
        ///  code 0x0501)” is only applicable for mobile-configured endpoints and updates the mobile
        ///  power level in volatile memory. It must be used in conjunction with “Set Operating
        ///  Mode (command code 0x0400). Each operating mode has its own power level, but
        ///  that power is only stored into the appropriate operating mode before going to sleep.
        ///  This means that the endpoint will only return to its previous power level if it was
        ///  programmed with GridSTREAM or its the wakeup mode.
        /// </remarks>
        public SetResponse SetMobilePowerLevel(byte value)
        {
            return new MobilePowerLevelCommand(comLayer).Set(value);
        }

        /// <summary>
        ///  Sets the endpoint's mobile schedule.
        /// </summary>
        /// <param name="data">The enpdoint's mobile schedule.</param>
        /// <returns><see cref="SetResponse"/> indicating success or failure.</returns>
        public SetResponse SetMobileSchedule(MobileScheduleData data)
        {
            return new MobileScheduleCommand(comLayer).Set(data);
        }

        /// <summary>
        ///  Sets the endpoint's mobile transmit mode.
        /// </summary>
        /// <param name="value">The enpdoint's mobile transmit mode.</param>
        /// <returns><see cref="SetResponse"/> indicating success or failure.</returns>
        public SetResponse SetMobileTransmitMode(TransmitModeData value)
        {
            return new MobileTransmitModeCommand(comLayer).Set(value);
        }

        /// <summary>
        ///  Sets the endpoints narrowband power level.
        /// </summary>
        /// <param name="value">Value between 0 and 6, where 0 is high and 6 is low.</param>
        /// <returns><see cref="SetResponse"/> indicating success or failure.</returns>
        /// <remarks>
        ///  Note that narrowband configured IR endpoints only have two discrete power levels.
        ///  Use this function call to set that power level. 0 = Low power; 1 = High power.
        /// </remarks>
        public SetResponse SetNarrowbandPowerLevel(byte value)
        {
            // Same byte type as the other power levels, but narrowband endpoints accept only 0 and
            // 1.
            return new NarrowbandPowerLevelCommand(comLayer).Set(value);
        }

        /// <summary>
        ///  Sets the endpoints operating mode.
        /// </summary>
        /// <param name="mode">The operating mode the endpoint should go into.</param>
        /// <returns><see cref="SetResponse"/> indicating success or failure.</returns>
        public SetResponse SetOperatingMode(OperatingMode mode)
        {
            var command = new OperatingModeCommand(comLayer);
            return command.Set(mode);
        }

        /// <summary>
        ///  Sets the endpoint's repeater operational mode.
        /// </summary>
        /// <param name="value">The endpoints repeater operational mode.</param>
        /// <returns><see cref="SetResponse"/> indicating success or failure.</returns>
        /// <remarks>
        ///  The function to setup an endpoint in repeater mode is ONLY used when both button to
        ///  EEPROM programs are activated, the unit is awake and its unlocked. It sets up this
        ///  endpoint in repeater mode for a specified number of seconds. While in repeater mode,
        ///  this function cannot be used again until the repeater times out, the unit is locked or the
        ///  unit goes to sleep. The endpoint can only be in repeater mode for a specified number of
        ///  seconds at a time.
        /// </remarks>
        public SetResponse SetRepeaterOperationalMode(RepeaterOperationalMode value)
        {
            var command = new RepeaterOperationalModeCommand(comLayer);
            return command.Set(value);
        }

        /// <summary>
        ///  Sets the endpoint's serial number.
        /// </summary>
        /// <param name="unit">The unit of measure(cf, gal, pulse, etc.) the reading is in.</param>
        /// <param name="serialNumber">The serial number the endpoint should have</param>
        /// <returns><see cref="SetResponse"/> indicating success or failure.</returns>
        /// <remarks>
        ///  Every endpoint on the Orion System has its own unique ID. Use this function to
        ///  change/program the endpoint’s serial number/ID. To change serial numbers, the unit
        ///  must be unlocked and awake. In the ME, the wakeup mode is the default mode the unit
        ///  powers up in, which is mandatory to execute this function. This function is also
        ///  applicable to Propak.
        /// </remarks>
        public SetResponse SetSerialNumber(Unit unit, uint serialNumber)
        {
            var command = new SerialNumberCommand(comLayer);
            return command.Set(unit, serialNumber);
        }

        /// <summary>
        ///  Sets the endpoint's transmit timeslot, seconds between consecutive transmissions.
        /// </summary>
        /// <param name="transmitTimeSlot">The number of seconds between consecutive transmissions.</param>
        /// <returns><see cref="SetResponse"/> indicating success or failure.</returns>
        /// <remarks>
        ///  Applies to endpoints in IR mode with an IR module without on-board microcontrol-
        ///  lers. This function must immediately follow the Set Transmit Interleave function, in
        ///  this exact order, and this pair of functions must be the first two functions sent to the
        ///  endpoint following a serial number programming. Any other function immediately
        ///  following the serial number programming or otherwise causes the transmit interleave
        ///  calculations to end, in which case endpoint ID 0 will respond until the transmit inter-
        ///  leave function is sent again. The transmit interleave function takes 7 seconds to process.
        ///  The function’s max time out is 10 seconds. Conversely, IR endpoints with on-board
        ///  microcontrollers can transmit endpoint ID 0 and don’t apply to this function.
        /// </remarks>
        public SetResponse SetTransmitTimeSlot(ushort transmitTimeSlot)
        {
            var command = new TransmitTimeSlotCommand(comLayer);
            // Must directly follow the transmit interleave call, and this pair must be the first
            // two commands after a serial number change; any other command in between ends the
            // interleave calculation.
            return command.Set(transmitTimeSlot);
        }

        /// <summary>
        ///  Sets the endpoint's profiling interval.
        /// </summary>
        /// <param name="interval">Profiling Interval</param>
        /// <remarks>
        ///  Applies only to endpoints programmed with profiling
        ///  included. This function call is usually used with an 
        ///  ERTMobile-configured endpoint, but can also be used with later firmware versions
        ///  to program profiling on GridSTREAM-configured endpoints.
        /// </remarks>
        public SetResponse SetProfileInterval(byte interval)
        {
            var command = new ProfileIntervalCommand(comLayer);
            return command.Set(interval);
        }
        #endregion
    }
}
