/*
 * Drives the dictionary editor form through the user interface: the main form's buttons, the word
 * list drawn as SPObjects Labels in an SPContainer, the spelling box with its keys, and the tick
 * boxes that delete words or entries. Words, Label and Type read and feed the editor as a user
 * would, and Walk records the spelling after each arrow key. The last two tests call
 * classALLETO_BinaryTree, classTip and classALLETO_AppendWordInfo directly. They pin down word
 * order, deletion marks, list windows near the ends and what counts as suspicious.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ObdeRen;
using Xunit;

namespace RenneRa.Tests
{
    public class EditorTests
    {
        [Fact]
        public void TheStartOpensEachScreen()
        {
            UI.Run(() =>
            {
                formRenneRa main = UI.Start();
                UI.Click(UI.Get<classLabelButton>(main, "lbtnEagarthoirFoclora"));
                Assert.True(formEagarthoirFoclora.instance.Visible);
                UI.Click(UI.Get<classLabelButton>(main, "lbtnBracketTree"));
                Assert.Contains(Application.OpenForms.OfType<formTraverseBracketBinTree>(), f => f.Visible);
                UI.Click(UI.Get<classLabelButton>(main, "lbtnSearch"));
                Assert.True(formBinSearchResults.instance.Visible);
                UI.Click(UI.Get<classLabelButton>(main, "lbtnHTML_to_RTF"));
                Assert.True(formFeedback.instance.Visible);
                // The conversion started by the last click is waited out before the test goes on.
                UI.Pump(() => !main.bckALLETO.IsBusy);

                // Closing the editor keeps it for the next opening.
                formEagarthoirFoclora.instance.Close();
                UI.Click(UI.Get<classLabelButton>(main, "lbtnEagarthoirFoclora"));
                Assert.False(formEagarthoirFoclora.instance.IsDisposed);
            });
        }

        static List<string> Words(formEagarthoirFoclora ed)
        {
            // Every top-level element of the editor's SPContainer is taken to be a Label, read in
            // the container's list order.
            SPObjects.SPContainer sp = UI.Get<SPObjects.SPContainer>(ed, "SPContainer");
            return sp.lstElements.Select(e => ((SPObjects.Label)e.obj).Text).ToList();
        }

        static SPObjects.Label Label(formEagarthoirFoclora ed, string word)
        {
            SPObjects.SPContainer sp = UI.Get<SPObjects.SPContainer>(ed, "SPContainer");
            // The first label with the word; a word appears once in the list.
            return sp.lstElements.Select(e => (SPObjects.Label)e.obj).First(l => l.Text == word);
        }

        static void Type(formEagarthoirFoclora ed, string word)
        {
            // The text is set first and a key is then sent to the box, so the editor's key
            // handling sees the new word.
            TextBox txt = UI.Get<TextBox>(ed, "txtSpelling");
            txt.Text = word;
            UI.Key(txt, Keys.A);
        }

        [Fact]
        public void TheEditorListsTheWordTicksItsValidityAndLoadsItsRtf()
        {
            UI.Run(() =>
            {
                formRenneRa main = UI.Start();
                // bád is inserted with two types, which later shows as two type panels.
                classALLETO_BinaryTree.Insert("cat", enuALLETO_WordType.masculine, "CAT");
                classALLETO_BinaryTree.Insert("bád", enuALLETO_WordType.masculine, "BÁD");
                classALLETO_BinaryTree.Insert("bád", enuALLETO_WordType.verbal_noun, "BÁD");
                classALLETO_BinaryTree.Insert("dog", enuALLETO_WordType.masculine, "DOG");
                classALLETO_BinaryTree.Insert("éan", enuALLETO_WordType.masculine, "ÉAN");
                // dog is marked deleted, so it stays out of the list until chxShowDeletedWords is
                // ticked.
                classALLETO_BinaryTree.SpellingValid_Set("dog", false);
                Directory.CreateDirectory(Path.Combine(UI.WD, "RTF", "C"));
                RichTextBox rtf = new RichTextBox { Text = "cat: a small animal" };
                // Only CAT gets an RTF file; it is the one the rtx box is expected to show.
                rtf.SaveFile(Path.Combine(UI.WD, "RTF", "C", "CAT.rtf"));

                UI.Click(UI.Get<classLabelButton>(main, "lbtnEagarthoirFoclora"));
                formEagarthoirFoclora ed = formEagarthoirFoclora.instance;
                ed.Size = new Size(1000, 600);

                // The typed word is marked among its neighbours; the deleted one is left out.
                Type(ed, "cat");
                // The typed word sits between its neighbours, and the deleted dog is left out.
                Assert.Equal(new[] { "bád", "cat", "éan" }, Words(ed));
                Assert.True(Label(ed, "cat").DrawBorder);
                // cat has one type, so one panel shows; bád below has two.
                Assert.Single(panel_WordInfo.lstPanels_OnScreen);
                Assert.Contains("small animal", UI.Get<RichTextBox>(ed, "rtx").Text);

                Type(ed, "bád");
                Assert.Equal(2, panel_WordInfo.lstPanels_OnScreen.Count);

                // A click on a word selects it.
                PictureBox pic = UI.Get<PictureBox>(ed, "pic");
                SPObjects.Label lblCat = Label(ed, "cat");
                // Left and Top of a top-level element are area coordinates, so a click two pixels
                // inside hits the label while the view is not scrolled.
                UI.MouseClick(pic, new Point(lblCat.Left + 2, lblCat.Top + 2));
                Assert.Equal("cat", UI.Get<TextBox>(ed, "txtSpelling").Text);

                // The spelling tick box deletes the word: it is struck out, and hidden beside others.
                UI.Get<CheckBox>(ed, "chxSpellingValid").Checked = false;
                // Unticking strikes the label out at once, and the box stays unticked.
                Assert.True(Label(ed, "cat").Font.Strikeout);
                Assert.False(UI.Get<CheckBox>(ed, "chxSpellingValid").Checked);
                Type(ed, "bád");
                // Typing another word rebuilds the list without the deleted cat.
                Assert.DoesNotContain("cat", Words(ed));
                UI.Get<CheckBox>(ed, "chxShowDeletedWords").Checked = true;
                Assert.Contains("cat", Words(ed));
                Assert.Contains("dog", Words(ed));

                // Enter loads the word's RTF, also of a deleted word, which shows no type panels.
                UI.Get<RichTextBox>(ed, "rtx").Text = "";
                Type(ed, "cat");
                // Typing alone leaves the rich text box as it was; Return is what loads the RTF,
                // even for the deleted cat.
                Assert.Equal("", UI.Get<RichTextBox>(ed, "rtx").Text);
                UI.Key(UI.Get<TextBox>(ed, "txtSpelling"), Keys.Return);
                Assert.Contains("small animal", UI.Get<RichTextBox>(ed, "rtx").Text);

                // Up and Down go to the word just above and below, with an even number of rows
                // and near either end of the list.
                UI.Get<CheckBox>(ed, "chxShowDeletedWords").Checked = false;
                foreach (string w in new[] { "abhainn", "ainm", "bán", "beag", "cú", "cuan" })
                    classALLETO_BinaryTree.Insert(w, enuALLETO_WordType.masculine, w.ToUpper());
                TextBox txt = UI.Get<TextBox>(ed, "txtSpelling");
                // Six box heights below the spelling box give a list of six words, two above bán
                // and three below it.
                ed.Height = txt.Bottom + txt.Height * 6;
                Type(ed, "bán");
                Assert.Equal(new[] { "ainm", "bád", "bán", "beag", "cú", "cuan" }, Words(ed));
                // Down from bán gives beag; Up twice then gives bán and bád.
                Assert.Equal("beag bán bád", Walk(txt, Keys.Down, Keys.Up, Keys.Up));
                Type(ed, "ainm");
                // abhainn, first in the tree, lies outside the shown window; Up reaches it, and a
                // second Up stays on it.
                Assert.Equal("abhainn abhainn", Walk(txt, Keys.Up, Keys.Up));
                Type(ed, "cuan");
                // With cat and dog deleted, éan is the last word, so a second Down stays on it.
                Assert.Equal("éan éan", Walk(txt, Keys.Down, Keys.Down));

                // The selected row takes its word's validity colour, also after a deleted word,
                // and the type panels start below the header labels.
                Type(ed, "cat");
                Type(ed, "bán");
                // After the deleted cat, bán's row still takes the spelling box's back colour.
                Assert.Equal(txt.BackColor.ToArgb(), Label(ed, "bán").BackColor.ToArgb());
                // The first type panel starts exactly at the bottom of the file name header label.
                Assert.Equal(UI.Get<Label>(ed, "lblWordInfo_Filename").Bottom, panel_WordInfo.lstPanels_OnScreen[0].Top);
            });
        }

        static string Walk(TextBox txt, params Keys[] keys)
        {
            // The spelling after each key, joined by spaces; for example, Down, Up, Up from bán
            // gives "beag bán bád".
            return string.Join(" ", keys.Select(k => { UI.Key(txt, k); return txt.Text; }));
        }

        [Fact]
        public void APanelsValidTickStoresTheEntryAndTheFormatComesBack()
        {
            UI.Run(() =>
            {
                formRenneRa main = UI.Start();
                classALLETO_BinaryTree.Insert("bád", enuALLETO_WordType.masculine, "BÁD");
                UI.Click(UI.Get<classLabelButton>(main, "lbtnEagarthoirFoclora"));
                formEagarthoirFoclora ed = formEagarthoirFoclora.instance;
                ed.Size = new Size(900, 500);
                Type(ed, "bád");
                // Unticking marks the entry invalid without removing it, so Search still returns
                // one entry.
                panel_WordInfo.lstPanels_OnScreen[0].chxValidWordInfo.Checked = false;
                Assert.False(classALLETO_BinaryTree.Search("bád")[0].Valid);
                Assert.Single(classALLETO_BinaryTree.Search("bád"));

                ed.Dispose();
                // The editor opened after disposal shows the last spelling and the last form size
                // again.
                UI.ForgetEditor();
                UI.Click(UI.Get<classLabelButton>(main, "lbtnEagarthoirFoclora"));
                UI.Activate(formEagarthoirFoclora.instance);
                Assert.Equal("bád", UI.Get<TextBox>(formEagarthoirFoclora.instance, "txtSpelling").Text);
                Assert.Equal(new Size(900, 500), formEagarthoirFoclora.instance.Size);
            });
        }

        [Fact]
        public void TheTreeKeepsWordsInOrderAndMarksDeletedOnes()
        {
            UI.Run(() =>
            {
                new formRenneRa();
                foreach (string w in new[] { "m", "c", "t", "a", "e", "p", "z" })
                    classALLETO_BinaryTree.Insert(w, enuALLETO_WordType.masculine, w.ToUpper());
                // A second insert of c as an adjective is not stored again; a new type follows the
                // earlier one.
                classALLETO_BinaryTree.Insert("c", enuALLETO_WordType.adjective, "C");
                classALLETO_BinaryTree.Insert("c", enuALLETO_WordType.adjective, "C");

                List<classALLETO_LLItem> c = classALLETO_BinaryTree.Search("c");
                Assert.Equal(new[] { enuALLETO_WordType.masculine, enuALLETO_WordType.adjective }, c.Select(d => d.eWordType).ToArray());
                Assert.Empty(classALLETO_BinaryTree.Search("b"));
                Assert.Equal("a c e m p t z", string.Join(" ", classALLETO_BinaryTree.Traverse().Select(r => r.Text)));

                // Near the ends of the list the window is cut short.
                Assert.Equal(new[] { "a", "c", "e", "m", "p" }, classALLETO_BinaryTree.WordList_Get("a", 2, 2).Select(r => r.Text));
                // With two words each side, a still gets five words, a to p, while z gets only the
                // two before it.
                Assert.Equal(new[] { "p", "t", "z" }, classALLETO_BinaryTree.WordList_Get("z", 2, 2).Select(r => r.Text));

                // False for a word not in the tree, true once the word is found.
                Assert.False(classALLETO_BinaryTree.SpellingValid_Set("b", false));
                Assert.True(classALLETO_BinaryTree.SpellingValid_Set("e", false));
                List<classALLETO_BinaryTree.classTraversalResult> lst = classALLETO_BinaryTree.WordList_Get("e", 1, 1);
                Assert.Equal(new[] { "c", "e", "m" }, lst.Select(r => r.Text));
                // The word asked for is listed even when deleted, and its negative addrData marks
                // it as deleted.
                Assert.True(lst[1].addrData < 0);
                classALLETO_BinaryTree.ShowDeletedWords = true;
                // With deleted words shown, e follows c; hidden, m takes its place.
                Assert.Equal(new[] { "a", "c", "e" }, classALLETO_BinaryTree.WordList_Get("c", 1, 1).Select(r => r.Text));
                classALLETO_BinaryTree.ShowDeletedWords = false;
                Assert.Equal(new[] { "a", "c", "m" }, classALLETO_BinaryTree.WordList_Get("c", 1, 1).Select(r => r.Text));

                // Inserting a word again makes it valid again.
                classALLETO_BinaryTree.Insert("e", enuALLETO_WordType.masculine, "E");
                bool bolValid = false;
                // The ref flag reports the validity set by the new insert.
                classALLETO_BinaryTree.Search("e", ref bolValid, false);
                Assert.True(bolValid);

                // Read before the file is open, as at a new start, the tree opens it itself.
                UI.CloseStatic(typeof(classALLETO_BinaryTree), "fs_Tree");
                Assert.Single(classALLETO_BinaryTree.Search("m"));
                UI.CloseStatic(typeof(classALLETO_BinaryTree), "fs_Tree");
                Assert.Equal(7, classALLETO_BinaryTree.Traverse().Count);
            });
        }

        [Fact]
        public void TipsAndSuspicionRestOnTheTypeNames()
        {
            UI.Run(() =>
            {
                Assert.True(classTip.IsATip("<span title=\"masculine\" class=\"alleto tip\">m</span> rest"));
                // Both the title and the class "alleto tip" are needed.
                Assert.False(classTip.IsATip("<span title=\"x\">y</span>"));
                Assert.False(classTip.IsATip("<b>bold</b>"));

                classTip.Get("<span title=\"verbal noun\" class=\"alleto tip\">vn</span>");
                // The visible text vn finds its title.
                Assert.Equal("verbal noun", classTip.Search_VisibleKey("vn"));
                // Each tip is found by either text and listed once, also after the list is read again.
                string[] titles = { "genitive", "nominative", "vocative", "dative" }, texts = { "gin", "ainm", "gair", "tabh" };
                for (int i = 0; i < 4; i++) classTip.Get("<span title=\"" + titles[i] + "\" class=\"alleto tip\">" + texts[i] + "</span>");
                // Save and two Loads leave five tips, so loading adds none already listed.
                classTip.Save();
                classTip.Load();
                classTip.Load();
                for (int i = 0; i < 4; i++)
                {
                    Assert.Equal(titles[i], classTip.Search_VisibleKey(texts[i]));
                    Assert.Equal(titles[i], classTip.Search_PopUpKey(titles[i]));
                }
                Assert.Equal(5, classTip.lstTips.Count);
                // Capitals and the space still give verbal_noun; a name with no type, such as
                // "noun", gives _num.
                Assert.Equal(enuALLETO_WordType.verbal_noun, formRenneRa.eWordType_FromString("Verbal Noun"));
                Assert.Equal(enuALLETO_WordType._num, formRenneRa.eWordType_FromString("noun"));

                // vn is a known tip and bád a plain spelling, so the entry is not suspicious; an
                // unknown tip or a trailing hyphen makes it so.
                Assert.False(new classALLETO_AppendWordInfo("bád", "vn", "BÁD", "").Suspicious);
                Assert.True(new classALLETO_AppendWordInfo("bád", "xx", "BÁD", "").Suspicious);
                Assert.True(new classALLETO_AppendWordInfo("bád-", "vn", "BÁD", "").Suspicious);
            });
        }
    }
}
