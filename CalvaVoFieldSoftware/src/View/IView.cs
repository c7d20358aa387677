/*
 * Joins ISynchronizer and IDisposable into one view type, adding no members.
 */
using System;

namespace CalvaVo.FieldSoftware.View
{
    public interface IView : ISynchronizer, IDisposable
    {
    }
}
