using AngleSharp.Dom;
using AngleSharp.Html.Dom;
using AngleSharp.Html.Parser;
using DrasaDex.Models;
using DrasaDex.Models.RightClick;
using CsvHelper;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Windows.Forms;

namespace DrasaDex
{
    /// <summary>
    /// Enum Search mode to fetch the results list from Amazon Site based on user prefer.
    /// </summary>
    public enum SearchMode
    {
        /// <summary>
        /// The numbers are explicit, so enum order should not be relied on for stored or passed
        /// values.
        /// </summary>
        Relevance = 0, Featured = 1, PriceLowtoHigh = 2, PriceHightoLow = 3, AvgCustomerReview = 4, NewestArrivals = 5
    }

    /// <summary>
    /// Modes of Fetch control
    /// </summary>
    public enum Modes
    {
        BestSeller, NewReleases, MoversnShakers, MostWishedFor, MostGifted
    }

    /// <summary>
    /// Choose items by Region
    /// </summary>
    public enum Region
    {
        /// <summary>
        /// Copy only has separate links for US and UK; any other region uses the US site.
        /// </summary>
        US = 0, UK = 1, IN = 2, AU = 3, FR = 4
    }

    /// <summary>
    /// Discount Choice
    /// </summary>
    public enum Discount
    {
        All = 0, D10 = 1, D25 = 2, D50 = 3, D70 = 4, D80 = 5, D90 = 6
    }

    /// <summary>
    /// Rating Choice
    /// </summary>
    public enum Rating
    {
        All = 0, Gt1 = 1, Gt2 = 2, Gt3 = 3, Gt4 = 4
    }

    /// <summary>
    /// Insta Request Type
    /// </summary>
    public enum InstaRequestType
    {
        Search = 0, Detail = 1
    }
}

namespace DrasaDex
{
    public static class Globals
    {
        public enum SOFTWARE_VARIANT
        {
            PRO
        }

        public static Main Main;
        public static Forms.Wait Wait;
        public static Setting Setting;
        public static SearchForm SearchForm;
        public static Forms.ExportResult ExportResults;

        /// <summary>
        /// The nodes.db copy that Splash makes under AppData.
        /// </summary>
        public static string ConnString
        {
            get
            {
                return "Data Source=" + Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ValteVia", "DrasaDex", "nodes.db");
            }
        }

        /// <summary>
        /// Pages and templates ship in the html folder beside the exe.
        /// </summary>
        public static string GetFilePath(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "html", name);
        }

        public static int GetPercentage(int count, int total)
        {
            return Math.Min(100, count * 100 / total);
        }

        public static string GetURL(string asin, Region region)
        {
            return Copy.GetProductLink(asin, region);
        }

        public static List<KeyValuePair<string, string>> GetWeight(string html)
        {
            return GetSelectedCells(html, "td.weight");
        }

        public static List<KeyValuePair<string, string>> GetDimension(string html)
        {
            return GetSelectedCells(html, "td.dimension");
        }

        /// <summary>
        /// The ASIN and the inner HTML of the given cell for each row that is selected or that the
        /// context menu was opened on.
        /// </summary>
        static List<KeyValuePair<string, string>> GetSelectedCells(string html, string cell)
        {
            var doc = new HtmlParser().ParseDocument(html);
            return doc.QuerySelectorAll("table #tbprodbody .selected, table #tbprodbody .context-menu-active")
                .Select(row => new KeyValuePair<string, string>(
                    row.QuerySelector("td.rankid + td + td")?.TextContent.Trim(), row.QuerySelector(cell)?.InnerHtml ?? string.Empty))
                .ToList();
        }

        /// <summary>
        /// Writes the first table, comma-separated for .csv and tab-separated for .txt; a cell with
        /// an image is written as not-extracted.
        /// </summary>
        public static void ExportTable(string html, string fileName, IWin32Window owner)
        {
            var table = (IHtmlTableElement)new HtmlParser().ParseDocument(html).QuerySelector("table");

            using (var sw = new StreamWriter(fileName))
            using (var csv = new CsvWriter(sw))
            {
                if (fileName.EndsWith(".txt", StringComparison.OrdinalIgnoreCase))
                {
                    csv.Configuration.Delimiter = "\t";
                }

                foreach (var row in table.Rows)
                {
                    foreach (var td in row.Cells)
                    {
                        csv.WriteField(td.QuerySelector("img") != null ? "not-extracted" : td.TextContent.Trim());
                    }
                    csv.NextRecord();
                }
            }

            MessageBox.Show(owner, "File is saved successfully.", "Export File", MessageBoxButtons.OK);
        }

        /// <summary>
        /// The page's text, or an empty text when it cannot be downloaded. The proxy is a line of
        /// the proxy list: host, host:port or host:port(user|password).
        /// </summary>
        public static string DownloadPage(string url, InstaRequestType type, bool? useProxy = null)
        {
            var handler = new HttpClientHandler();
            var lines = (Properties.Settings.Default.proxylist ?? string.Empty).Split(new[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries)
                .Where(x => x.Trim().Length > 0).ToArray();

            if ((useProxy ?? Properties.Settings.Default.UseProxies) && lines.Any())
            {
                var line = lines[new Random().Next(lines.Length)].Trim();
                var login = line.IndexOf('(');
                var address = login == -1 ? line : line.Substring(0, login);
                var hostPort = address.Split(':');

                var proxy = new System.Net.WebProxy(hostPort[0], hostPort.Length > 1 ? hostPort[1].SafeInt() : 80);
                if (login != -1)
                {
                    var user = line.Substring(login + 1).TrimEnd(')').Split('|');
                    proxy.Credentials = new System.Net.NetworkCredential(user[0], user.Length > 1 ? user[1] : string.Empty);
                }
                handler.Proxy = proxy;
                handler.UseProxy = true;
            }

            try
            {
                using (var client = new HttpClient(handler))
                {
                    client.DefaultRequestHeaders.UserAgent.ParseAdd("Mozilla/5.0");
                    return client.GetStringAsync(url).Result;
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }
}
