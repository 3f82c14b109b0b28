/*
 * Hosts Main.html in a WebBrowser and lets the page's scripts call this form's public methods,
 * while the form sends results back through InvokeScript. A search parses the page's string
 * arguments, then runs on a background task that sends each product to the page as JSON as soon as
 * it is found, while a Wait window shows progress and can cancel it. Detail fetching works the
 * same way for a list of ASINs, stopped by a flag instead of a token. Both reuse the region of the
 * latest search, as do the product, copy and history links.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json;
using System.Runtime.InteropServices;
using System.Threading;
using DrasaDex.Models.RightClick;
using DrasaDex.Forms;

namespace DrasaDex
{
    [ComVisible(true)]
    [Serializable]
    public partial class Main : Form
    {
        /// <summary>
        /// Region of the most recent GetProducts call, so detail fetches and links follow the last
        /// search rather than any region chosen in the page since.
        /// </summary>
        private Region _lastSearchRegion;
        /// <summary>
        /// Set by CancelMoreData and read by the GetMoreData loop before each ASIN; each new
        /// GetMoreData call resets it to false.
        /// </summary>
        private bool _cancelMoreData = false;

        /// <summary>
        /// Replaced by each GetProducts call, and Wait_Cancel cancels whichever source is current,
        /// which belongs to the latest search.
        /// </summary>
        private CancellationTokenSource cts;

        /// <summary>
        /// Held by the search task for its whole run, so a second search waits until the first
        /// finishes or is cancelled.
        /// </summary>
        private object searchLock = new object();

        /// <summary>
        /// Products of the current search; its count drives the progress bar, and a new search or
        /// Clear replaces it with an empty list.
        /// </summary>
        private List<Product> _products = new List<Product>();

        public Main()
        {
            InitializeComponent();
        }

        private void Main_Load(object sender, EventArgs e)
        {
            this.Text = "DrasaDex " + Globals.SOFTWARE_VARIANT.PRO;

            // Set before Navigate so the page's scripts can reach this ComVisible form's public
            // methods from the first load.
            wbMain.ObjectForScripting = this;
            wbMain.Navigate(Globals.GetFilePath("Main.html"));
        }

        public int GetRank(int maxscore, int score)
        {
            // Lower scores rank higher, with integer division: for maxscore 10, score 1 gives
            // (10-1+1)*100/10 = 100 and score 10 gives 10. maxscore must be nonzero.
            return (maxscore - score + 1) * 100 / maxscore;
        }

        public async void GetProducts(string keyword, int page, string region, string node, string nodeval,string mode, bool extractMore, bool useProxy, 
            string priceStart, string priceEnd, string ratingval, string discount)
        {
            // The enum arguments below must match the names in Region, SearchMode, Rating and
            // Discount exactly, because Enum.Parse throws on any other text.
            wbMain.Document.InvokeScript("searchHasStarted");

            Region reg = (Region)Enum.Parse(typeof(Region), region);

            _lastSearchRegion = reg;

            SearchMode mod = (SearchMode)Enum.Parse(typeof(SearchMode), mode);

            Rating rating = (Rating)Enum.Parse(typeof(Rating), ratingval);

            Discount disc = (Discount)Enum.Parse(typeof(Discount), discount);

            // Caps the search at 200 products and also serves as the denominator of the progress
            // percentage.
            int limit = 200;

            decimal start = 0M;
            decimal end = 0M;

            // A blank or non-numeric price leaves its bound at 0, since TryParse writes 0 on
            // failure and its result is not checked.
            decimal.TryParse(priceStart, out start);
            decimal.TryParse(priceEnd, out end);

            PriceRange range = new PriceRange()
            {
                StartPrice = start,
                EndPrice = end
            };

            cts = new CancellationTokenSource();

            // The token only keeps the task from starting if cancel came first, so the loop below
            // checks it itself.
            Task.Run(() =>
            {
                
                lock (searchLock)
                {
                    // BeginInvoke posts UI work in order, so the Wait window exists before any
                    // progress update reaches it, and HideWait, posted in finally, runs after them
                    // all.
                    RunOnUIThread(() => { ShowWait(); });

                    try
                    {
                        _products = new List<Product>();

                        var ps = new ProductSearchAdvanced(keyword, page,node,reg,mod,nodeval,extractMore,limit,useProxy,range,rating,disc);

                        foreach (var p in ps.SearchProductAjax())
                        {
                            // Checked once per product, so a cancel takes effect only after
                            // SearchProductAjax returns its next product.
                            if (cts.IsCancellationRequested)
                            {
                                break;
                            }

                            _products.Add(p);
                            RenderProduct(p);

                            int percent = Globals.GetPercentage(_products.Count(), limit);

                            RunOnUIThread(() => { Globals.Wait.progressBar.Value = percent; });
                        }
                    }
                    finally
                    {
                        // Runs even when the search throws or is cancelled, so the Wait window
                        // closes and the page leaves its searching state.
                        RunOnUIThread(() => { HideWait(); });
                    }
                }
            },cts.Token);
        }

        public void ShowWait()
        {
            // A fresh Wait window for each search, owned by this form, whose Cancel event cancels
            // the current token.
            Globals.Wait = new Forms.Wait();

            Globals.Wait.Cancel += Wait_Cancel;

            Globals.Wait.Owner = this;
            Globals.Wait.Show();
        }

        private void Wait_Cancel()
        {
            cts.Cancel();
        }

        public void HideWait()
        {
            Globals.Wait?.Close();

            wbMain.Document.InvokeScript("searchEnd");
        }

        /// <summary>
        /// From another thread the action is posted and the caller does not wait; on the UI thread
        /// it runs at once.
        /// </summary>
        public void RunOnUIThread(Action act)
        {
            if (InvokeRequired)
            {
                this.BeginInvoke(act);
                return;
            }

            act();
        }

        public void RenderProduct(Product prod)
        {
            if (InvokeRequired)
            {
                this.BeginInvoke((Action)(() =>
                {
                    RenderProduct(prod);
                }));
                return;
            }

            var productJson = JsonConvert.SerializeObject(prod);
            wbMain.Document.InvokeScript("AppendProduct", new[] { productJson });
        }

        public void Clear()
        {
            // Only after confirmation are the products dropped, the page's rows cleared and the
            // count text reset to "Total Count:0".
            if (MessageBox.Show("Do You Really Want to Clear All Data ?", "Clear", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                var cnt = wbMain.Document.GetElementById("count");
                _products = new List<Product>();
                wbMain.Document.InvokeScript("clearRows");
                cnt.InnerHtml = "Total Count:" + 0;
            }
        }

        public void ShowLink(string link)
        {
            Process.Start(link);
        }

        public void Valtevia()
        {
            ShowLink("http://vendor.example/");
        }

        public void Training()
        {
            ShowLink("https://www.youtube.com/watch?v=VIDEO_ID&list=PLAYLIST_ID");
        }

        public void Exit()
        {
            if (MessageBox.Show("Do you really want to exit ?", "Exit", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                Application.Exit();
                this.Close();
            }
        }

        public void Setting()
        {
            // Closes any open settings window first, so Globals.Setting refers to at most one open
            // window.
            Globals.Setting?.Close();
            Globals.Setting = new Setting();

            Globals.Setting.Show();
        }

        private void wbMain_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {

        }

        object detailLock = new object();

        public void GetMoreData(string val)
        {
            if (!string.IsNullOrEmpty(val))
            {
                // Empty entries are dropped, so "A1,,B2," gives two ASINs; a null or empty string
                // does nothing.
                var asins = val.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);

                _cancelMoreData = false;

                Task.Run(() =>
                {
                    // Reports 0 of N before waiting on the lock, so the page shows this run even
                    // while an earlier one still holds it.
                    UpdateProgressDetail(asins.Length, 0);

                    var j = 0;

                    // Detail runs go one after another: a second call queues behind the first,
                    // then fetches its own list.
                    lock (detailLock)
                    {
                        foreach (var asin in asins)
                        {
                            if (_cancelMoreData)
                            {
                                // Returning inside the lock releases it, so a queued run can
                                // start; the ASIN already being fetched is allowed to finish.
                                return;
                            }

                            j++;

                            UpdateProgressDetail(asins.Length, j);

                            var productDetail = new ProductDetail(asin, _lastSearchRegion);

                            var result = productDetail.GetProductDetail();

                            UpdateProductDetail(result);
                        }
                    }
                });
            }
        }

        private void UpdateProgressDetail(int total, int current)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke((Action)(() =>
                {
                    UpdateProgressDetail(total, current);
                }));
                return;
            }

            // For example, the third of ten ASINs gives "Getting data for 3 out of 10".
            string progressText = string.Format("Getting data for {0} out of {1}", current, total);

            wbMain.Document.InvokeScript("updateProgresssInfo", new[] { progressText });
        }

        private void UpdateProductDetail(Detail detail)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke((Action)(() =>
                {
                    UpdateProductDetail(detail);
                }));
                return;
            }

            var detailJson = JsonConvert.SerializeObject(detail);
            wbMain.Document.InvokeScript("updateDetail", new[] { detailJson });
        }

        private void Main_Resize(object sender, EventArgs e)
        {
            try
            {
                // Any failure here is ignored, for instance a resize before the page has loaded.
                wbMain.Document.InvokeScript("FixBodyHeight");
            }
            catch (Exception)
            {
            }
        }

        public void openProductLink(string asin)
        {
            Process.Start(Globals.GetURL(asin, _lastSearchRegion));
        }

        private void Main_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Ends the whole process, which also stops any search, detail or updater thread still
            // running.
            Environment.Exit(0);
            Application.ExitThread();
            Application.Exit();
        }

        public void CancelMoreData()
        {
            _cancelMoreData = true;
        }

        public void ShowSearchForm(string region)
        {
            Globals.SearchForm = new SearchForm((Region)Enum.Parse(typeof(Region), region));
            Globals.SearchForm.ShowDialog();
        }

        public void SetCategory(string nodeid, string text)
        {
            // The page's setNode receives the text first and the node id second.
            wbMain.Document.InvokeScript("setNode", new[] { text, nodeid });
        }

        public void CopySelectedItem(string html)
        {
            Models.RightClick.Copy.CopySelectedItem(html);
        }

        public void CopySelectedProductLink(string html)
        {
            Models.RightClick.Copy.CopySelectedProductLink(html, _lastSearchRegion);
        }

        public void CopySelectedProductReviewLink(string html, string region)
        {
            // Unlike the other copy actions, this one takes its region from the page instead of
            // the last search.
            Models.RightClick.Copy.CopySelectedProductReviewLink(html, region);
        }

        public void CopySelectedProductASIN(string html)
        {
            Models.RightClick.Copy.CopySelectedASIN(html);
        }

        public void ConvertToOunce(string html)
        {
            // Each entry pairs the key passed back to UpdateWeight with the cell's weight text;
            // entries containing miss.png are left unchanged.
            var weights = Globals.GetWeight(html);

            foreach (var item in weights)
            {
                if(!item.Value.Contains("miss.png"))
                {
                    WeightConversion conversion = new WeightConversion(item.Value, WeightType.Ounce);
                    string resultWeight = conversion.Convert() + " Ounce";

                    wbMain.Document.InvokeScript("UpdateWeight", new[] { item.Key, resultWeight });
                }                
            }
        }

        public void ConvertToPound(string html)
        {
            var weights = Globals.GetWeight(html);

            foreach (var item in weights)
            {
                if (!item.Value.Contains("miss.png"))
                {
                    WeightConversion conversion = new WeightConversion(item.Value, WeightType.Pounds);
                    // Only pounds are rounded, to one decimal, so 2.36 becomes "2.4 Pounds"; the
                    // other units use the default number text.
                    string resultWeight = conversion.Convert().ToString("0.0") + " Pounds";

                    wbMain.Document.InvokeScript("UpdateWeight", new[] { item.Key, resultWeight });
                }
            }
        }

        public void ConvertToGrams(string html)
        {
            var weights = Globals.GetWeight(html);

            foreach (var item in weights)
            {
                if (!item.Value.Contains("miss.png"))
                {
                    WeightConversion conversion = new WeightConversion(item.Value, WeightType.Gram);
                    string resultWeight = conversion.Convert() + " grams";

                    wbMain.Document.InvokeScript("UpdateWeight", new[] { item.Key, resultWeight });
                }
            }
        }
        public void ConvertToKiloGrams(string html)
        {
            var weights = Globals.GetWeight(html);

            foreach (var item in weights)
            {
                if (!item.Value.Contains("miss.png"))
                {
                    WeightConversion conversion = new WeightConversion(item.Value, WeightType.KiloGrams);
                    string resultWeight = conversion.Convert() + " kg";

                    wbMain.Document.InvokeScript("UpdateWeight", new[] { item.Key, resultWeight });
                }
            }
        }

        public void UndoWeightChanges()
        {

        }

        public void ConvertToInches(string html)
        {
            var parts = Globals.GetDimension(html);

            foreach (var item in parts)
            {
                if (!item.Value.Contains("miss.png"))
                {
                    DimensionConverter converter = new DimensionConverter(item.Value, DimensionType.Inch);
                    // DimensionConverter returns finished text, which is sent as is with no unit
                    // appended here.
                    string resultDimension = converter.Convert();

                    wbMain.Document.InvokeScript("UpdateDimension", new[] { item.Key, resultDimension });
                }
            }
        }

        public void ConvertToCm(string html)
        {
            var parts = Globals.GetDimension(html);

            foreach (var item in parts)
            {
                if (!item.Value.Contains("miss.png"))
                {
                    DimensionConverter converter = new DimensionConverter(item.Value, DimensionType.Cm);
                    string resultDimension = converter.Convert();

                    wbMain.Document.InvokeScript("UpdateDimension", new[] { item.Key, resultDimension });
                }
            }
        }

        public void SearchGoogle(string title)
        {
            // The title is percent-encoded, so "red mug" becomes "red%20mug" in the query.
            string link = "www.google.com/#q=" + Uri.EscapeDataString(title);

            ShowLink(link);
        }

        public void Support()
        {
            ShowLink("https://vendor.example/support/");
        }

        public void GoogleKeywordTool()
        {
            ShowLink("https://ads.google.com/intl/en_in/home/tools/keyword-planner/");
        }

        public void ProductHistory(string productid)
        {
            // Only the US and UK regions open a history page, each with its own numeric prefix
            // before the id; any other region does nothing.
            if (_lastSearchRegion == DrasaDex.Region.US)
            {
                ShowLink("https://keepa.com/#!product/1-" + productid);
            }
            else if (_lastSearchRegion == DrasaDex.Region.UK)
            {
                ShowLink("https://keepa.com/#!product/2-" + productid);
            }
        }

        public void CalculateOpportunityScore()
        {

        }

        public void StatisticForSelectedRows()
        {

        }

        public void RemoveDuplicate()
        {

        }

        public void DeletedSelectedRow()
        {

        }

        public void Start(string region)
        {
            Region reg = (Region)Enum.Parse(typeof(Region), region);

            Globals.SearchForm = new SearchForm(reg);
            // Same as ShowSearchForm but owned by this form, so the modal dialog stays in front of
            // it.
            Globals.SearchForm.ShowDialog(this);
        }

        public void ExportResult(string html)
        {
            Globals.ExportResults = new ExportResult(html);
            Globals.ExportResults.Show();
        }

        private void Main_Shown(object sender, EventArgs e)
        {
            // Runs the update check on its own thread so the window stays responsive; the argument
            // is the path from its last backslash on, so "C:\App\DrasaDex.exe" passes
            // "\DrasaDex.exe".
            Thread t = new Thread(new Updater(Application.ExecutablePath.Substring(Application.ExecutablePath.LastIndexOf("\\"))).CheckUpdate);
            t.Start();
        }
    }
}
