using CalvaVo.FieldSoftware.IocContainer;

namespace CalvaVo.FieldSoftware.LCDEncoder
{
    /// <summary>
    /// This class represents the configuration to setup the encoder library.
    /// </summary>
    public class LCDEncoderConfiguration : ConfigurationExpression
    {
        /// <summary>
        /// Initializes a new instance of the LCDEncoderConfiguration class.
        /// </summary>
        public LCDEncoderConfiguration()
        {
            // Lets the container resolve the interface to LCDEncoderCommunications, which needs an
            // ISuspendedCommunications supplied by the container.
            this.For<ILCDEncoderCommunications>().Use<LCDEncoderCommunications>();
        }
    }
}
