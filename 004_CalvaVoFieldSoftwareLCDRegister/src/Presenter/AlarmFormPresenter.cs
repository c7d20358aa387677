/*
 * Runs the alarm form. Display takes the main form's view model, gets an alarm view model from it,
 * binds that to the view and shows the view. It also stores both models, so Display must run
 * before ClearAlarm can be handled. On ClearAlarm, the handler sends the parent's alarm
 * configuration with Alarms set to zero through the communications delegate. If that succeeds, it
 * reads the configuration back into both models; if not, it queues a retry message. DisposeManaged
 * unhooks the handler, disposes the view and detaches the model.
 */
using System;
using CalvaVo.FieldSoftware.LCDRegister.View;
using CalvaVo.FieldSoftware.LCDEncoder;
using CalvaVo.FieldSoftware.LCDRegister.Model;
using CalvaVo.FieldSoftware.Presenter;
using CalvaVo.FieldSoftware.LCDRegister.Properties;

namespace CalvaVo.FieldSoftware.LCDRegister.Presenter
{
public class AlarmFormPresenter : BasePresenter
{
#region Constructors

   public AlarmFormPresenter(IAlarmForm view,
                             Func<ILCDEncoderCommunications> communications)
   {
      this.view = view;
      this.communications = communications;
      view.ClearAlarm += OnClearAlarm;
   }
#endregion

#region Methods

   private void OnClearAlarm(object sender, EventArgs e)
   {
      // Clear stays disabled while AttemptAction runs and is turned back on after it returns.
      model.ClearEnable = false;
      communications.AttemptAction(view, (register, errorMessages) =>
      {
         var configuration = parentModel.PopulateAlarmConfiguration();
         // Setting Alarms to zero does the clearing; every other setting goes out as the parent
         // model holds it.
         configuration.Alarms = 0;
         var response = register.SetAlarmConfiguration(configuration);

         if (response == ProgramResponse.Success)
         {
            // Reads the configuration back from the register so both models show what it actually
            // stores.
            var updatedConfiguration = register.GetAlarmConfiguration();
            parentModel.SetAlarmConfiguration(updatedConfiguration);
            model.Update(updatedConfiguration.Alarms);
         }
         else if (response != ProgramResponse.Success)
         {
            errorMessages.Add(Resources.Programming_alarm_configuration_failed_Do_you_want_to_retry);
         }
      }, null);
      model.ClearEnable = true;
   }

   public void Display(MainFormViewModel parentModel)
   {
      this.parentModel = parentModel;
      model = parentModel.CreateAlarmViewModel();
      model.ClearEnable = true;
      model.Synchronizer = view;
      view.DataContext = model;
      view.Display();
   }

   protected override void DisposeManaged()
   {
      if (view != null)
      {
         view.ClearAlarm -= OnClearAlarm;
         view.DataContext = typeof( AlarmFormViewModel );
         view.SafeDispose();
      }

      if (model != null)
      {
         // Gives the model a do-nothing synchronizer so later updates no longer reach the disposed
         // view.
         model.Synchronizer = NullSynchronizer.Instance;
      }
      view = null;
      model = null;
   }
#endregion

#region Private data
   private IAlarmForm view;
   private AlarmFormViewModel model;
   private readonly Func<ILCDEncoderCommunications> communications;
   private MainFormViewModel parentModel;
#endregion
}
}
