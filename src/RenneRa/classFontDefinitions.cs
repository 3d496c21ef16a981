/*
 * Builds a static table of text styles, one per definition content type, and hands out filled-in
 * copies of them. InitList first lays out ten tab stops 10 units apart (0, 10, … 90), then creates
 * each style's colour, font and indent from those stops, so the stops must exist before any style
 * is made. InitFont, reached through both get overloads, fills the table on first use. It then
 * copies the style for the requested type and stamps the copy with the text, its start index and
 * the type as Tag. The table, the tab stops and the two colours are shared by every caller.
 */
using System.Drawing;
using StringLibrary;

using ObdeRen;

namespace RenneRa
{
    public class classFontDefinitions
    {


        /// <summary>
        /// One slot per enuDefinitionContentType value, indexed by the cast enum and sized by _num,
        /// so any type whose cast reaches _num falls outside it. A type that InitList does not fill
        /// keeps a null slot, and InitFont would then call Copy on null, so every type passed to
        /// get needs an entry below.
        /// </summary>
        private static classRTX.classRTX_FontInfo[] cRtxFont = new classRTX.classRTX_FontInfo[(int)enuDefinitionContentType._num];
        private static string strFontFamily = "Ms sans-serif";
        private static int intFontSize = 10;


        private static int intTabSize = 10;
        private static int intTab_Num = 10;
        /// <summary>
        /// Stays null until InitList runs, and InitFont uses that null as its sign that the table
        /// has not been filled yet. After InitList it holds intTab_Num entries, entry i being i ×
        /// intTabSize.
        /// </summary>
        public static int[] intTabs = null;


        /// <summary>
        /// Built from Color.Green with its green channel raised by one (128 to 129), so the tip
        /// colour is a different value from the Color.Green that SameAsPrevious uses.
        /// </summary>
        public static Color clrTip = Color.FromArgb(Color.Green.R, Color.Green.G + 1, Color.Green.B);
        public static Color clrWordHead = Color.DarkBlue;

        /// <summary>
        /// Creating an instance rebuilds the shared static table and tab stops, replacing every
        /// style with new Font objects; the static get methods do not need an instance.
        /// </summary>
        public classFontDefinitions() { InitList(); }

        public static classRTX.classRTX_FontInfo get(int intStartIndex, string strText, enuDefinitionContentType eRTXType) { return InitFont(intStartIndex, strText, eRTXType); }
        public static classRTX.classRTX_FontInfo get(string strText, enuDefinitionContentType eRTXType) { return InitFont(0, strText, eRTXType); }

        private static classRTX.classRTX_FontInfo InitFont(int intStartIndex, string strText, enuDefinitionContentType eRTXType)
        {
            // The table is filled once; every copy shares its Font objects.
            if (intTabs == null) InitList();
            // The stored style is only the template for its type: the text, position and Tag below
            // are set on the copy, not on the slot.
            classRTX.classRTX_FontInfo ret = cRtxFont[(int)eRTXType].Copy();
            ret.strText = strText;
            ret.intStartIndex = intStartIndex;
            ret.Tag = eRTXType;
            return ret;
        }

        /// <summary>
        /// Indent of numbered definition lines: intTabs[1], which is 10 with the current tab size.
        /// It may only be read after InitList has built intTabs, because the array is null before
        /// that.
        /// </summary>
        public static int Tab_DefinitionNumeral { get { return intTabs[1]; } }
        /// <summary>
        /// Indent of lettered definition lines: intTabs[2], which is 20 with the current tab size.
        /// </summary>
        public static int Tab_DefinitionLettered { get { return intTabs[2]; } }


        public static void InitList()
        {
            intTabSize = 10;
            intTab_Num = 10;
            intTabs = new int[intTab_Num];

            // Example: i = 3 gives 30 and i = 6 gives 60; SubEntry and Example_IrishSentence are
            // indented to 30, Example_EnglishSentence to 60.
            for (int i = 0; i < intTab_Num; i++)
                intTabs[i] = (i) * intTabSize;

            // Each style below reads tab stops, so these assignments must stay after the loop that
            // fills intTabs; every one uses strFontFamily with its own point size and style.
            cRtxFont[(int)enuDefinitionContentType.InformativeTag] = new classRTX.classRTX_FontInfo() { clrFore = Color.Black, fnt = new Font(strFontFamily, 12, FontStyle.Regular), intIndent = intTabs[0] };
            cRtxFont[(int)enuDefinitionContentType.SimilarWordsList] = new classRTX.classRTX_FontInfo() { clrFore = Color.DarkGreen, fnt = new Font(strFontFamily, 14, FontStyle.Bold | FontStyle.Underline), intIndent = intTabs[0] };
            cRtxFont[(int)enuDefinitionContentType.SimilarWord] = new classRTX.classRTX_FontInfo() { clrFore = Color.Black, fnt = new Font(strFontFamily, 10, FontStyle.Bold), intIndent = intTabs[0] };
            cRtxFont[(int)enuDefinitionContentType.ExactMatches] = new classRTX.classRTX_FontInfo() { clrFore = Color.Black, fnt = new Font(strFontFamily, 14, FontStyle.Regular), intIndent = intTabs[0] };
            cRtxFont[(int)enuDefinitionContentType.WordEntry_Heading] = new classRTX.classRTX_FontInfo() { clrFore = clrWordHead, fnt = new Font(strFontFamily, 12, FontStyle.Bold), intIndent = intTabs[0] };
            // Definition text uses a 7-point font and SelectionCharOffset 10, unlike the other
            // rows; the numeral entry below shares that offset.
            cRtxFont[(int)enuDefinitionContentType.WordEntry_Definition] = new classRTX.classRTX_FontInfo() { clrFore = Color.Black, fnt = new Font(strFontFamily, 7, FontStyle.Regular), intIndent = intTabs[0], SelectionCharOffset = 10 };
            cRtxFont[(int)enuDefinitionContentType.WordEntry_Definition_Numeral] = new classRTX.classRTX_FontInfo() { clrFore = Color.Black, fnt = new Font(strFontFamily, 12, FontStyle.Bold), intIndent = intTabs[1], SelectionCharOffset = 10 };
            // The lettered line is indented to the numeral tab (10) and the numeral word-entry
            // line to the lettered tab (20). Both go through the two properties, which already
            // work here because intTabs has been filled.
            cRtxFont[(int)enuDefinitionContentType.WordEntry_Definition_Lettered] = new classRTX.classRTX_FontInfo() { clrFore = Color.Black, fnt = new Font(strFontFamily, 11, FontStyle.Bold), intIndent = Tab_DefinitionNumeral };
            cRtxFont[(int)enuDefinitionContentType.WordEntry_Numeral]     = new classRTX.classRTX_FontInfo() { clrFore = Color.Black, fnt = new Font(strFontFamily, 11, FontStyle.Bold), intIndent = Tab_DefinitionLettered };
            cRtxFont[(int)enuDefinitionContentType.WordEntry_LetteredExamples_Heading] = new classRTX.classRTX_FontInfo() { clrFore = Color.Black, fnt = new Font(strFontFamily, 10, FontStyle.Regular), intIndent = intTabs[1] };
            cRtxFont[(int)enuDefinitionContentType.SubEntry] = new classRTX.classRTX_FontInfo() { clrFore = Color.Black, fnt = new Font(strFontFamily, 12, FontStyle.Bold), intIndent = intTabs[3] };

            cRtxFont[(int)enuDefinitionContentType.Example_IrishSentence] = new classRTX.classRTX_FontInfo() { clrFore = Color.Black, fnt = new Font(strFontFamily, 10, FontStyle.Bold), intIndent = intTabs[3] };
            cRtxFont[(int)enuDefinitionContentType.Example_EnglishSentence] = new classRTX.classRTX_FontInfo() { clrFore = Color.Black, fnt = new Font(strFontFamily, 10, FontStyle.Regular), intIndent = intTabs[6] };
            cRtxFont[(int)enuDefinitionContentType.RelatedMatches] = new classRTX.classRTX_FontInfo() { clrFore = Color.DarkOrchid, fnt = new Font(strFontFamily, 14, FontStyle.Bold | FontStyle.Underline), intIndent = intTabs[0] };
            // From here on most styles set no intIndent, so they keep whatever default
            // classRTX_FontInfo gives them.
            cRtxFont[(int)enuDefinitionContentType.SameAsPrevious] = new classRTX.classRTX_FontInfo() { clrFore = Color.Green, fnt = new Font(strFontFamily, 10, FontStyle.Regular) };
            cRtxFont[(int)enuDefinitionContentType.Tip] = new classRTX.classRTX_FontInfo() { clrFore = clrTip, fnt = new Font(strFontFamily, 10, FontStyle.Regular) };
            cRtxFont[(int)enuDefinitionContentType.punctuation] = new classRTX.classRTX_FontInfo() { clrFore = Color.DarkOrange, fnt = new Font(strFontFamily, 10, FontStyle.Italic) };
            cRtxFont[(int)enuDefinitionContentType.Text_regular] = new classRTX.classRTX_FontInfo() { clrFore = Color.Black, fnt = new Font(strFontFamily, 10, FontStyle.Regular) };
            cRtxFont[(int)enuDefinitionContentType.Variant] = new classRTX.classRTX_FontInfo() { clrFore = Color.Black, fnt = new Font(strFontFamily, 10, FontStyle.Regular) };
            cRtxFont[(int)enuDefinitionContentType.Text_Bold] = new classRTX.classRTX_FontInfo() { clrFore = Color.Black, fnt = new Font(strFontFamily, 10, FontStyle.Bold) };
            cRtxFont[(int)enuDefinitionContentType.Text_Italic] = new classRTX.classRTX_FontInfo() { clrFore = Color.Black, fnt = new Font(strFontFamily, 10, FontStyle.Italic) };
            cRtxFont[(int)enuDefinitionContentType.Category] = new classRTX.classRTX_FontInfo() { clrFore = Color.LightSeaGreen, fnt = new Font(strFontFamily, 10, FontStyle.Italic) };
            cRtxFont[(int)enuDefinitionContentType.Explanation] = new classRTX.classRTX_FontInfo() { clrFore = Color.MediumOrchid, fnt = new Font(strFontFamily, 10, FontStyle.Italic), intIndent = intTabs[2] };
            cRtxFont[(int)enuDefinitionContentType.SpellingVariant] = new classRTX.classRTX_FontInfo() { clrFore = Color.LightSeaGreen, fnt = new Font(strFontFamily, 10, FontStyle.Italic) };
            cRtxFont[(int)enuDefinitionContentType.Definition_Of] = new classRTX.classRTX_FontInfo() { clrFore = Color.Blue, fnt = new Font(strFontFamily, 10, FontStyle.Italic) };
            cRtxFont[(int)enuDefinitionContentType.SeeAlso_Abbreviation] = new classRTX.classRTX_FontInfo() { clrFore = Color.Red, fnt = new Font(strFontFamily, 10, FontStyle.Regular), intIndent = Tab_DefinitionLettered };
            cRtxFont[(int)enuDefinitionContentType.SeeAlso_WordEntryNumeral] = new classRTX.classRTX_FontInfo() { clrFore = Color.DarkBlue, fnt = new Font(strFontFamily, 12, FontStyle.Bold) };
            cRtxFont[(int)enuDefinitionContentType.SeeAlso_Heading] = new classRTX.classRTX_FontInfo() { clrFore = Color.Black, fnt = new Font(strFontFamily, 8, FontStyle.Regular) };
            cRtxFont[(int)enuDefinitionContentType.SeeAlso_DefinitionNumeral] = new classRTX.classRTX_FontInfo() { clrFore = Color.Black, fnt = new Font(strFontFamily, 8, FontStyle.Regular) };
        }
    }
}
