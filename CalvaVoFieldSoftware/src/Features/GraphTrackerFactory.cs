namespace CalvaVo.FieldSoftware.Features
{
    public class GraphTrackerFactory : ITrackerFactory
    {
        private static readonly GraphTrackerFactory instance = new GraphTrackerFactory();

        public static GraphTrackerFactory Instance
        {
            get { return instance; }
        }
    }
}
