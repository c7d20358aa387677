/*
 * The button sets TextDialog.ShowOn offers; Ok is the default.
 */
namespace CalvaVo.FieldSoftware.View
{
    public enum TextDialogButtons
    {
        Ok,
        RetryCancel,
        YesCancel
    }
}
