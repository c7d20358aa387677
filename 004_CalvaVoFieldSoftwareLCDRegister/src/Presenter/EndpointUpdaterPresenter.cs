/*
 * Updates an LCD endpoint's firmware over IR and rewrites its endpoint type, showing progress
 * through a view model bound to a modal dialog. Update stores the parsed firmware and shows the
 * dialog, and the dialog's Load event starts PerformUpdate, so the firmware must be set before
 * Display is called. PerformUpdate reads the firmware version and extended status, rejects
 * incompatible types, bootloads block by block only for versions 1.0 to 1.8, and then changes the
 * endpoint type where needed. Each endpoint call is wrapped by HandleTimeout or by a loop that
 * asks the user to retry or cancel. One canceled flag, set by those prompts or by the Cancel
 * button, is checked after each step and decides the dialog result.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using CalvaVo.FieldSoftware.LCDRegister.Model;
using CalvaVo.FieldSoftware.LCDRegister.Properties;
using CalvaVo.FieldSoftware.LCDRegister.View;
using CalvaVo.FieldSoftware.OrionMe;
using CalvaVo.FieldSoftware.Presenter;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.LCDRegister.Presenter
{
    public class EndpointUpdaterPresenter : BasePresenter
    {
        // <summary>
        // cancelled
        // </summary>
        // true when the dialog is cancelled
        private bool canceled;
                 
        // <summary>
        // The model
        // </summary>
        // the model
        private EndPointUpdaterViewModel model;
        
        // <summary>
        // The view
        // </summary>
        // the view
        private IEndPointUpdaterForm view;

        /// <summary>
        /// Set by Update before the dialog loads; its block list, byte count, password, version and
        /// checksum drive the bootload.
        /// </summary>
        private ParseEndpointBootloaderFile firmware;
        private Func<IOrionMeIRCommunications> endpointCommunications;

        /// <summary>
        /// Wires the view's Load event to PerformUpdate, so the update starts as soon as Display
        /// shows the form.
        /// </summary>
        public EndpointUpdaterPresenter(IEndPointUpdaterForm view, Func<IOrionMeIRCommunications> endpointCommunications)
        {
            this.view = view;
            this.endpointCommunications = endpointCommunications;
            this.model = new EndPointUpdaterViewModel();
            this.view.Load += PerformUpdate;
            this.view.Cancel += OnCancel;
            this.view.Close += OnClose;
            this.model.Synchronizer = this.view;
            this.view.DataContext = this.model;
        }

        // <summary>
        // Update
        // </summary>
        public void Update(ParseEndpointBootloaderFile firmware)
        {
            this.firmware = firmware;
            this.model.Synchronizer = this.view;
            this.view.DataContext = this.model;

            this.view.Display();
        }

        /// <summary>
        /// Calls func until it returns without throwing, asking retry or cancel after each
        /// exception; on cancel, or if already canceled, it returns default(T), so callers must
        /// check canceled before using the result.
        /// </summary>
        private T HandleTimeout<T>(Func<T> func)
        {
            while (!this.canceled)
            {
                try
                {
                    return func();
                }
                catch (Exception)
                {
                    this.canceled = TextDialog.ShowOn(this.view, Resources.An_unexpected_error_was_encountered_during_IR_communications + Resources.Please_realign_the_IR_head_with_the_endpoint_LED_and_retry, Resources.Do_you_want_to_retry, TextDialogButtons.RetryCancel) == DialogResult.Cancel;
                }
            }
            return default(T);
        }

        // <summary>
        // Perform Update
        // </summary>
        private void PerformUpdate(object sender, EventArgs e)
        {
            this.model.CancelButtonEnable = true;
            this.model.CancelButtonVisible = true;
            this.model.CloseButtonEnable = true;
            this.model.CloseButtonVisible = false;
            this.model.Progress = 0;
            this.model.ProgressBarColor = SystemColors.Highlight;
            // The first lambda does all endpoint work; the second sets canceled, so whatever
            // AttemptAction calls it for ends in the Cancel result at the end of this method.
            this.endpointCommunications.AttemptAction(this.view, (endpoint, errorMessages) =>
            {
                this.model.StatusMessage = Resources.Querying_Endpoint;
                this.model.ProgressBarStyle = ProgressBarStyle.Marquee.ToString();

                FirmwareVersion firmwareVersion = this.HandleTimeout(() => endpoint.GetFirmwareVersion());
                if (this.canceled)
                    return;

                Status status = this.HandleTimeout(() => endpoint.GetExtendedStatus());
                if (this.canceled)
                    return;

                // Only these eight types continue; any other type shows an incompatibility message
                // with the Close button and stops without programming anything.
                switch (status.EndpointType)
                {
                    case EndpointType.ApprovedLCD2C:
                    case EndpointType.ApprovedLCD2D:
                    case EndpointType.HRELCD2C:
                    case EndpointType.HRELCD2D:
                    case EndpointType.HRELCD210:
                    case EndpointType.HRELCD3C:
                    case EndpointType.HRELCD3D:
                    case EndpointType.ISMLCD2D:
                        break;
                    default:
                        this.model.Progress = 0;
                        this.model.ProgressBarStyle = ProgressBarStyle.Blocks.ToString();
                        this.model.CancelButtonVisible = false;
                        this.model.CloseButtonVisible = true;
                        this.model.StatusMessage = Resources.The_target_endpoint_is_not_compatible_with_a_HR_E_LCD;
                        return;
                }

                // Firmware is only reloaded for major version 1 with minor below 9: 1.8 is
                // reloaded, while 1.9 or 2.0 skip straight to the type change.
                if (!this.canceled && firmwareVersion.Major == 1 && firmwareVersion.Minor < 9)
                {
                    // Operating mode and clock are saved before bootloading so they can be
                    // restored afterwards; the stopwatch measures the time programming takes.
                    OperatingMode operatingMode = this.HandleTimeout(() => endpoint.GetOperatingMode());
                    if (this.canceled)
                        return;

                    DateTime timeBeforeBootload = this.HandleTimeout(() => endpoint.GetCurrentTime());
                    if (this.canceled)
                        return;
                    Stopwatch stopwatch = Stopwatch.StartNew();
                    this.model.ProgressBarStyle = ProgressBarStyle.Blocks.ToString();
                    this.model.Progress = 0;
                    this.model.TotalProgress = this.firmware.Blocks.Count;
                    this.model.StatusMessage = Resources.Updating_Endpoint;

                    // Keeps retrying BootloadEnter until it answers OK or the user cancels,
                    // whether the failure is an exception or a non-OK response.
                    while (!this.canceled && this.HandleTimeout(() => endpoint.BootloadEnter(this.firmware.ByteCount, this.firmware.Password, this.firmware.Version, this.firmware.CheckSum)) != SetResponse.OK)
                        this.canceled = TextDialog.ShowOn(this.view, Resources.Unable_to_start_endPoint_upgrade, Resources.Do_you_want_to_retry, TextDialogButtons.RetryCancel) == DialogResult.Cancel;

                    if (this.canceled)
                        return;

                    // On failure i is decremented so the loop's i++ retries the same block;
                    // progress counts finished blocks, so after block index 0 succeeds it shows 1
                    // of Blocks.Count.
                    for (int i = 0; i < this.firmware.Blocks.Count && !this.canceled; i++)
                    {
                        byte[] block = this.firmware.Blocks[i];
                        try
                        {
                            if (endpoint.ProgramBlock(block) != SetResponse.OK)
                            {
                                this.canceled = TextDialog.ShowOn(this.view, Resources.A_problem_was_encountered, Resources.Retry_Block, TextDialogButtons.RetryCancel) == DialogResult.Cancel;
                                if (!this.canceled)
                                    i--;
                            }
                            else
                            {
                                this.model.Progress = i + 1;
                            }
                        }
                        catch (Exception)
                        {
                            this.canceled = TextDialog.ShowOn(this.view, Resources.Timeout_occured, Resources.Retry_Block, TextDialogButtons.RetryCancel) == DialogResult.Cancel;
                            if (!this.canceled)
                                i--;
                        }
                    }

                    if (this.canceled)
                        return;

                    DateTime currentTime = this.HandleTimeout(() => endpoint.GetCurrentTime());
                    if (this.canceled)
                        return;

                    // Only when the clock read after programming reports year 2000 are the saved
                    // time, advanced by the stopwatch's elapsed time, and the operating mode
                    // written back.
                    if (currentTime.Year == 2000)
                    {
                        // The lambda returns true while SetCurrentTime fails, so the loop repeats;
                        // a cancel makes HandleTimeout return false and ends it.
                        while (!this.canceled && this.HandleTimeout(() => { return endpoint.SetCurrentTime(timeBeforeBootload.Add(stopwatch.Elapsed)) != SetResponse.OK; }))
                            this.canceled = TextDialog.ShowOn(this.view, Resources.Unable_to_restore_endpoint_time, Resources.Do_you_want_to_retry, TextDialogButtons.RetryCancel) == DialogResult.Cancel;
                        stopwatch.Stop();

                        while (!this.canceled && this.HandleTimeout(() => endpoint.SetOperatingMode(operatingMode)) != SetResponse.OK)
                            this.canceled = TextDialog.ShowOn(this.view, Resources.Unable_to_restore_endpoint_radio_state, Resources.Do_you_want_to_retry, TextDialogButtons.RetryCancel) == DialogResult.Cancel;

                        if (this.canceled)
                            return;
                    }
                }

                this.model.CancelButtonVisible = false;
                this.model.ProgressBarStyle = ProgressBarStyle.Marquee.ToString();
                // ISMLCD2D and HRELCD3C are already target types and are left as they are; every
                // other accepted type becomes HRELCD3C when dual, else ISMLCD2D.
                switch (status.EndpointType)
                {
                    case EndpointType.ISMLCD2D:
                    case EndpointType.HRELCD3C:
                        break;
                    default:
                        this.model.StatusMessage = Resources.Changing_Endpoint_Type;
                        EndpointType toSet = status.IsDual ? EndpointType.HRELCD3C : EndpointType.ISMLCD2D;
                        byte[] extendedStatus = status.ToArray();
                        // Keeps the top three bits of byte 1 (mask 0xE0) and ORs the new type
                        // value into the lower bits, leaving the other status bytes unchanged.
                        extendedStatus[1] = (byte)((extendedStatus[1] & 0xE0) | (byte)toSet);
                        status = new ELCDExtendedStatus(toSet, extendedStatus);
                        while (!this.canceled && this.HandleTimeout(() => endpoint.SetExtendedStatus(status, Unit.Primary)) != SetResponse.OK)
                            this.canceled = TextDialog.ShowOn(this.view, Resources.Unable_to_program_extended, Resources.Do_you_want_to_retry, TextDialogButtons.RetryCancel) == DialogResult.Cancel;
                        break;
                }
            },
            () => { this.canceled = true; });

            // A cancel anywhere gives the view a Cancel result, which closes the dialog.
            if (this.canceled)
            {
                this.view.DialogResult = DialogResult.Cancel.ToString();
                return;
            }

            // CloseButtonVisible is still false only if the incompatible-type branch did not run,
            // so success is shown only then and that branch's message stays otherwise.
            if (!this.model.CloseButtonVisible)
            {
                this.model.CloseButtonVisible = true;
                this.model.StatusMessage = Resources.Endpoint_Successfully_Attached;
                this.model.TotalProgress = 100;
                this.model.Progress = 100;
                this.model.ProgressBarStyle = ProgressBarStyle.Blocks.ToString();
            }
        }

        // <summary>
        // On Cancel
        // </summary>
        // Called when cancel button clicked
        private void OnCancel(object sender, EventArgs e)
        {
            // Disabling the button stops repeat clicks; the flag is only read between endpoint
            // steps, so the current call finishes first.
            this.model.CancelButtonEnable = false;
            this.canceled = true;
        }

        // <summary>
        // on Close
        // </summary>
        // Called when close clicked
        private void OnClose(object sender, EventArgs e)
        {
            // Setting an OK result on the modal form closes it.
            this.view.DialogResult = DialogResult.OK.ToString();
        }

        /// <summary>
        /// Detaches the Cancel and Close handlers before disposing the view.
        /// </summary>
        protected override void DisposeManaged()
        {
            if (this.view != null)
            {
                this.view.Cancel -= OnCancel;
                this.view.Close -= OnClose;

                this.view.SafeDispose();
            }
        }
    }
}
