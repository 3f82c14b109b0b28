/*
 * Holds one category node as a flat record of its path, id, name, search index and up to eight
 * level labels, with Child able to link one further node below it.
 */
using System.IO;
using System.Xml.Serialization;
using Dapper;
using AngleSharp.Html.Parser;

namespace DrasaDex
{
    public class DisplayNode
    {
        public DisplayNode Child = null;

        public string Path { get; set; }
        public string NodeId { get; set; }
        public string Name { get; set; }
        public string SearchIndex { get; set; }
        public string Level1 { get; set; }
        public string Level2 { get; set; }
        public string Level3 { get; set; }
        public string Level4 { get; set; }
        public string Level5 { get; set; }
        public string Level6 { get; set; }
        public string Level7 { get; set; }
        public string Level8 { get; set; }
    }
}
