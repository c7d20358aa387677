/*
 * Fixes the two constants 0x82 and 0x28 that every encoder request passes to IRRequest.
 */
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.LCDEncoder
{
    public class LCDRequest : IRRequest
    {
        public LCDRequest(IRawCommunications communications)
            : base(communications, 0x82, 0x28)
        {
        }
    }
}
