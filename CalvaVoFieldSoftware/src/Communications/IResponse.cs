using System.IO;

namespace CalvaVo.FieldSoftware.Communications
{
    public interface IResponse
    {
        byte MessageType { get; }

        Stream GetResponseStream();
    }
}
