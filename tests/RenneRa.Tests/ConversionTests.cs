/*
 * Drives the HTML to RTF conversion through the main form's button and checks what it leaves: RTF
 * files, entries in classALLETO_BinaryTree, the tip list and user-defined variants. Page and Tip
 * build the input pages. Convert answers the review form the conversion shows for suspicious
 * entries and counts how often that form appears. The last test walks classRTF_RandomList
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ObdeRen;
using Xunit;

namespace RenneRa.Tests
{
    public class ConversionTests
    {
        static void Page(string folder, string word, string body)
        {
            // The word gives both the file name and the title; the tests expect it back in
            // capitals as the RTF and entry file name.
            UI.Write("c:/Focloir_Gaeilge_Bearla/HTML/" + folder + "/" + word + ".html", "<html><head><title>" + word + "</title></head><body>" + body + "</body></html>");
        }

        static string Tip(string title, string text)
        {
            // The class value is the one classTip.IsATip looks for, and the title becomes the word
            // type; for example, Tip("masculine", "m") gives a masculine entry.
            return "<span title=\"" + title + "\" class=\"alleto tip\">" + text + "</span>";
        }

        /// <summary>
        /// Runs "HTML to RTF" as the button does; review answers the review form each time it shows,
        /// after the window manager would have activated it.
        /// </summary>
        static int Convert(formRenneRa main, Action<formUserDefinedVariant> review)
        {
            int intReviews = 0;
            // A Windows Forms timer, so each Tick runs on the UI thread while the test waits
            // below, and can press the review form's buttons.
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                formUserDefinedVariant frm = formUserDefinedVariant.instance;
                // Tag marks a form already answered, so each form is counted and answered once
                // although the timer fires every 50 ms.
                if (frm == null || !frm.Visible || frm.Tag != null) return;
                frm.Tag = "seen";
                intReviews++;
                UI.Activate(frm);
                review(frm);
            };
            timer.Start();
            UI.Click(UI.Get<classLabelButton>(main, "lbtnHTML_to_RTF"));
            // The timer runs until main.bckALLETO is no longer busy, so a review at any point of
            // the run is answered.
            UI.Pump(() => !main.bckALLETO.IsBusy);
            timer.Dispose();
            return intReviews;
        }

        static void Press(formUserDefinedVariant frm, string button) { UI.Click(UI.Get<classLabelButton>(frm, button)); }

        [Fact]
        public void TwoPagesGiveTheirRtfFilesAndTheirWords()
        {
            UI.Run(() =>
            {
                Page("B", "bád", "<h2>bád</h2><p>" + Tip("masculine", "m") + " (gen. báid) <b>boat</b>.</p>");
                Page("C", "cat", "<h2>cat</h2><p>" + Tip("feminine", "f") + " <i>a cat</i></p><script>var x = 1;</script>");
                formRenneRa main = UI.Start();
                // Neither page is suspicious, so no review form is found.
                Assert.Equal(0, Convert(main, frm => Press(frm, "lbtnOk")));

                RichTextBox rtx = new RichTextBox();
                rtx.LoadFile(Path.Combine(UI.WD, "RTF", "B", "BÁD.rtf"));
                // Tags are dropped and the paragraph becomes one line of plain text after the
                // heading.
                Assert.StartsWith("bád\nm (gen. báid) boat.\n", rtx.Text);
                // The first three characters are the heading and must be bold, 12 point and dark
                // blue; character 4 is the tip "m".
                rtx.Select(0, 3);
                Assert.True(rtx.SelectionFont.Bold);
                Assert.Equal(12, rtx.SelectionFont.SizeInPoints);
                Assert.Equal(Color.DarkBlue.ToArgb(), rtx.SelectionColor.ToArgb());
                rtx.Select(4, 1);
                Assert.Equal(classFontDefinitions.clrTip.ToArgb(), rtx.SelectionColor.ToArgb());
                rtx.Select(rtx.Text.IndexOf("boat"), 4);
                Assert.True(rtx.SelectionFont.Bold && !rtx.SelectionFont.Italic);
                rtx.LoadFile(Path.Combine(UI.WD, "RTF", "C", "CAT.rtf"));
                Assert.StartsWith("cat\nf a cat\n", rtx.Text);
                rtx.Select(rtx.Text.IndexOf("a cat"), 5);
                Assert.True(rtx.SelectionFont.Italic && !rtx.SelectionFont.Bold);

                // Each page leaves one entry, whose type comes from its tip's title and whose file
                // name is the word in capitals.
                classALLETO_LLItem bad = classALLETO_BinaryTree.Search("bád").Single();
                Assert.Equal(enuALLETO_WordType.masculine, bad.eWordType);
                Assert.Equal("BÁD", bad.Filename);
                classALLETO_LLItem cat = classALLETO_BinaryTree.Search("cat").Single();
                Assert.Equal(enuALLETO_WordType.feminine, cat.eWordType);
                Assert.Equal("CAT", cat.Filename);

                // A tip's text and title are stored together as "m|masculine".
                Assert.Contains("m|masculine", File.ReadAllText(Path.Combine(UI.Dir, "TipList.txt")));
                Assert.NotEqual("", main.rtx.Text);
            });
        }

        [Fact]
        public void ASuspiciousEntryIsReviewedAndCancelStoresNothing()
        {
            UI.Run(() =>
            {
                // The hyphenated heading with the bracket "(cat mara)" makes the entry suspicious,
                // so the review form appears once.
                Page("C", "cat", "<h2>cat-mara</h2><p>" + Tip("masculine", "m") + " (cat mara) sea-cat</p>");
                formRenneRa main = UI.Start();
                int intRows = 0;
                // The review shows two word rows. Cancel still writes the RTF file but stores no
                // entry for cat-mara, even after FS_Init.
                Assert.Equal(1, Convert(main, frm => { intRows = panelSP_WordInfo.lstPanels.Count; Press(frm, "lbtnCancel"); }));
                Assert.Equal(2, intRows);
                Assert.True(File.Exists(Path.Combine(UI.WD, "RTF", "C", "CAT.rtf")));
                classALLETO_BinaryTree.FS_Init();
                Assert.Empty(classALLETO_BinaryTree.Search("cat-mara"));

                // The page comes again; Skip drops the edit, stores the words as they came and remembers them.
                Assert.Equal(1, Convert(main, frm => { panelSP_WordInfo.lstPanels[1].txtSpelling.Text = "catmara"; Press(frm, "lbtnSkip"); }));
                // The variant maps the bracket text "cat mara" to the heading spelling "cat-mara",
                // not to the typed "catmara".
                Assert.Equal("CAT", classALLETO_BinaryTree.Search("cat-mara").Single().Filename);
                Assert.Empty(classALLETO_BinaryTree.Search("catmara"));
                Assert.Equal("cat-mara", classUserDefinedVariant.Search("cat mara").lst.Single().strSpelling);
            });
        }

        [Fact]
        public void ABracketDecidedOnceIsTakenFromTheVariantsNextTime()
        {
            UI.Run(() =>
            {
                Page("C", "cat", "<h2>cat-mara</h2><p>" + Tip("masculine", "m") + " (cat mara) sea-cat</p>");
                Page("M", "mara", "<h2>mara-cat</h2><p>" + Tip("masculine", "m") + " (cat mara) sea-cat</p>");
                formRenneRa main = UI.Start();
                // Only the first page is reviewed; the choice is stored as a valid variant for
                // "cat mara" and taken for the second page.
                Assert.Equal(1, Convert(main, frm =>
                {
                    panelSP_WordInfo.lstPanels[1].txtSpelling.Text = "catmara";
                    Press(frm, "lbtnOk");
                }));
                Assert.True(classUserDefinedVariant.Search("cat mara").Valid);
                // Both pages end up under the one edited spelling, and neither heading spelling is
                // stored.
                Assert.Single(classALLETO_BinaryTree.Search("catmara"));
                Assert.Empty(classALLETO_BinaryTree.Search("cat-mara"));
                Assert.Empty(classALLETO_BinaryTree.Search("mara-cat"));
            });
        }

        [Fact]
        public void TheRandomListHandsOutEachPageOnceAndResumes()
        {
            UI.Run(() =>
            {
                Page("A", "a1", "");
                Page("A", "a2", "");
                Page("B", "b1", "");
                new formRenneRa();
                List<string> lst = new List<string>();
                // Saving after the first Next and loading after the second make the third call
                // return the second page again.
                lst.Add(classRTF_RandomList.Next());
                classRTF_RandomList.Index_Save();
                string strSecond = classRTF_RandomList.Next();
                classRTF_RandomList.Index_Load();
                Assert.Equal(strSecond, classRTF_RandomList.Next());
                lst.Add(strSecond);
                lst.Add(classRTF_RandomList.Next());
                // Once all three pages are handed out, Next returns an empty string.
                Assert.Equal("", classRTF_RandomList.Next());
                // Entries are trimmed and given forward slashes before sorting, so the check does
                // not depend on order or separator.
                Assert.Equal(new[] { "A/a1", "A/a2", "B/b1" }, lst.Select(s => s.Trim().Replace('\\', '/')).OrderBy(s => s).ToArray());
            });
        }
    }
}
