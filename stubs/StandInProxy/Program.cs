// Stand-in for the shop's sites and the vendor's update host, which cannot be reached here.
// A plain HTTP proxy on 127.0.0.1: point the program's proxy setting at it. It answers every
// request from catalogue.tsv beside it, computing search pages, product pages and the newest
// version; HTTPS (CONNECT) it cannot serve and refuses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace StandInProxy
{
    public class Program
    {
        /// <summary>
        /// StandInProxy.exe [port [user|password]]: port 0 takes a free one; with a login, requests
        /// without it are asked for it (407).
        /// </summary>
        public static void Main(string[] args)
        {
            var proxy = new StandIn(args.Length > 1 ? args[1] : null);
            Console.WriteLine("Listening on 127.0.0.1:" + proxy.Start(args.Length > 0 ? int.Parse(args[0]) : 8888));
            Thread.Sleep(Timeout.Infinite);
        }
    }

    public class StandIn
    {
        const int PageSize = 3;
        readonly string login;
        readonly string version;
        readonly List<string[]> products;

        public StandIn(string login = null)
        {
            this.login = login;
            var lines = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "catalogue.tsv"))
                .Where(x => !x.StartsWith("#")).Select(x => x.Split('\t')).ToList();
            version = lines.First(x => x[0] == "version")[1];
            products = lines.Where(x => x.Length == 14).ToList();
        }

        /// <summary>Listens on a thread of its own and returns the port.</summary>
        public int Start(int port = 0)
        {
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    var client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        void Serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                var request = (reader.ReadLine() ?? "").Split(' ');
                var headers = new List<string>();
                for (var line = reader.ReadLine(); !string.IsNullOrEmpty(line); line = reader.ReadLine())
                {
                    headers.Add(line);
                }

                string status = "200 OK", body, extra = "";
                if (request[0] == "CONNECT" || request.Length < 2 || !request[1].StartsWith("http://"))
                {
                    status = "405 Method Not Allowed";
                    body = "This stand-in serves plain HTTP only.";
                }
                else if (login != null && !headers.Contains("Proxy-Authorization: Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(login.Replace('|', ':')))))
                {
                    // The check above compares whole header lines, so a Proxy-Authorization header
                    // with other capitalisation or spacing is refused here, while HTTP treats
                    // header names case-insensitively.
                    status = "407 Proxy Authentication Required";
                    extra = "Proxy-Authenticate: Basic realm=\"stand-in\"\r\n";
                    body = "Log in first.";
                }
                else
                {
                    body = Answer(new Uri(request[1]), ref status);
                }

                var bytes = Encoding.UTF8.GetBytes(body);
                var head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\n" + extra + "Content-Type: text/html; charset=utf-8\r\nContent-Length: "
                    + bytes.Length + "\r\nConnection: close\r\n\r\n");
                stream.Write(head, 0, head.Length);
                stream.Write(bytes, 0, bytes.Length);
            }
        }

        string Answer(Uri uri, ref string status)
        {
            var region = uri.Host == "www.amazon.co.uk" ? "UK" : uri.Host == "www.amazon.com" ? "US" : null;
            var path = uri.AbsolutePath;

            if (uri.Host == "vendor.example" && path.StartsWith("/update/"))
            {
                return version;
            }
            if (region != null && path == "/s")
            {
                return Search(region, Query(uri));
            }
            var asin = path.StartsWith("/dp/") ? path.Substring(4) : path.StartsWith("/gp/product/") ? path.Substring(12) : null;
            var product = products.FirstOrDefault(x => x[0] == region && x[1] == asin);
            if (product != null)
            {
                return ProductPage(product);
            }

            status = "404 Not Found";
            return "<html><body>Not found</body></html>";
        }

        static Dictionary<string, string> Query(Uri uri)
        {
            return uri.Query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Split(new[] { '=' }, 2))
                .ToDictionary(x => x[0], x => x.Length > 1 ? Uri.UnescapeDataString(x[1].Replace('+', ' ')) : "");
        }

        static decimal Number(string text)
        {
            return decimal.Parse(new string(text.Where(c => char.IsDigit(c) || c == '.').ToArray()), CultureInfo.InvariantCulture);
        }

        string Search(string region, Dictionary<string, string> query)
        {
            string value;
            var words = (query.TryGetValue("k", out value) ? value : "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var node = query.TryGetValue("rh", out value) && value.StartsWith("n:") ? value.Substring(2) : null;
            var found = products.Where(x => x[0] == region && words.All(w => x[2].IndexOf(w, StringComparison.OrdinalIgnoreCase) != -1)
                && (node == null || x[6].Split(',').Contains(node)));

            // Relevance, featured and unknown s values keep catalogue.tsv order, where the real
            // site orders such results by its own ranking.
            switch (query.TryGetValue("s", out value) ? value : "")
            {
                case "price-asc-rank": found = found.OrderBy(x => Number(x[3])); break;
                case "price-desc-rank": found = found.OrderByDescending(x => Number(x[3])); break;
                case "review-rank": found = found.OrderByDescending(x => Number(x[4])); break;
                case "date-desc-rank": found = found.OrderByDescending(x => x[7]); break;
            }

            var page = query.TryGetValue("page", out value) ? int.Parse(value) : 1;
            var sb = new StringBuilder("<html><body><div class=\"s-main-slot s-result-list\">");
            // Pages hold three results, far fewer than the real search pages show, so the program
            // walks more pages here for the same limit.
            foreach (var x in found.Skip((page - 1) * PageSize).Take(PageSize))
            {
                sb.Append("<div data-component-type=\"s-search-result\" data-asin=\"" + x[1] + "\" class=\"s-result-item\">"
                    + "<h2><a class=\"a-link-normal\" href=\"/dp/" + x[1] + "\"><span>" + WebUtility.HtmlEncode(x[2]) + "</span></a></h2>"
                    + "<span class=\"a-price\"><span class=\"a-offscreen\">" + WebUtility.HtmlEncode(x[3]) + "</span></span>"
                    + (x[13] == "" ? "" : "<span class=\"a-price a-text-price\"><span class=\"a-offscreen\">" + x[13] + "</span></span>")
                    + "<i class=\"a-icon a-icon-star\"><span class=\"a-icon-alt\">" + x[4] + " out of 5 stars</span></i>"
                    + "<a href=\"/dp/" + x[1] + "#customerReviews\"><span class=\"a-size-base\">" + x[5] + "</span></a></div>");
            }
            return sb.Append("</div></body></html>").ToString();
        }

        static string ProductPage(string[] x)
        {
            var category = WebUtility.HtmlEncode(x[8]);
            return "<html><body><span id=\"productTitle\">" + WebUtility.HtmlEncode(x[2]) + "</span>"
                + "<span id=\"acrPopover\" title=\"" + x[4] + " out of 5 stars\"></span>"
                + "<span id=\"acrCustomerReviewText\">" + x[5] + " ratings</span>"
                + "<table id=\"productDetails_detailBullets_sections1\">"
                + "<tr><th class=\"prodDetSectionEntry\">Product Dimensions</th><td>" + x[10] + "</td></tr>"
                + "<tr><th class=\"prodDetSectionEntry\">Item Weight</th><td>" + x[11] + "</td></tr>"
                + "<tr><th class=\"prodDetSectionEntry\">Best Sellers Rank</th><td><span><span>#" + x[9] + " in <a href=\"/gp/bestsellers\">" + category
                + "</a> (See Top 100 in " + category + ")</span></span></td></tr></table>"
                + "<div id=\"mbc\"><span class=\"a-size-small\">New (" + x[12] + ") from " + WebUtility.HtmlEncode(x[3]) + "</span></div></body></html>";
        }
    }
}
