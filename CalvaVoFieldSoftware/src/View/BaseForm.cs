using System;
using System.Windows.Forms;

namespace CalvaVo.FieldSoftware.View
{
    /// <summary>
    /// A form that runs actions of other threads on its own thread.
    /// </summary>
    public class BaseForm : Form, ISynchronizer
    {
        public void Invoke(Action action)
        {
            this.InvokeIfRequired(action);
        }
    }
}
