namespace CalvaVo.FieldSoftware.IocContainer
{
    public interface IContainer
    {
        T GetInstance<T>();
    }
}
