namespace CalvaVo.FieldSoftware.Shell.Messages
{
    /// <summary>
    /// Published once the splash has closed: the application's main window opens on it.
    /// </summary>
    public class LaunchApplication
    {
        public LaunchApplication(string userId)
        {
            UserId = userId;
        }

        public string UserId { get; private set; }
    }
}
