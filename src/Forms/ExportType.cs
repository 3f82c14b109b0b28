namespace DrasaDex.Forms
{
    /// <summary>
    /// Export File Types
    /// </summary>
    public enum ExportType
    {
        /// <summary>
        /// The values match the integer passed to ExportCSV from the page script.
        /// </summary>
        Csv = 1, Text = 2, Html = 3
    }
}
