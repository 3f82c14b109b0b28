using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using StandInProxy;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DrasaDex.Tests
{
    /// <summary>
    /// What Splash does behind the licence check, and the stand-in site on free ports: one plain,
    /// one that wants the login user|pass123.
    /// </summary>
    static class Site
    {
        public static readonly int Port = new StandIn().Start();
        public static readonly int LoginPort = new StandIn("user|pass123").Start();

        static Site()
        {
            var copy = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ValteVia", "DrasaDex", "nodes.db");
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "nodes.db"), copy, true);
        }

        /// <summary>The proxy settings as the Setting form saves them.</summary>
        public static void UseProxy(bool on, string list = null)
        {
            Properties.Settings.Default.proxylist = list ?? "127.0.0.1:" + Port;
            Properties.Settings.Default.UseProxies = on;
        }

        /// <summary>
        /// Runs the action on a UI thread and closes each message box it opens; gives back their
        /// captions.
        /// </summary>
        public static List<string> Ui(Action act)
        {
            var captions = new List<string>();
            Exception error = null;
            var thread = new Thread(() =>
            {
                var timer = new System.Windows.Forms.Timer { Interval = 200 };
                timer.Tick += (s, e) =>
                {
                    foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                    {
                        captions.Add(box.Text);
                        box.Close();
                    }
                };
                timer.Start();
                try { act(); } catch (Exception ex) { error = ex; }
                timer.Dispose();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(60000), "the UI thread did not finish");
            if (error != null) throw error;
            return captions;
        }

        /// <summary>A results table in the layout of Main.html.</summary>
        public static string Table(params string[] rows)
        {
            return "<table><thead><tr><th>#</th><th>Title</th><th>ASIN</th><th>Price</th><th>Weight</th><th>Dimension</th></tr></thead><tbody id=\"tbprodbody\">"
                + string.Concat(rows) + "</tbody></table>";
        }

        public static string Row(string cls, int rank, string asin, string weight, string dimension)
        {
            return "<tr class=\"" + cls + "\"><td class=\"rankid\">" + rank + "</td><td>Title " + asin + "</td><td>\n  " + asin + "\n</td><td>$9.99</td>"
                + "<td class=\"weight\">" + weight + "</td><td class=\"dimension\">" + dimension + "</td></tr>";
        }
    }
}
