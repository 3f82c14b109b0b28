/*
 * Shows a dialog whose whole client area is a WebBrowser, which loads exportresult.html from the
 * html folder and exposes this form to the page's script. The page then calls ExportCSV with an
 * ExportType number, or calls Exit. ExportCSV asks for a file name and writes the table markup
 * passed to the constructor. CSV and text go through Globals.ExportTable. For HTML, the image
 * cells become not-extracted and the first table is put into the {BODY} slot of
 * exporttemplate.html.
 */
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
        private WebBrowser wbExport;

        /// <summary>
        /// Ok Button - Export file in given format
        /// </summary>
        /// <param name="exportType">Export File Type like Csv =1, Text = 2</param>
        public void ExportCSV(int exportType)
        {
            SaveFileDialog saveDialog = new SaveFileDialog();

            ExportType type = (ExportType)exportType;
            switch (type)
            {
                case ExportType.Csv:
                    saveDialog.Title = "Export keyword List";
                    saveDialog.Filter = "CSV File | *.csv";
                    saveDialog.DefaultExt = "*.csv";
                    saveDialog.OverwritePrompt = true;
                    // The dialog's result is not read: a cancelled dialog leaves FileName empty,
                    // so the checks below write nothing. A number outside 1 to 3 shows no dialog
                    // and likewise writes nothing.
                    saveDialog.ShowDialog(this);
                    break;

                case ExportType.Text:
                    saveDialog.Title = "Export keyword List";
                    saveDialog.Filter = "Text File | *.txt";
                    saveDialog.DefaultExt = "*.txt";
                    saveDialog.OverwritePrompt = true;
                    saveDialog.ShowDialog(this);
                    break;

                case ExportType.Html:
                    saveDialog.Title = "Export keyword List";
                    saveDialog.Filter = "Html File | *.html";
                    saveDialog.DefaultExt = "*.html";
                    saveDialog.OverwritePrompt = true;
                    saveDialog.ShowDialog(this);
                    break;
            }
            if (!string.IsNullOrEmpty(saveDialog.FileName) && type != ExportType.Html)
            {
                // ExportTable picks tabs or commas from the chosen file's extension, not from
                // type.
                Globals.ExportTable(html, saveDialog.FileName, this);
            }
            else if (!string.IsNullOrEmpty(saveDialog.FileName) && type == ExportType.Html)
            {
                var parser = new HtmlParser();
                var doc = parser.ParseDocument(html);
                foreach (IElement item in doc.QuerySelectorAll("#tbprodbody td img"))
                {
                    // The image's parent cell loses all of its content, not just the image.
                    item.ParentElement.InnerHtml = "not-extracted";
                }
                // The html field now holds only the first table, so a second HTML export from this
                // form starts from that table.
                html = doc.QuerySelector("table").OuterHtml;
                var text = File.ReadAllText(Globals.GetFilePath("exporttemplate.html"));
                text = text.Replace("{BODY}", html);
                File.WriteAllText(saveDialog.FileName, text);
                MessageBox.Show("File is saved successfully.", "Export File", MessageBoxButtons.OK);
            }

            // Set even when nothing was saved.
            DialogResult = DialogResult.OK;
            saveDialog.Dispose();
        }

        /// <summary>
        /// Cancel Button - Confirmation Message Box
        /// </summary>
        public void Exit()
        {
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
            this.wbExport = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            //
            // wbExport
            //
            this.wbExport.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wbExport.Location = new System.Drawing.Point(0, 0);
            this.wbExport.MinimumSize = new System.Drawing.Size(20, 20);
            this.wbExport.Name = "wbExport";
            this.wbExport.ScrollBarsEnabled = false;
            this.wbExport.Size = new System.Drawing.Size(403, 353);
            this.wbExport.TabIndex = 0;
            this.wbExport.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.wbExport_DocumentCompleted);
            //
            // ExportResult
            //
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(403, 353);
            this.Controls.Add(this.wbExport);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ExportResult";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Export Results";
            this.Load += new System.EventHandler(this.ExportResult_Load);
            this.ResumeLayout(false);
        }

        private void ExportResult_Load(object sender, EventArgs e)
        {
            // Must come before Navigate so that script on the loaded page can reach ExportCSV and
            // Exit; the class's ComVisible attribute is what lets the WebBrowser expose it.
            wbExport.ObjectForScripting = this;
            wbExport.Navigate(Globals.GetFilePath("exportresult.html"));
        }

        private void wbExport_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
        }
    }
}
