/*
 * Contract for the main window. Setters supply a binding context and the option lists for each
 * selection control. Display shows the window, and events pass user requests up: read, program,
 * clear, change units and view alarms.
 */
using System;
using CalvaVo.FieldSoftware.Shell;
using CalvaVo.FieldSoftware.View;
using System.Windows.Forms;

namespace CalvaVo.FieldSoftware.LCDRegister.View
{
   public interface IMainForm : IView
   {
      #region Properties
      object DataContext
      {
         set;
      }


      object BillingUnitsDataSource
      {
         set;
      }

      object DialsDataSource
      {
         set;
      }

      object ComPortDataSource
      {
         set;
      }

      object DampeningDataSource
      {
         set;
      }

      object MeterDataSource
      {
         set;
      }

      object ModelDataSource
      {
         set;
      }

      object RateTimeDataSource
      {
         set;
      }

      object RateUnitDataSource
      {
         set;
      }

      object UnitDataSource
      {
         set;
      }
      #endregion

      #region Methods
      void Display();

      /// <summary>
      /// Receives the raw reading with its digit and decimal counts; turning them into displayed
      /// text is left to the view.
      /// </summary>
      void SetReading(ulong reading, int billingDigits, int outputDials, byte totalDecimal);
      #endregion

      #region Events
      event EventHandler Clear;
      event EventHandler Program;
      event EventHandler Read;
      event EventHandler UnitsSelectionChanged;
      event EventHandler ViewAlarms;
      #endregion

      /// <summary>
      /// Passes the manufacturing lock state as a flag; the view decides what changes when it is
      /// set.
      /// </summary>
      void ManufacturingLockedSet(bool locked);
   }
}
