/*
 * Modal view of an alarm byte. The designer binds check boxes to an AlarmFormViewModel supplied
 * through DataContext. The clear button forwards to ClearAlarm handlers, which are kept in the
 * form's Events list under a private key.
 */
using System;
using System.Windows.Forms;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.LCDRegister.View
{
	public partial class AlarmForm : BaseForm, IAlarmForm
	{
		private const int CP_NOCLOSE_BUTTON = 0x200;
		private const string clearKey = "AlarmForm.ClearAlarm";

		public AlarmForm()
		{
			InitializeComponent();
		}

		private void OnClearAlarmClick(object sender, EventArgs e)
		{
			this.Events.CallThreadedEvent(clearKey, sender, e);
		}

		public object DataContext
		{
			set { bsDataContext.DataSource = value; }
		}

		public void Display()
		{
			this.ShowDialog();
		}

		public event EventHandler ClearAlarm
		{
			add { this.Events.AddHandler(clearKey, value); }
			remove { this.Events.RemoveHandler(clearKey, value); }
		}

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams createParams = base.CreateParams;
				// OR-ing in the CS_NOCLOSE class style (0x200) disables the title-bar close
				// button, leaving the form's buttons to close it.
				createParams.ClassStyle = createParams.ClassStyle | CP_NOCLOSE_BUTTON;
				return createParams;
			}
		}
	}
}
