/*
 * Opens an LCD encoder connection from a factory and runs an IR action on it, asking the user
 * whether to retry for as long as the action reports problems. If opening fails with an access,
 * I/O or application error, a dialog is shown through sync, onError is called and the method
 * returns without running the action. The action and the loop share one message list, and a
 * timeout or any other exception from the action is turned into a message. The connection is
 * disposed once the loop ends, whatever the outcome.
 */
using CalvaVo.FieldSoftware.LCDEncoder;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using CalvaVo.FieldSoftware.LCDRegister.Properties;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.LCDRegister
{
    public static class CommunicationExtensions
    {
        /// <summary>
        /// irAction must report problems by adding strings to the list it is given, because an
        /// empty list after the call ends the loop as a success. onError may be null.
        /// </summary>
        public static void AttemptAction(this Func<ILCDEncoderCommunications> communicationFactory, ISynchronizer sync, Action<ILCDEncoderCommunications, IList<string>> irAction, Action onError)
        {
            ILCDEncoderCommunications comm = null;
            try
            {
                comm = communicationFactory();
            }
            catch (UnauthorizedAccessException)
            {
                TextDialog.ShowOn(sync, Resources.Unable_to_Open_Communications + Resources.Ensure_other_applications_are_not_using_the_same_port, Resources.IO_Error_Encountered);
                if (onError != null) onError();
                return;
            }
            catch (IOException)
            {
                TextDialog.ShowOn(sync, Resources.Unable_to_Open_Communications, Resources.IO_Error_Encountered);
                if (onError != null) onError();
                return;
            }
            catch (ApplicationException x)
            {
                TextDialog.ShowOn(sync, x.Message, Resources.Exception_Encountered);
                if (onError != null) onError();
                return;
            }

            try
            {
                var keepTrying = true;
                var didFail = false;
                var messages = new List<string>();
                while (keepTrying)
                {
                    Cursor.Current = Cursors.WaitCursor;
                    // The list is cleared on each pass so that a retry is judged only by its own
                    // messages.
                    messages.Clear();
                    try
                    {
                        irAction(comm, messages);
                    }
                    catch (TimeoutException)
                    {
                        messages.Add(Resources.An_unexpected_error_was_encountered_during_IR_communications + Resources.Please_realign_the_IR_head_with_the_endpoint_LED_and_retry);
                    }
                    catch (Exception)
                    {
                        messages.Add(Resources.An_unexpected_error_was_encountered_during_IR_communications);
                    }
                    keepTrying = messages.Count > 0;
                    if (keepTrying)
                    {
                        Cursor.Current = Cursors.Default;
                        // Retry loops again. Cancel ends the loop and sets didFail, so onError
                        // runs once after the loop rather than once per attempt.
                        keepTrying = TextDialog.ShowOn(sync, messages.DelimitStrings(Environment.NewLine), Resources.Do_you_want_to_retry, TextDialogButtons.RetryCancel) == DialogResult.Retry;
                        didFail = !keepTrying;
                    }
                }

                if (didFail && onError != null) onError();
                Cursor.Current = Cursors.Default;
            }
            finally
            {
                comm.SafeDispose();
            }
        }
    }
}
