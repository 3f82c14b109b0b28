using AngleSharp.Dom;
using AngleSharp.Html.Dom;
using AngleSharp.Html.Parser;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace DrasaDex.Forms
{
    /// <summary>
    /// Exporting to End Users to File Types like CSV, Text
    /// </summary>
    [ComVisible(true)]
    public class ExportResult : Form
    {
        /// <summary>
        /// Hosts the export page, whose script calls the public methods of this form.
        /// </summary>
        private WebBrowser ExportCSVfile;

        /// <summary>
        /// Ok Button - Export file in given format
        /// </summary>
        /// <param name="exportType">Export File Type like Csv =1, Text = 2</param>
        public void ExportCSV(int exportType)
        {
            SaveFileDialog exp1Save = new SaveFileDialog();

            ExportType etype = (ExportType)exportType;
            switch (etype)
            {
                case ExportType.Csv:
                    exp1Save.Title = "Export keyword List";
                    exp1Save.Filter = "CSV File | *.csv";
                    exp1Save.DefaultExt = "*.csv";
                    exp1Save.OverwritePrompt = true;
                    exp1Save.ShowDialog(this);
                    break;

                case ExportType.Text:
                    exp1Save.Title = "Export keyword List";
                    exp1Save.Filter = "Text File | *.txt";
                    exp1Save.DefaultExt = "*.txt";
                    exp1Save.OverwritePrompt = true;
                    exp1Save.ShowDialog(this);
                    break;

                case ExportType.Html:
                    exp1Save.Title = "Export keyword List";
                    exp1Save.Filter = "Html File | *.html";
                    exp1Save.DefaultExt = "*.html";
                    exp1Save.OverwritePrompt = true;
                    exp1Save.ShowDialog(this);
                    break;
            }
            // If the dialog is cancelled the file name stays empty and nothing is written; CSV and
            // text go through the shared table export.
            if (!string.IsNullOrEmpty(exp1Save.FileName) && etype != ExportType.Html)
            {
                Globals.ExportTable(html, exp1Save.FileName, this);
            }
            else if (exportType == (int)ExportType.Html && !string.IsNullOrEmpty(exp1Save.FileName) && etype == ExportType.Html)
            {
                var parser = new HtmlParser();
                var doc = parser.ParseDocument(html);
                // Images are replaced by a text marker so the saved HTML does not point at
                // pictures.
                foreach (IElement item in doc.QuerySelectorAll("#tbprodbody td img"))
                {
                    item.ParentElement.InnerHtml = "not-extracted";
                }
                // Only the first table in the document is kept and dropped into the {BODY} spot of
                // the template.
                html = doc.QuerySelector("table").OuterHtml;
                var text = File.ReadAllText(Globals.GetFilePath("exporttemplate.html"));
                text = text.Replace("{BODY}", html);
                File.WriteAllText(exp1Save.FileName, text);
                MessageBox.Show("File is saved successfully.", "Export File", MessageBoxButtons.OK);
            }

            // Set even when the dialog was cancelled, so the form closes as OK in every case.
            DialogResult = DialogResult.OK;
            exp1Save.Dispose();
        }

        /// <summary>
        /// Cancel Button - Confirmation Message Box
        /// </summary>
        public void Exit()
        {
            // The form closes only when the user confirms.
            if (MessageBox.Show("Do You Really Want to Cancel ?", "Cancel", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
            {
                Close();
            }
        }
        private string html;

        /// <summary>
        /// Constructor to Create Export Result Form with Initial Values.
        /// </summary>
        public ExportResult(string html)
        {
            this.html = html;
            this.InitializeComponent();
        }

        /// <summary>
        /// Component Initialization
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportResult));
            this.ExportCSVfile = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            //
            // ExportCSVfile
            //
            this.ExportCSVfile.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ExportCSVfile.Location = new System.Drawing.Point(0, 0);
            this.ExportCSVfile.MinimumSize = new System.Drawing.Size(20, 20);
            this.ExportCSVfile.Name = "ExportCSVfile";
            this.ExportCSVfile.ScrollBarsEnabled = false;
            this.ExportCSVfile.Size = new System.Drawing.Size(403, 353);
            this.ExportCSVfile.TabIndex = 0;
            this.ExportCSVfile.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.ExportCSVfile_DocumentCompleted);
            //
            // ExportResult
            //
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(403, 353);
            this.Controls.Add(this.ExportCSVfile);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ExportResult";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Export Results";
            this.Load += new System.EventHandler(this.ExportResult_Load);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The scripting object has to be set before navigating so the page's script can reach
        /// ExportCSV and Exit.
        /// </summary>
        private void ExportResult_Load(object sender, EventArgs e)
        {
            ExportCSVfile.ObjectForScripting = this;
            ExportCSVfile.Navigate(Globals.GetFilePath("exportresult.html"));
        }

        private void ExportCSVfile_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
        }
    }
}
