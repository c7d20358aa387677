using System.Windows.Forms;

namespace CalvaVo.FieldSoftware.View
{
    /// <summary>
    /// Shows a message on the owner's thread and waits until the user closes it.
    /// </summary>
    public static class TextDialog
    {
        public static DialogResult ShowOn(ISynchronizer owner, string message, string caption, TextDialogButtons buttons = TextDialogButtons.Ok)
        {
            var result = DialogResult.None;
            owner.Invoke(() =>
            {
                switch (buttons)
                {
                    case TextDialogButtons.RetryCancel:
                        result = MessageBox.Show(owner as IWin32Window, message, caption, MessageBoxButtons.RetryCancel);
                        break;
                    case TextDialogButtons.YesCancel:
                        // A message box has no Yes/Cancel pair: No answers as Cancel.
                        result = MessageBox.Show(owner as IWin32Window, message, caption, MessageBoxButtons.YesNo) == DialogResult.Yes ? DialogResult.Yes : DialogResult.Cancel;
                        break;
                    default:
                        result = MessageBox.Show(owner as IWin32Window, message, caption, MessageBoxButtons.OK);
                        break;
                }
            });
            return result;
        }
    }
}
