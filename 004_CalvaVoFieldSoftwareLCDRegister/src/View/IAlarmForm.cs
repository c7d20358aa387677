/*
 * Contract for the alarm window: it takes a bound data object, shows itself and raises ClearAlarm.
 */
using System;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.LCDRegister.View
{

public interface IAlarmForm : IView
{
   object DataContext
   {
      set;
   }

   void Display();

   event EventHandler ClearAlarm;
}
}
