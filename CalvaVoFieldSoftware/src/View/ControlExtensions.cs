using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

namespace CalvaVo.FieldSoftware.View
{
    public static class ControlExtensions
    {
        /// <summary>
        /// Runs the action on the control's thread and waits for it.
        /// </summary>
        public static void InvokeIfRequired(this Control control, Action action)
        {
            if (control.InvokeRequired)
            {
                control.Invoke(action);
            }
            else
            {
                action();
            }
        }

        /// <summary>
        /// Raises the handler stored under the key on a background thread, so the form stays
        /// responsive while it talks to the device; an error it throws is logged.
        /// </summary>
        public static void CallThreadedEvent(this EventHandlerList list, object key, object sender, EventArgs e)
        {
            var handler = list[key] as EventHandler;
            if (handler != null)
            {
                new Thread(() =>
                {
                    try
                    {
                        handler(sender, e);
                    }
                    catch (Exception x)
                    {
                        Trace.TraceError(x.ToString());
                    }
                }) { IsBackground = true }.Start();
            }
        }
    }
}
