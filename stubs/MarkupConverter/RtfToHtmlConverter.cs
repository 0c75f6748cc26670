// Stand-in for the MarkupConverter library (RTF to HTML), which no registry serves;
// the conversion is handed to the NuGet package RtfPipe.
namespace MarkupConverter
{
    public static class RtfToHtmlConverter
    {
        /// <summary>
        /// Returns the HTML for the RTF text.
        /// </summary>
        public static string ConvertRtfToHtml(string rtfText)
        {
            return RtfPipe.Rtf.ToHtml(rtfText);
        }
    }
}
