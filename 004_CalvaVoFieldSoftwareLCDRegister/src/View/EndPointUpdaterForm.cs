/*
 * Provides the modal WinForms dialog behind IEndPointUpdaterForm. It binds its button visibility
 * and enabled state, progress bar and status label to whatever object is set as DataContext
 * through one BindingSource. Button clicks and the form's load are raised through the form's
 * Events list under private keys, and the presenter subscribes to them through the interface
 * events. DialogResult arrives as a string and is parsed before it is applied, and the window's
 * own close button is suppressed so the dialog only closes through its buttons or a result.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using CalvaVo.FieldSoftware.LCDRegister.Model;
using CalvaVo.FieldSoftware.LCDRegister.Properties;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.LCDRegister.View
{
    public class EndPointUpdaterForm : BaseForm, IEndPointUpdaterForm
    {
        private const int CP_NOCLOSE_BUTTON = 512;

        /// <summary>
        /// Keys into the form's Events list; each interface event and its raiser must use the same
        /// key.
        /// </summary>
        private const string cancelEventKey = "EndPointUpdaterForm.Cancel";
        private const string closeEventKey = "EndPointUpdaterForm.Close";
        private const string loadEventKey = "EndPointUpdaterForm.Load";
        private IContainer components;

        private Label lblStatusMessage;
        private ProgressBar pbUploadStatus;
        private BindingSource bsDataContext;
        private Button btnCancel;
        private Button btnClose;
        private FlowLayoutPanel flowLayoutPanel1;

        #region Constructor
        // ===============================================================================
        // CONSTRUCTORS
        // ===============================================================================
        public EndPointUpdaterForm()
        {
            InitializeComponent();
            // Binds the form's forwarding properties below, not the buttons directly, to the
            // model's visibility flags.
            this.DataBindings.Add("CancelButtonVisible", bsDataContext, "CancelButtonVisible");
            this.DataBindings.Add("CloseButtonVisible", bsDataContext, "CloseButtonVisible");

            // The model holds the style as a string; Format parses it into the enum, and Never
            // stops changes to the bar from being written back.
            Binding ProgressBarStyleBinding = new Binding("Style", this.bsDataContext, "ProgressBarStyle", true, DataSourceUpdateMode.Never);
            ProgressBarStyleBinding.Format += (sender, e) =>
            {
                ProgressBarStyle progressBarStyle = ProgressBarStyle.Blocks;
                // If the text does not parse, e.Value is left as it is.
                if (EnumExtensions.TryParse<ProgressBarStyle>(progressBarStyle, e.Value, out progressBarStyle))
                    e.Value = progressBarStyle;
            };
            this.pbUploadStatus.DataBindings.Add(ProgressBarStyleBinding);
        }
        #endregion

        #region IEndPointUpdaterForm Members
        public bool CancelButtonVisible
        {
            get
            {
                return this.btnCancel.Visible;
            }

            set
            {
                this.btnCancel.Visible = value;
            }
        }
        
        private void OnCancelClick(object sender, EventArgs e)
        {
            Events.CallThreadedEvent(cancelEventKey, sender, e);
        }

        public bool CloseButtonVisible
        {
            get
            {
                return this.btnClose.Visible;
            }

            set
            {
                this.btnClose.Visible = value;
            }
        }
        
        private void OnCloseClick(object sender, EventArgs e)
        {
            Events.CallThreadedEvent(closeEventKey, sender, e);
        }

        /// <summary>
        /// Write-only; replacing the BindingSource's data source rebinds every control at once.
        /// </summary>
        public object DataContext
        {
            set
            {
                this.bsDataContext.DataSource = value;
            }
        }

        /// <summary>
        /// Strings that do not parse to a DialogResult are ignored; a parsed one is applied through
        /// InvokeIfRequired, and on a modal form it closes the dialog.
        /// </summary>
        string IEndPointUpdaterForm.DialogResult
        {
            set
            {
                DialogResult result = DialogResult.None;
                if (EnumExtensions.TryParse(result, value, out result))
                    this.InvokeIfRequired(() => { this.DialogResult = result; });
            }
        }

        /// <summary>
        /// ShowDialog blocks the caller until a DialogResult is set.
        /// </summary>
        public void Display()
        {
            this.ShowDialog();
        }

        public new event EventHandler Cancel
        {
            add
            {
                this.Events.AddHandler(cancelEventKey, value);
            }
            remove
            {
                this.Events.RemoveHandler(cancelEventKey, value);
            }
        }

        /// <summary>
        /// Implemented explicitly because Form already has a Close method and a Load event; the
        /// interface versions use their own keys and leave Form.Load untouched.
        /// </summary>
        event EventHandler IEndPointUpdaterForm.Close
        {
            add
            {
                this.Events.AddHandler(closeEventKey, value);
            }
            remove
            {
                this.Events.RemoveHandler(closeEventKey, value);
            }
        }

        event EventHandler IEndPointUpdaterForm.Load
        {
            add
            {
                this.Events.AddHandler(loadEventKey, value);
            }
            remove
            {
                this.Events.RemoveHandler(loadEventKey, value);
            }
        }
        #endregion
        #region Overrides
        // ===============================================================================
        // OVERRIDES
        // ===============================================================================
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;

                // “Disable” the Close button of the Form
                cp.ClassStyle = cp.ClassStyle | CP_NOCLOSE_BUTTON;

                return cp;
            }
        }

        /// <summary>
        /// Runs the base Load handlers first, then the interface Load handlers, which is where the
        /// presenter starts the update.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Events.CallThreadedEvent(loadEventKey, this, e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Generated Code
        // ===============================================================================
        // WINDOWS GENERATED CODE
        // ===============================================================================
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EndPointUpdaterForm));
            this.btnCancel = new System.Windows.Forms.Button();
            this.bsDataContext = new System.Windows.Forms.BindingSource(this.components);
            this.btnClose = new System.Windows.Forms.Button();
            this.pbUploadStatus = new System.Windows.Forms.ProgressBar();
            this.lblStatusMessage = new System.Windows.Forms.Label();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.bsDataContext)).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "CancelButtonEnable", true));
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.OnCancelClick);
            // 
            // bsDataContext
            // 
            this.bsDataContext.DataSource = typeof(CalvaVo.FieldSoftware.LCDRegister.Model.EndPointUpdaterViewModel);
            // 
            // btnClose
            // 
            this.btnClose.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bsDataContext, "CloseButtonEnable", true));
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.OnCloseClick);
            // 
            // pbUploadStatus
            // 
            this.pbUploadStatus.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.bsDataContext, "Progress", true));
            this.pbUploadStatus.DataBindings.Add(new System.Windows.Forms.Binding("ForeColor", this.bsDataContext, "ProgressBarColor", true));
            this.pbUploadStatus.DataBindings.Add(new System.Windows.Forms.Binding("Maximum", this.bsDataContext, "TotalProgress", true));
            resources.ApplyResources(this.pbUploadStatus, "pbUploadStatus");
            this.pbUploadStatus.Name = "pbUploadStatus";
            this.pbUploadStatus.Step = 1;
            this.pbUploadStatus.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            // 
            // lblStatusMessage
            // 
            resources.ApplyResources(this.lblStatusMessage, "lblStatusMessage");
            this.lblStatusMessage.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bsDataContext, "StatusMessage", true));
            this.lblStatusMessage.MinimumSize = new System.Drawing.Size(287, 38);
            this.lblStatusMessage.Name = "lblStatusMessage";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.btnClose);
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // EndPointUpdaterForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.pbUploadStatus);
            this.Controls.Add(this.lblStatusMessage);
            this.Name = "EndPointUpdaterForm";
            ((System.ComponentModel.ISupportInitialize)(this.bsDataContext)).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
