/*
 * Finds category nodes whose name contains a keyword in the region's SQLite node table, then
 * renders them as an HTML list of breadcrumb trails. SearchNodes must run first. It fills Nodes
 * with the matches and Parents with every ancestor id named in their level columns, and
 * RenderNodes reads both lists to turn ids into names. A set of ids already written lets
 * RenderNodes skip a match that an earlier trail has already covered.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using Dapper;

namespace DrasaDex
{
    public class Node
    {
        public string id;
        public string browsenodeid;
        public long parent;
        public string text;
        public string fetch;
        public string shortcode;

    }

    public class NodeRender
    {
        private string keyword;
        private Region region;
        /// <summary>
        /// Holds every id placed in a written trail, ancestors included, for the life of this
        /// instance.
        /// </summary>
        HashSet<string> alreadyRendered = new HashSet<string>();

        public NodeRender(string keyword, Region region)
        {
            this.keyword = keyword;
            this.region = region;
        }

        private List<DisplayNode> Parents { get; set; }
        private List<DisplayNode> Nodes { get; set; }

        public void SearchNodes()
        {
            string tableName = "";

            switch (region)
            {
                case Region.US:
                    tableName = "nodesUS";
                    break;
                case Region.UK:
                    tableName = "nodesUK";
                    break;
                case Region.FR:
                    tableName = "nodesFR";
                    break;
            }

            // The keyword is bound as a parameter, and only the table name from the switch is
            // interpolated. Each ORDER BY term tests whether a level column is empty, and false
            // sorts before true. Rows with a filled level8 therefore come first, then level7, and
            // so on, which puts the deepest nodes ahead of shallower ones.
            var nodeQuery = $@"select * from {tableName} where {tableName}.name like '%' || @keyword || '%' order by level8 == '', level7 ='', level6 ='', level5 ='',level4 ='', level3 ='',level2 ='',level1 =''";

            using (var cx = new SQLiteConnection(Globals.ConnString))
            {
                Nodes = cx.Query<DisplayNode>(nodeQuery, new { keyword }).ToList();
            }


            // Gathers all eight level ids from every match, blanks included; the next step drops
            // the blanks before the parent lookup.
            var levelIds = Nodes.SelectMany(x => new[] { x.Level1, x.Level2, x.Level3, x.Level4, x.Level5, x.Level6, x.Level7, x.Level8 });
            if (levelIds != null && levelIds.Any())
            {
                var parentIds = levelIds.Where(x => x.Trim().Any()).ToList();
                // Parents are looked up in the region's table. Dapper expands the list into an IN
                // clause.
                nodeQuery = $"select * from {tableName} where  {tableName}.nodeid in @ids";

                using (var cx = new SQLiteConnection(Globals.ConnString))
                {
                    Parents = cx.Query<DisplayNode>(nodeQuery, new { ids = parentIds }).ToList();
                }
            }
        }

        public string RenderNodes()
        {
            CleanNode();
            StringBuilder sb = new StringBuilder("<ul>");
            // Because deeper nodes come first, their trails mark shallower ancestors as rendered.
            // A matching ancestor later in the list is then skipped instead of being listed twice.
            foreach (var node in Nodes)
            {
                if (alreadyRendered.Any(x => x == node.NodeId))
                {
                    continue;
                }

                // Each trail runs from Level8 through Level1 and ends with the node itself, with
                // blank levels dropped.
                var levels = new List<string>
                {

                            node.Level8,
                            node.Level7,
                            node.Level6,
                            node.Level5,
                            node.Level4,
                            node.Level3,
                            node.Level2,
                            node.Level1,
                            node.NodeId
                }.Where(x => x.Trim().Length > 0).ToList();

                if (levels == null || !levels.Any())
                {
                    continue;
                }

                levels.ForEach(x => alreadyRendered.Add(x));

                sb.Append("<li>");
                sb.Append("<input type='checkbox' data-id='" + node.NodeId + "' value=''/>");
                foreach (var level in levels)
                {
                    // Each id is looked up among the matches first, then among the parents. An id
                    // found in neither place is left out of the trail without a link.
                    var nd = Nodes.FirstOrDefault(x => x.NodeId == level);
                    if (nd == null)
                    {
                        nd = Parents.FirstOrDefault(x => x.NodeId == level);
                    }

                    if (nd != null)
                    {
                        var link = "<a data-id='" + nd.NodeId + "' href=''>" + nd.Name + "</a>";
                        // The ">>" separator goes between links and not after the final one. The
                        // check compares id values.
                        if (level != levels.Last())
                        {
                            link += ">>";
                        }

                        sb.Append(link);
                    }
                }
                sb.Append("</li>");
            }
            sb.Append("</ul>");
            return sb.ToString();
        }

        void CleanNode()
        {

        }
    }
}
