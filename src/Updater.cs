using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace DrasaDex
{
    /// <summary>
    /// Asks the vendor's host for the newest version of the program and offers its download.
    /// </summary>
    public class Updater
    {
        string exeName;

        public Updater(string exeName)
        {
            this.exeName = exeName;
        }

        public void CheckUpdate()
        {
            var name = Path.GetFileNameWithoutExtension(exeName.Trim('\\', '/'));
            var text = Globals.DownloadPage("http://vendor.example/update/" + name + ".txt", InstaRequestType.Detail).Trim();

            // No answer, or no version in it, leaves the user undisturbed.
            Version newest;
            if (Version.TryParse(text, out newest) && newest > typeof(Updater).Assembly.GetName().Version)
            {
                if (MessageBox.Show("Version " + newest + " of " + name + " is available. Do you want to download it now ?", "Update", MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
                {
                    Process.Start("http://vendor.example/");
                }
            }
        }
    }
}
