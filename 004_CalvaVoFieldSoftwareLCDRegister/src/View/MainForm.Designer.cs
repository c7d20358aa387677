namespace CalvaVo.FieldSoftware.LCDRegister.View
{
  partial class MainForm
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
      this.btnRead = new System.Windows.Forms.Button();
      this.bsDataContext = new System.Windows.Forms.BindingSource(this.components);
      this.btnAlarms = new System.Windows.Forms.Button();
      this.btnClearTotal = new System.Windows.Forms.Button();
      this.btnApply = new System.Windows.Forms.Button();
      this.label1 = new System.Windows.Forms.Label();
      this.ddlUnit = new System.Windows.Forms.ComboBox();
      this.lblUnits = new System.Windows.Forms.Label();
      this.lblMeterType = new System.Windows.Forms.Label();
      this.lblModel = new System.Windows.Forms.Label();
      this.lblReading = new System.Windows.Forms.Label();
      this.lblBillingUnits = new System.Windows.Forms.Label();
      this.lblRateUnit = new System.Windows.Forms.Label();
      this.lblRate = new System.Windows.Forms.Label();
      this.label10 = new System.Windows.Forms.Label();
      this.ddlModel = new System.Windows.Forms.ComboBox();
      this.ddlBillingUnits = new System.Windows.Forms.ComboBox();
      this.ddlMeterType = new System.Windows.Forms.ComboBox();
      this.ddlRateUnit = new System.Windows.Forms.ComboBox();
      this.ddlRateTime = new System.Windows.Forms.ComboBox();
      this.bsUnitOfMeasure = new System.Windows.Forms.BindingSource(this.components);
      this.bsRateUnitOfMeasure = new System.Windows.Forms.BindingSource(this.components);
      this.bsMeter = new System.Windows.Forms.BindingSource(this.components);
      this.bsModel = new System.Windows.Forms.BindingSource(this.components);
      this.bsBillingUnits = new System.Windows.Forms.BindingSource(this.components);
      this.bsRateTime = new System.Windows.Forms.BindingSource(this.components);
      this.rtbReading = new System.Windows.Forms.RichTextBox();
      this.label2 = new System.Windows.Forms.Label();
      this.ddlComPort = new System.Windows.Forms.ComboBox();
      this.lblDials = new System.Windows.Forms.Label();
      this.cbDials = new System.Windows.Forms.ComboBox();
      this.bsDials = new System.Windows.Forms.BindingSource(this.components);
      this.rtbEncoderOutput = new System.Windows.Forms.RichTextBox();
      this.label3 = new System.Windows.Forms.Label();
      this.lblVersionValue = new System.Windows.Forms.Label();
      this.lblVersion = new System.Windows.Forms.Label();
      this.Disable6Digitckb = new System.Windows.Forms.CheckBox();
      this.gbOutputGroup = new System.Windows.Forms.GroupBox();
      this.txtScaledOutputToPulseEvery = new System.Windows.Forms.TextBox();
      this.lblScaledOutputQuantity = new System.Windows.Forms.Label();
      this.lbl420UnitValue = new System.Windows.Forms.Label();
      this.lbl420Units = new System.Windows.Forms.Label();
      this.txtPulseWidth = new System.Windows.Forms.TextBox();
      this.lblPulseWidth = new System.Windows.Forms.Label();
      this.lblDampeningFactor = new System.Windows.Forms.Label();
      this.ddlDampening = new System.Windows.Forms.ComboBox();
      this.bsDampening = new System.Windows.Forms.BindingSource(this.components);
      this.gb420mA = new System.Windows.Forms.GroupBox();
      this.lbl4mAValue = new System.Windows.Forms.Label();
      this.lbl4mA = new System.Windows.Forms.Label();
      this.lbl20mA = new System.Windows.Forms.Label();
      this.txt20mASetting = new System.Windows.Forms.TextBox();
      this.lblEncoderType = new System.Windows.Forms.Label();
      this.gbUnscaled = new System.Windows.Forms.GroupBox();
      this.lblKFactor = new System.Windows.Forms.Label();
      this.lblUnscaledOutputQuantity = new System.Windows.Forms.Label();
      this.lblUnscaledPerUnitOfMeasure = new System.Windows.Forms.Label();
      this.lbl420UnitsUnscaled = new System.Windows.Forms.Label();
      this.lblLocked = new System.Windows.Forms.Label();
      ((System.ComponentModel.ISupportInitialize)(this.bsDataContext)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.bsUnitOfMeasure)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.bsRateUnitOfMeasure)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.bsMeter)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.bsModel)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.bsBillingUnits)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.bsRateTime)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.bsDials)).BeginInit();
      this.gbOutputGroup.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.bsDampening)).BeginInit();
      this.gb420mA.SuspendLayout();
      this.gbUnscaled.SuspendLayout();
      this.SuspendLayout();
      // 
      // btnRead
      // 
      this.btnRead.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
      this.btnRead.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "ReadEnabled", true, System.Windows.Forms.DataSourceUpdateMode.Never));
      resources.ApplyResources(this.btnRead, "btnRead");
      this.btnRead.Name = "btnRead";
      this.btnRead.UseVisualStyleBackColor = true;
      this.btnRead.Click += new System.EventHandler(this.OnReadClick);
      // 
      // btnAlarms
      // 
      this.btnAlarms.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "ShowIndicators", true, System.Windows.Forms.DataSourceUpdateMode.Never));
      resources.ApplyResources(this.btnAlarms, "btnAlarms");
      this.btnAlarms.Name = "btnAlarms";
      this.btnAlarms.UseVisualStyleBackColor = true;
      this.btnAlarms.Click += new System.EventHandler(this.OnAlarmsViewClick);
      // 
      // btnClearTotal
      // 
      this.btnClearTotal.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "ActionsEnabled", true, System.Windows.Forms.DataSourceUpdateMode.Never));
      resources.ApplyResources(this.btnClearTotal, "btnClearTotal");
      this.btnClearTotal.Name = "btnClearTotal";
      this.btnClearTotal.UseVisualStyleBackColor = true;
      this.btnClearTotal.Click += new System.EventHandler(this.OnClearTotalClick);
      // 
      // btnApply
      // 
      this.btnApply.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "ActionsEnabled", true, System.Windows.Forms.DataSourceUpdateMode.Never));
      resources.ApplyResources(this.btnApply, "btnApply");
      this.btnApply.Name = "btnApply";
      this.btnApply.UseVisualStyleBackColor = true;
      this.btnApply.Click += new System.EventHandler(this.OnApplyClick);
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(109)))), ((int)(((byte)(202)))));
      this.label1.Name = "label1";
      // 
      // ddlUnit
      // 
      this.ddlUnit.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "EditEnabled", true, System.Windows.Forms.DataSourceUpdateMode.Never));
      this.ddlUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.ddlUnit.FormattingEnabled = true;
      resources.ApplyResources(this.ddlUnit, "ddlUnit");
      this.ddlUnit.Name = "ddlUnit";
      // 
      // lblUnits
      // 
      resources.ApplyResources(this.lblUnits, "lblUnits");
      this.lblUnits.Name = "lblUnits";
      // 
      // lblMeterType
      // 
      resources.ApplyResources(this.lblMeterType, "lblMeterType");
      this.lblMeterType.Name = "lblMeterType";
      // 
      // lblModel
      // 
      resources.ApplyResources(this.lblModel, "lblModel");
      this.lblModel.Name = "lblModel";
      // 
      // lblReading
      // 
      resources.ApplyResources(this.lblReading, "lblReading");
      this.lblReading.Name = "lblReading";
      // 
      // lblBillingUnits
      // 
      resources.ApplyResources(this.lblBillingUnits, "lblBillingUnits");
      this.lblBillingUnits.Name = "lblBillingUnits";
      // 
      // lblRateUnit
      // 
      resources.ApplyResources(this.lblRateUnit, "lblRateUnit");
      this.lblRateUnit.Name = "lblRateUnit";
      // 
      // lblRate
      // 
      resources.ApplyResources(this.lblRate, "lblRate");
      this.lblRate.Name = "lblRate";
      // 
      // label10
      // 
      this.label10.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bsDataContext, "SerialNumber", true, System.Windows.Forms.DataSourceUpdateMode.Never));
      resources.ApplyResources(this.label10, "label10");
      this.label10.Name = "label10";
      // 
      // ddlModel
      // 
      this.ddlModel.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "EditEnabled", true, System.Windows.Forms.DataSourceUpdateMode.Never));
      this.ddlModel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.ddlModel.FormattingEnabled = true;
      resources.ApplyResources(this.ddlModel, "ddlModel");
      this.ddlModel.Name = "ddlModel";
      // 
      // ddlBillingUnits
      // 
      this.ddlBillingUnits.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "EditEnabled", true, System.Windows.Forms.DataSourceUpdateMode.Never));
      this.ddlBillingUnits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.ddlBillingUnits.FormattingEnabled = true;
      resources.ApplyResources(this.ddlBillingUnits, "ddlBillingUnits");
      this.ddlBillingUnits.Name = "ddlBillingUnits";
      // 
      // ddlMeterType
      // 
      this.ddlMeterType.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "EditEnabled", true, System.Windows.Forms.DataSourceUpdateMode.Never));
      this.ddlMeterType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.ddlMeterType.FormattingEnabled = true;
      resources.ApplyResources(this.ddlMeterType, "ddlMeterType");
      this.ddlMeterType.Name = "ddlMeterType";
      // 
      // ddlRateUnit
      // 
      this.ddlRateUnit.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "EditEnabled", true, System.Windows.Forms.DataSourceUpdateMode.Never));
      this.ddlRateUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.ddlRateUnit.FormattingEnabled = true;
      resources.ApplyResources(this.ddlRateUnit, "ddlRateUnit");
      this.ddlRateUnit.Name = "ddlRateUnit";
      // 
      // ddlRateTime
      // 
      this.ddlRateTime.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "EditEnabled", true, System.Windows.Forms.DataSourceUpdateMode.Never));
      this.ddlRateTime.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.ddlRateTime.FormattingEnabled = true;
      resources.ApplyResources(this.ddlRateTime, "ddlRateTime");
      this.ddlRateTime.Name = "ddlRateTime";
      // 
      // rtbReading
      // 
      this.rtbReading.BorderStyle = System.Windows.Forms.BorderStyle.None;
      resources.ApplyResources(this.rtbReading, "rtbReading");
      this.rtbReading.Name = "rtbReading";
      this.rtbReading.ReadOnly = true;
      this.rtbReading.TabStop = false;
      // 
      // label2
      // 
      resources.ApplyResources(this.label2, "label2");
      this.label2.Name = "label2";
      // 
      // ddlComPort
      // 
      // No port chosen is written as null; Mono would write DBNull, fail the validation and not close the form.
      this.ddlComPort.DataBindings.Add(new System.Windows.Forms.Binding("SelectedItem", this.bsDataContext, "ComPort", true) { DataSourceNullValue = null });
      this.ddlComPort.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "ReadEnabled", true, System.Windows.Forms.DataSourceUpdateMode.Never));
      this.ddlComPort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.ddlComPort.FormattingEnabled = true;
      resources.ApplyResources(this.ddlComPort, "ddlComPort");
      this.ddlComPort.Name = "ddlComPort";
      // 
      // lblDials
      // 
      resources.ApplyResources(this.lblDials, "lblDials");
      this.lblDials.Name = "lblDials";
      // 
      // cbDials
      // 
      this.cbDials.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "EditEnabled", true, System.Windows.Forms.DataSourceUpdateMode.Never));
      this.cbDials.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbDials.FormattingEnabled = true;
      resources.ApplyResources(this.cbDials, "cbDials");
      this.cbDials.Name = "cbDials";
      // 
      // rtbEncoderOutput
      // 
      this.rtbEncoderOutput.BorderStyle = System.Windows.Forms.BorderStyle.None;
      resources.ApplyResources(this.rtbEncoderOutput, "rtbEncoderOutput");
      this.rtbEncoderOutput.Name = "rtbEncoderOutput";
      this.rtbEncoderOutput.ReadOnly = true;
      this.rtbEncoderOutput.TabStop = false;
      // 
      // label3
      // 
      resources.ApplyResources(this.label3, "label3");
      this.label3.Name = "label3";
      // 
      // lblVersionValue
      // 
      this.lblVersionValue.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bsDataContext, "ProductVersion", true));
      resources.ApplyResources(this.lblVersionValue, "lblVersionValue");
      this.lblVersionValue.ForeColor = System.Drawing.SystemColors.ControlText;
      this.lblVersionValue.Name = "lblVersionValue";
      // 
      // lblVersion
      // 
      resources.ApplyResources(this.lblVersion, "lblVersion");
      this.lblVersion.Name = "lblVersion";
      // 
      // Disable6Digitckb
      // 
      this.Disable6Digitckb.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.bsDataContext, "ShouldNotDisplay6Digit", true));
      this.Disable6Digitckb.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "EditEnabled", true, System.Windows.Forms.DataSourceUpdateMode.Never));
      resources.ApplyResources(this.Disable6Digitckb, "Disable6Digitckb");
      this.Disable6Digitckb.Name = "Disable6Digitckb";
      this.Disable6Digitckb.UseVisualStyleBackColor = true;
      // 
      // gbOutputGroup
      // 
      this.gbOutputGroup.Controls.Add(this.txtScaledOutputToPulseEvery);
      this.gbOutputGroup.Controls.Add(this.lblScaledOutputQuantity);
      this.gbOutputGroup.Controls.Add(this.lbl420UnitValue);
      this.gbOutputGroup.Controls.Add(this.lbl420Units);
      this.gbOutputGroup.Controls.Add(this.txtPulseWidth);
      this.gbOutputGroup.Controls.Add(this.lblPulseWidth);
      this.gbOutputGroup.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "Show420Scaled", true, System.Windows.Forms.DataSourceUpdateMode.Never));
      resources.ApplyResources(this.gbOutputGroup, "gbOutputGroup");
      this.gbOutputGroup.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(109)))), ((int)(((byte)(202)))));
      this.gbOutputGroup.Name = "gbOutputGroup";
      this.gbOutputGroup.TabStop = false;
      // 
      // txtScaledOutputToPulseEvery
      // 
      this.txtScaledOutputToPulseEvery.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bsDataContext, "ScaledOutputQuantity", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
      this.txtScaledOutputToPulseEvery.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "ActionsEnabled", true, System.Windows.Forms.DataSourceUpdateMode.Never));
      resources.ApplyResources(this.txtScaledOutputToPulseEvery, "txtScaledOutputToPulseEvery");
      this.txtScaledOutputToPulseEvery.Name = "txtScaledOutputToPulseEvery";
      // 
      // lblScaledOutputQuantity
      // 
      resources.ApplyResources(this.lblScaledOutputQuantity, "lblScaledOutputQuantity");
      this.lblScaledOutputQuantity.ForeColor = System.Drawing.SystemColors.ControlText;
      this.lblScaledOutputQuantity.Name = "lblScaledOutputQuantity";
      // 
      // lbl420UnitValue
      // 
      resources.ApplyResources(this.lbl420UnitValue, "lbl420UnitValue");
      this.lbl420UnitValue.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bsDataContext, "Unit", true, System.Windows.Forms.DataSourceUpdateMode.Never));
      this.lbl420UnitValue.ForeColor = System.Drawing.SystemColors.ControlText;
      this.lbl420UnitValue.Name = "lbl420UnitValue";
      // 
      // lbl420Units
      // 
      resources.ApplyResources(this.lbl420Units, "lbl420Units");
      this.lbl420Units.ForeColor = System.Drawing.SystemColors.ControlText;
      this.lbl420Units.Name = "lbl420Units";
      // 
      // txtPulseWidth
      // 
      this.txtPulseWidth.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bsDataContext, "PulseWidth", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
      this.txtPulseWidth.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "ActionsEnabled", true, System.Windows.Forms.DataSourceUpdateMode.Never));
      resources.ApplyResources(this.txtPulseWidth, "txtPulseWidth");
      this.txtPulseWidth.Name = "txtPulseWidth";
      // 
      // lblPulseWidth
      // 
      resources.ApplyResources(this.lblPulseWidth, "lblPulseWidth");
      this.lblPulseWidth.ForeColor = System.Drawing.SystemColors.ControlText;
      this.lblPulseWidth.Name = "lblPulseWidth";
      // 
      // lblDampeningFactor
      // 
      resources.ApplyResources(this.lblDampeningFactor, "lblDampeningFactor");
      this.lblDampeningFactor.ForeColor = System.Drawing.SystemColors.ControlText;
      this.lblDampeningFactor.Name = "lblDampeningFactor";
      // 
      // ddlDampening
      // 
      this.ddlDampening.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "EditEnabled", true, System.Windows.Forms.DataSourceUpdateMode.Never));
      this.ddlDampening.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      resources.ApplyResources(this.ddlDampening, "ddlDampening");
      this.ddlDampening.FormattingEnabled = true;
      this.ddlDampening.Name = "ddlDampening";
      // 
      // gb420mA
      // 
      this.gb420mA.Controls.Add(this.lbl4mAValue);
      this.gb420mA.Controls.Add(this.lbl4mA);
      this.gb420mA.Controls.Add(this.lbl20mA);
      this.gb420mA.Controls.Add(this.txt20mASetting);
      this.gb420mA.Controls.Add(this.ddlDampening);
      this.gb420mA.Controls.Add(this.lblDampeningFactor);
      this.gb420mA.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "Show420", true, System.Windows.Forms.DataSourceUpdateMode.Never));
      resources.ApplyResources(this.gb420mA, "gb420mA");
      this.gb420mA.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(109)))), ((int)(((byte)(202)))));
      this.gb420mA.Name = "gb420mA";
      this.gb420mA.TabStop = false;
      // 
      // lbl4mAValue
      // 
      resources.ApplyResources(this.lbl4mAValue, "lbl4mAValue");
      this.lbl4mAValue.ForeColor = System.Drawing.SystemColors.ControlText;
      this.lbl4mAValue.Name = "lbl4mAValue";
      // 
      // lbl4mA
      // 
      resources.ApplyResources(this.lbl4mA, "lbl4mA");
      this.lbl4mA.ForeColor = System.Drawing.SystemColors.ControlText;
      this.lbl4mA.Name = "lbl4mA";
      // 
      // lbl20mA
      // 
      resources.ApplyResources(this.lbl20mA, "lbl20mA");
      this.lbl20mA.ForeColor = System.Drawing.SystemColors.ControlText;
      this.lbl20mA.Name = "lbl20mA";
      // 
      // txt20mASetting
      // 
      this.txt20mASetting.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bsDataContext, "SetPointFriendly", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
      this.txt20mASetting.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "ActionsEnabled", true, System.Windows.Forms.DataSourceUpdateMode.Never));
      resources.ApplyResources(this.txt20mASetting, "txt20mASetting");
      this.txt20mASetting.Name = "txt20mASetting";
      this.txt20mASetting.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txt20mASetting_KeyPress);
      // 
      // lblEncoderType
      // 
      this.lblEncoderType.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bsDataContext, "EncoderTypeName", true, System.Windows.Forms.DataSourceUpdateMode.Never));
      resources.ApplyResources(this.lblEncoderType, "lblEncoderType");
      this.lblEncoderType.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(109)))), ((int)(((byte)(202)))));
      this.lblEncoderType.Name = "lblEncoderType";
      // 
      // gbUnscaled
      // 
      this.gbUnscaled.Controls.Add(this.lblKFactor);
      this.gbUnscaled.Controls.Add(this.lblUnscaledOutputQuantity);
      this.gbUnscaled.Controls.Add(this.lblUnscaledPerUnitOfMeasure);
      this.gbUnscaled.Controls.Add(this.lbl420UnitsUnscaled);
      this.gbUnscaled.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "Show420Scaled", true, System.Windows.Forms.DataSourceUpdateMode.Never));
      resources.ApplyResources(this.gbUnscaled, "gbUnscaled");
      this.gbUnscaled.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(109)))), ((int)(((byte)(202)))));
      this.gbUnscaled.Name = "gbUnscaled";
      this.gbUnscaled.TabStop = false;
      // 
      // lblKFactor
      // 
      resources.ApplyResources(this.lblKFactor, "lblKFactor");
      this.lblKFactor.ForeColor = System.Drawing.SystemColors.ControlText;
      this.lblKFactor.Name = "lblKFactor";
      // 
      // lblUnscaledOutputQuantity
      // 
      resources.ApplyResources(this.lblUnscaledOutputQuantity, "lblUnscaledOutputQuantity");
      this.lblUnscaledOutputQuantity.ForeColor = System.Drawing.SystemColors.ControlText;
      this.lblUnscaledOutputQuantity.Name = "lblUnscaledOutputQuantity";
      // 
      // lblUnscaledPerUnitOfMeasure
      // 
      resources.ApplyResources(this.lblUnscaledPerUnitOfMeasure, "lblUnscaledPerUnitOfMeasure");
      this.lblUnscaledPerUnitOfMeasure.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bsDataContext, "Unit", true, System.Windows.Forms.DataSourceUpdateMode.Never));
      this.lblUnscaledPerUnitOfMeasure.ForeColor = System.Drawing.SystemColors.ControlText;
      this.lblUnscaledPerUnitOfMeasure.Name = "lblUnscaledPerUnitOfMeasure";
      // 
      // lbl420UnitsUnscaled
      // 
      resources.ApplyResources(this.lbl420UnitsUnscaled, "lbl420UnitsUnscaled");
      this.lbl420UnitsUnscaled.ForeColor = System.Drawing.SystemColors.ControlText;
      this.lbl420UnitsUnscaled.Name = "lbl420UnitsUnscaled";
      // 
      // lblLocked
      // 
      resources.ApplyResources(this.lblLocked, "lblLocked");
      this.lblLocked.ForeColor = System.Drawing.Color.Black;
      this.lblLocked.Name = "lblLocked";
      // 
      // MainForm
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.lblLocked);
      this.Controls.Add(this.gbUnscaled);
      this.Controls.Add(this.lblEncoderType);
      this.Controls.Add(this.gbOutputGroup);
      this.Controls.Add(this.gb420mA);
      this.Controls.Add(this.Disable6Digitckb);
      this.Controls.Add(this.lblVersionValue);
      this.Controls.Add(this.lblVersion);
      this.Controls.Add(this.rtbEncoderOutput);
      this.Controls.Add(this.label3);
      this.Controls.Add(this.cbDials);
      this.Controls.Add(this.lblDials);
      this.Controls.Add(this.ddlComPort);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.rtbReading);
      this.Controls.Add(this.ddlRateTime);
      this.Controls.Add(this.ddlRateUnit);
      this.Controls.Add(this.ddlMeterType);
      this.Controls.Add(this.ddlBillingUnits);
      this.Controls.Add(this.ddlModel);
      this.Controls.Add(this.label10);
      this.Controls.Add(this.lblRate);
      this.Controls.Add(this.lblRateUnit);
      this.Controls.Add(this.lblBillingUnits);
      this.Controls.Add(this.lblReading);
      this.Controls.Add(this.lblModel);
      this.Controls.Add(this.lblMeterType);
      this.Controls.Add(this.lblUnits);
      this.Controls.Add(this.ddlUnit);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.btnApply);
      this.Controls.Add(this.btnClearTotal);
      this.Controls.Add(this.btnAlarms);
      this.Controls.Add(this.btnRead);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.Name = "MainForm";
      ((System.ComponentModel.ISupportInitialize)(this.bsDataContext)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.bsUnitOfMeasure)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.bsRateUnitOfMeasure)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.bsMeter)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.bsModel)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.bsBillingUnits)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.bsRateTime)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.bsDials)).EndInit();
      this.gbOutputGroup.ResumeLayout(false);
      this.gbOutputGroup.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.bsDampening)).EndInit();
      this.gb420mA.ResumeLayout(false);
      this.gb420mA.PerformLayout();
      this.gbUnscaled.ResumeLayout(false);
      this.gbUnscaled.PerformLayout();
      this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.Button btnRead;
    private System.Windows.Forms.Button btnAlarms;
    private System.Windows.Forms.Button btnClearTotal;
    private System.Windows.Forms.Button btnApply;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.ComboBox ddlUnit;
    private System.Windows.Forms.Label lblUnits;
    private System.Windows.Forms.Label lblMeterType;
    private System.Windows.Forms.Label lblModel;
    private System.Windows.Forms.Label lblReading;
    private System.Windows.Forms.Label lblBillingUnits;
    private System.Windows.Forms.Label lblRateUnit;
    private System.Windows.Forms.Label lblRate;
    private System.Windows.Forms.Label label10;
    private System.Windows.Forms.ComboBox ddlModel;
    private System.Windows.Forms.ComboBox ddlBillingUnits;
    private System.Windows.Forms.ComboBox ddlMeterType;
    private System.Windows.Forms.ComboBox ddlRateUnit;
    private System.Windows.Forms.ComboBox ddlRateTime;
    private System.Windows.Forms.BindingSource bsDataContext;
    private System.Windows.Forms.BindingSource bsUnitOfMeasure;
    private System.Windows.Forms.BindingSource bsRateUnitOfMeasure;
    private System.Windows.Forms.BindingSource bsMeter;
    private System.Windows.Forms.BindingSource bsModel;
    private System.Windows.Forms.BindingSource bsBillingUnits;
    private System.Windows.Forms.BindingSource bsRateTime;
    private System.Windows.Forms.RichTextBox rtbReading;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.ComboBox ddlComPort;
    private System.Windows.Forms.Label lblDials;
    private System.Windows.Forms.ComboBox cbDials;
    private System.Windows.Forms.BindingSource bsDials;
    private System.Windows.Forms.RichTextBox rtbEncoderOutput;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.Label lblVersionValue;
    private System.Windows.Forms.Label lblVersion;
    private System.Windows.Forms.CheckBox Disable6Digitckb;
    private System.Windows.Forms.GroupBox gbOutputGroup;
    private System.Windows.Forms.TextBox txtScaledOutputToPulseEvery;
    private System.Windows.Forms.Label lblScaledOutputQuantity;
    private System.Windows.Forms.Label lbl420UnitValue;
    private System.Windows.Forms.Label lbl420Units;
    private System.Windows.Forms.TextBox txtPulseWidth;
    private System.Windows.Forms.Label lblPulseWidth;
    private System.Windows.Forms.Label lblDampeningFactor;
    private System.Windows.Forms.ComboBox ddlDampening;
    private System.Windows.Forms.GroupBox gb420mA;
    private System.Windows.Forms.Label lbl4mAValue;
    private System.Windows.Forms.Label lbl4mA;
    private System.Windows.Forms.Label lbl20mA;
    private System.Windows.Forms.TextBox txt20mASetting;
    private System.Windows.Forms.BindingSource bsDampening;
    private System.Windows.Forms.Label lblEncoderType;
    private System.Windows.Forms.GroupBox gbUnscaled;
    private System.Windows.Forms.Label lblUnscaledOutputQuantity;
    private System.Windows.Forms.Label lblUnscaledPerUnitOfMeasure;
    private System.Windows.Forms.Label lbl420UnitsUnscaled;
    private System.Windows.Forms.Label lblKFactor;
    private System.Windows.Forms.Label lblLocked;
  }
}
