using System.Text;

namespace StringLibrary
{
    public class classStringLibrary
    {
        private const string conAccented   = "ÁÉÍÓÚÝáéíóúý";
        private const string conUnaccented = "AEIOUYaeiouy";

        /// <summary>
        /// Replaces each fada by its plain letter, one character for one, so offsets found in the
        /// result hold in the original text.
        /// </summary>
        public static string Deaccent(string strText)
        {
            StringBuilder sb = new StringBuilder(strText);
            for (int i = 0; i < sb.Length; i++)
            {
                int intFind = conAccented.IndexOf(sb[i]);
                if (intFind >= 0) sb[i] = conUnaccented[intFind];
            }
            return sb.ToString();
        }

        public static bool isAlpha(char chr)
        {
            return char.IsLetter(chr);
        }

        /// <summary>
        /// Drops every tag from "&lt;" to the next "&gt;", leaving the visible text.
        /// </summary>
        public static string HTML_RemoveMarkUpLanguage(string strHTML)
        {
            StringBuilder sb = new StringBuilder();
            bool bolInTag = false;
            foreach (char chr in strHTML)
            {
                if (chr == '<') bolInTag = true;
                else if (chr == '>') bolInTag = false;
                else if (!bolInTag) sb.Append(chr);
            }
            return sb.ToString();
        }

        /// <summary>
        /// The name after the last '\' or '/', its extension kept.
        /// </summary>
        public static string FilenameFromPath(string strPath)
        {
            return strPath.Substring(strPath.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
        }
    }
}
