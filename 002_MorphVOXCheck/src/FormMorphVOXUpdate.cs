using System.Windows.Forms;

namespace MorphVOXCheck
{
    /// <summary>
    /// Shown by InstallerCheckMorphVOX.Install when the required MorphVOX Pro version is not
    /// installed: tells the user to upgrade, and that setup stops.
    /// </summary>
    public class FormMorphVOXUpdate : Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Label labelMessage;
        private Button buttonOK;

        public FormMorphVOXUpdate(string addonName, string version)
        {
            InitializeComponent();
            labelMessage.Text = addonName + " requires MorphVOX Pro version " + version +
                " or newer. Please upgrade MorphVOX Pro and run this setup again.\n\nSetup will now stop.";
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelMessage = new System.Windows.Forms.Label();
            this.buttonOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            //
            // labelMessage
            //
            this.labelMessage.Location = new System.Drawing.Point(12, 12);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new System.Drawing.Size(360, 80);
            this.labelMessage.TabIndex = 0;
            //
            // buttonOK
            //
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(297, 100);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 25);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "OK";
            //
            // FormMorphVOXUpdate
            //
            this.AcceptButton = this.buttonOK;
            this.ClientSize = new System.Drawing.Size(384, 137);
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.buttonOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormMorphVOXUpdate";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "MorphVOX Pro Upgrade Required";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
