/*
 * Looks up a UI string by key in the INI-style file Program.strLangFile, trying section
 * Program.strlcID, then Program.strPrimID, then "0409", and returns the key itself if none yields
 * a value.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

using System.Windows.Forms;

namespace RegisterSW
{
    /// <summary>
    /// Resources localization
    /// </summary>
    internal class LangLocalize
    {
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        /// <summary>
        /// Convert string to local string
        /// </summary>
        /// <param name="key">The key of lang file</param>
        /// <returns>Local string</returns>
        public static string Str2Local(string key)
        {
            // Values over 1023 characters are cut off, since the size of 1024 includes the
            // terminating null.
            StringBuilder temp = new StringBuilder(1024);
            // The call returns the count of characters copied, so "> 1" also rejects one-character
            // values: "A" returns 1 and falls through.
            if (GetPrivateProfileString(Program.strlcID, key, "", temp, 1024, Program.strLangFile) > 1)
            {
                return temp.ToString();
            }
            else if (GetPrivateProfileString(Program.strPrimID, key, "", temp, 1024, Program.strLangFile) > 1)
            {
                return temp.ToString();
            }
            else if (GetPrivateProfileString("0409", key, "", temp, 1024, Program.strLangFile) > 1)
            {
                return temp.ToString();
            }
            else
            {
                // Returning the key still shows readable text when no section has a value.
                return key;
            }
        }
    }
}
