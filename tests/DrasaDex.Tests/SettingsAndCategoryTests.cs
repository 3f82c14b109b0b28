/*
 * Drives the Setting form, the updater and the category search through their user interface. Save
 * fills in the proxy list and the use-proxies box, clicks button1 and returns what Site.Ui
 * reports, joined by commas. The tests compare that string with the expected message caption. The
 * proxy test depends on the saved values staying in Properties.Settings.Default between steps, so
 * its calls must stay in this order.
 */
using System.Windows.Forms;
using Xunit;

namespace DrasaDex.Tests
{
    public class SettingsAndCategoryTests
    {
        static string Save(string list, bool use)
        {
            return string.Join(",", Site.Ui(() =>
            {
                var form = new Setting();
                // The form is shown before its controls are set and clicked, and it is closed
                // again inside the same Site.Ui call.
                form.Show();
                ((TextBox)form.Controls["txtProxyAddr"]).Text = list;
                ((CheckBox)form.Controls["chkProxies"]).Checked = use;
                ((Button)form.Controls["button1"]).PerformClick();
                form.Close();
            }));
        }

        [Fact]
        public void Setting_SavesProxies_AndDownloadsGoThroughThem()
        {
            // The proxy entry carries credentials in parentheses as user|pass. With it saved and
            // enabled, the update text downloads through the proxy on LoginPort.
            Assert.Equal("Settings Saved", Save("127.0.0.1:" + Site.LoginPort + "(user|pass123)", true));
            Assert.True(Properties.Settings.Default.UseProxies);
            Assert.Equal("2.0.0", Globals.DownloadPage("http://vendor.example/update/DrasaDex.txt", InstaRequestType.Detail));

            Site.UseProxy(true, "127.0.0.1:" + Site.LoginPort);
            // The same proxy given without credentials yields an empty download.
            Assert.Equal("", Globals.DownloadPage("http://vendor.example/update/DrasaDex.txt", InstaRequestType.Detail));

            // Blank lines around the single entry are accepted, and the download through Site.Port
            // succeeds.
            Site.UseProxy(true, "\r\n127.0.0.1:" + Site.Port + "\r\n");
            Assert.Equal("2.0.0", Globals.DownloadPage("http://vendor.example/update/DrasaDex.txt", InstaRequestType.Detail));

            // An empty list with the box checked is refused with a Proxy Information message, and
            // the stored list keeps the value set just before.
            Assert.Equal("Proxy Information", Save("", true));
            Assert.Equal("\r\n127.0.0.1:" + Site.Port + "\r\n", Properties.Settings.Default.proxylist);
        }

        [Fact]
        public void Update_NewerVersion_AsksUser_NoAnswerStaysQuiet()
        {
            Site.UseProxy(true);
            // With proxies on, the check asks the user once, with the caption Update; with proxies
            // off, it shows nothing.
            Assert.Equal(new[] { "Update" }, Site.Ui(new Updater("\\DrasaDex.exe").CheckUpdate));

            Site.UseProxy(false);
            Assert.Empty(Site.Ui(new Updater("\\DrasaDex.exe").CheckUpdate));
        }

        [Theory]
        [InlineData(Region.US, "10")]
        [InlineData(Region.UK, "20")]
        public void CategorySearch_ShowsWholePathOfRegion(Region region, string id)
        {
            string html = null;
            Site.Ui(() =>
            {
                // The tick stops the timer first so it fires only once, then reads the search
                // result and closes Globals.SearchForm, which lets the Site.Ui call finish.
                var timer = new Timer { Interval = 100 };
                timer.Tick += (s, e) => { timer.Stop(); html = Globals.SearchForm.SearchNodes("brick"); Globals.SearchForm.Close(); };
                timer.Start();
                new Main().Start(region.ToString());
            });

            // Every id starts with the region's code (10 for US, 20 for UK). The checkbox carries
            // the leaf id, and the anchors give the whole path from Toys & Games down, joined by
            // >>.
            Assert.Equal("<ul><li><input type='checkbox' data-id='" + id + "1111' value=''/><a data-id='" + id + "1000' href=''>Toys & Games</a>>>"
                + "<a data-id='" + id + "1100' href=''>Building Toys</a>>><a data-id='" + id + "1110' href=''>Building Sets</a>>>"
                + "<a data-id='" + id + "1111' href=''>Brick Building Sets</a></li></ul>", html);
        }
    }
}
