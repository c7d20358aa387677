/*
 * View contract the presenter drives: button events, load trigger, data binding target, result
 * string, and modal display.
 */
using System;
using CalvaVo.FieldSoftware.LCDRegister.Model;

namespace CalvaVo.FieldSoftware.LCDRegister.View
{
    public interface IEndPointUpdaterForm : ISynchronizer
    {
        event EventHandler Cancel;
        event EventHandler Close;
        event EventHandler Load;
        object DataContext { set; }
        string DialogResult { set; }
        void Display();
    }
}
