namespace CalvaVo.FieldSoftware.Communications
{
    public interface IResponseReader
    {
        byte[] ReadResponse();
    }
}
