/*
 * Tests the review form for words to be appended and the bracket tree view, driving the custom
 * SPObjects controls with clicks mapped into the picture that draws them. Each test loads the
 * static formRenneRa.lstAppendWordsInfo through Review, acts on rows in
 * panelSP_WordInfo.lstPanels, and checks the static list after OK, Skip or Cancel. The bracket
 * test fills the user-defined variants and reads the labels the tree form lays out.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObdeRen;
using Xunit;

namespace RenneRa.Tests
{
    public class SPObjectsTests
    {
        /// <summary>
        /// The main form is built only for its side effects and not kept; the static word list is
        /// set before the review form is created so that the form shows these entries.
        /// </summary>
        static formUserDefinedVariant Review(params classALLETO_AppendWordInfo[] words)
        {
            new formRenneRa();
            formRenneRa.lstAppendWordsInfo = words.ToList();
            formUserDefinedVariant frm = new formUserDefinedVariant();
            frm.Show();
            frm.WindowState = FormWindowState.Normal;
            // The form is set to normal state and a fixed size so the rows are laid out the same
            // way in every run; Activate then raises what a window manager does on focus.
            frm.Size = new Size(1300, 700);
            UI.Activate(frm);
            return frm;
        }

        static void Click(formUserDefinedVariant frm, panelSP_WordInfo p, SPObjects.SPObject obj)
        {
            // Row objects have positions inside their panel, so the panel's offset is added to
            // reach picture coordinates; the extra 3 pixels land inside the object, not on its
            // edge.
            UI.MouseClick(UI.Get<PictureBox>(frm, "pic"), new Point(p.Left + obj.Left + 3, p.Top + obj.Top + 3));
        }

        [Fact]
        public void TheReviewShowsARowPerEntryAndEditsThem()
        {
            UI.Run(() =>
            {
                formUserDefinedVariant frm = Review(new classALLETO_AppendWordInfo("cat-mara", "m", "CAT", "cat mara"),
                                                    new classALLETO_AppendWordInfo("cat", "m", "CAT", "gen. cait"));
                // Three panels are one heading row, whose spelling box reads "Spelling", plus one
                // row per entry.
                Assert.Equal(3, panelSP_WordInfo.lstPanels.Count);
                Assert.Equal("Spelling", panelSP_WordInfo.lstPanels[0].txtSpelling.Text);
                panelSP_WordInfo p = panelSP_WordInfo.lstPanels[1];
                Assert.Equal("cat-mara", p.txtSpelling.Text);
                PictureBox pic = UI.Get<PictureBox>(frm, "pic");

                // A click on the spelling lays a text box over it; what is typed there is its text.
                Click(frm, p, p.txtSpelling);
                // Only one text box over the picture is visible at a time; whatever is typed into
                // it becomes the row's spelling.
                pic.Controls.OfType<TextBox>().Single(t => t.Visible).Text = "catmara";
                Assert.Equal("catmara", p.txtSpelling.Text);

                // Picking a word type writes its name into the word-type box.
                Click(frm, p, UI.Get<SPObjects.ComboBox>(p, "cmbWordType"));
                // Opening the word-type list hides the text box that was laid over the spelling.
                Assert.False(pic.Controls.OfType<TextBox>().Single().Visible);
                // Index 1 of the list is "adverb", which lands in the row's word-type box.
                pic.Controls.OfType<ComboBox>().Single(c => c.Visible).SelectedIndex = 1;
                Assert.Equal("adverb", p.txtWordType.Text);

                // Cut and Copy with nothing selected change nothing, in a row and in the entry.
                foreach (MenuItem mni in p.txtSpelling.ContextMenu.MenuItems.Cast<MenuItem>().Take(2)) mni.PerformClick();
                Assert.Equal("catmara", p.txtSpelling.Text);
                frm.rtx.Text = "cat mara";
                // The edit menu handlers are called directly with a null sender; with nothing
                // selected in rtx its text stays "cat mara".
                frm.mnuEdit_Copy_Click(null, System.EventArgs.Empty);
                frm.mnuEdit_Cut_Click(null, System.EventArgs.Empty);
                Assert.Equal("cat mara", frm.rtx.Text);

                // Copy puts a copy above the row, Delete takes a row out.
                Click(frm, p, UI.Get<SPObjects.Button>(p, "btnCopy"));
                // Copy adds an entry, so two become three; the copy goes to index 0 and takes the
                // edited spelling "catmara".
                Assert.Equal(3, formRenneRa.lstAppendWordsInfo.Count);
                Assert.Equal("catmara", formRenneRa.lstAppendWordsInfo[0].strSpelling);
                // The new row takes index 1, right under the heading, and lies above the original
                // row.
                panelSP_WordInfo pCopy = panelSP_WordInfo.lstPanels[1];
                Assert.NotSame(p, pCopy);
                Assert.True(pCopy.Top < p.Top);
                Click(frm, pCopy, UI.Get<SPObjects.Button>(pCopy, "btnDelete"));
                Assert.Equal(2, formRenneRa.lstAppendWordsInfo.Count);
                // Deleting the copy takes the entry count back to 2, and the panel list back to
                // heading plus two rows.
                Assert.Equal(3, panelSP_WordInfo.lstPanels.Count);

                p.txtSpelling.Text = "catmaraí";
                // OK writes the rows back into the entries: entry 0 takes the spelling typed here
                // and the word type picked earlier.
                UI.Click(UI.Get<classLabelButton>(frm, "lbtnOk"));
                Assert.Equal(DialogResult.OK, frm.DialogResult);
                Assert.Equal("catmaraí", formRenneRa.lstAppendWordsInfo[0].strSpelling);
                Assert.Equal("adverb", formRenneRa.lstAppendWordsInfo[0].strWordType);
            });
        }

        [Fact]
        public void ClearExcessSkipAndCancel()
        {
            UI.Run(() =>
            {
                // b1 and b2 have the same last two fields, "B" and "b"; a1 differs.
                formUserDefinedVariant frm = Review(new classALLETO_AppendWordInfo("b1", "m", "B", "b"),
                                                    new classALLETO_AppendWordInfo("a1", "m", "A", "a1"),
                                                    new classALLETO_AppendWordInfo("b2", "m", "B", "b"));
                UI.Click(UI.Get<classLabelButton>(frm, "lbtnClearExcess"));
                // Clear Excess drops b2 and leaves a1 before b1, so the entries come back in
                // spelling order; the rows are rebuilt to heading plus two.
                Assert.Equal(new[] { "a1", "b1" }, formRenneRa.lstAppendWordsInfo.Select(w => w.strSpelling).ToArray());
                Assert.Equal(3, panelSP_WordInfo.lstPanels.Count);

                panelSP_WordInfo.lstPanels[1].txtSpelling.Text = "changed";
                // Skip closes with OK but does not take the edited row back: entry 0 keeps "a1".
                UI.Click(UI.Get<classLabelButton>(frm, "lbtnSkip"));
                Assert.Equal(DialogResult.OK, frm.DialogResult);
                Assert.Equal("a1", formRenneRa.lstAppendWordsInfo[0].strSpelling);

                // Review builds a new form with a single entry, and Cancel closes it with
                // DialogResult.Cancel.
                frm = Review(new classALLETO_AppendWordInfo("c", "m", "C", "c"));
                UI.Click(UI.Get<classLabelButton>(frm, "lbtnCancel"));
                Assert.Equal(DialogResult.Cancel, frm.DialogResult);
            });
        }

        [Fact]
        public void TheBracketTreeShowsEachBracketWithItsWords()
        {
            UI.Run(() =>
            {
                formRenneRa main = UI.Start();
                // Each insert files an entry under its bracket text; two different entries share
                // "cat mara".
                classUserDefinedVariant.Insert("gen. cait", new classALLETO_AppendWordInfo("cat", "masculine", "CAT", "gen. cait"));
                classUserDefinedVariant.Insert("cat mara", new classALLETO_AppendWordInfo("catmara", "adverb", "CAT", "cat mara"));
                classUserDefinedVariant.Insert("cat mara", new classALLETO_AppendWordInfo("catmaraí", "adverb", "MARA", "cat mara"));
                // "a" is never taken from the variants, but searching keeps its words.
                classUserDefinedVariant.Insert("a", new classALLETO_AppendWordInfo("a", "article", "A", "a"));
                // Search reports "a" as not Valid, yet the tree still lists it and its word below.
                Assert.False(classUserDefinedVariant.Search("a").Valid);
                UI.Click(UI.Get<classLabelButton>(main, "lbtnBracketTree"));
                formTraverseBracketBinTree frm = Application.OpenForms.OfType<formTraverseBracketBinTree>().Single();
                SPObjects.SPContainer sp = UI.Get<SPObjects.SPContainer>(frm, "SPContainer");
                // Every element of the container is a label, so the texts are read off in layout
                // order.
                List<string> lst = sp.lstElements.Select(e => ((SPObjects.Label)e.obj).Text).ToList();
                // Brackets come in the order "a", "cat mara", "gen. cait"; under each one, a "key
                // : " label is followed by the spelling and the word type, with MARA before CAT
                // under "cat mara".
                Assert.Equal(new[] { "a", "A : ", "a", "article", "cat mara", "MARA : ", "catmaraí", "adverb", "CAT : ", "catmara", "adverb",
                                     "gen. cait", "CAT : ", "cat", "masculine" }, lst);
                // Each row lies below the one before.
                List<int> tops = sp.lstElements.Select(e => ((SPObjects.Label)e.obj).Top).Distinct().ToList();
                Assert.Equal(tops.OrderBy(t => t), tops);
                // Seven rows: three bracket lines plus four entry lines, each entry's three labels
                // sharing one top.
                Assert.Equal(7, tops.Count);
            });
        }
    }
}
