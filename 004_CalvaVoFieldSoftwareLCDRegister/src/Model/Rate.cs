namespace CalvaVo.FieldSoftware.LCDRegister.Model {
    /// <summary>
    /// Flow rate unit presented to the user
    /// </summary>
    public class Rate {
        /// <summary>
        /// Flow Rate Units Factor
        /// </summary>
        public double IncrementFactor { get; set; }

        /// <summary>
        /// Name of this flow rate presented to user
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Unit of measure for displaying the flow rate
        /// </summary>
        public byte RateInformation { get; set; }

        /// <summary>
        /// Max resolution based on flow range used for
        /// calculating the Flow Forced Resolution value
        /// </summary>
        public double ResolutionFactor { get; set; }

        /// <summary>
        /// Displayed flow rate per pulse factor
        /// </summary>
        public double DisplayedFlowRateFactor { get; set; }
    }
}
