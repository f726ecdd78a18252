using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace RegisterSW
{
    /// <summary>
    /// Program start
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The user's LCID, as four hex digits like the 0409 section of the lang file
        /// </summary>
        public static string strlcID = CultureInfo.CurrentUICulture.LCID.ToString("X4");

        /// <summary>
        /// The primary language of the user's LCID, in the same form
        /// </summary>
        public static string strPrimID = (CultureInfo.CurrentUICulture.LCID & 0x3FF).ToString("X4");

        /// <summary>
        /// Full path of the lang file beside the executable
        /// </summary>
        public static string strLangFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Lang.ini");

        /// <summary>
        /// Shows each argument as a local string, one a line
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            MessageBox.Show(String.Join("\n", Array.ConvertAll(args, LangLocalize.Str2Local)), LangLocalize.Str2Local("Title"));
        }
    }
}
