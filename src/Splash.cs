/*
 * Shows a borderless startup window with the variant, then calls PublicSys.AuthenticateBonus once
 * the window is on screen. On success it refreshes nodes.db in a fixed folder under the roaming
 * application data directory from the copy beside the executable, then creates and shows Main and
 * hides itself; a failed check or any exception ends the application.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TeknikLic;
using System.IO;

namespace DrasaDex
{
    public class Splash : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Label lblVariant;

        public Splash()
        {
            InitializeComponent();
        }

        private void Splash_Load(object sender, EventArgs e)
        {
            lblVariant.Text = Globals.SOFTWARE_VARIANT.PRO.ToString().ToUpper();
        }

        private void Splash_Shown(object sender, EventArgs e)
        {
            // Lets the splash paint before the blocking call below.
            Application.DoEvents();

            try
            {
                var UniqueID = string.Empty;

                UniqueID = "BONUS_ID";

                if (new PublicSys().AuthenticateBonus("PRODUCT_KEY", "Ixdetro " + Globals.SOFTWARE_VARIANT.PRO, UniqueID, "ValteVia"))
                {
                    // Deleting first forces the copy below, because CopyTmpFile copies only when
                    // the target is missing, so each start replaces the data file with the shipped
                    // one.
                    this.DeleteAppDataFile("nodes.db");

                    this.CopyTmpFile("nodes.db");

                    Globals.Main = new Main();
                    Globals.Main.Show();

                    // Hidden rather than closed, so the splash stays alive behind Main.
                    this.Hide();
                }
                else
                {
                    Application.Exit();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("There was an error: " + ex.Message, "An Error Occured", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Application.Exit();
            }
        }

        private void DeleteAppDataFile(string filetemp)
        {
            string tempFile = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\ValteVia\DrasaDex\" + filetemp;

            if (File.Exists(tempFile))
            {
                File.Delete(tempFile);
            }
        }

        private void CopyTmpFile(string filetemp)
        {
            string tempFile = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\ValteVia\DrasaDex\" + filetemp;

            if (!File.Exists(tempFile))
            {
                var path = Path.GetDirectoryName(tempFile);
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                // The source must sit in the executable's directory; File.Copy throws if it is
                // absent, which Splash_Shown reports before exiting.
                File.Copy(Path.GetDirectoryName(Application.ExecutablePath) + @"\" + filetemp, tempFile);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Splash));
            this.lblVariant = new Label();
            this.SuspendLayout();
            // 
            // lblVariant
            // 
            this.lblVariant.Location = new Point(0, 0);
            this.lblVariant.Name = "lblVariant";
            this.lblVariant.Size = new Size(100, 23);
            this.lblVariant.TabIndex = 0;
            // 
            // Splash
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.ButtonHighlight;
            this.BackgroundImage = ((Image)(resources.GetObject("$this.BackgroundImage")));
            this.BackgroundImageLayout = ImageLayout.Center;
            this.ClientSize = new Size(934, 635);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Controls.Add(this.lblVariant);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new Padding(2);
            this.Name = "Splash";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Splash";
            this.Load += new EventHandler(this.Splash_Load);
            this.Shown += new EventHandler(this.Splash_Shown);
            this.ResumeLayout(false);
        }
    }
}
