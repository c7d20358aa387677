using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CalvaVo.FieldSoftware.LCDRegister.View
{
	partial class AlarmForm
	{
		private System.ComponentModel.IContainer components = null;
		private CheckBox checkBox1;
		private CheckBox checkBox2;
		private CheckBox checkBox3;
		private CheckBox checkBox6;
		private CheckBox checkBox8;
		private Button button1;
		private GroupBox groupBox1;
		private CheckBox checkBox4;
		private BindingSource bsDataContext;
		private Button btnClearAalrm;
		private TransparentPanel transparentPanel1;
		private CheckBox checkBox7;
		private CheckBox checkBox5;

		/// <summary>
		/// Disposes resources used by this form.
		/// </summary>
		/// <param name="disposing">true to dispose managed resources, false to dispose unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlarmForm));
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.checkBox2 = new System.Windows.Forms.CheckBox();
			this.checkBox3 = new System.Windows.Forms.CheckBox();
			this.checkBox6 = new System.Windows.Forms.CheckBox();
			this.checkBox8 = new System.Windows.Forms.CheckBox();
			this.button1 = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.checkBox7 = new System.Windows.Forms.CheckBox();
			this.checkBox5 = new System.Windows.Forms.CheckBox();
			this.checkBox4 = new System.Windows.Forms.CheckBox();
			this.btnClearAalrm = new System.Windows.Forms.Button();
			this.bsDataContext = new System.Windows.Forms.BindingSource(this.components);
			this.transparentPanel1 = new TransparentPanel();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.bsDataContext)).BeginInit();
			this.SuspendLayout();
			// 
			// checkBox1
			// 
			resources.ApplyResources(this.checkBox1, "checkBox1");
			this.checkBox1.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.bsDataContext, "EncoderRemoval", true, System.Windows.Forms.DataSourceUpdateMode.Never));
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.TabStop = false;
			this.checkBox1.UseVisualStyleBackColor = true;
			// 
			// checkBox2
			// 
			resources.ApplyResources(this.checkBox2, "checkBox2");
			this.checkBox2.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.bsDataContext, "ReverseFlow", true, System.Windows.Forms.DataSourceUpdateMode.Never));
			this.checkBox2.Name = "checkBox2";
			this.checkBox2.TabStop = false;
			this.checkBox2.UseVisualStyleBackColor = true;
			// 
			// checkBox3
			// 
			resources.ApplyResources(this.checkBox3, "checkBox3");
			this.checkBox3.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.bsDataContext, "EndOfLife", true, System.Windows.Forms.DataSourceUpdateMode.Never));
			this.checkBox3.Name = "checkBox3";
			this.checkBox3.TabStop = false;
			this.checkBox3.UseVisualStyleBackColor = true;
			// 
			// checkBox6
			// 
			resources.ApplyResources(this.checkBox6, "checkBox6");
			this.checkBox6.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.bsDataContext, "LeakAlarm", true, System.Windows.Forms.DataSourceUpdateMode.Never));
			this.checkBox6.Name = "checkBox6";
			this.checkBox6.TabStop = false;
			this.checkBox6.UseVisualStyleBackColor = true;
			// 
			// checkBox8
			// 
			resources.ApplyResources(this.checkBox8, "checkBox8");
			this.checkBox8.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.bsDataContext, "Tamper", true, System.Windows.Forms.DataSourceUpdateMode.Never));
			this.checkBox8.Name = "checkBox8";
			this.checkBox8.TabStop = false;
			this.checkBox8.UseVisualStyleBackColor = true;
			// 
			// button1
			// 
			this.button1.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "ClearEnable", true));
			this.button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.button1, "button1");
			this.button1.Name = "button1";
			this.button1.UseVisualStyleBackColor = true;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.checkBox7);
			this.groupBox1.Controls.Add(this.checkBox5);
			this.groupBox1.Controls.Add(this.checkBox4);
			this.groupBox1.Controls.Add(this.checkBox1);
			this.groupBox1.Controls.Add(this.checkBox3);
			this.groupBox1.Controls.Add(this.checkBox8);
			this.groupBox1.Controls.Add(this.checkBox2);
			this.groupBox1.Controls.Add(this.checkBox6);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// checkBox7
			// 
			resources.ApplyResources(this.checkBox7, "checkBox7");
			this.checkBox7.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.bsDataContext, "Temperature", true));
			this.checkBox7.Name = "checkBox7";
			this.checkBox7.TabStop = false;
			this.checkBox7.UseVisualStyleBackColor = true;
			// 
			// checkBox5
			// 
			resources.ApplyResources(this.checkBox5, "checkBox5");
			this.checkBox5.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.bsDataContext, "Programmed", true));
			this.checkBox5.Name = "checkBox5";
			this.checkBox5.TabStop = false;
			this.checkBox5.UseVisualStyleBackColor = true;
			// 
			// checkBox4
			// 
			resources.ApplyResources(this.checkBox4, "checkBox4");
			this.checkBox4.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.bsDataContext, "NoUsage", true, System.Windows.Forms.DataSourceUpdateMode.Never));
			this.checkBox4.Name = "checkBox4";
			this.checkBox4.TabStop = false;
			this.checkBox4.UseVisualStyleBackColor = true;
			// 
			// btnClearAalrm
			// 
			this.btnClearAalrm.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "ClearEnable", true));
			resources.ApplyResources(this.btnClearAalrm, "btnClearAalrm");
			this.btnClearAalrm.Name = "btnClearAalrm";
			this.btnClearAalrm.UseVisualStyleBackColor = true;
			this.btnClearAalrm.Click += new System.EventHandler(this.OnClearAlarmClick);
			// 
			// bsDataContext
			// 
			this.bsDataContext.DataSource = typeof(CalvaVo.FieldSoftware.LCDRegister.Model.AlarmFormViewModel);
			// 
			// transparentPanel1
			// 
			resources.ApplyResources(this.transparentPanel1, "transparentPanel1");
			this.transparentPanel1.Name = "transparentPanel1";
			// 
			// AlarmForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.button1;
			this.Controls.Add(this.btnClearAalrm);
			this.Controls.Add(this.transparentPanel1);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.button1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "AlarmForm";
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.bsDataContext)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion
	}
}
