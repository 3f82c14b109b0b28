/*
 * Hosts searchform.html in a browser control whose script calls this form through window.external.
 * SearchNodes returns NodeRender's HTML for a keyword in the form's region, and SetCategory hands
 * the picked node to Main and closes.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace DrasaDex
{
    /// <summary>
    /// Category search: its page lists the nodes that match a keyword and hands the picked one to
    /// Main.
    /// </summary>
    [ComVisible(true)]
    public class SearchForm : Form
    {
        private WebBrowser wbSearch;
        private Region region;

        public SearchForm(Region region)
        {
            this.region = region;
            this.InitializeComponent();
        }

        public string SearchNodes(string keyword)
        {
            var render = new NodeRender(keyword, region);
            render.SearchNodes();
            return render.RenderNodes();
        }

        public void SetCategory(string nodeid, string text)
        {
            Globals.Main.SetCategory(nodeid, text);
            Close();
        }

        private void SearchForm_Load(object sender, EventArgs e)
        {
            // This is set before navigating, so the loaded page's script can already call these
            // public methods; ComVisible on the class is what lets the control expose it.
            wbSearch.ObjectForScripting = this;
            wbSearch.Navigate(Globals.GetFilePath("searchform.html"));
        }

        private void InitializeComponent()
        {
            this.wbSearch = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            //
            // wbSearch
            //
            this.wbSearch.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wbSearch.Location = new System.Drawing.Point(0, 0);
            this.wbSearch.MinimumSize = new System.Drawing.Size(20, 20);
            this.wbSearch.Name = "wbSearch";
            this.wbSearch.Size = new System.Drawing.Size(600, 450);
            this.wbSearch.TabIndex = 0;
            //
            // SearchForm
            //
            this.ClientSize = new System.Drawing.Size(600, 450);
            this.Controls.Add(this.wbSearch);
            this.Name = "SearchForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Category Search";
            this.Load += new System.EventHandler(this.SearchForm_Load);
            this.ResumeLayout(false);
        }
    }
}
