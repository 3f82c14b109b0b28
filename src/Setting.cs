/*
 * Edits the proxy list and the use-proxies flag kept in the application settings. Load copies the
 * stored values into the controls, and the checkbox enables the list box only while ticked. Save
 * refuses a ticked box with an empty list, otherwise writes both values, persists them with Save()
 * and closes; Escape or Close leave without writing.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using DrasaDex.Properties;

namespace DrasaDex
{
    [ComVisible(true)]
    public partial class Setting : Form
    {
        public Setting()
        {
            InitializeComponent();
        }

        private void Setting_Load(object sender, EventArgs e)
        {
            txtProxyAddr.Text = Properties.Settings.Default.proxylist;
            chkProxies.Checked = Properties.Settings.Default.UseProxies;

            if (chkProxies.Checked)
            {
                txtProxyAddr.Enabled = true;
            }
            else
            {
                txtProxyAddr.Enabled = false;
            }
        }

        public void SaveSetting(string region, string lang)
        {
            // Changes only the in-memory UseProxies value and does not call Settings.Save().
            Properties.Settings.Default.UseProxies = chkProxies.Checked;

            MessageBox.Show("Save setting Succssfully");
        }

        private void chkProxies_IsChecked(object sender, EventArgs e)
        {
            if (chkProxies.Checked)
            {
                txtProxyAddr.Enabled = true;
            }
            else
            {
                txtProxyAddr.Enabled = false;
            }
        }


        private void button1_Click(object sender, EventArgs e)
        {
            // A list holding only whitespace passes, since IsNullOrEmpty counts it as non-empty.
            if (chkProxies.Checked && string.IsNullOrEmpty(txtProxyAddr.Text))
            {
                MessageBox.Show("Please provide proxy details", "Proxy Information", MessageBoxButtons.OK);
            }
            else
            {
                Properties.Settings.Default.UseProxies = chkProxies.Checked;
                Properties.Settings.Default.proxylist = txtProxyAddr.Text;
                Properties.Settings.Default.Save();
                MessageBox.Show("Setting saved successfully", "Settings Saved", MessageBoxButtons.OK);
                this.Close();
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Caught at form level, so Escape closes even while the multiline text box has focus.
            if (keyData == Keys.Escape)
            {
                this.Close();
                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void closebtn_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
