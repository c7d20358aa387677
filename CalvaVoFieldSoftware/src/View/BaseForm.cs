using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace CalvaVo.FieldSoftware.View
{
    /// <summary>
    /// A form that runs actions of other threads on its own thread.
    /// </summary>
    public class BaseForm : Form, ISynchronizer
    {
        private bool resettingBindings;

        /// <summary>
        /// Runs the action on the form's thread, then has the form's binding sources push their
        /// items to the controls again: models raise their changes through this method, and Mono's
        /// binding sources do not pass a change of their item on to the bound controls. A change
        /// that the controls write back while they are reset does not reset them again.
        /// </summary>
        public void Invoke(Action action)
        {
            this.InvokeIfRequired(() =>
            {
                action();
                if (!resettingBindings)
                {
                    resettingBindings = true;
                    try
                    {
                        BindingSources(this).Distinct().ToList().ForEach(source => source.ResetBindings(false));
                    }
                    finally
                    {
                        resettingBindings = false;
                    }
                }
            });
        }

        private static IEnumerable<BindingSource> BindingSources(Control control)
        {
            return control.DataBindings.Cast<Binding>().Select(binding => binding.DataSource).OfType<BindingSource>()
                .Concat(control.Controls.Cast<Control>().SelectMany(BindingSources));
        }
    }
}
