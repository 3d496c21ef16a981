/*
 * Gives the tests one STA thread that owns every control, through a queue of actions consumed by a
 * WinForms message context, plus the fresh state each test needs. Run queues a wrapper that calls
 * Fresh, then the test body, then Close, and blocks until it is done, throwing the captured
 * failure again on the caller's thread. Fresh makes a new temp start folder and closes and resets
 * the program's static file streams, file names and lists, so no test sees another's files. The
 * remaining helpers reach private members by reflection and raise the protected On methods
 * directly to simulate clicks, mouse moves and keys without real input.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using RenneRa;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace RenneRa.Tests
{
    /// <summary>
    /// Runs every test body on one thread that owns the controls, and gives each test a fresh
    /// start folder: the program keeps its files open in statics, so those are reset here.
    /// </summary>
    static class UI
    {
        /// <summary>
        /// Made on the first Run; every later test reuses the same worker thread.
        /// </summary>
        static BlockingCollection<Action> queue;

        public static void Run(Action body)
        {
            if (queue == null)
            {
                queue = new BlockingCollection<Action>();
                Thread thread = new Thread(() =>
                {
                    // The WinForms context lets posts and Invoke calls made by controls come back
                    // to this thread.
                    SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                    // Runs the queued actions one after another for the life of the process; the
                    // enumerable blocks while the queue is empty.
                    foreach (Action a in queue.GetConsumingEnumerable()) a();
                });
                // A background thread does not keep the test process alive after the last test.
                thread.IsBackground = true;
                // WinForms controls need a single-threaded apartment, and it has to be set before
                // Start.
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
            }
            Exception error = null;
            using (ManualResetEvent done = new ManualResetEvent(false))
            {
                queue.Add(() =>
                {
                    // Any exception is captured rather than left to end the worker thread, and
                    // forms are closed even when the body fails.
                    try { Fresh(); body(); }
                    catch (Exception ex) { error = ex; }
                    finally { Close(); done.Set(); }
                });
                done.WaitOne();
            }
            // The failure is thrown again on the calling thread, so xUnit sees it; the message is
            // kept and the original becomes the inner exception.
            if (error != null) throw new Exception(error.Message, error);
        }

        // formFeedback asks "Quit?" when disposed, so it is only hidden.
        static void Close()
        {
            // OpenForms is copied into an ArrayList first, because disposing a form changes the
            // collection being walked.
            foreach (Form f in new ArrayList(Application.OpenForms))
                if (f is formFeedback) f.Hide(); else f.Dispose();
        }

        /// <summary>The start folder of this test; the program's data folder is c:/Focloir_Gaeilge_Bearla/ in it.</summary>
        public static string Dir;
        public static string WD { get { return Path.Combine(Dir, "c:", "Focloir_Gaeilge_Bearla"); } }

        static void Fresh()
        {
            // A Guid in "N" form is 32 hex digits, so each test gets its own folder name.
            Dir = Path.Combine(Path.GetTempPath(), "renne_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Dir);
            // The folder becomes the current directory, so relative paths the program uses land
            // there.
            Directory.SetCurrentDirectory(Dir);
            // Each stream is closed before its field is cleared, so the handles left from the
            // previous test are released and the next use opens new files.
            CloseStatic(typeof(classALLETO_BinaryTree), "fs_Tree");
            CloseStatic(typeof(classALLETO_LLItem), "fs");
            CloseStatic(typeof(classRTF_RandomList), "fs");
            SetStatic(typeof(classRTF_RandomList), "intMax", -1);
            CloseStatic(typeof(classUserDefinedVariant), "fsTree");
            CloseStatic(typeof(classUserDefinedVariant), "fsData");
            // The variant files and the tip, format and editor file names are pointed into the new
            // folder.
            SetStatic(typeof(classUserDefinedVariant), "_strFilename_Tree", Dir + @"\UserDefinedVariants_Tree.bin");
            SetStatic(typeof(classUserDefinedVariant), "_strFilename_Data", Dir + @"\UserDefinedVariants_Data.bin");
            SetStatic(typeof(classTip), "Tip_ListFilename", Dir + "\\TipList.txt");
            // The tip roots are cleared and the tip list emptied, so the next tree is built from
            // scratch.
            SetStatic(typeof(classTip), "BT_PopUpKey_Root", null);
            SetStatic(typeof(classTip), "BT_VisibleKey_Root", null);
            classTip.lstTips.Clear();
            SetStatic(typeof(formEagarthoirFoclora), "strFormatFilename", Dir + @"\EagarthoirFoclora.format");
            ForgetEditor();
            panelSP_WordInfo.lstPanels.Clear();
            SetStatic(typeof(formBinSearchResults), "cDictionary", null);
            classALLETO_BinaryTree.ShowDeletedWords = false;
            // A new empty list replaces the static word list, which the review tests fill and
            // read.
            formRenneRa.lstAppendWordsInfo = new System.Collections.Generic.List<classALLETO_AppendWordInfo>();
        }

        /// <summary>As at a new start, the editor and its kept panels are gone.</summary>
        public static void ForgetEditor()
        {
            formEagarthoirFoclora.instance = null;
            panel_WordInfo.lstPanels_OnScreen.Clear();
            ((IList)GetStatic(typeof(panel_WordInfo), "lstPanels_OffScreen")).Clear();
        }

        static FieldInfo StaticField(Type t, string name)
        {
            // Finds public and non-public statics; GetField returns null for an unknown name, and
            // the GetValue or SetValue that follows then throws a NullReferenceException.
            return t.GetField(name, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
        }
        public static object GetStatic(Type t, string name) { return StaticField(t, name).GetValue(null); }
        public static void SetStatic(Type t, string name, object value) { StaticField(t, name).SetValue(null, value); }
        public static void CloseStatic(Type t, string name)
        {
            // The field has to hold a FileStream or null; any other type makes the cast throw.
            FileStream fs = (FileStream)GetStatic(t, name);
            if (fs != null) fs.Close();
            SetStatic(t, name, null);
        }

        public static T Get<T>(object o, string name)
        {
            // Reads an instance field of the object by name, public or not; the cast throws when
            // the field is not of type T.
            return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
        }

        /// <summary>The program's start: its main window, shown.</summary>
        public static formRenneRa Start()
        {
            formRenneRa main = new formRenneRa();
            main.Show();
            return main;
        }

        /// <summary>Pumps messages until the condition holds.</summary>
        public static void Pump(Func<bool> until)
        {
            // A fixed deadline of 30 seconds ends the wait with a TimeoutException instead of
            // hanging the worker thread.
            DateTime end = DateTime.Now.AddSeconds(30);
            // The condition is checked before each pump, so one that already holds returns at
            // once.
            while (!until())
            {
                if (DateTime.Now > end) throw new TimeoutException();
                Application.DoEvents();
                Thread.Sleep(5);
            }
        }

        static void Raise(Control c, string method, EventArgs e)
        {
            // The method is picked by the exact type of the event args, for example MouseEventArgs
            // for OnMouseClick, and called directly, so handlers run as if real input had come.
            c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null).Invoke(c, new object[] { e });
        }
        public static void Click(Control c)
        {
            // Both the mouse click at (1, 1) and the plain click are raised, since a control may
            // listen to either one.
            Raise(c, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0));
            Raise(c, "OnClick", EventArgs.Empty);
        }
        /// <summary>
        /// One left click at the point by default; MouseMove uses no buttons and a click count of
        /// 0.
        /// </summary>
        public static void MouseClick(Control c, Point p, MouseButtons b = MouseButtons.Left) { Raise(c, "OnMouseClick", new MouseEventArgs(b, 1, p.X, p.Y, 0)); }
        public static void MouseMove(Control c, Point p) { Raise(c, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0)); }
        /// <summary>What a window manager does when the window gets the focus.</summary>
        public static void Activate(Form f) { Raise(f, "OnActivated", EventArgs.Empty); }
        public static void MouseEnter(Control c) { Raise(c, "OnMouseEnter", EventArgs.Empty); }
        public static void Wheel(Control c, int delta) { Raise(c, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 1, 1, delta)); }
        public static void Key(Control c, Keys k)
        {
            // Key down is raised before key up, as for a real key press.
            Raise(c, "OnKeyDown", new KeyEventArgs(k));
            Raise(c, "OnKeyUp", new KeyEventArgs(k));
        }

        /// <summary>Writes a file, making its folder; '/' separates the folders.</summary>
        public static string Write(string path, string text)
        {
            string full = Path.Combine(Dir, path);
            // The folder is created first, because WriteAllText fails when the folder is missing;
            // the full path is returned.
            Directory.CreateDirectory(Path.GetDirectoryName(full));
            File.WriteAllText(full, text);
            return full;
        }
    }
}
