/*
 * Guards clearing of the register total. ShowOn asks for a password in a modal dialog until one is
 * confirmed. The static passwordAccepted flag then stays true for the rest of the process, and
 * later calls show a Yes/Cancel confirmation instead of the password prompt.
 */
using CalvaVo.FieldSoftware.View;
using System;
using System.Threading;
using System.Windows.Forms;

namespace CalvaVo.FieldSoftware.LCDRegister
{
	public partial class PasswordDialog : Form
	{
		public PasswordDialog()
		{
			InitializeComponent();
		}

		private void OnCancelClick(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		private void OnConfirmClick(object sender, EventArgs e)
		{
			passwordAccepted = true;
			this.DialogResult = DialogResult.OK;
		}

		private static bool passwordAccepted = false;
		public static bool ShowOn(ISynchronizer synchronizer)
		{
			if (passwordAccepted)
			{
				return TextDialog.ShowOn(synchronizer, Properties.Resources.Are_you_sure_you_want_to_clear_the_register_total, Properties.Resources.Are_you_sure, TextDialogButtons.YesCancel) == DialogResult.Yes;
			}
			else
			{
				DialogResult result = DialogResult.Cancel;
				ManualResetEvent waitHandle = new ManualResetEvent(false);
				// The dialog is built and shown through the synchronizer, and the caller blocks on
				// the event until it has closed, so result is read only after ShowDialog has
				// returned.
				synchronizer.Invoke(() =>
				{
					using (PasswordDialog pwDialog = new PasswordDialog())
					{
						result = pwDialog.ShowDialog();
						waitHandle.Set();
					}
				});
				waitHandle.WaitOne();
				waitHandle.Close();

				return result == DialogResult.OK;
			}
		}

		private void OnPasswordKeyDown(object sender, KeyEventArgs e)
		{
			if (btnConfirm.Enabled && (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Return))
			{
				this.InvokeOnClick(btnConfirm, EventArgs.Empty);
			}
		}

		private void OnPasswordTextChanged(object sender, EventArgs e)
		{
			// Confirm is enabled only while the text equals the fixed string ignoring case. The
			// Enter key handler checks the same Enabled state.
			btnConfirm.Enabled = string.Equals("PASSWORD_PLACEHOLDER", txtPassword.Text, StringComparison.OrdinalIgnoreCase);
		}
	}
}
