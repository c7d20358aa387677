namespace CalvaVo.FieldSoftware.Communications
{
    /// <summary>
    /// Holds a value for as long as the reference is kept.
    /// </summary>
    public class Reference<T>
    {
        public Reference(T value)
        {
            Value = value;
        }

        public virtual T Value { get; set; }

        public virtual bool IsStale
        {
            get { return false; }
        }
    }
}
