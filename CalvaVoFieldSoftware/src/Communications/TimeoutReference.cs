using System;

namespace CalvaVo.FieldSoftware.Communications
{
    /// <summary>
    /// A reference that goes stale a while after its value was set, so a callback whose reply
    /// never came is dropped.
    /// </summary>
    public class TimeoutReference<T> : Reference<T>
    {
        private static readonly TimeSpan Timeout = TimeSpan.FromMinutes(1);
        private DateTime expires = DateTime.MaxValue;

        public TimeoutReference()
            : base(default(T))
        {
        }

        public override T Value
        {
            get
            {
                return base.Value;
            }

            set
            {
                base.Value = value;
                expires = DateTime.UtcNow + Timeout;
            }
        }

        public override bool IsStale
        {
            get { return DateTime.UtcNow > expires; }
        }
    }
}
