using System;

namespace CalvaVo.FieldSoftware
{
    /// <summary>
    /// A synchronizer for objects with no view: the action runs at once on the calling thread.
    /// </summary>
    public class NullSynchronizer : ISynchronizer
    {
        private static readonly NullSynchronizer instance = new NullSynchronizer();

        public static NullSynchronizer Instance
        {
            get { return instance; }
        }

        public void Invoke(Action action)
        {
            action();
        }
    }
}
