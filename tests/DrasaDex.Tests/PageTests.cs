/*
 * Checks the program's HTML pages outside the app. Run injects a recording window.external at the
 * top of the page's head and the test script at the end of its body, loads the copy in headless
 * Chromium, and reads back the JSON that script leaves in a pre element. Each fact drives a page's
 * buttons and functions, then compares the recorded external calls, flattened by Calls, and the
 * values the script read back. The Main page test also feeds the tables the page sent into
 * Globals' weight, dimension and export code.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DrasaDex.Tests
{
    /// <summary>
    /// The pages in headless Chromium, with a window.external that records each call; the script
    /// given runs after the page's own and leaves what it saw in the variable result.
    /// </summary>
    public class PageTests
    {
        /// <summary>
        /// Needs a chromium executable on the PATH. The harness is written beside the real pages
        /// under a fresh GUID name and is deleted in finally, even when an assertion fails.
        /// </summary>
        static JObject Run(string page, string script)
        {
            var html = File.ReadAllText(Globals.GetFilePath(page));
            // Every external method records its name and arguments and returns the same node list,
            // so SearchNodes gets a checkbox for node 7 and links for nodes 5 and 7.
            var external = "<script>var calls = [], result = {}; window.external = new Proxy({}, { get: function (t, name) { return function () {"
                + " calls.push([name].concat([].slice.call(arguments))); return \"<ul><li><input type='checkbox' data-id='7'><a data-id='5' href=''>Toys</a>>><a data-id='7' href=''>Puzzles</a></li></ul>\"; }; } });</script>";
            // A throwing step is caught into result.error, which Run asserts is absent, so the
            // test fails instead of the record being silently cut short.
            var after = "<script>try {" + script + "} catch (e) { result.error = String(e); }"
                + " var pre = document.createElement('pre'); pre.id = 'result'; pre.textContent = JSON.stringify({ calls: calls, result: result }); document.body.appendChild(pre);</script>";
            var harness = Globals.GetFilePath("harness-" + Guid.NewGuid() + ".html");
            File.WriteAllText(harness, html.Replace("<head>", "<head>" + external).Replace("</body>", after + "</body>"));
            try
            {
                var chromium = Process.Start(new ProcessStartInfo("chromium", "--headless --no-sandbox --disable-gpu --disable-quic --no-first-run"
                    + " --disable-background-networking --disable-component-update --disable-sync --user-data-dir=" + Path.Combine(Path.GetTempPath(), "drasadex-chromium")
                    + " --dump-dom file://" + harness) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
                // Draining stderr keeps Chromium from blocking on a full pipe while stdout is read
                // to the end.
                chromium.ErrorDataReceived += (s, e) => { };
                chromium.BeginErrorReadLine();
                var dom = chromium.StandardOutput.ReadToEnd();
                chromium.WaitForExit();
                var json = new AngleSharp.Html.Parser.HtmlParser().ParseDocument(dom).QuerySelector("#result").TextContent;
                var answer = JObject.Parse(json);
                Assert.Null(answer["result"]["error"]);
                return answer;
            }
            finally
            {
                File.Delete(harness);
            }
        }

        static string Calls(JObject answer)
        {
            // Calls are joined by ' | ' and each call's name and arguments by ';'. Any string
            // argument holding '<table' prints as TABLE, so ['ExportCSV', 1] gives 'ExportCSV;1'.
            return string.Join(" | ", answer["calls"].Select(c => string.Join(";", c.Select(a => a.Type == JTokenType.String && ((string)a).Contains("<table") ? "TABLE" : a.ToString()))));
        }

        [Fact]
        public void MainPage_KeepsContract_AndItsTableFeedsConversionAndExport()
        {
            var answer = Run("Main.html", @"
                AppendProduct(JSON.stringify({ Rank: 1, ASIN: 'B0AAAAAAA1', Title: 'Castle & Co', SalePrice: '$49.99', Rating: 4.7, Reviews: 1250, Weight: '1.2 kg', Dimensions: '10 x 5 x 2 inches' }));
                AppendProduct(JSON.stringify({ Rank: 2, ASIN: 'B0AAAAAAA2', Title: 'Ship', SalePrice: '$9.99', Rating: 4.1, Reviews: 20 }));
                result.count = byId('count').innerHTML;
                result.missing = rows()[1].getElementsByClassName('weight')[0].innerHTML;
                updateDetail(JSON.stringify({ ASIN: 'B0AAAAAAA2', Rank: '8,450', MainCategory: 'Toys', Weight: '500 g', Dimension: '20 x 10 cm', ShipBy: 'Amazon', TotalOffers: '3', FBASize: 'not-given', Opportunites: '82' }));
                UpdateWeight('B0AAAAAAA1', '2.6 Pounds');
                UpdateDimension('B0AAAAAAA1', '25.4 x 12.7 x 5.08 cm');
                result.row2 = [].map.call(rows()[1].cells, function (c) { return c.textContent; }).join('|');
                setNode('Toys & Games', '101000');
                byId('keyword').value = 'brick'; byId('region').value = 'UK'; byId('mode').value = 'PriceLowtoHigh'; byId('rating').value = 'Gt4'; byId('discount').value = 'D25';
                byId('priceStart').value = '0'; byId('priceEnd').value = '50'; byId('extractMore').checked = true;
                byId('btnSearch').click();
                rows()[0].click();
                byId('btnMore').click();
                [].forEach.call(document.querySelectorAll('#top div button, #top a'), function (b) { if (b.id !== 'btnSearch' && b.id !== 'btnMore') { b.click(); } });
                [].forEach.call(document.querySelectorAll('#menu li'), function (item) {
                    var ev = document.createEvent('MouseEvents');
                    ev.initMouseEvent('contextmenu', true, true, window, 0, 0, 0, 10, 10, false, false, false, false, 2, null);
                    rows()[1].cells[1].dispatchEvent(ev);
                    item.click();
                });
                result.marks = rows()[0].className + '/' + rows()[1].className + '/' + byId('menu').style.display;
                searchHasStarted();
                result.started = byId('btnSearch').disabled + '/' + byId('count').innerHTML;
                searchEnd(); updateProgresssInfo('Getting data for 1 out of 2'); FixBodyHeight(); clearRows();
                result.end = byId('btnSearch').disabled + '/' + byId('progress').innerHTML;");

            var result = answer["result"];
            Assert.Equal("Total Count:2", (string)result["count"]);
            Assert.Equal("<img src=\"miss.png\">", (string)result["missing"]);
            // row2 pins the column order updateDetail fills: rank, title, ASIN, price, rating,
            // reviews, category, main rank, weight, dimension, ship-by, offers, FBA size,
            // opportunities.
            Assert.Equal("2|Ship|B0AAAAAAA2|$9.99|4.1|20|Toys|8,450|500 g|20 x 10 cm|Amazon|3|not-given|82", (string)result["row2"]);
            Assert.Equal("selected//none", (string)result["marks"]);
            // searchHasStarted disables Search and shows a count of 0 although both rows still
            // remain; searchEnd enables it again.
            Assert.Equal("true/Total Count:0", (string)result["started"]);
            Assert.Equal("false/Getting data for 1 out of 2", (string)result["end"]);
            // GetProducts gets the form in a fixed order: keyword, page 1, region, node name and
            // id, mode, extractMore, a False the script never set, price start and end, rating,
            // discount.
            Assert.Equal("GetProducts;brick;1;UK;Toys & Games;101000;PriceLowtoHigh;True;False;0;50;Gt4;D25 | GetMoreData;B0AAAAAAA1"
                + " | ShowSearchForm;UK | CancelMoreData | ExportResult;TABLE | Clear | Setting | Exit | Valtevia | Training | Support | GoogleKeywordTool"
                + " | CopySelectedItem;TABLE | CopySelectedProductLink;TABLE | CopySelectedProductReviewLink;TABLE;UK | CopySelectedProductASIN;TABLE"
                + " | ConvertToOunce;TABLE | ConvertToPound;TABLE | ConvertToGrams;TABLE | ConvertToKiloGrams;TABLE | ConvertToInches;TABLE | ConvertToCm;TABLE"
                + " | SearchGoogle;Ship | ProductHistory;B0AAAAAAA2 | openProductLink;B0AAAAAAA2", Calls(answer));

            // The table ConvertToOunce received already holds the updates, so GetWeight must read
            // 2.6 Pounds for row 1 and updateDetail's 500 g for row 2.
            var menuTable = (string)answer["calls"].First(c => (string)c[0] == "ConvertToOunce")[1];
            Assert.Equal("B0AAAAAAA1=2.6 Pounds,B0AAAAAAA2=500 g", string.Join(",", Globals.GetWeight(menuTable).Select(w => w.Key + "=" + w.Value)));
            Assert.Equal("B0AAAAAAA1=25.4 x 12.7 x 5.08 cm,B0AAAAAAA2=20 x 10 cm", string.Join(",", Globals.GetDimension(menuTable).Select(w => w.Key + "=" + w.Value)));

            var csv = Path.Combine(Path.GetTempPath(), "drasadex-page.csv");
            // Site.Ui runs the export on an STA thread that closes any message box it opens.
            Site.Ui(() => Globals.ExportTable((string)answer["calls"].First(c => (string)c[0] == "ExportResult")[1], csv, null));
            // Row 1 never got updateDetail, so its detail columns export as not-extracted, while
            // the values from UpdateWeight and UpdateDimension come through; line index 1 holds
            // that first product.
            Assert.Equal("1,Castle & Co,B0AAAAAAA1,$49.99,4.7,1250,not-extracted,not-extracted,2.6 Pounds,25.4 x 12.7 x 5.08 cm,not-extracted,not-extracted,not-extracted,not-extracted",
                File.ReadAllLines(csv)[1]);
        }

        [Fact]
        public void ExportPage_OkSendsChosenType_CancelExits()
        {
            var answer = Run("exportresult.html", @"
                byId = function (id) { return document.getElementById(id); };
                byId('btnOk').click();
                document.getElementsByName('type')[2].checked = true;
                byId('btnOk').click();
                byId('btnCancel').click();");

            // The first OK sends 1 with the default choice untouched; after checking the third
            // radio it sends 3.
            Assert.Equal("ExportCSV;1 | ExportCSV;3 | Exit", Calls(answer));
            Assert.Contains("{BODY}", File.ReadAllText(Globals.GetFilePath("exporttemplate.html")));
        }

        [Fact]
        public void SearchPage_ListsNodes_CheckboxOrLinkPicksOne()
        {
            var answer = Run("searchform.html", @"
                document.getElementById('keyword').value = 'puzzle';
                document.getElementById('btnSearch').click();
                document.querySelector('#nodes input').click();
                document.querySelector('#nodes a').click();");

            // The checkbox picks node 7 with the name Puzzles, and the first link picks node 5
            // with its own text, Toys.
            Assert.Equal("SearchNodes;puzzle | SetCategory;7;Puzzles | SetCategory;5;Toys", Calls(answer));
        }
    }
}
