namespace CalvaVo.FieldSoftware.Features
{
    public interface ITrackerFactory
    {
    }
}
