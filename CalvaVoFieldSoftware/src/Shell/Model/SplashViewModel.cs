using System.Drawing;

namespace CalvaVo.FieldSoftware.Shell.Model
{
    public class SplashViewModel
    {
        public Bitmap ProductLogo { get; set; }

        /// <summary>
        /// The operator who launched the application.
        /// </summary>
        public string UserId { get; set; }
    }
}
