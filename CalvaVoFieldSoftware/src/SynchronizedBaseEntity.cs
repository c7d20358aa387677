using System.Xml.Serialization;

namespace CalvaVo.FieldSoftware
{
    /// <summary>
    /// An entity whose change notifications run through its synchronizer, so views bound to it
    /// are updated on their own thread; without a synchronizer they are raised inline.
    /// </summary>
    public abstract class SynchronizedBaseEntity : BaseEntity
    {
        [XmlIgnore]
        public ISynchronizer Synchronizer { get; set; }

        protected override void OnPropertyChanged(string propertyName)
        {
            if (Synchronizer == null)
            {
                base.OnPropertyChanged(propertyName);
            }
            else
            {
                Synchronizer.Invoke(() => base.OnPropertyChanged(propertyName));
            }
        }
    }
}
