/*
 * Adds three gas flags to MeStatus. The constructor reads them after the base decode, and Format
 * writes them back after base.Format at the same positions: (0,1), (0,3) and (1,7).
 */
namespace CalvaVo.FieldSoftware.OrionMe
{
    public class GasStatus : MeStatus
    {
        public bool CoveralRemoval
        {
            get;
            set;
        }

        public bool IndexChanged
        {
            get;
            set;
        }


        public bool ReverseFlow
        {
            get;
            set;
        }

        public GasStatus(EndpointType endpointType, byte[] rawData)
            : base(endpointType, rawData)
        {
            this.CoveralRemoval = rawData.ReadFlag(0, 1);
            this.ReverseFlow = rawData.ReadFlag(0, 3);
            this.IndexChanged = rawData.ReadFlag(1, 7);
        }

        protected override void Format()
        {
            // Calling the base first keeps Format in the same order as the constructor's decode.
            base.Format();

            this.RawData.SetFlag(0, 1, this.CoveralRemoval);
            this.RawData.SetFlag(0, 3, this.ReverseFlow);
            this.RawData.SetFlag(1, 7, this.IndexChanged);
        }
    }
}
