/*
 * Supplies the two fixed byte values that IRRequest takes, for every IR command request in this
 * namespace.
 */
using CalvaVo.FieldSoftware.OrionMe;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.OrionMe
{
    public class OrionMeIRRequest : IRRequest
    {
        public OrionMeIRRequest(IRawCommunications communications)
            : base(communications, 0xB4, 0x4B)
        {
        }
    }
}
