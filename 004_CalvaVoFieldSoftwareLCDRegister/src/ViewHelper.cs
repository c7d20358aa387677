/*
 * Rebinds a combo box to new data through a binding source. Both are detached first and the
 * display and value members are set while unbound; then the source gets the data and is
 * reattached.
 */
using System.Windows.Forms;

namespace CalvaVo.FieldSoftware.LCDRegister
{
	public static class ViewHelper
	{
		public static void LoadDataSource(this ComboBox comboBox, BindingSource bindingSource, object dataSource,
			string displayMember, string valueMember)
		{
			if (comboBox.DataSource != null)
			{
				comboBox.DataSource = null;
			}
			comboBox.DisplayMember = displayMember;
			comboBox.ValueMember = valueMember;
			if (bindingSource.DataSource != null)
			{
				bindingSource.DataSource = null;
			}
			bindingSource.DataSource = dataSource;
			comboBox.DataSource = bindingSource;
		}
	}
}
