using System.Drawing;

namespace CalvaVo.FieldSoftware.Shell.View
{
    public interface ISplashForm
    {
        Bitmap ProductLogo { set; }

        /// <summary>
        /// Shows the splash until it closes itself.
        /// </summary>
        void Display();
    }
}
