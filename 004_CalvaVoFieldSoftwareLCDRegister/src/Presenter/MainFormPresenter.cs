/*
 * Drives the register programming main form: it reacts to the view's buttons and to property
 * changes on a MainFormViewModel, talks to the encoder through a communications factory, and
 * appends an audit trail to a per-day text log. Display must run first, because it builds the
 * bound model and subscribes to its changes. Read pulls manufacturing info, meter, reading, alarm
 * and output settings from the device into the model. Program validates the model and writes
 * meter, alarm and output settings back in that order. Each device action turns the form's
 * controls off first and back on afterwards.
 */
using CalvaVo.FieldSoftware.LCDEncoder;
using CalvaVo.FieldSoftware.LCDRegister.Model;
using CalvaVo.FieldSoftware.LCDRegister.Properties;
using CalvaVo.FieldSoftware.LCDRegister.View;
using CalvaVo.FieldSoftware.Presenter;
using CalvaVo.FieldSoftware.Shell.Messages;
using CalvaVo.FieldSoftware.Shell.Model;
using CalvaVo.FieldSoftware.Shell.Presenter;
using CalvaVo.FieldSoftware.View;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;

namespace CalvaVo.FieldSoftware.LCDRegister.Presenter
{
    public class MainFormPresenter : BasePresenter
    {
        private IMainForm view;
        private ProgrammingParameters programmingParameters;
        /// <summary>
        /// Factory for the encoder link; it is handed to AttemptAction rather than invoked in this
        /// class.
        /// </summary>
        private Func<ILCDEncoderCommunications> communications;
        private SplashViewModel splashViewModel;
        /// <summary>
        /// Creates a new alarm presenter each time alarms are viewed; each one is disposed after
        /// its Display call returns.
        /// </summary>
        private Func<AlarmFormPresenter> alarmFormPresenterFactory;

        //data variables
        private MeterReading readingData;
        /// <summary>
        /// Replaced in Display by a model built from the settings; the constructor's instance only
        /// keeps the field non-null until then.
        /// </summary>
        private MainFormViewModel model;
        private SettingsFormViewModel settings;
        /// <summary>
        /// Lock state from the last successful read; OnViewAlarms uses it to decide whether editing
        /// controls come back on.
        /// </summary>
        private bool locked;

        /// <summary>
        /// Stores collaborators and wires the view's five button events; no device access happens
        /// until those events fire.
        /// </summary>
        public MainFormPresenter(IMainForm view, ProgrammingParameters programmingParameters, Func<ILCDEncoderCommunications> communications, SettingsFormViewModel settings, SplashViewModel splashViewModel, Func<AlarmFormPresenter> alarmFormPresenterFactory)
        {
            this.view = view;
            this.programmingParameters = programmingParameters;
            this.communications = communications;
            this.settings = settings;
            this.splashViewModel = splashViewModel;

            model = new MainFormViewModel();

            this.alarmFormPresenterFactory = alarmFormPresenterFactory;

            // Makes resource strings such as error texts follow the current thread's UI culture.
            Resources.Culture = Thread.CurrentThread.CurrentUICulture;

            this.view.UnitsSelectionChanged += OnUnitsSelectionChanged;
            this.view.Clear += OnClear;
            this.view.Program += OnProgram;
            this.view.Read += OnRead;
            this.view.ViewAlarms += OnViewAlarms;
        }

        /// <summary>
        /// Wraps a device action so it only runs against the register whose serial number matches
        /// the one loaded into the model. On a mismatch a message is added to errorMessages and the
        /// action is skipped, so the operation never reaches a different register than the one on
        /// screen.
        /// </summary>
        private void AttemptActionEnsureSerialNumber(Action<ILCDEncoderCommunications, IList<string>> action, Action onError)
        {
            communications.AttemptAction(view, (register, errorMessages) =>
            {
                var mi = register.GetManufacturingInformation();

                if (mi.SerialNumber != model.SerialNumber)
                {
                    errorMessages.Add(Resources.Serial_number_does_not_match);
                    return;
                }

                action(register, errorMessages);
            }, onError);
        }

        /// <summary>
        /// Billing units are shown as powers of ten while the stored value is the exponent: the
        /// label "1000" carries 3, so 10 to the value equals the label.
        /// </summary>
        private IList<ListOption<int?>> CreateBillingUnitsDataSource()
        {
            return new List<ListOption<int?>>
            {
                new ListOption<int?>("1", 0),
                new ListOption<int?>("10", 1),
                new ListOption<int?>("100", 2),
                new ListOption<int?>("1000", 3),
                new ListOption<int?>("10000", 4),
            };
        }
        /// <summary>
        /// Offers dampening factors from 1 to 16 in powers of two; each label and its value are the
        /// same number.
        /// </summary>
        public IList<ListOption<ushort?>> CreateDampeningDataSource()
        {
            return new List<ListOption<ushort?>>
            {
                new ListOption<ushort?>("1", 1),
                new ListOption<ushort?>("2", 2),
                new ListOption<ushort?>("4", 4),
                new ListOption<ushort?>("8", 8),
                new ListOption<ushort?>("16", 16),
            };
        }

        /// <summary>
        /// Builds dial-count choices from the product version of the model; the stored values are
        /// codes, not counts. Version 12 or lower yields 4, 5, 6 and 9 dials, 13 yields only 9, and
        /// 14 and up adds 7 and 8. If ToInt32 yields null, every lifted comparison is false and the
        /// list comes back empty.
        /// </summary>
        public IList<ListOption<int?>> CreateDialsDataSource()
        {
            List<ListOption<int?>> dataSource = new List<ListOption<int?>>();

            int? prodVersion = model.ProductVersion.ToInt32();

            if (prodVersion <= 12)
            {
                dataSource.Add(new ListOption<int?>("4", 64));
                dataSource.Add(new ListOption<int?>("5", 128));
                dataSource.Add(new ListOption<int?>("6", 192));
                dataSource.Add(new ListOption<int?>("9", 0));
            }
            else if (prodVersion == 13)
            {
                dataSource.Add(new ListOption<int?>("9", 0));
            }
            else if (prodVersion >= 14)
            {
                dataSource.Add(new ListOption<int?>("4", 64));
                dataSource.Add(new ListOption<int?>("5", 128));
                dataSource.Add(new ListOption<int?>("6", 192));
                dataSource.Add(new ListOption<int?>("7", 32));
                dataSource.Add(new ListOption<int?>("8", 96));
                dataSource.Add(new ListOption<int?>("9", 0));
            }

            return dataSource;
        }
        /// <summary>
        /// Sets up the form for a launch: fills the list sources, builds the bound model from
        /// settings, subscribes to model and settings changes and starts with only Read enabled.
        /// </summary>
        public void Display(LaunchApplication msg)
        {
            // Puts an empty meter at the head of the list as the unselected choice; OnProgram
            // refuses a meter whose name is null or empty. Each call inserts another one.
            programmingParameters.Meters.Insert(0, new Meter());
            view.BillingUnitsDataSource = CreateBillingUnitsDataSource();
            view.ComPortDataSource = SerialPortExtensions.GetSerialPortNames();
            view.MeterDataSource = programmingParameters.Meters;
            view.ModelDataSource = null;
            view.RateUnitDataSource = null;
            view.UnitDataSource = null;
            // The user id is kept on the splash model so every entry WriteLog writes carries it.
            splashViewModel.UserId = msg.UserId;
            view.DampeningDataSource = CreateDampeningDataSource();

            // Handlers are attached to this new model below, never to the constructor's
            // placeholder.
            model = new MainFormViewModel(settings);
            // The view acts as synchronizer for both the model and the settings.
            model.Synchronizer = view;
            settings.Synchronizer = view;
            view.DataContext = model;

            model.PropertyChanged += OnModelPropertyChanged;
            settings.PropertyChanged += OnSettingsPropertyChanged;

            // Only Read is usable until a register has been read; OnRead turns editing, actions
            // and indicators on.
            model.ReadEnabled = true;
            model.EditEnabled = false;
            model.ActionsEnabled = false;
            model.ShowIndicators = false;
            model.ShouldEnableEncoderFeatures = false;

            view.Display();
        }

        /// <summary>
        /// Password-gated: writes a blank MeterReading to the register, logging the old reading
        /// first and the cleared one after.
        /// </summary>
        private void OnClear(object sender, EventArgs e)
        {
            if (PasswordDialog.ShowOn(view))
            {
                // All controls stay off while the device is busy so no second action can start
                // from the form.
                model.ShouldEnableEncoderFeatures = false;
                model.ActionsEnabled = false;
                model.ShowIndicators = false;
                model.EditEnabled = false;
                model.ReadEnabled = false;

                // The serial check keeps the clear on the register whose data is on screen.
                AttemptActionEnsureSerialNumber((register, errorMessages) =>
                {
                    var reading = new MeterReading();

                    var response = register.SetMeterReading(reading);

                    // A non-success response adds a retry prompt to errorMessages and leaves
                    // readingData unchanged.
                    if (response != ProgramResponse.Success)
                    {
                        errorMessages.Add(Resources.Clearing_reading_failed_Do_you_want_to_retry);
                        WriteLog(writer =>
                        {
                            writer.WriteLine("Clear Reading Error");
                        });
                        return;
                    }

                    WriteLog(tw => { tw.WriteLine(string.Format("Clear Reading. (SN: {0})", model.SerialNumber)); });
                    // Logs the reading being replaced before readingData is overwritten, so the
                    // log keeps the last value before the clear.
                    WriteLog(readingData.AppendToLog);
                    readingData = reading;
                    // Redraws the display from the new blank reading.
                    SetReading();
                    WriteLog(tw => { tw.WriteLine(string.Format("Reading Cleared. (SN: {0})", model.SerialNumber)); });
                }, null);
                // Encoder feature controls come back only when the output group box is disabled;
                // the other flags return to on whether or not the clear worked.
                model.ShouldEnableEncoderFeatures = !model.OutputGroupBoxEnabled;
                model.ActionsEnabled = true;
                model.ShowIndicators = true;
                model.EditEnabled = true;
                model.ReadEnabled = true;

            }
        }

        /// <summary>
        /// Cascades selection changes down the chain meter, model, unit and rate unit, rebuilding
        /// each dependent list and keeping earlier selections where they still fit. Setting
        /// model.Model or model.Unit here comes back into this handler under those names when the
        /// model reports the change, so one meter pick can walk the whole chain.
        /// </summary>
        private void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.Equals(e.PropertyName, "Meter") && model.Meter != null)
            {
                view.ModelDataSource = model.Meter.Models;

                // Keeps the current model if the new meter also offers it; otherwise selects the
                // meter's first model, or null when it has none.
                if (model.Model == null || !model.Meter.Models.Contains(model.Model))
                    model.Model = model.Meter.Models.FirstOrDefault();
            }
            else if (string.Equals(e.PropertyName, "Model"))
            {
                if (model.Model != null)
                {
                    view.UnitDataSource = model.Model.Units;
                    // Matches the old unit by name, not by reference: if "Gallon" was chosen and
                    // the new model also lists a "Gallon", that one is picked, else the model's
                    // first unit.
                    model.Unit = model.Model.Units.FirstOrDefault(item => model.Unit != null && string.Equals(item.Name, model.Unit.Name)) ??
                                 model.Model.Units.FirstOrDefault();

                    view.RateUnitDataSource = model.Model.Units;
                    model.RateUnit = model.Model.Units.FirstOrDefault(item => model.RateUnit != null && string.Equals(item.Name, model.RateUnit.Name)) ??
                                     model.Model.Units.FirstOrDefault();
                }
                else
                {
                    // With no model, both unit lists are emptied and both unit selections cleared.
                    view.UnitDataSource = new List<UnitOfMeasure>();
                    view.RateUnitDataSource = new List<UnitOfMeasure>();
                    model.RateUnit = null;
                    model.Unit = null;
                    // Without a model there is no 20 mA range to hold the set point to.
                    model.SetPointFriendly = null;
                }
            }
            else if (string.Equals(e.PropertyName, "RateUnit"))
            {
                if (model.RateUnit != null)
                {
                    // Rate time choices follow the selected rate unit and are rebuilt by
                    // DetermineRates.
                    view.RateTimeDataSource = model.DetermineRates();
                }
                else
                {
                    view.RateTimeDataSource = new List<Rate>();
                }
            }
            else if (string.Equals(e.PropertyName, "Unit"))
            {
                if (model.Unit != null)
                {
                    // Only a missing billing exponent gets a default. For example, total decimals
                    // 2, plus 3, minus a unit default of 3 gives 2.
                    if (!model.BillingUnits.HasValue)
                    {
                        model.BillingUnits = model.CalculateTotalDecimal() + 3 - model.Unit.DefaultBillingUnits;
                    }

                    var selectedBillingUnit = model.BillingUnits;

                    // DetermineBillingUnits narrows the full 1 to 10000 list for the current unit;
                    // the previous choice is kept if it survives, otherwise the first remaining
                    // entry is taken.
                    var billingUnitsDataSource = model.DetermineBillingUnits(CreateBillingUnitsDataSource());

                    view.BillingUnitsDataSource = billingUnitsDataSource;

                    model.BillingUnits = !billingUnitsDataSource.Any(item => item.Value == selectedBillingUnit) ? billingUnitsDataSource.First().Value : selectedBillingUnit;
                    // The K-factor is recalculated whenever a unit is selected.
                    model.KFactor = model.CalculateKFactor();
                }

                // Runs even when the unit was cleared; SetReading itself does nothing without a
                // unit.
                SetReading();
            }
            else if (string.Equals(e.PropertyName, "BillingUnits") || string.Equals(e.PropertyName, "Dials"))
            {
                // A change of billing units or dials redraws the reading.
                SetReading();
            }
        }

        /// <summary>
        /// Validates the form and lists every problem at once in a dialog, or, if all checks pass,
        /// writes the configuration to the register. Controls are off throughout and restored at
        /// the end whatever the outcome.
        /// </summary>
        private void OnProgram(object sender, EventArgs e)
        {
            model.ShouldEnableEncoderFeatures = false;
            model.ActionsEnabled = false;
            model.ShowIndicators = false;
            model.EditEnabled = false;
            model.ReadEnabled = false;

            var errors = new List<string>();

            if (model.Meter == null || string.IsNullOrEmpty(model.Meter.Name))
            {
                errors.Add(Resources.You_must_select_the_meter_the_register_is_being_attached_to);
            }

            // The 20 mA set point is only checked on registers with a 4-20 output; on others its
            // validity is ignored.
            if (!model.SetPointFriendlyValid)
            {
                if (model.Show420 || model.Show420Scaled)
                    errors.Add(string.Format("The 20 mA Setting must be between {0} and {1}.",
                        model.SetPointFriendlyMin, model.SetPointFriendlyMax));
            }

            if (!model.ScaledOutputQuantityValid && model.Show420Scaled)
            {
                errors.Add("The number of pulses per must not be equal to 0.");
            }

            if (!model.PulseWidthValid && model.Show420Scaled)
            {
                errors.Add("The pulse width cannot be less than 25ms or greater than 400ms.");
            }

            // The pulses-per limit depends on pulse width, so the message shows the current width
            // and the MaxPulsePer bound.
            if (model.Show420Scaled && !model.ScaledOutputParametersValid)
            {
                errors.Add("With the current pulse width of " + model.PulseWidth +
                           "ms the number of pulses needs to be less than or equal to " +
                           model.MaxPulsePer().ToString());
            }

            if (errors.Count != 0)
            {
                // Each error goes on its own indented line under the heading.
                var message = new StringBuilder("You must correct the following errors before programing the device.");

                foreach (var error in errors)
                {
                    message.AppendLine();
                    message.Append("    ");
                    message.Append(error);
                }

                TextDialog.ShowOn(view, message.ToString(), "Validation Errors");
            }
            else
            {
                communications.AttemptAction(view, (register, errorMessages) =>
                {
                    try
                    {
                        // Manufacturing info is read again and applied to the model before any
                        // write.
                        var mi = register.GetManufacturingInformation();
                        model.SetManufacturingInformation(mi);


                        WriteLog(writer => writer.WriteLine("Programming Device"));
                        // Selections are logged before the writes so the log shows what was
                        // attempted even if a write fails.
                        WriteLog(WriteUserSelections);

                        // Short-circuits: alarm settings are written only if the meter
                        // configuration succeeded, and output only if both did. Each step returns
                        // true only while errorMessages is empty, so any earlier message also
                        // stops the chain.
                        if (ProgramMeterConfiguration(register, errorMessages) && ProgramAlarmConfiguration(register, errorMessages) && ProgramOutputConfiguration(register, errorMessages))
                        {
                            // MarkFieldChanges runs only after all three writes succeed.
                            model.MarkFieldChanges();
                        }
                    }
                    catch (TimeoutException ex)
                    {
                        // A timeout is logged here and rethrown, so the failure still reaches
                        // AttemptAction.
                        WriteLog(writer => writer.WriteLine("Programing Device Timeout Error"));
                        throw ex;
                    }
                }, null);
            }
            // The restore also runs after a validation failure, where the device was never
            // touched.
            model.ShouldEnableEncoderFeatures = !model.OutputGroupBoxEnabled;
            model.ActionsEnabled = true;
            model.ShowIndicators = true;
            model.EditEnabled = true;
            model.ReadEnabled = true;
        }

        /// <summary>
        /// Reads everything the register holds in a fixed order: manufacturing info, meter
        /// configuration, reading, alarm configuration and output definition, logging each one as
        /// it arrives. The model is updated inside view.Invoke, after all device reads are done.
        /// </summary>
        private void OnRead(object sender, EventArgs e)
        {
            model.ShouldEnableEncoderFeatures = false;
            model.ActionsEnabled = false;
            model.ShowIndicators = false;
            model.EditEnabled = false;
            model.ReadEnabled = false;

            communications.AttemptAction(view, (register, errorMessages) =>
            {
                WriteLog(writer => writer.WriteLine("Reading Device"));

                var mi = register.GetManufacturingInformation();

                // Show420Scaled is set first because Show420 reads it; a scaled 4-20 register
                // counts as 4-20 too, so Show420 is true for both encoder types.
                model.Show420Scaled = (mi.EncoderType == LCD420EncoderTypes.LCDEncoderWith420Scaled);

                model.Show420 = (mi.EncoderType == LCD420EncoderTypes.LCDEncoderWith420) || (model.Show420Scaled);

                WriteLog(mi.AppendToLog);

                var config = register.GetMeterConfiguration();

                WriteLog(config.AppendToLog);

                // Kept in readingData for later redraws and for the log entry OnClear writes.
                readingData = register.GetMeterReading();

                WriteLog(readingData.AppendToLog);

                var alarmConfig = register.GetAlarmConfiguration();

                WriteLog(alarmConfig.AppendToLog);

                var outputDef = register.GetOutputDefinition();

                WriteLog(outputDef.AppendToLog);

                view.Invoke(() =>
                {
                    model.SetManufacturingInformation(mi);

                    // The 6-digit toggle is hidden on scaled 4-20 registers.
                    model.Show6DigitToggle = !model.Show420Scaled;

                    if (model.Show420Scaled)
                    {
                        model.EncoderTypeName = "HR-LCD 4-20 scaled/unscaled";
                    }
                    else if (model.Show420)
                    {
                        model.EncoderTypeName = "HR-E LCD 4-20";
                    }
                    else
                        model.EncoderTypeName = "HR-E LCD";

                    // Built after the manufacturing information has been applied, since
                    // CreateDialsDataSource reads the model's product version.
                    view.DialsDataSource = CreateDialsDataSource();

                    try
                    {
                        // Any exception while applying the meter configuration is swallowed, so
                        // alarms, output and reading are still loaded.
                        model.SetMeterConfiguration(config, programmingParameters);

                    }
                    catch (Exception)
                    {
                    }

                    model.SetAlarmConfiguration(alarmConfig);
                    model.SetOutputDefinition(outputDef);
                    SetReading();
                    model.MarkFieldChanges();
                    model.KFactor = model.CalculateKFactor();
                    model.ReadEnabled = true;
                    // Remembered for OnViewAlarms.
                    locked = mi.Locked;

                    view.ManufacturingLockedSet(mi.Locked);

                    // A locked register leaves editing, actions and encoder features off while
                    // Read stays enabled.
                    if (!mi.Locked)
                    {
                        model.ShouldEnableEncoderFeatures = !model.OutputGroupBoxEnabled;
                        model.ActionsEnabled = true;
                        model.EditEnabled = true;
                        model.ReadEnabled = true;
                    }

                    model.ShowIndicators = true;
                });
            }, () =>
            {
                // On failure only Read is re-enabled, so the user can retry; other controls stay
                // off until a read succeeds.
                model.ReadEnabled = true;
            });
        }

        /// <summary>
        /// Saves settings as soon as the COM port changes; other settings changes are not saved
        /// here.
        /// </summary>
        private void OnSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if ("ComPort".Equals(e.PropertyName))
                settings.Save(view);
        }

        /// <summary>
        /// Applies a fixed billing exponent for known unit names, compared exactly: Gallon, Liters
        /// and Imperial Gallon get 3 ("1000"), Cubic Meter gets 1 ("10"), Cubic Feet gets 2
        /// ("100"). Any other name leaves BillingUnits unchanged.
        /// </summary>
        private void OnUnitsSelectionChanged(object sender, EventArgs e)
        {
            if (model != null)
            {
                if (model.Unit != null)
                {
                    if ((string.Equals(model.Unit.Name, "Gallon")) ||
                       (string.Equals(model.Unit.Name, "Liters")) ||
                       (string.Equals(model.Unit.Name, "Imperial Gallon")))
                        model.BillingUnits = 3;
                    else if ((string.Equals(model.Unit.Name, "Cubic Meter")))
                        model.BillingUnits = 1;
                    else if ((string.Equals(model.Unit.Name, "Cubic Feet")))
                        model.BillingUnits = 2;
                }
            }
        }

        /// <summary>
        /// Loads the alarm configuration from the device into the model, then opens the alarm form
        /// on that model. Controls are restored from the lock flag of the last read: a locked
        /// register gets only Read and indicators back.
        /// </summary>
        private void OnViewAlarms(object sender, EventArgs e)
        {
            model.ShouldEnableEncoderFeatures = false;
            model.ActionsEnabled = false;
            model.ShowIndicators = false;
            model.EditEnabled = false;
            model.ReadEnabled = false;

            communications.AttemptAction(view, (register, errorMessages) =>
            {

                WriteLog(writer => writer.WriteLine("Reading Alarms"));

                var alarmConfig = register.GetAlarmConfiguration();

                WriteLog(alarmConfig.AppendToLog);

                model.SetAlarmConfiguration(alarmConfig);
                
            },null);

            // Encoder features need both an unlocked register and a disabled output group box.
            model.ShouldEnableEncoderFeatures = !locked && !model.OutputGroupBoxEnabled;

            if (locked)
                view.Invoke(() =>
                {
                    view.ManufacturingLockedSet(locked);
                });
            else
            {
                model.ActionsEnabled = true;
                model.ShowIndicators = true;
                model.EditEnabled = true;
            }
                

            model.ReadEnabled = true;

            model.ShowIndicators = true;

            // The alarm presenter is created, shown and disposed on the view's thread.
            view.Invoke(() =>
            {
                using (var presenter = alarmFormPresenterFactory())
                {
                    presenter.Display(model);
                }
            });
        }

        /// <summary>
        /// Writes the model's alarm settings; a non-success response adds a retry prompt, and
        /// success logs what was written. Returns false if errorMessages holds any message,
        /// including ones added earlier.
        /// </summary>
        private bool ProgramAlarmConfiguration(ILCDEncoderCommunications register, IList<string> errorMessages)
        {
            var alarmConfig = model.PopulateAlarmConfiguration();

            var response = register.SetAlarmConfiguration(alarmConfig);

            if (response != ProgramResponse.Success)
            {
                errorMessages.Add(Resources.Programming_alarm_configuration_failed_Do_you_want_to_retry);
                WriteLog(writer => writer.WriteLine("Program Alarm Configuration Failure"));
            }
            else if (response == ProgramResponse.Success)
            {
                WriteLog(alarmConfig.AppendToLog);
            }

            return errorMessages.Count == 0;
        }

        /// <summary>
        /// StorageMode is switched on before the configuration is built from the model, and it
        /// stays on afterwards.
        /// </summary>
        private bool ProgramMeterConfiguration(ILCDEncoderCommunications register, IList<string> errorMessages)
        {
            model.StorageMode = true;

            var config = model.PopulateMeterConfiguration();

            var response = register.SetMeterConfiguration(config);

            if (response != ProgramResponse.Success)
            {
                errorMessages.Add(Resources.Programming_meter_configuration_failed_Do_you_want_to_retry);
                WriteLog(writer => writer.WriteLine("Program Meter Configuration Failure"));
            }
            else if (response == ProgramResponse.Success)
            {
                WriteLog(config.AppendToLog);
            }

            return errorMessages.Count == 0;
        }

        /// <summary>
        /// Same pattern for the output definition, the last of the three writes.
        /// </summary>
        private bool ProgramOutputConfiguration(ILCDEncoderCommunications register, IList<string> errorMessages)
        {
            var outputDef = model.PopulateOutputDefinition();

            var response = register.SetOutputDefinition(outputDef);

            if (response != ProgramResponse.Success)
            {
                errorMessages.Add(Resources.Programming_output_definition_failed_Do_you_want_to_retry);
                WriteLog(writer => writer.WriteLine("Program Output Configuration Failure"));
            }
            else if (response == ProgramResponse.Success)
            {
                WriteLog(outputDef.AppendToLog);
            }

            return errorMessages.Count == 0;
        }

        /// <summary>
        /// Redraws the reading only when both a reading and a unit exist. The second argument is
        /// total decimals plus 3 minus the billing exponent, for example 2 + 3 - 2 = 3.
        /// </summary>
        private void SetReading()
        {
            if (readingData != null && model.Unit != null)
                view.SetReading(readingData.DeviceReading, model.CalculateTotalDecimal() + 3 - model.BillingUnits.Value,
                    model.DetermineActualDials(), model.CalculateTotalDecimal());
        }

        /// <summary>
        /// Appends one entry to a per-day log file in the current directory, opening and closing
        /// the file on each call; FileMode.Append creates the file when it is missing. Each entry
        /// starts with the local time in general format and the user id, then whatever the action
        /// writes. Any failure is swallowed so logging never interrupts a device operation.
        /// </summary>
        private void WriteLog(Action<TextWriter> action)
        {
            FileStream stream = null;
            StreamWriter writer = null;

            try
            {
                var now = DateTime.Now;

                // The name holds the day, the month and a four-digit year, with no leading zeros
                // on day or month, so each calendar day gets its own file.
                stream = new FileStream(now.ToString("'LCDRegisterLog'd-M-yyyy'.txt'"), FileMode.Append);
                writer = new StreamWriter(stream);

                writer.Write(DateTime.Now.ToString("G"));
                writer.Write(" ");
                writer.Write(splashViewModel.UserId);
                writer.Write(" ");
                action(writer);

                // Closing the writer flushes buffered text before the stream closes.
                writer.Close();

                stream.Close();
            }
            catch
            {
                // Do not allow the log to cause life cycle issues.
            }
            finally
            {
                writer.SafeDispose();
                stream.SafeDispose();
            }
        }

        /// <summary>
        /// Writes the current selections on one line; it dereferences meter, model, unit, rate and
        /// rate unit, so all of them must be set.
        /// </summary>
        private void WriteUserSelections(TextWriter writer)
        {
            writer.Write("UserSelections => ");
            writer.Write("SerialNumber-");
            writer.Write(model.SerialNumber);
            writer.Write(" Meter-");
            writer.Write(model.Meter.Name);
            writer.Write(" Model-");
            writer.Write(model.Model.Name);
            writer.Write(" Unit-");
            writer.Write(model.Unit.Name);
            writer.Write(" BillintUnits-");
            writer.Write(model.BillingUnits.ToString());
            writer.Write(" Rate-");
            writer.Write(model.Rate.Name);
            writer.Write(" RateUnit- ");
            writer.Write(model.RateUnit.Name);
            writer.WriteLine();
        }

        /// <summary>
        /// Detaches every handler added in the constructor and in Display, points both models at
        /// NullSynchronizer in place of the view, and drops the references.
        /// </summary>
        protected override void DisposeManaged()
        {
            if (view != null)
            {
                view.UnitsSelectionChanged -= OnUnitsSelectionChanged;
                view.Clear -= OnClear;
                view.Program -= OnProgram;
                view.Read -= OnRead;
                view.ViewAlarms -= OnViewAlarms;
                
                view.DataContext = typeof(MainFormViewModel);
            }

            if (model != null)
            {
                model.PropertyChanged -= OnModelPropertyChanged;
                model.Synchronizer = NullSynchronizer.Instance;
            }

            if (settings != null)
            {
                settings.PropertyChanged -= OnSettingsPropertyChanged;
                settings.Synchronizer = NullSynchronizer.Instance;
            }

            view = null;
            model = null;
            settings = null;
        }
    }
}
