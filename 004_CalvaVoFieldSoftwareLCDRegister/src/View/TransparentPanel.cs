/*
 * Panel that adds an extended window style bit at window creation and paints no background of its
 * own.
 */
using System.Windows.Forms;

namespace CalvaVo.FieldSoftware.LCDRegister.View {
    /// <summary>
    /// Windows forms panel control that's transparent
    /// </summary>
    public class TransparentPanel : Panel {
        public TransparentPanel() { }

        protected override CreateParams CreateParams {
            get {
                var cp = base.CreateParams; 
                // ORing keeps the extended style bits already set by the base class.
                cp.ExStyle |= 0x20; 
                return cp;
            }
        }

        /// <summary>
        /// Empty override means the background is never filled or erased.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e) { }
    }
}
