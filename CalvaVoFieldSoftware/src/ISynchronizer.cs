using System;

namespace CalvaVo.FieldSoftware
{
    /// <summary>
    /// Runs an action on the thread that owns an object, waiting until it has run.
    /// </summary>
    public interface ISynchronizer
    {
        void Invoke(Action action);
    }
}
