/*
 * Holds a mobile interval and start value, defaulting to an interval of 5 and a start of 0.
 */
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.OrionMe
{
    public class MobileScheduleData
    {

        public MobileScheduleData() : this(5, 0) { }

        public MobileScheduleData(ushort mobileInterval, ushort mobileStart)
        {
            MobileInterval = mobileInterval;
            MobileStart = mobileStart;
        }
        
        public ushort MobileInterval { get; set; }

        public ushort MobileStart { get; set; }

    }
}
