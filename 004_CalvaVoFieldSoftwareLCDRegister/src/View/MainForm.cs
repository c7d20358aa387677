using System;
using System.Drawing;
using System.Windows.Forms;
using CalvaVo.FieldSoftware.View;
using System.Text;
using CalvaVo.FieldSoftware.LCDEncoder;
using CalvaVo.FieldSoftware.Shell;

namespace CalvaVo.FieldSoftware.LCDRegister.View
{
  public partial class MainForm : BaseForm, IMainForm
  {
    /// <summary>
    /// Each key must be the same one used by the matching event accessor and click handler.
    /// Otherwise a button click reaches no subscriber.
    /// </summary>
    private const string clearKey = "MainForm.Clear";
    private const string programKey = "MainForm.Program";
    private const string readKey = "MainForm.Read";
    private const string viewAlarmsKey = "MainForm.ViewAlarms";

    public MainForm()
    {
      InitializeComponent();

      #region CHECK_BOX CONTROL BINDING

      #region METER_BINDING

      //Bind the controls directly to the Locals that are not changed via the properties
      //Meter Binding
      var meterBinding = new System.Windows.Forms.Binding("SelectedItem", bsDataContext, "Meter", true, DataSourceUpdateMode.OnPropertyChanged);
      // ComboBox has no SelectedItemChanged event, so an OnPropertyChanged binding on SelectedItem
      // would not push the choice to the data context by itself. WriteValue on
      // SelectionChangeCommitted pushes it as soon as the user picks, and only user picks, because
      // programmatic changes do not raise this event. The bindings below follow the same pattern.
      ddlMeterType.SelectionChangeCommitted += (sender, e) =>
      {
        meterBinding.WriteValue();
      };
      ddlMeterType.DataBindings.Add(meterBinding);

      #endregion

      #region MODEL_BINDING

      //Model Binding
      var modelBinding = new System.Windows.Forms.Binding("SelectedItem", bsDataContext, "Model", true, DataSourceUpdateMode.OnPropertyChanged);
      ddlModel.SelectionChangeCommitted += (sender, e) =>
      {
        modelBinding.WriteValue();
      };
      ddlModel.DataBindings.Add(modelBinding);

      #endregion

      #region RATEUNIT_BINDING

      //Rate Unit
      var rateUnitBinding = new System.Windows.Forms.Binding("SelectedItem", bsDataContext, "RateUnit", true, DataSourceUpdateMode.OnPropertyChanged);
      ddlRateUnit.SelectionChangeCommitted += (sender, e) =>
      {
        rateUnitBinding.WriteValue();
      };
      ddlRateUnit.DataBindings.Add(rateUnitBinding);

      #endregion

      #region BILLING_UNITS_BINDING

      //Billing Units
      var billingUnitsBinding = new System.Windows.Forms.Binding("SelectedValue", bsDataContext, "BillingUnits", true, DataSourceUpdateMode.OnPropertyChanged);
      ddlBillingUnits.SelectionChangeCommitted += (sender, e) =>
      {
        billingUnitsBinding.WriteValue();
      };
      ddlBillingUnits.DataBindings.Add(billingUnitsBinding);

      #endregion

      #region UNIT_BINDING

      //Unit
      var unitsBinding = new System.Windows.Forms.Binding("SelectedItem", bsDataContext, "Unit", true, DataSourceUpdateMode.OnPropertyChanged);
      ddlUnit.SelectionChangeCommitted += (sender, e) =>
      {
        unitsBinding.WriteValue();
      };
      ddlUnit.DataBindings.Add(unitsBinding);

      #endregion

      #region RATE_BINDING

      //Rate
      var rateBinding = new System.Windows.Forms.Binding("SelectedItem", bsDataContext, "Rate", true, DataSourceUpdateMode.OnPropertyChanged);
      ddlRateTime.SelectionChangeCommitted += (sender, e) =>
      {
        rateBinding.WriteValue();
      };
      ddlRateTime.DataBindings.Add(rateBinding);

      #endregion

      #region DIALS_BINDING

      //Dials
      var dialsBinding = new System.Windows.Forms.Binding("SelectedValue", bsDataContext, "Dials", true, DataSourceUpdateMode.OnPropertyChanged);
      cbDials.SelectionChangeCommitted += (sender, e) =>
      {
        dialsBinding.WriteValue();
      };
      cbDials.DataBindings.Add(dialsBinding);

      #endregion

      #region DAMPENING_BINDING

      //Dampening
      var dampeningBinding = new System.Windows.Forms.Binding("SelectedValue", bsDataContext, "Dampening", true, DataSourceUpdateMode.OnPropertyChanged);
      ddlDampening.SelectionChangeCommitted += (sender, e) =>
      {
        dampeningBinding.WriteValue();
      };
      ddlDampening.DataBindings.Add(dampeningBinding);

      #endregion

      #endregion

      #region Bind non-edit controls...

      // These bind form properties one way (Never), so the data context drives label bolding and
      // panel visibility, and the form never writes back.
      DataBindings.Add(new System.Windows.Forms.Binding("DialsChanged", bsDataContext, "DialsChanged", true, DataSourceUpdateMode.Never));
      DataBindings.Add(new System.Windows.Forms.Binding("MeterChanged", bsDataContext, "MeterChanged", true, DataSourceUpdateMode.Never));
      DataBindings.Add(new System.Windows.Forms.Binding("ModelChanged", bsDataContext, "ModelChanged", true, DataSourceUpdateMode.Never));
      DataBindings.Add(new System.Windows.Forms.Binding("UnitChanged", bsDataContext, "UnitChanged", true, DataSourceUpdateMode.Never));
      DataBindings.Add(new System.Windows.Forms.Binding("BillingUnitsChanged", bsDataContext, "BillingUnitsChanged", true, DataSourceUpdateMode.Never));
      DataBindings.Add(new System.Windows.Forms.Binding("RateChanged", bsDataContext, "RateChanged", true, DataSourceUpdateMode.Never));
      DataBindings.Add(new System.Windows.Forms.Binding("RateUnitChanged", bsDataContext, "RateUnitChanged", true, DataSourceUpdateMode.Never));
      DataBindings.Add(new System.Windows.Forms.Binding("Visible420", bsDataContext, "Show420", true, DataSourceUpdateMode.Never));
      DataBindings.Add(new System.Windows.Forms.Binding("Visible420Scaled", bsDataContext, "Show420Scaled", true, DataSourceUpdateMode.Never));
      DataBindings.Add(new System.Windows.Forms.Binding("Show6DigitToggle", bsDataContext, "Show6DigitToggle", true, DataSourceUpdateMode.OnPropertyChanged));

      lblKFactor.DataBindings.Add(new System.Windows.Forms.Binding("Text", bsDataContext, "KFactor", true, DataSourceUpdateMode.Never));

      #endregion
    }

    /// <summary>
    /// Set Form width based on whether the 4-20mA group is shown
    /// </summary>
    public bool Visible420
    {
      get
      {
        return gb420mA.Visible;
      }
      set
      {
        this.gb420mA.Visible = value;
        // The dialog is FixedDialog, so its width is set here to show or hide the 4-20mA group.
        // 896 and 440 must stay in step with the control positions in the form resources.
        if (value)
          this.Width = 896;
        else
          this.Width = 440;
      }
    }

    public void ManufacturingLockedSet(bool locked)
    {
      lblLocked.Visible = locked;
      // Enabled is set directly here. A later change notification for EditEnabled or
      // ActionsEnabled from the data context can switch these controls back on. Passing false only
      // hides the label and re-enables nothing. Read and the COM port are left as they are.
      if (locked)
        ddlMeterType.Enabled = ddlModel.Enabled = ddlUnit.Enabled = ddlBillingUnits.Enabled = cbDials.Enabled = ddlRateUnit.Enabled = ddlRateTime.Enabled = txt20mASetting.Enabled = ddlDampening.Enabled = txtScaledOutputToPulseEvery.Enabled = txtPulseWidth.Enabled = btnApply.Enabled = btnClearTotal.Enabled = Disable6Digitckb.Enabled = false;
    }

    /// <summary>
    /// Sets the Form and Scaled / Unscaled visibility for a product with an encoder
    /// </summary>
    public bool Visible420Scaled
    {
      get
      {
        return this.gbOutputGroup.Visible && this.gbUnscaled.Visible;
      }
      set
      {
        // The scaled and unscaled output groups take the place of the dials selector and encoder
        // output. The getter is true only when both groups are visible.
        gbOutputGroup.Visible = gbUnscaled.Visible = value;
        lblDials.Visible = !value;
        cbDials.Visible = !value;
        label3.Visible = !value;
        rtbEncoderOutput.Visible = !value;
      }
    }

    private void OnApplyClick(object sender, EventArgs e)
    {
      Events.CallThreadedEvent(programKey, sender, e);
    }

    private void OnClearTotalClick(object sender, EventArgs e)
    {
      Events.CallThreadedEvent(clearKey, sender, e);
    }

    private void OnReadClick(object sender, EventArgs e)
    {
      Events.CallThreadedEvent(readKey, sender, e);
    }

    private void OnAlarmsViewClick(object sender, EventArgs e)
    {
      Events.CallThreadedEvent(viewAlarmsKey, sender, e);
    }

    #region Checkbox control properties
    /// <summary>
    /// Used to show the Dials label with Bold font. Called from the MainViewModel bool property 
    /// </summary>
    public bool DialsChanged
    {
      get
      {
        return lblDials.Font.Bold;
      }
      set
      {
        lblDials.Font = value ? lblDials.Font.MakeBold() : lblDials.Font.UnBold();
      }
    }

    /// <summary>
    /// Used to show the Meter Type label with Bold font. Called from the MainViewModel bool property 
    /// </summary>
    public bool MeterChanged
    {
      get
      {
        return lblMeterType.Font.Bold;
      }
      set
      {
        lblMeterType.Font = value ? lblMeterType.Font.MakeBold() : lblMeterType.Font.UnBold();
      }
    }

    /// <summary>
    /// Used to show the Model Type label with Bold font. Called from the MainViewModel bool property 
    /// </summary>
    public bool ModelChanged
    {
      get
      {
        return lblModel.Font.Bold;
      }
      set
      {
        lblModel.Font = value ? lblModel.Font.MakeBold() : lblModel.Font.UnBold();
      }
    }

    /// <summary>
    /// Used to show the Unit label with Bold font. Called from the MainViewModel bool property 
    /// </summary>
    public bool UnitChanged
    {
      get
      {
        return lblUnits.Font.Bold;
      }
      set
      {
        lblUnits.Font = value ? lblUnits.Font.MakeBold() : lblUnits.Font.UnBold();
      }
    }

    /// <summary>
    /// Used to show the Billing label with Bold font. Called from the MainViewModel bool property 
    /// </summary>
    public bool BillingUnitsChanged
    {
      get
      {
        return lblBillingUnits.Font.Bold;
      }
      set
      {
        lblBillingUnits.Font = value ? lblBillingUnits.Font.MakeBold() : lblBillingUnits.Font.UnBold();
      }
    }

    /// <summary>
    /// Used to show the Rate label with Bold font. Called from the MainViewModel bool property 
    /// </summary>
    public bool RateChanged
    {
      get
      {
        return lblRate.Font.Bold;
      }
      set
      {
        lblRate.Font = value ? lblRate.Font.MakeBold() : lblRate.Font.UnBold();
      }
    }

    /// <summary>
    /// Used to show the RateUnit label with Bold font. Called from the MainViewModel bool property 
    /// </summary>
    public bool RateUnitChanged
    {
      get
      {
        return lblRateUnit.Font.Bold;
      }
      set
      {
        lblRateUnit.Font = value ? lblRateUnit.Font.MakeBold() : lblRateUnit.Font.UnBold();
      }
    }
    #endregion

    public bool Show6DigitToggle
    {
      get
      {
        return Disable6Digitckb.Visible;
      }
      set
      {
        Disable6Digitckb.Visible = value;
      }
    }

    public object BillingUnitsDataSource
    {
      set
      {
        ViewHelper.LoadDataSource(ddlBillingUnits, bsBillingUnits, value, "Text", "Value");
      }
    }

    public object DataContext
    {
      set
      {
        bsDataContext.DataSource = value;
      }
    }

    public object DampeningDataSource
    {
      set
      {
        ViewHelper.LoadDataSource(ddlDampening, bsDampening, value, "Text", "Value");
      }
    }


    public object DialsDataSource
    {
      set { ViewHelper.LoadDataSource(cbDials, bsDials, value, "Text", "Value"); }
    }

    public object ComPortDataSource
    {
      set { this.ddlComPort.DataSource = value; }
    }

    public object MeterDataSource
    {
      set { ViewHelper.LoadDataSource(this.ddlMeterType, this.bsMeter, value, "Name", string.Empty); }
    }

    public object ModelDataSource
    {
      set { ViewHelper.LoadDataSource(this.ddlModel, this.bsModel, value, "Name", string.Empty); }
    }

    public object RateTimeDataSource
    {
      set { ViewHelper.LoadDataSource(this.ddlRateTime, this.bsRateTime, value, "Name", string.Empty); }
    }

    public object RateUnitDataSource
    {
      set { ViewHelper.LoadDataSource(this.ddlRateUnit, this.bsRateUnitOfMeasure, value, "Name", string.Empty); }
    }

    public object UnitDataSource
    {
      set { ViewHelper.LoadDataSource(this.ddlUnit, this.bsUnitOfMeasure, value, "Name", string.Empty); }
    }

    public void Display()
    {
      // Application.Run blocks until this form closes and makes it the application's main form.
      Application.Run(this);
    }


    public void SetReading(ulong reading, int billingDigits, int outputDigits, byte totalDecimal)
    {
      this.InvokeIfRequired(() =>
      {
        //Native 9 digit
        double value = reading / System.Math.Pow(10, (6 - totalDecimal));

        //define the number of center line digits required in our display
        int totalMaximumDigits = totalDecimal + 3;

        // Worked example with totalDecimal 2: value is reading / 10^4, so 123456789 gives
        // 12345.6789. The format becomes "00000.0000#" (five centre-line digits, a point, then
        // zeros up to nine digits in all), and display is "12345.6789". With totalDecimal 6 no
        // point is added and the format is "000000000#".
        StringBuilder formatter = new StringBuilder();
        //we'll keep a running counter to determine how to deal with the total decimal
        int count = 0;
        //We need to build the formatter based on the totalDecimal. Always add a digit for the centerline
        for (; count < totalMaximumDigits && count < 9; count++)
          formatter.Append("0");

        //Now add a decimal point
        if (totalDecimal < 6)
        {
          formatter.Append(".");

          for (; count < 9; count++)
            formatter.Append("0");
        }

        //always add one more digit
        formatter.Append("#");

        //Now just format the value and trim off unecessary characters... First, string it out
        //Had to remove "N0" from the format string due to it adding numerical formatting scenarios
        //      (ex. Using NO in 18 would produce 18p, using no on a value less than 1 would trigger scientific
        //      notation)
        string display = (value).ToString(formatter.ToString());
        //Next remove off the final #, which won't be printed. If we want to be fancy and double check to
        //make sure that last character is a #, we can, but really...this is a pretty safe assumption to make
        display = display.Substring(0, formatter.Length - 1);

        rtbReading.Clear();
        // The reading text takes its point size from lblReading so both boxes match that label.
        rtbReading.SelectionFont = new Font("Microsoft Sans Serif", lblReading.Font.SizeInPoints, FontStyle.Underline);
        // The first billingDigits characters are underlined as the billed part. billingDigits must
        // not exceed display's length (10 characters with a point, 9 without), or Substring
        // throws.
        rtbReading.AppendText(display.Substring(0, billingDigits));
        rtbReading.SelectionFont = new Font("Microsoft Sans Serif", lblReading.Font.SizeInPoints, FontStyle.Regular);
        rtbReading.AppendText(display.Substring(billingDigits));

        //now if the output digits is greater than the centerline digits, we have to bump it up by 1
        string encoderValue = display.Substring(0, outputDigits > totalMaximumDigits ? outputDigits + 1 : outputDigits);

        rtbEncoderOutput.Clear();
        rtbEncoderOutput.SelectionFont = new Font("Microsoft Sans Serif", lblReading.Font.SizeInPoints, FontStyle.Underline);
        // Every encoder digit lies within the billed part, so the whole encoder value is
        // underlined.
        if (billingDigits > outputDigits)
          rtbEncoderOutput.AppendText(encoderValue);
        else
        {
          // Otherwise only the billed leading digits are underlined and the remaining encoder
          // digits are appended in regular style.
          rtbEncoderOutput.AppendText(encoderValue.Substring(0, billingDigits));
          rtbEncoderOutput.SelectionFont = new Font("Microsoft Sans Serif", lblReading.Font.SizeInPoints, FontStyle.Regular);

          // Skips the regular-style append when the encoder value is exactly billingDigits
          // characters long.
          if (billingDigits < encoderValue.Length)
            rtbEncoderOutput.AppendText(encoderValue.Substring(billingDigits)); 
        }
      });
    }

    public event EventHandler Clear
    {
      add { Events.AddHandler(clearKey, value); }
      remove { Events.RemoveHandler(clearKey, value); }
    }

    public event EventHandler Program
    {
      add { Events.AddHandler(programKey, value); }
      remove { Events.RemoveHandler(programKey, value); }
    }

    public event EventHandler Read
    {
      add { Events.AddHandler(readKey, value); }
      remove { Events.RemoveHandler(readKey, value); }
    }

    /// <summary>
    /// Handlers added here run after the WriteValue handler attached in the constructor, so the
    /// data context already holds the new unit when they run.
    /// </summary>
    public event EventHandler UnitsSelectionChanged
    {
      add { this.ddlUnit.SelectionChangeCommitted += value; }
      remove { this.ddlUnit.SelectionChangeCommitted -= value; }
    }

    public event EventHandler ViewAlarms
    {
      add { Events.AddHandler(viewAlarmsKey, value); }
      remove { Events.RemoveHandler(viewAlarmsKey, value); }
    }

    /// <summary>
    /// Only digits, backspace, '%' and the apostrophe get through. A decimal point or minus sign is
    /// rejected. KeyPress does not see pasted text, so a paste bypasses this filter.
    /// </summary>
    private void txt20mASetting_KeyPress(object sender, KeyPressEventArgs e)
    {
      //follow convention, only allow numeric and associated editing keys
      //Numeric
      if (e.KeyChar < '0' || e.KeyChar > '9')
        //backspace
        if (e.KeyChar != (char)Keys.Back)
          //%
          if (e.KeyChar != '%')
            //'
            if (e.KeyChar != '\'')
              e.Handled = true;
    }
  }
}
