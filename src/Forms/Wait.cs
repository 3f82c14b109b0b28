/*
 * A fixed dialog whose public 0–100 progress bar the caller drives; Cancel only raises the Cancel
 * event and leaves any stopping of the search to subscribers.
 */
using System;
using System.Windows.Forms;

namespace DrasaDex.Forms
{
    /// <summary>
    /// Shows the progress of a search; Cancel asks the search to stop.
    /// </summary>
    public class Wait : Form
    {
        public ProgressBar progressBar;
        private Label lblWait;
        private Button btnCancel;

        public event Action Cancel;

        public Wait()
        {
            InitializeComponent();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Cancel?.Invoke();
        }

        private void InitializeComponent()
        {
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.lblWait = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            //
            // lblWait
            //
            this.lblWait.Location = new System.Drawing.Point(12, 9);
            this.lblWait.Name = "lblWait";
            this.lblWait.Size = new System.Drawing.Size(300, 20);
            this.lblWait.Text = "Searching products, please wait...";
            //
            // progressBar
            //
            this.progressBar.Location = new System.Drawing.Point(12, 34);
            this.progressBar.Maximum = 100;
            this.progressBar.Minimum = 0;
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(300, 23);
            //
            // btnCancel
            //
            this.btnCancel.Location = new System.Drawing.Point(237, 66);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 27);
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            //
            // Wait
            //
            this.ClientSize = new System.Drawing.Size(324, 103);
            this.Controls.Add(this.lblWait);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Wait";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Please Wait";
            this.ResumeLayout(false);
        }
    }
}
