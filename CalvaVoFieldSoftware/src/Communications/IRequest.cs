using System.IO;

namespace CalvaVo.FieldSoftware.Communications
{
    public interface IRequest
    {
        byte MessageType { get; set; }

        Stream GetRequestStream();

        IResponse GetResponse();
    }
}
