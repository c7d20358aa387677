/*
 * Holds the editable state of a form that reads and programs a meter's display register, and
 * converts between that state and three device records: MeterConfiguration, OutputDefinition and
 * AlarmConfiguration. The Set* methods store the records read from the device and decode their
 * packed bytes into bindable properties. The Populate* methods later change and return those same
 * stored records. SetMeterConfiguration must run before SetOutputDefinition, because the latter
 * reads the Unit, RateUnit and Rate it assigns. Populate* runs the reverse arithmetic, packing the
 * user's choices back into bit fields and scaled integers. MarkFieldChanges snapshots the current
 * values, and each *Changed property compares against that snapshot so the form can flag edits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using CalvaVo.FieldSoftware.LCDEncoder;
using Math = System.Math;

namespace CalvaVo.FieldSoftware.LCDRegister.Model
{
    /// <summary>
    /// Bindable view model. Each editable property raises a companion *Changed notification, and
    /// some also raise *Valid, so bound controls can re-read both flags after every edit.
    /// </summary>
    public class MainFormViewModel : SynchronizedBaseEntity
    {
        private bool actionsEnabled;
        /// <summary>
        /// Scaled output quantity as last read from or written to the device. SetOutputDefinition
        /// and PopulateOutputDefinition set it, and MarkFieldChanges compares the displayed value
        /// with it while the default quantity is shown.
        /// </summary>
        private double? assignedScaledOutputQuantity;
        private int? billingUnits;
        private int? dials;
        private bool display6Digit;
        private ushort? dampening;
        private bool defaultPulseWidth;
        private bool defaultScaledOutputQuantity;
        private bool editEnabled;
        private string encoderTypeName;
        private bool industrialProgramingEnabled;
        private double kFactor;
        private Meter meter;
        private MeterModel model;
        private bool outputGroupBoxEnabled;
        private string outputGroupText;
        private int? pulseWidth;
        private Rate rate;
        private UnitOfMeasure rateUnit;
        private bool readEnabled;
        private double? scaledOutputQuantity;
        private string serialNumber;
        private int? setPointFriendly;
        private bool storageMode;
        private double? timeToZero;
        private UnitOfMeasure unit;
        private string productVersion;
        private bool shouldEnableEncoderFeatures;
        private bool show420;
        private bool show420scaled;
        private bool show6DigitToggle;
        private bool showIndicators;

        /// <summary>
        /// Baseline captured by MarkFieldChanges. Until that method first runs, the nullable fields
        /// are null, which keeps every nullable *Changed flag false.
        /// </summary>
        private bool previousDisplay6Digit;
        private int? previousDials;
        private int? previousBillingUnits;
        private int? previousDampening;
        private Meter previousMeter;
        private MeterModel previousModel;
        private int? previousPulseWidth;
        private Rate previousRate;
        private UnitOfMeasure previousRateUnit;
        private double? previousScaledOutputQuantity;
        private int? previousSetPointFriendly;
        private double? previousTimeToZero;
        private UnitOfMeasure previousUnit;

        /// <summary>
        /// Records supplied by the Set* methods. The Populate* methods write into these same
        /// objects, so the matching Set* call has to come first.
        /// </summary>
        private AlarmConfiguration alarmSource;
        private MeterConfiguration meterSource;
        private OutputDefinition outputDef;
        private SettingsFormViewModel settings;

        /// <summary>
        /// Fixed list of the three rates built in the constructor. Its order decides which rate
        /// FirstOrDefault returns in SetMeterConfiguration and DetermineRates.
        /// </summary>
        private List<Rate> rates;
        /// <summary>
        /// Keyed by UnitOfMeasure.Name. A name missing from any of these unit dictionaries makes
        /// the indexer throw KeyNotFoundException.
        /// </summary>
        private Dictionary<string, Func<double>> unitsPerPulse;
        private Dictionary<string, byte> unitValues;
        private Dictionary<string, Func<double, double>> unitConversions;
        /// <summary>
        /// Both dials maps share the same six keys, which sit in the top three bits of
        /// MeterConfiguration.Configuration, where SetMeterConfiguration reads Dials from.
        /// </summary>
        private Dictionary<int?, byte> dialsDisplayMap;
        private Dictionary<int?, int> dialsValueMap;

        /// <summary>
        /// Builds the lookup tables only. Model, Unit, RateUnit and Rate stay null until
        /// SetMeterConfiguration or the form assigns them, so the calculation methods cannot run
        /// before that.
        /// </summary>
        public MainFormViewModel()
        {
            // RateInformation puts each rate code in the upper nibble, leaving the lower nibble
            // for the rate unit code. DisplayedFlowRateFactor scales by 60 between entries (32768
            // × 60 = 1.966080E+06, × 60 again = 1.179648E+08), matching the 1/60, 1 and 60
            // IncrementFactor values.
            rates = new List<Rate>
                {
                    new Rate
                        {
                            DisplayedFlowRateFactor = 1.966080E+06,
                            IncrementFactor = 1,
                            Name = "Per Minute",
                            RateInformation = 0x00,
                            ResolutionFactor = 1,
                        },
                    new Rate
                        {
                            DisplayedFlowRateFactor = 32768,
                            IncrementFactor = 1 / 60.0,
                            Name = "Per Second",
                            RateInformation = 0x10,
                            ResolutionFactor = .01,
                        },
                    new Rate
                        {
                            DisplayedFlowRateFactor = 1.179648E+08,
                            IncrementFactor = 60,
                            Name = "Per Hour",
                            RateInformation = 0x20,
                            ResolutionFactor = 100,
                        },
                };

            // Each lambda reads model at call time, so Model must be set before any entry is
            // invoked. Every entry is derived from the Gallon entry through the dictionary itself:
            // Liters goes via Cubic Meter × 1000, and Acre Feet goes via Cubic Feet / 43560.
            unitsPerPulse = new Dictionary<string, Func<double>>
                {
                    { "Gallon", () => model.GallonsPerPulse },
                    { "Cubic Meter", () => (unitsPerPulse["Gallon"]() * 231) / 61020.0 },
                    { "Liters", () => unitsPerPulse["Cubic Meter"]() * 1000 },
                    { "Cubic Feet", () => (unitsPerPulse["Gallon"]() * 231) / 1728.0 },
                    { "Imperial Gallon", () => (unitsPerPulse["Gallon"]() * 231) / 277.4 },
                    { "Acre Feet", () => unitsPerPulse["Cubic Feet"]() / 43560 },
                };

            // Same conversion chain as unitsPerPulse, but applied to a value given in gallons.
            // Gallon is the identity. Example: 1728 → Cubic Feet = 1728 × 231 / 1728 = 231.
            unitConversions = new Dictionary<string, Func<double, double>>
                {
                    { "Gallon", value => value },
                    { "Cubic Meter", value => (unitConversions["Gallon"](value) * 231) / 61020.0 },
                    { "Liters", value => unitConversions["Cubic Meter"](value) * 1000 },
                    { "Cubic Feet", value => (unitConversions["Gallon"](value) * 231) / 1728.0 },
                    { "Imperial Gallon", value => (unitConversions["Gallon"](value) * 231) / 277.4 },
                    { "Acre Feet", value => unitConversions["Cubic Feet"](value) / 43560 },
                };

            // Device codes for each unit. All of them fit in four bits, so one code can go into
            // the lower nibble of RateInformation and another into bits 8–15 of StatusBytes.
            unitValues = new Dictionary<string, byte>
                {
                    { "Gallon", 0x04 },
                    { "Cubic Meter", 0x00 },
                    { "Liters", 0x08 },
                    { "Cubic Feet", 0x02 },
                    { "Imperial Gallon", 0x06 },
                    { "Acre Feet", 0x0A },
                };

            // Translates the dials bits into the byte that PopulateMeterConfiguration places in
            // bits 24–31 of DisplayModel. A dials value outside these six keys makes the lookup
            // throw.
            dialsDisplayMap = new Dictionary<int?, byte>
                {
                    { 0x40, 0xA4 },
                    { 0x80, 0xA5 },
                    { 0xC0, 0xA6 },
                    { 0x20, 0xA7 },
                    { 0x60, 0xA8 },
                    { 0x00, 0xA9 },
                };

            // Translates the dials bits into a dial count from 4 to 9 for DetermineActualDials.
            dialsValueMap = new Dictionary<int?, int>
                {
                    { 0x40, 4 },
                    { 0x80, 5 },
                    { 0xC0, 6 },
                    { 0x20, 7 },
                    { 0x60, 8 },
                    { 0x00, 9 },
                };
        }

        /// <summary>
        /// Relays the settings object's ComPort changes through OnSettingsPropertyChanged, so
        /// bindings on this model's ComPort refresh as well.
        /// </summary>
        public MainFormViewModel(SettingsFormViewModel settings)
            : this()
        {
            this.settings = settings;
            this.settings.PropertyChanged += OnSettingsPropertyChanged;
        }

        public bool ActionsEnabled
        {
            get
            {
                return actionsEnabled;
            }
            set
            {
                Set(ref actionsEnabled, value, "ActionsEnabled");
            }
        }

        public int? BillingUnits
        {
            get
            {
                return billingUnits;
            }
            set
            {
                Set(ref billingUnits, value, "BillingUnits");
                OnPropertyChanged("BillingUnitsChanged");
            }
        }
        /// <summary>
        /// True only when both the baseline and the current value are non-null and differ. Clearing
        /// the field, or editing before any baseline exists, never flags a change.
        /// </summary>
        public bool BillingUnitsChanged
        {
            get
            {
                return previousBillingUnits != null &&
                       billingUnits != null &&
                       previousBillingUnits != billingUnits;
            }
            set
            {
                // do nothing, needed for data binding
            }
        }

        public int? Dials
        {
            get
            {
                return dials;
            }
            set
            {
                Set(ref dials, value, "Dials");
                OnPropertyChanged("DialsChanged");
            }
        }

        public bool DialsChanged
        {
            get
            {
                return previousDials != null && dials != null && previousDials != dials;
            }
            set
            {
                // do nothing, needed for data binding
            }
        }

        /// <summary>
        /// Compares plain bools, so before the first MarkFieldChanges the baseline is false and
        /// this reports true whenever ShouldNotDisplay6Digit is true.
        /// </summary>
        public bool Display6DigitChanged
        {
            get
            {
                return previousDisplay6Digit != display6Digit;
            }
            set
            {
                // do nothing, needed for data binding
            }
        }

        public ushort? Dampening
        {
            get
            {
                return dampening;
            }
            set
            {
                Set(ref dampening, value, "Dampening");
                OnPropertyChanged("DampeningChanged");
            }
        }

        public bool DampeningChanged
        {
            get
            {
                return previousDampening != null && dampening != null && previousDampening != dampening;
            }
            set
            {
                // do nothing, needed for data binding
            }
        }

        public bool DefaultPulseWidth
        {
            get
            {
                return defaultPulseWidth;
            }
            set
            {
                Set(ref defaultPulseWidth, value, "DefaultPulseWidth");
            }
        }

        public bool DefaultScaledOutputQuantity
        {
            get
            {
                return defaultScaledOutputQuantity;
            }
            set
            {
                Set(ref defaultScaledOutputQuantity, value, "DefaultScaledOutputQuantity");
            }
        }

        /// <summary>
        /// Passes straight through to the settings object. Without one, reads give null and writes
        /// are dropped.
        /// </summary>
        public string ComPort
        {
            get
            {
                if (settings != null)
                {
                    return settings.ComPort;
                }

                return null;
            }
            set
            {
                if (settings != null)
                {
                    settings.ComPort = value;
                }
            }
        }

        public bool EditEnabled
        {
            get
            {
                return editEnabled;
            }
            set
            {
                Set(ref editEnabled, value, "EditEnabled");
            }
        }

        public string EncoderTypeName
        {
            get
            {
                return encoderTypeName;
            }
            set
            {
                Set(ref encoderTypeName, value, "EncoderTypeName");
            }
        }

        public bool IndustrialProgramingEnabled
        {
            get
            {
                return industrialProgramingEnabled;
            }
            set
            {
                Set(ref industrialProgramingEnabled, value, "IndustrialProgramingEnabled");
            }
        }

        public bool OutputGroupBoxEnabled
        {
            get
            {
                return outputGroupBoxEnabled;
            }
            set
            {
                Set(ref outputGroupBoxEnabled, value, "OutputGroupBoxEnabled");
            }
        }

        public double KFactor
        {
            get
            {
                return kFactor;
            }
            set
            {
                Set(ref kFactor, value, "KFactor");
            }
        }

        public Meter Meter
        {
            get
            {
                return meter;
            }
            set
            {
                Set(ref meter, value, "Meter");
                OnPropertyChanged("MeterChanged");
            }
        }

        /// <summary>
        /// Meters are compared by Name rather than by reference, so re-selecting an equal meter
        /// from a freshly loaded list does not count as a change.
        /// </summary>
        public bool MeterChanged
        {
            get
            {
                return previousMeter != null && meter != null && !string.Equals(previousMeter.Name, meter.Name);
            }
            set
            {
                // do nothing, needed for data binding
            }
        }

        public MeterModel Model
        {
            get
            {
                return model;
            }
            set
            {
                Set(ref model, value, "Model");
                OnPropertyChanged("ModelChanged");
            }
        }

        public bool ModelChanged
        {
            get
            {
                return previousModel != null && model != null && !string.Equals(previousModel.Name, model.Name);
            }
            set
            {
                // do nothing, needed for data binding
            }
        }

        public string OutputGroupText
        {
            get
            {
                return outputGroupText;
            }
            set
            {
                Set(ref outputGroupText, value, "OutputGroupText");
            }
        }

        public int? PulseWidth
        {
            get
            {
                return pulseWidth;
            }
            set
            {
                Set(ref pulseWidth, value, "PulseWidth");
                OnPropertyChanged("PulseWidthChanged");
            }
        }
        public bool PulseWidthChanged
        {
            get
            {
                return previousPulseWidth != null && pulseWidth != null && previousPulseWidth != pulseWidth;
            }
            set
            {
                // do nothing, needed for data binding
            }
        }
        /// <summary>
        /// Accepts 25 to 400 inclusive. Null is invalid, unlike ScaledOutputQuantityValid, where
        /// null passes.
        /// </summary>
        public bool PulseWidthValid
        {
            get
            {
                return
                    this.pulseWidth != null &&
                    this.pulseWidth >= 25 &&
                    this.pulseWidth <= 400;
            }
        }
        /// <summary>
        /// Checks pulseWidth and scaledOutputQuantity for null before calling MaxPulsePer, which
        /// reads pulseWidth.Value. MaxPulsePer also needs Unit and Model to be set.
        /// </summary>
        public bool ScaledOutputParametersValid
        {
            get
            {
                return
                    this.pulseWidth != null &&
                    this.scaledOutputQuantity != null &&
                    this.scaledOutputQuantity <= MaxPulsePer();
            }
            set
            {
                // do nothing, needed for data binding
            }
        }

        /// <summary>
        /// Returns (CalculateScaledOutputQuantity / CalculateTotalDecimal) / TwentyMilliampSetpoint
        /// in the chosen unit × 60000. Example: a scaled quantity of 100, a total decimal of 4 and
        /// a setpoint of 100 give 100 / 4 = 25, then 25 / 100 = 0.25, then × 60000 = 15000.
        /// </summary>
        private int CalculateMaxFlowPulsePeriod()
        {
            return (int)(((double)CalculateScaledOutputQuantity() / (this.CalculateTotalDecimal())) /
                      this.unitConversions[this.unit.Name](this.model.TwentyMilliampSetpoint) * 60000);
        }

        /// <summary>
        /// Caps the off time at 400. Example: a period of 15000 with a pulse width of 50 gives
        /// min(14950, 400) = 400. Requires PulseWidth to be set.
        /// </summary>
        public int CalculateScaledOutputOffTime()
        {
            return
                Math.Min(
                    this.CalculateMaxFlowPulsePeriod() - this.pulseWidth.Value, 400
                );
        }

        /// <summary>
        /// Returns the lower of two limits. The first comes from the pulse width: with width 50 and
        /// a setpoint of 100 gallons, 50 × 2 / 60000 × 100 ≈ 0.1667 gives about 6. The second comes
        /// from units per pulse: with 0.1, 100 / (0.1 × 4 × 60) ≈ 4.17 truncates to 4. The result
        /// here is 4.
        /// </summary>
        public int MaxPulsePer()
        {
            this.unitsPerPulse[this.unit.Name]();

            double maxDurationUnit
                = (pulseWidth.Value * 2.0 / 60000 *
                     this.unitConversions[this.unit.Name](this.model.TwentyMilliampSetpoint));
            int maxCountUnit = (int)(1.0 / maxDurationUnit);

            int maxCountSecond
                = (int)(this.unitConversions[this.unit.Name](this.model.TwentyMilliampSetpoint) /
                   (this.unitsPerPulse[this.unit.Name]() * 4 * 60));

            return Math.Min(maxCountUnit, maxCountSecond);
        }

        public Rate Rate
        {
            get
            {
                return rate;
            }
            set
            {
                Set(ref rate, value, "Rate");
                // Also raises SetPointFriendlyValid, because SetPointFriendlyMin and
                // SetPointFriendlyMax scale with the rate's IncrementFactor.
                OnPropertyChanged("RateChanged");
                OnPropertyChanged("SetPointFriendlyValid");
            }
        }

        public bool RateChanged
        {
            get
            {
                return previousRate != null && rate != null && !string.Equals(previousRate.Name, rate.Name);
            }
            set
            {
                // do nothing, needed for data binding
            }
        }

        /// <summary>
        /// Exposes the constructor's list itself rather than a copy.
        /// </summary>
        public IList<Rate> Rates
        {
            get
            {
                return rates;
            }
        }

        public UnitOfMeasure RateUnit
        {
            get
            {
                return rateUnit;
            }
            set
            {
                Set(ref rateUnit, value, "RateUnit");
                OnPropertyChanged("RateUnitChanged");
                // Also raises SetPointFriendlyValid, because the setpoint bounds are converted
                // into RateUnit.
                OnPropertyChanged("SetPointFriendlyValid");
            }
        }

        public bool RateUnitChanged
        {
            get
            {
                return previousRateUnit != null && rateUnit != null &&
                       !string.Equals(previousRateUnit.Name, rateUnit.Name);
            }
            set
            {
                // do nothing, needed for data binding
            }
        }

        public bool ReadEnabled
        {
            get
            {
                return readEnabled;
            }
            set
            {
                Set(ref readEnabled, value, "ReadEnabled");
            }
        }

        public double? ScaledOutputQuantity
        {
            get
            {
                return scaledOutputQuantity;
            }
            set
            {
                Set(ref scaledOutputQuantity, value, "ScaledOutputQuantity");
                OnPropertyChanged("ScaledOutputQuantityChanged");
            }
        }

        public bool ScaledOutputQuantityChanged
        {
            get
            {
                return previousScaledOutputQuantity != null && scaledOutputQuantity != null &&
                       previousScaledOutputQuantity != scaledOutputQuantity;
            }
            set
            {
                // do nothing, needed for data binding
            }
        }

        /// <summary>
        /// Only zero is rejected, because the quantity is used as a divisor in
        /// CalculateScaledOutputQuantity. Null counts as valid.
        /// </summary>
        public bool ScaledOutputQuantityValid
        {
            get
            {
                return scaledOutputQuantity == null || scaledOutputQuantity != 0;
            }
            set
            {
                // do nothing, needed for data binding
            }
        }

        public string SerialNumber
        {
            get
            {
                return serialNumber;
            }
            set
            {
                Set(ref serialNumber, value, "SerialNumber");
            }
        }

        public int? SetPointFriendly
        {
            get
            {
                return setPointFriendly;
            }
            set
            {
                Set(ref setPointFriendly, value, "SetPointFriendly");
                OnPropertyChanged("SetPointFriendlyChanged");
                OnPropertyChanged("SetPointFriendlyValid");
            }
        }

        public bool SetPointFriendlyChanged
        {
            get
            {
                return previousSetPointFriendly != null && setPointFriendly != null &&
                       previousSetPointFriendly != setPointFriendly;
            }
            set
            {
                // do nothing, needed for data binding
            }
        }
        /// <summary>
        /// Is 125% of the 20 mA setpoint in RateUnit, scaled by the rate. Example: a setpoint of
        /// 100 gallons, with Gallon selected, gives 125 for Per Minute, 7500 for Per Hour and
        /// round(2.083) = 2 for Per Second. Requires Model, RateUnit and Rate to be set.
        /// </summary>
        public int SetPointFriendlyMax
        {
            get
            {
                return (int)Math.Round(this.unitConversions[this.rateUnit.Name](this.model.TwentyMilliampSetpoint) * 1.25 * this.rate.IncrementFactor);
            }
        }

        /// <summary>
        /// Is 50% of the same scaled setpoint. In the example above it gives 50, 3000 and
        /// round(0.833) = 1.
        /// </summary>
        public int SetPointFriendlyMin
        {
            get
            {
                return (int)Math.Round(this.unitConversions[this.rateUnit.Name](this.model.TwentyMilliampSetpoint) * 0.5 * this.rate.IncrementFactor);
            }
        }

        /// <summary>
        /// Null passes. Otherwise the value must be non-zero and between SetPointFriendlyMin and
        /// SetPointFriendlyMax inclusive, because CalculateSetPoint divides by it.
        /// </summary>
        public bool SetPointFriendlyValid
        {
            get
            {
                return setPointFriendly == null || (setPointFriendly != 0 && setPointFriendly >= SetPointFriendlyMin &&
                       setPointFriendly <= SetPointFriendlyMax);
            }
            set
            {
                // do nothing, needed for data binding
            }
        }

        public bool ShouldEnableEncoderFeatures
        {
            get
            {
                return shouldEnableEncoderFeatures;
            }
            set
            {
                Set(ref shouldEnableEncoderFeatures, value, "ShouldEnableEncoderFeatures");
            }
        }

        /// <summary>
        /// Backs the display6Digit field. PopulateMeterConfiguration sets bit 0x20 of TotalDecimal
        /// when this is true and clears it when false. SetMeterConfiguration reads the value back
        /// from the same bit.
        /// </summary>
        public bool ShouldNotDisplay6Digit
        {
            get
            {
                return display6Digit;
            }
            set
            {
                Set(ref display6Digit, value, "ShouldNotDisplay6Digit");
                OnPropertyChanged("Display6DigitChanged");
            }
        }

        public bool Show6DigitToggle
        {
            get
            {
                return show6DigitToggle;
            }
            set
            {
                Set(ref show6DigitToggle, value, "Show6DigitToggle");
            }
        }

        public bool ShowIndicators
        {
            get
            {
                return showIndicators;
            }
            set
            {
                Set(ref showIndicators, value, "ShowIndicators");
            }
        }

        public bool StorageMode
        {
            get
            {
                return storageMode;
            }
            set
            {
                Set(ref storageMode, value, "StorageMode");
            }
        }

        public double? TimeToZero
        {
            get
            {
                return timeToZero;
            }
            set
            {
                Set(ref timeToZero, value, "TimeToZero");
                OnPropertyChanged("TimeToZeroChanged");
            }
        }

        public bool TimeToZeroChanged
        {
            get
            {
                return previousTimeToZero != null && timeToZero != null && previousTimeToZero != timeToZero;
            }
            set
            {
                // do nothing, needed for data binding
            }
        }

        public UnitOfMeasure Unit
        {
            get
            {
                return unit;
            }
            set
            {
                Set(ref unit, value, "Unit");
                OnPropertyChanged("UnitChanged");
            }
        }
        public bool Show420
        {
            get
            {
                return show420;
            }
            set
            {
                Set(ref show420, value, "Show420");
            }
        }
        public bool Show420Scaled
        {
            get
            {
                return show420scaled;
            }
            set
            {
                Set(ref show420scaled, value, "Show420Scaled");
            }
        }

        public bool UnitChanged
        {
            get
            {
                return previousUnit != null && unit != null && !string.Equals(previousUnit.Name, unit.Name);
            }
            set
            {
                // do nothing, needed for data binding
            }
        }

        public string ProductVersion
        {
            get
            {
                return productVersion;
            }
            set
            {
                Set(ref productVersion, value, "ProductVersion");
            }
        }

        /// <summary>
        /// Example: a leak alarm quantity of 10 gallons at 0.1 gallons per pulse gives round(10 / 4
        /// / 0.1) = 25.
        /// </summary>
        private ushort CalculateLeakThreshold()
        {
            return (ushort)Math.Round(model.LeakAlarmQuantity / 4.0 / model.GallonsPerPulse);
        }

        /// <summary>
        /// Divides units per pulse × the rate's DisplayedFlowRateFactor by the rate resolution,
        /// then rounds to four significant digits through "G4". Example: 0.1 × 1966080 / 0.01 =
        /// 19660800, which becomes "1.966E+07" and then 19660000. NumberStyles.Float lets
        /// uint.Parse accept the exponent form.
        /// </summary>
        public uint CalculateMaxDisplayedFlowRate(Rate rate)
        {
            return
                uint.Parse(
                    (unitsPerPulse[rateUnit.Name]()*rate.DisplayedFlowRateFactor/CalculateRateResolution(rate)).ToString("G4"),
                    NumberStyles.Float);
        }

        /// <summary>
        /// Example: 0.1 units per pulse gives 1 / 0.2 = 5. Requires Unit to be set.
        /// </summary>
        public double CalculateKFactor()
        {
            return Math.Round(1.0 / (unitsPerPulse[Unit.Name]()*2), 4);
        }

        private ushort CalculateNoUsageThreshold()
        {
            return (ushort)Math.Round(model.NoUsageAlarmQuantity / 4.0 / model.GallonsPerPulse);
        }

        /// <summary>
        /// Is log10 of the rate resolution plus 6, truncated. Resolutions 0.01, 1 and 0.0001 give
        /// 4, 6 and 2.
        /// </summary>
        private byte CalculateRateDecimal()
        {
            return (byte)(Math.Log10(CalculateRateResolution(Rate))+6);
        }

        /// <summary>
        /// Passes the raw increment through Restrict with bounds 100 and 99999999, then keeps four
        /// significant digits. Example: 123456.7 becomes "1.235E+05", which gives 123500.
        /// </summary>
        private uint CalculateRateIncrement(Rate rate)
        {
            return (uint)Math.Round(decimal.Parse(CalculateRateIncrementRaw(rate).Restrict(100, (99.999999 * 1000000)).ToString("G4"), NumberStyles.Float));
        }

        /// <summary>
        /// Example: 0.1 units per pulse at a 0.01 resolution, Per Minute, gives 0.1 / 0.01 × 100000
        /// × 1 = 1000000.
        /// </summary>
        private double CalculateRateIncrementRaw(Rate rate)
        {
            return (unitsPerPulse[rateUnit.Name]()/CalculateRateResolution(rate)*100000)*rate.IncrementFactor;
        }

        /// <summary>
        /// Always uses gallons, whatever units are selected. Example: 0.1 gallons per pulse with a
        /// setpoint of 100 gives 0.1 / 100 × 1000000 = 1000.
        /// </summary>
        private ushort CalculateRatePercentIncrement()
        {
            return (ushort)Math.Round(this.unitsPerPulse["Gallon"]() / this.Model.TwentyMilliampSetpoint * 1000000);
        }

        /// <summary>
        /// Starts from the RateUnit's total resolution bounded by Restrict to 0.000001 and 1,
        /// scales it by the rate's ResolutionFactor, and bounds it again. Example: 0.01 gives
        /// 0.0001 Per Second, 0.01 Per Minute and 1 Per Hour.
        /// </summary>
        private double CalculateRateResolution(Rate rate)
        {
            return (CalculateTotalResolution(RateUnit).Restrict(0.000001, 1)*rate.ResolutionFactor).Restrict(0.000001, 1);
        }

        /// <summary>
        /// Unlike the leak and no-usage thresholds, this one has no division by 4. Example: 5
        /// gallons at 0.1 per pulse gives 50.
        /// </summary>
        private ushort CalculateReverseFlowThreshold()
        {
            return (ushort)Math.Round(model.ReverseAlarmQuantity / model.GallonsPerPulse);
        }

        /// <summary>
        /// Example: a total decimal of 4 and a quantity of 10 give 10^3 / 10 = 100.
        /// SetOutputDefinition runs the inverse, 1000 / 100 = 10.
        /// </summary>
        private uint CalculateScaledOutputQuantity()
        {
            var total = Math.Pow(10, 7 - this.CalculateTotalDecimal());
            return (uint)(total / this.scaledOutputQuantity);
        }

        /// <summary>
        /// Example: 0.1 units per pulse, a setpoint of 100 and Per Minute give 0.1 / 100 × 1966080
        /// = 1966.08, which becomes 1966. SetOutputDefinition inverts it: 196608 / 1966 truncates
        /// to 100.
        /// </summary>
        private ushort CalculateSetPoint()
        {
            return (ushort)Math.Round((unitsPerPulse[rateUnit.Name]()/setPointFriendly.Value)*rate.DisplayedFlowRateFactor);
        }

        /// <summary>
        /// Example: 0.1 units per pulse with a MinFlow of 0.5, Per Minute, gives 0.1 / 0.5 × 60 =
        /// 12.
        /// </summary>
        private ushort CalculateSlowestMagnetTime()
        {
            return (ushort)Math.Round((unitsPerPulse[rateUnit.Name]()/model.MinFlow*60)*rate.IncrementFactor);
        }

        /// <summary>
        /// Same four-significant-digit rounding as CalculateRateIncrement, but based on Unit.
        /// Example: 0.1 per pulse at a 0.01 resolution gives 1000000.
        /// </summary>
        private uint CalculateTotalIncrement()
        {
            return (uint)Math.Round(decimal.Parse((unitsPerPulse[unit.Name]()/CalculateTotalResolution(Unit)*100000).Restrict(100, (99.999999 * 1000000)).ToString("G4"), NumberStyles.Float));
        }

        /// <summary>
        /// Example: a TestCircle of 10 gives a resolution of 0.01, so log10 = -2 and the result is
        /// 4. A TestCircle of 50 gives 0.05, so 4.70 truncates to 4.
        /// </summary>
        public byte CalculateTotalDecimal()
        {
            return (byte)(Math.Log10(CalculateTotalResolution(Unit))+6);
        }

        /// <summary>
        /// TestCircle / 1000, passed through Restrict with bounds 0.000001 and 10. In range, that
        /// keeps the decimal digit count between 0 and 7.
        /// </summary>
        private double CalculateTotalResolution(UnitOfMeasure unit)
        {
            return (unit.TestCircle / 1000.0).Restrict(0.000001, 10);
        }

        public AlarmFormViewModel CreateAlarmViewModel()
        {
            return new AlarmFormViewModel(alarmSource.Alarms);
        }

        /// <summary>
        /// A null Dials counts as 0x00, which gives 9.
        /// </summary>
        public int DetermineActualDials()
        {
            return dialsValueMap[dials.GetValueOrDefault()];
        }

        /// <summary>
        /// Keeps the options whose Brackets value (total decimal + 3 − option) would fall between 1
        /// and 7. Example: a total decimal of 4 gives 7, so options 0 through 6 remain.
        /// </summary>
        public IEnumerable<ListOption<int?>> DetermineBillingUnits(IList<ListOption<int?>> options)
        {
            var decimalPoint = CalculateTotalDecimal() + 3;

            return options.Where(item => (decimalPoint - item.Value) > 0 && (decimalPoint - item.Value) < 8).ToList();
        }

        /// <summary>
        /// Keeps the rates whose raw increment lies strictly between 100 and 1E+08, the band that
        /// CalculateRateIncrement would otherwise force its value into.
        /// </summary>
        public IEnumerable<Rate> DetermineRates()
        {
            return rates.Where(item =>
                {
                    double rateIncrement = CalculateRateIncrementRaw(item);
                    
                    return rateIncrement > 100 && rateIncrement < 1E+08;
                }).ToList();
        }

        /// <summary>
        /// Makes the current values the new baseline and raises every *Changed notification, so all
        /// change flags clear after a read or a write.
        /// </summary>
        public void MarkFieldChanges()
        {
            previousDials = dials;
            OnPropertyChanged("DialsChanged");
            previousDisplay6Digit = display6Digit;
            OnPropertyChanged("Display6DigitChanged");
            previousBillingUnits = billingUnits;
            OnPropertyChanged("BillingUnitsChanged");
            previousDampening = dampening;
            OnPropertyChanged("DampeningChanged");
            previousMeter = meter;
            OnPropertyChanged("MeterChanged");
            previousModel = model;
            OnPropertyChanged("ModelChanged");
            previousPulseWidth = pulseWidth;
            OnPropertyChanged("PulseWidthChanged");
            previousRate = rate;
            OnPropertyChanged("RateChanged");
            previousRateUnit = rateUnit;
            OnPropertyChanged("RateUnitChanged");
            previousScaledOutputQuantity = scaledOutputQuantity;
            // While the default quantity is shown and it differs from the device value, in amount
            // or in nullness, the baseline becomes the device value. This keeps
            // ScaledOutputQuantityChanged true. Nullness is compared separately because
            // GetValueOrDefault turns null into 0.
            if (defaultScaledOutputQuantity &&
                ((scaledOutputQuantity.GetValueOrDefault() != assignedScaledOutputQuantity.GetValueOrDefault()) ||
                 (scaledOutputQuantity.HasValue != assignedScaledOutputQuantity.HasValue)))
            {
                previousScaledOutputQuantity = assignedScaledOutputQuantity;
            }
            OnPropertyChanged("ScaledOutputQuantityChanged");
            previousSetPointFriendly = setPointFriendly;
            OnPropertyChanged("SetPointFriendlyChanged");
            previousTimeToZero = timeToZero;
            OnPropertyChanged("TimeToZeroChanged");
            previousUnit = unit;
            OnPropertyChanged("UnitChanged");
        }

        private void OnSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.Equals(e.PropertyName, "ComPort"))
            {
                OnPropertyChanged("ComPort");
            }
        }

        /// <summary>
        /// Converts the model's gallon alarm quantities into pulse counts in the record from
        /// SetAlarmConfiguration, and returns that same object.
        /// </summary>
        public AlarmConfiguration PopulateAlarmConfiguration()
        {
            alarmSource.ReverseFlowThreshold = CalculateReverseFlowThreshold();
            alarmSource.LeakThreshold = CalculateLeakThreshold();
            alarmSource.NoUsageThreshold = CalculateNoUsageThreshold();

            return alarmSource;
        }

        /// <summary>
        /// Writes into the record from SetMeterConfiguration. Model, Unit, RateUnit, Rate and a
        /// mapped Dials value must all be set.
        /// </summary>
        public MeterConfiguration PopulateMeterConfiguration()
        {
            // This is the inverse of the BillingUnits assignment in SetMeterConfiguration. When no
            // billing units are chosen, the unit's DefaultBillingUnits is used instead.
            meterSource.Brackets = BillingUnits == null ? Unit.DefaultBillingUnits : (byte)(CalculateTotalDecimal() + 3 - BillingUnits.Value);
            // Replaces only bits 24–31 of the model's DisplayModel with the byte for the chosen
            // dials.
            meterSource.DisplayModel = (Model.DisplayModel & 0xFFFFFFFF00FFFFFF) | ((ulong)dialsDisplayMap[dials] << 24);
            // Stamps the week of the current year, with weeks counted from January 1 and starting
            // on Sunday, followed by the last two digits of the year.
            meterSource.ProgramWeek =
                (byte)
                CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(
                    DateTime.Now,
                    CalendarWeekRule.FirstDay,
                    DayOfWeek.Sunday);
            meterSource.ProgramYear = byte.Parse(DateTime.Now.ToString("yy"));
            // Keeps the upper nibble and replaces the low bits with the rate decimal.
            meterSource.RateDecimal &= 0xF0;
            meterSource.RateDecimal |= this.CalculateRateDecimal();
            meterSource.RateIncrement = this.CalculateRateIncrement(this.Rate);
            // The rate code fills the upper nibble and the rate unit code the lower one.
            // SetMeterConfiguration splits them again with 0xF0 and 0x0F.
            meterSource.RateInformation = (byte)(rate.RateInformation | unitValues[RateUnit.Name]);
            meterSource.RatePercentIncrement = this.CalculateRatePercentIncrement();
            meterSource.TotalDecimal &= 0xF0;
            // Bit 0x20 survives the mask above, so each branch has to set or clear it explicitly.
            meterSource.TotalDecimal = ShouldNotDisplay6Digit ? (byte)(meterSource.TotalDecimal | this.CalculateTotalDecimal() | 0x20) : (byte)((meterSource.TotalDecimal | this.CalculateTotalDecimal()) & ~0x20);
            meterSource.TotalIncrement = this.CalculateTotalIncrement();
            meterSource.StatusBytes = default(uint);
            // Rebuilds StatusBytes from zero, with the model type in bits 16–23 and the unit code
            // in bits 8–15. These are the positions SetMeterConfiguration decodes.
            meterSource.StatusBytes |= ((uint)(this.Model.MeterTypeModel << 16)) | (((uint)unitValues[this.Unit.Name]) << 8);
            // Clears bits 0x04 and 0x02 so they reflect only the current reverse-flow and storage
            // choices.
            meterSource.Configuration &= 0xF9;

            if (Model.DisableReverseFlow)
            {
                meterSource.Configuration |= 0x04;
            }

            if (storageMode)
            {
                meterSource.Configuration |= 0x02;
            }

            // Clears the top three bits before the dials value, which occupies exactly those bits,
            // is written in.
            meterSource.Configuration &= 0x1F;
            meterSource.Configuration |= (byte)dials.GetValueOrDefault();

            return meterSource;
        }

        /// <summary>
        /// Needs PulseWidth, Dampening and SetPointFriendly to be non-null, plus Unit, RateUnit,
        /// Rate and Model, and the record from SetOutputDefinition.
        /// </summary>
        public OutputDefinition PopulateOutputDefinition()
        {
            // Recorded so MarkFieldChanges can tell whether the displayed default differs from
            // what was written.
            assignedScaledOutputQuantity = scaledOutputQuantity;
            outputDef.ScaledOutputQuantity = this.CalculateScaledOutputQuantity();
            // Pulse widths are stored scaled by 32.768 and truncated. Example: 50 becomes 1638.4,
            // stored as 1638, and SetOutputDefinition reads it back as round(49.99) = 50.
            outputDef.ScaledOutputPulse = (ushort)(pulseWidth * 32.768);
            outputDef.ScaledOutputPulseTime = (ushort)(this.CalculateScaledOutputOffTime() * 32.768);
            outputDef.SetPoint = CalculateSetPoint();
            outputDef.FlowRate = CalculateMaxDisplayedFlowRate(Rate);
            outputDef.SlowestMagnetTime = CalculateSlowestMagnetTime();
            outputDef.Dampening = dampening.Value;

            return outputDef;
        }

        public void SetAlarmConfiguration(AlarmConfiguration config)
        {
            alarmSource = config;
        }

        public void SetManufacturingInformation(ManufacturingInformation mi)
        {
            SerialNumber = mi.SerialNumber;
            ProductVersion = mi.ProductVersion.ToString();
        }

        /// <summary>
        /// Decodes the record into properties. Model has to be found before Unit, and Unit before
        /// BillingUnits, because each later step reads the earlier one.
        /// </summary>
        public void SetMeterConfiguration(MeterConfiguration config, ProgrammingParameters parameters)
        {
            meterSource = config;
            var meterTypeModel = (byte)(config.StatusBytes >> 16);
            // The inner lambda sets Model as a side effect. Any stops at the first matching model
            // and FirstOrDefault at the first meter containing it, so Model ends up as the first
            // match in list order.
            Meter = parameters.Meters.FirstOrDefault(delegate(Meter meter)
                {
                    return meter.Models.Any(model =>
                        {
                            var matches = model.MeterTypeModel == meterTypeModel;
                            if (matches)
                            {
                                Model = model;
                            }

                            return matches;
                        });
                });
            // With no match, Meter has already been set to null and Model keeps its earlier value
            // when the exception is thrown.
            if (meter == null)
            {
                throw new UnsupportedMeterException("The current meter does not have a supported display model number.");
            }

            // If no unit code matches, the default pair has a null Key, so Unit becomes null
            // unless some unit has a null name.
            var unitKey =
            unitValues.FirstOrDefault(
                item => item.Value == ((config.StatusBytes & 0xFF00) >> 8));
            Unit = model.Units.FirstOrDefault(unit => unit.Name == unitKey.Key);

            // Example: a total decimal of 4 and Brackets of 3 give 4 + 3 − 3 = 4.
            BillingUnits = CalculateTotalDecimal() + 3 - config.Brackets;

            var rateUnitKey = unitValues.FirstOrDefault(item => item.Value == (config.RateInformation & 0x0F));
            RateUnit = model.Units.FirstOrDefault(unit => unit.Name == rateUnitKey.Key);
            Rate = rates.FirstOrDefault(item => item.RateInformation == (config.RateInformation & 0xF0));

            StorageMode = (config.Configuration & 2) == 2;
            // Keeps only the top three bits. A value of 0xE0 has no entry in the dials maps.
            Dials = config.Configuration & 0xE0;
            ShouldNotDisplay6Digit = (config.TotalDecimal & 0x20) != 0;
        }

        /// <summary>
        /// Relies on RateUnit, Rate and Unit from SetMeterConfiguration. A zero SetPoint,
        /// SlowestMagnetTime or ScaledOutputQuantity in the record would divide by zero.
        /// </summary>
        public void SetOutputDefinition(OutputDefinition def)
        {
            outputDef = def;
            // Assigned after Rate, so it overrides the default setpoint that OnPropertyChanged
            // writes when Rate or RateUnit changes.
            SetPointFriendly = (int)((unitsPerPulse[rateUnit.Name]() * Rate.DisplayedFlowRateFactor) / def.SetPoint);
            // Computed with Unit, while CalculateSlowestMagnetTime uses RateUnit and the
            // IncrementFactor. The result is rounded to four significant digits through "G4".
            TimeToZero =
                double.Parse(
                    ((unitsPerPulse[Unit.Name]() * 60d) / def.SlowestMagnetTime).ToString("G4"),
                    NumberStyles.Float);

            PulseWidth = (int)Math.Round(def.ScaledOutputPulse / 32.768);

            // Reverses CalculateScaledOutputQuantity. Example: a total decimal of 4 and a stored
            // 100 give 1000 / 100 = 10.
            assignedScaledOutputQuantity =
                Math.Pow(10, 7 - CalculateTotalDecimal()) / def.ScaledOutputQuantity;
            // With the default option on, the form shows TestCircle / 10. The device value stays
            // in assignedScaledOutputQuantity for MarkFieldChanges.
            ScaledOutputQuantity = defaultScaledOutputQuantity ? unit.TestCircle / 10.0 : assignedScaledOutputQuantity;
            Dampening = def.Dampening;
        }

        /// <summary>
        /// Whenever Model, RateUnit or Rate is announced and all three are set, SetPointFriendly
        /// resets to the 20 mA setpoint in RateUnit scaled by the rate. Example: 100 gallons Per
        /// Hour gives 6000. The nested SetPointFriendly notification does not match these names, so
        /// there is no recursion.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            if (string.Equals("Model", propertyName) || string.Equals("RateUnit", propertyName) || string.Equals("Rate", propertyName))
            {
                if (this.model != null && this.rateUnit != null && this.rate != null)
                {
                    this.SetPointFriendly =
                        (int)
                        Math.Round(
                            this.unitConversions[this.rateUnit.Name](this.model.TwentyMilliampSetpoint) * this.rate.IncrementFactor);
                }
            }

            base.OnPropertyChanged(propertyName);
        }
    }
}
