/*
 * Shows an image in a borderless white 320×200 window centred on the screen. Display runs the
 * window in its own message loop and returns once the window closes. The window closes when the
 * image is clicked or when a two-second timer first ticks.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CalvaVo.FieldSoftware.Shell.View;

namespace CalvaVo.FieldSoftware.Shell
{
    /// <summary>
    /// The product logo in a borderless window that closes after two seconds or on a click.
    /// </summary>
    public class SplashForm : Form, ISplashForm
    {
        private readonly PictureBox logo = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.CenterImage };
        private readonly Timer timer = new Timer { Interval = 2000 };

        public SplashForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(320, 200);
            BackColor = Color.White;
            Controls.Add(logo);
            logo.Click += (sender, e) => Close();
            timer.Tick += (sender, e) => Close();
            // The timer starts on Shown rather than in the constructor, so the two seconds count
            // from the moment the window is on screen.
            Shown += (sender, e) => timer.Start();
        }

        public Bitmap ProductLogo
        {
            set { logo.Image = value; }
        }

        public void Display()
        {
            Application.Run(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                timer.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
