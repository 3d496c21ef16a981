/*
 * Keeps a dictionary's word index on disk as a binary search tree whose nodes are also threaded
 * into a doubly linked list in sorted order, so a word's neighbours can be walked without climbing
 * the tree. Each node is serialized field by field into one file that FS_Init opens. The record at
 * address 0 is the root, and new nodes are always appended at the file's end, with the file length
 * as their address. Insert descends from the root by String.Compare, appends a leaf, splices it
 * into the Prev/Next list, then adds an entry to the word's chain in the file classALLETO_LLItem
 * manages. Get, Search and SpellingValid_Set repeat the same descent, while WordList_Get and
 * Traverse fill shared static lists that later calls clear. Words are never removed: Valid false
 * marks a word deleted, and a semaphore serializes each record read or write on the shared stream.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;

namespace RenneRa
{
    public class classALLETO_BinaryTree
    {
        private const string BT_Tree_BaseFilename = "ALLETO_Bin.tree";
        /// <summary>
        /// The parts are joined with no separator, so WorkingDirectory must end in a backslash, as
        /// the default does.
        /// </summary>
        public static string Filename_Tree
        {
            get
            {
                return WorkingDirectory + BT_Tree_BaseFilename;
            }
        }
        public static string conAlphabeticalOrder = " .,-+!()&_AÁaáBbCcDdEÉeéDdFfGgHhIÍiíJjKkLlMmNnOÓoóPpQqRrSsTtUÚuúVvWwXxYÝyýZz01233456789";
        /// <summary>
        /// Cached root record; Insert and every lookup re-read it from address 0 before use, so a
        /// value left from an earlier call is never relied on.
        /// </summary>
        static classBTLeaf cRoot = null;

        /// <summary>
        /// Shared tree stream, null until FS_Init opens it; classBTLeaf reaches it through its fs
        /// property.
        /// </summary>
        static FileStream fs_Tree = null;

        private static string _strWorkingDirectory = @"c:\Focloir_Gaeilge_Bearla\";
        public static string WorkingDirectory
        {
            get
            {
                return _strWorkingDirectory;
            }

            // Only files opened after the change use the new directory, because FS_Init does
            // nothing once fs_Tree is set. This value is separate from
            // classALLETO_LLItem.WorkingDirectory, so the data file keeps its own location unless
            // that one is set too. If the directory can't be created, the error is shown and the
            // old path stays.
            set
            {
                // compare uppercase s for case-insensitive difference check
                if (String.Compare(_strWorkingDirectory.ToUpper(), value.ToUpper()) != 0)
                {
                    // not equal
                    if (!Directory.Exists(value))
                    {
                        try
                        {
                            Directory.CreateDirectory(value);
                            _strWorkingDirectory = value;
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("error creating working directory \"" + value + "\" :" + ex.Message);
                        }
                    }
                    else _strWorkingDirectory = value;
                }
            }

        }


        static Boolean bolShowDeletedWords = false;
        /// <summary>
        /// When true, WordList_Get also lists words whose leaf has Valid false; those entries still
        /// carry addrData -1.
        /// </summary>
        public static Boolean ShowDeletedWords
        {
            get
            {
                return bolShowDeletedWords;
            }

            set
            {
                bolShowDeletedWords = value;
            }

        }

        private static bool bolShowDeletedTypes = false;
        public static Boolean ShowDeletedTypes
        {
            get
            {
                return bolShowDeletedTypes;
            }

            set
            {
                bolShowDeletedTypes = value;
            }

        }

        /// <summary>
        /// Splices a freshly appended leaf into the sorted list next to its parent. A new left
        /// child is the parent's immediate predecessor, so it goes between the parent's old Prev
        /// neighbour and the parent. A new right child goes between the parent and its old Next.
        /// Example: root ant with right child cat, list ant→cat; inserting bat makes it cat's left
        /// child, and the list becomes ant→bat→cat. A -1 at either end marks the first or last
        /// word.
        /// </summary>
        private static void Insert_LL(ref classBTLeaf cLeaf, ref classBTLeaf cParent)
        {
            if(cLeaf.Addr == cParent.Left)
            {
                classBTLeaf cGrandParent = classBTLeaf.Read(cParent.Prev);
                if(cGrandParent == null)
                {
                    cLeaf.Prev = -1;
                }
                else
                {
                    cGrandParent.Next = cLeaf.Addr;
                    cLeaf.Prev = cGrandParent.Addr;
                }
                cParent.Prev = cLeaf.Addr;
                cLeaf.Next = cParent.Addr;
                if (cGrandParent != null) classBTLeaf.Write(ref cGrandParent);
                classBTLeaf.Write(ref cLeaf);
                classBTLeaf.Write(ref cParent);
                
            }
            else if (cLeaf.Addr == cParent.Right)
            {
                classBTLeaf cGrandParent = classBTLeaf.Read(cParent.Next);
                if (cGrandParent == null)
                {
                    cLeaf.Next = -1;
                }
                else
                {
                    cGrandParent.Prev = cLeaf.Addr;
                    cLeaf.Next = cGrandParent.Addr;
                }
                cParent.Next = cLeaf.Addr;
                cLeaf.Prev = cParent.Addr;
                if (cGrandParent != null) classBTLeaf.Write(ref cGrandParent);
                classBTLeaf.Write(ref cLeaf);
                classBTLeaf.Write(ref cParent);
            }
            else ThisShouldNotHappen();
        }
        /// <summary>
        /// Adds the entry with Valid true.
        /// </summary>
        public static void Insert(string strWord, enuALLETO_WordType eWordType, string strFilename)
        {
            Insert(strWord, eWordType, strFilename, true);
        }

        /// <summary>
        /// Finds or creates the leaf for strWord, then makes sure its data chain holds an entry
        /// with this exact type, word and filename, carrying bolValid. Order comes from
        /// String.Compare under the current culture, so all descents must compare the same way or
        /// keys stored earlier can be missed. The tree is never rebalanced, so its depth depends on
        /// insertion order.
        /// </summary>
        public static void Insert(string strWord, enuALLETO_WordType eWordType , string strFilename , Boolean bolValid)
        {
            if (fs_Tree == null) FS_Init();
            // A null root means the file holds no readable record at address 0. The first word
            // becomes the root at that address, and the loop below then matches it at once.
            cRoot = classBTLeaf.Read(0);
            if (cRoot == null)
            {
                cRoot =  new classBTLeaf();
                cRoot.key = strWord;
                cRoot.Addr = 0;
                classBTLeaf.Write(ref cRoot);
            }
            classBTLeaf cLeaf = cRoot;

            while (true)
            {
                if (String.Compare(strWord, cLeaf.key) < 0)
                {
                    if (cLeaf.Left >= 0)
                    {
                        cLeaf = classBTLeaf.Read(cLeaf.Left);
                        continue;
                    }
                    else
                    {
                        // The child address is the file length taken before the parent is
                        // rewritten. Append then places the new leaf at that same length, which
                        // holds because the parent is rewritten with the same key and so keeps its
                        // serialized size.
                        cLeaf.Left = classBTLeaf.BinTree_NextAddress;
                        classBTLeaf.Write(ref cLeaf);
                        classBTLeaf cAdd = new classBTLeaf();
                        cAdd.key = strWord;
                        classBTLeaf.Append(ref cAdd);
                        Insert_LL(ref cAdd, ref cLeaf);
                        cLeaf = cAdd;
                        break;
                    }

                }
                else if (String.Compare(strWord, cLeaf.key) > 0)
                {
                    if (cLeaf.Right >= 0)
                    {
                        cLeaf = classBTLeaf.Read(cLeaf.Right);
                        continue;
                    }
                    else
                    {
                        // Mirror of the left case, with the new leaf placed right after the parent
                        // in the list.
                        cLeaf.Right = classBTLeaf.BinTree_NextAddress;
                        classBTLeaf.Write(ref cLeaf);
                        classBTLeaf cAdd = new classBTLeaf();
                        cAdd.key = strWord;
                        classBTLeaf.Append(ref cAdd);
                        Insert_LL(ref cAdd, ref cLeaf);
                        cLeaf = cAdd;
                        break;
                    }
                }
                else
                {
                    // Word already in the tree: the data entry goes onto its existing leaf.
                    break;
                }
            }
            classALLETO_LLItem cData = new classALLETO_LLItem(strFilename,strWord,eWordType);
            cData.Valid = bolValid;

            // No chain yet: the leaf is pointed at the data file's end before Append writes the
            // first record there.
            if (cLeaf.Data_Addr == -1)
            {
                cLeaf.Data_Addr = classALLETO_LLItem.NextAddress;
                classBTLeaf.Write(ref cLeaf);
                classALLETO_LLItem.Append(ref cData);
            }
            else
            {
                // Re-inserting a deleted word restores its leaf.
                if(!cLeaf.Valid)
                {
                    cLeaf.Valid = true;
                    classBTLeaf.Write(ref cLeaf);
                }
                // Go to start of LL
                classALLETO_LLItem cRead_LLData = classALLETO_LLItem.Read(cLeaf.Data_Addr);

                while(true)
                {

                    if(cRead_LLData == null)
                    {
                        formRenneRa.ThisShouldNotHappen();
                        break;
                    }
                    else
                    {
                        // An entry is a duplicate only when word type, word and filename all
                        // match. A duplicate just takes the new Valid flag, and no record is
                        // added.
                        if (cRead_LLData.eWordType == cData.eWordType)
                        {
                            if (String.Compare(cRead_LLData.Word , cData.Word) == 0)
                            {
                                if(String.Compare(cRead_LLData.Filename, cData.Filename) == 0)
                                {
                                    if(cRead_LLData.Valid != cData.Valid)
                                    {
                                        cRead_LLData.Valid = cData.Valid;
                                        classALLETO_LLItem.Write(ref cRead_LLData);
                                    }
                                    break;
                                }
                            }
                        }
                    }
                    if (cRead_LLData.Next >= 0)
                    {
                        cRead_LLData = classALLETO_LLItem.Read(cRead_LLData.Next);
                    }
                    else
                    {
                        // At the tail, the old tail is first relinked to the data file's end; its
                        // size doesn't change because only Next differs. The new record is then
                        // written at that end.
                        cRead_LLData.Next = classALLETO_LLItem.NextAddress;
                        classALLETO_LLItem.Write(ref cRead_LLData);
                        classALLETO_LLItem.Write(cRead_LLData.Next, ref cData);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Builds a sorted window around strSearchWord: up to intNum_Before shown words before the
        /// hit, the hit, then words after it until the list holds intNum_Before + intNum_After + 1
        /// entries. Example: with before 5 and after 5, if only 2 shown words precede the hit, the
        /// forward walk fills to 11 entries, giving 2 + 1 + 8. The list returned is the static
        /// lstWordListResults itself, so the next call clears it in place.
        /// </summary>
        public static List<classTraversalResult> WordList_Get(string strSearchWord , int intNum_Before , int intNum_After)
        {
            FS_Init();
            Traverse_NumSteps = 0;
            List<classTraversalResult> lstReturnResults = new List<classTraversalResult>();
            // Copies what the previous call left in the shared list; that copy is returned only
            // when Get finds nothing, which happens for an empty word or an empty tree.
            lstReturnResults.AddRange(lstWordListResults);

            lstWordListResults.Clear();
            Boolean dummy = false;
            // Best find: a word that isn't stored still yields its nearest leaf, so the window
            // centres on where the word would sit.
            classBTLeaf cResult = classBTLeaf.Get(strSearchWord, ref dummy, true);
            lstWordListResults.Clear();
            if ( cResult == null)
            {
                return lstReturnResults;
            }

            // n numbers back
            classBTLeaf cNext = classBTLeaf.Read(cResult.Prev);
            // The limit counts listed entries only, so hidden deleted words are stepped over
            // without using up the quota.
            while ( (cNext != null) && ( lstWordListResults.Count < intNum_Before))
            {
                classTraversalResult cNew = new classTraversalResult();
                cNew.addrData = cNext.Valid ? cNext.Data_Addr : -1;
                cNew.Text = cNext.key;
                // Inserting at index 0 keeps the earlier words in ascending order while walking
                // backwards; a deleted word is listed only while ShowDeletedWords.
                if (cNext.Valid || ShowDeletedWords) lstWordListResults.Insert(0 , cNew);
                cNext = classBTLeaf.Read(cNext.Prev);
            }
            // Add the 'hit' itself
            classTraversalResult cAdd = new classTraversalResult();
            // The hit is always listed, even when it is deleted, with addrData -1 in that case.
            cAdd.addrData = cResult.Valid ? cResult.Data_Addr : -1;
            cAdd.Text = cResult.key;
            lstWordListResults.Add(cAdd);
            cNext = classBTLeaf.Read(cResult.Next);
            while ((cNext != null) && (lstWordListResults.Count < (intNum_Before + intNum_After + 1)))
            {
                classTraversalResult cNew = new classTraversalResult();
                cNew.addrData = cNext.Valid ? cNext.Data_Addr : -1;
                cNew.Text = cNext.key;
                if (cNext.Valid || ShowDeletedWords) lstWordListResults.Add(cNew);
                cNext = classBTLeaf.Read(cNext.Next);
            }
            return lstWordListResults;
        }

        /// <summary>
        /// Exact match only. Returns the previous key from the threaded list, deleted words
        /// included, or null when the word is absent or comes first.
        /// </summary>
        public static string Prev(string strWord)
        {
            classBTLeaf cRead = classBTLeaf.Get(strWord);
            if ( cRead != null)
            {
                classBTLeaf cPrev = classBTLeaf.Read(cRead.Prev);
                if (cPrev != null) return cPrev.key;
            }
            return null;
        }

        /// <summary>
        /// Exact match only. Returns the following key, deleted words included, or null when the
        /// word is absent or comes last.
        /// </summary>
        public static string Next(string strWord)
        {
            classBTLeaf cRead = classBTLeaf.Get(strWord);
            if (cRead != null)
            {
                classBTLeaf cNext = classBTLeaf.Read(cRead.Next);
                if (cNext != null) return cNext.key;
            }
            return null;
        }

        /// <summary>
        /// Marks an existing word deleted (false) or restored (true) by setting its leaf's Valid
        /// flag; the data chain is left unchanged. Returns false for an empty word, an empty tree,
        /// or a word not in the tree.
        /// </summary>
        public static Boolean SpellingValid_Set(string strWord , Boolean bolValid)
        {
            if (strWord.Length == 0) return false;

            FS_Init();
            cRoot = classBTLeaf.Read(0);
            if (cRoot == null)
            {
                return false;
            }

            classBTLeaf cLeaf = cRoot;

            while (true)
            {
                if (String.Compare(strWord, cLeaf.key) < 0)
                {
                    if (cLeaf.Left >= 0)
                    {
                        cLeaf = classBTLeaf.Read(cLeaf.Left);
                        continue;
                    }
                    else
                    {
                        return false;
                    }
                }
                else if (String.Compare(strWord, cLeaf.key) > 0)
                {
                    if (cLeaf.Right >= 0)
                    {
                        cLeaf = classBTLeaf.Read(cLeaf.Right);
                        continue;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    cLeaf.Valid = bolValid;
                    classBTLeaf.Write(ref cLeaf);
                    return true;
                }
            }
        }

        /// <summary>
        /// Exact search: a missing word gives an empty list.
        /// </summary>
        public static List<classALLETO_LLItem> Search(string strWord)
        {
            Boolean dummy = true;
            return Search(strWord, ref dummy, false);
        }
        /// <summary>
        /// Returns every record chained from the word's leaf, with no filtering on Valid, and sets
        /// bolValid to the leaf's flag. With bolBestFind, a missing word yields the chain of the
        /// nearest leaf on its search path. Without it, the result is an empty list and bolValid is
        /// left unchanged.
        /// </summary>
        public static List<classALLETO_LLItem> Search(string strWord , ref Boolean bolValid , Boolean bolBestFind)
        {
            
            List<classALLETO_LLItem> ret = new List<classALLETO_LLItem>();
            if (strWord.Length == 0) return ret;

            // Read yields null while the stream is still unopened, so the first call opens the
            // files and reads again.
            cRoot = classBTLeaf.Read(0);
            if (cRoot == null)
            {
                if(fs_Tree == null)
                {
                    FS_Init();
                    try
                    {
                        cRoot = classBTLeaf.Read(0);
                    }
                    catch (Exception)
                    {
                        return ret;
                    }
                }
            }
            if (cRoot == null)
            {
                return new List<classALLETO_LLItem>();
            }

            classBTLeaf cLeaf = cRoot;

            while (true)
            {
                if (String.Compare(strWord, cLeaf.key) < 0)
                {
                    if (cLeaf.Left >= 0)
                    {
                        cLeaf = classBTLeaf.Read(cLeaf.Left);
                        continue;
                    }
                    else if (bolBestFind)
                    {
                        break;
                    }
                    return ret;
                }
                else if (String.Compare(strWord, cLeaf.key) > 0)
                {
                    if (cLeaf.Right >= 0)
                    {
                        cLeaf = classBTLeaf.Read(cLeaf.Right);
                        continue;
                    }
                    else if(bolBestFind)
                    {
                        break;
                    }
                    else
                    {
                        return ret;
                    }
                }
                else
                {
                    break;
                }
            }
            bolValid = cLeaf.Valid;

            // pull out data
            classALLETO_LLItem cData = classALLETO_LLItem.Read(cLeaf.Data_Addr);
            if (cData != null)
            {
                ret.Add(cData);
                // The walk ends at the record whose Next is -1.
                while (cData.Next >= 0)
                {
                    cData = classALLETO_LLItem.Read(cData.Next);
                    ret.Add(cData);
                }
            }

            return ret;
        }

        public static int TraverseMaxResults
        {
            get
            {
                return intTraverseMaxResults;
            }

            set
            {
                intTraverseMaxResults = value;
            }
        }

        /// <summary>
        /// addrData is the head of the word's data chain; WorkingList entries built by WordList_Get
        /// set it to -1 for a deleted word.
        /// </summary>
        public class classTraversalResult
        {
            public string Text = "";
            public long addrData = -1;
            public Byte bytNumCharValid = 0;
        }

        /// <summary>
        /// Shared result list: each traversal clears and refills this same instance and returns it.
        /// </summary>
        public static List<classTraversalResult> lstTraversalResults = new List<classTraversalResult>();

        private static int intTraverseMaxResults = int.MaxValue;

        /// <summary>
        /// Lists every valid word in sorted order with no limit; an empty tree gives a new empty
        /// list.
        /// </summary>
        public static List<classTraversalResult> Traverse()
        {
            if (fs_Tree == null) FS_Init();
            classBTLeaf cLeaf = classBTLeaf.Read(0);
            if(cLeaf != null)
                return Traverse(ref cLeaf,int.MaxValue);
            return new List<classTraversalResult>();
        }

        /// <summary>
        /// Walks the whole tree from the record at address 0. intNumMaxResults stays in
        /// TraverseMaxResults after the call returns.
        /// </summary>
        public static List<classTraversalResult> Traverse(ref classBTLeaf cSeed,int intNumMaxResults)
        {
            FS_Init();
            lstTraversalResults.Clear();
            TraverseMaxResults = intNumMaxResults;
            classBTLeaf cLeaf = classBTLeaf.Read(0);
            if (cLeaf != null)
            {
                Traverse_Recursive(ref cLeaf);
            }
            return lstTraversalResults;
        }
        /// <summary>
        /// In-order walk (left subtree, this leaf, right subtree), so words come out in the tree's
        /// comparison order. Deleted leaves are skipped, but their subtrees are still walked. A
        /// child address of -1 reads as null and ends that branch. The count checks stop further
        /// reads once the limit is passed, and recursion depth equals the tree's depth.
        /// </summary>
        public static void Traverse_Recursive(ref classBTLeaf cLeaf)
        {
            if(cLeaf == null) return;
            if (lstTraversalResults.Count > TraverseMaxResults) return;
            classBTLeaf cLeft = classBTLeaf.Read(cLeaf.Left);
            Traverse_Recursive(ref cLeft);
            if (cLeaf.Valid)
            {
                classTraversalResult cResult = new classTraversalResult();
                cResult.Text = cLeaf.key;
                cResult.addrData = cLeaf.Data_Addr;

                if (lstTraversalResults.Count > TraverseMaxResults) return;
                lstTraversalResults.Add(cResult);
            }
            if (lstTraversalResults.Count > TraverseMaxResults) return;
            classBTLeaf cRight = classBTLeaf.Read(cLeaf.Right);
            Traverse_Recursive(ref cRight);
        }

        public static List<classTraversalResult> lstWordListResults = new List<classTraversalResult>();

        private static int intBuildWordList_AlphaNumeric_Rank = 0;

        public static long Traverse_NumSteps = 0;

        /// <summary>
        /// One tree node as stored in the tree file. Left and Right hold child addresses, Next and
        /// Prev the neighbouring words in sorted order, each -1 when absent. Data_Addr is the head
        /// of the word's data chain, and Valid false marks a deleted word. Addr is not stored; Read
        /// takes it from the stream position.
        /// </summary>
        public class classBTLeaf
        {
            public string key = "";
            public long Left = -1;
            public long Right = -1;
            public long Next = -1;
            public long Prev = -1;
            public int AlphabeticalRank = -1;
            public Boolean Valid = true;
            public long Data_Addr = -1;
            public long Addr = -1; // Addr in serial file  

            public static string strSearchKey = ""; 

            private static FileStream fs
            {
                get
                {
                    return fs_Tree;
                }
            }

            private static void semFS_WaitOne()
            {
                semFS.WaitOne();
            }
            private static void semFS_Release()
            {
                semFS.Release();
            }
            /// <summary>
            /// Returns null for negative addresses, for positions past the end of the file, and for
            /// any record that cannot be deserialised; for example, reading at the end of the file
            /// fails to deserialise. Before the file is opened it also returns null.
            /// </summary>
            public static classBTLeaf Read(long lngAddr)
            {
                semFS_WaitOne();
                if (lngAddr < 0)
                {
                    semFS_Release();
                    return null;
                }

                classBTLeaf cRead = null;

                try
                {
                    fs.Position = lngAddr;
                    // FileStream lets Position be set past Length, so that case is checked
                    // explicitly.
                    if (fs.Position > fs.Length)
                    {
                        semFS_Release();
                        return null;
                    }

                    cRead = new classBTLeaf();
                    cRead.Addr = fs.Position;
                    // Fields must be read in exactly the order Write serializes them: Left, Right,
                    // Valid, Next, Prev, AlphabeticalRank, key, Data_Addr.
                    cRead.Left = (long)formatter.Deserialize(fs);
                    cRead.Right = (long)formatter.Deserialize(fs);
                    cRead.Valid = (Boolean)formatter.Deserialize(fs);
                    cRead.Next = (long)formatter.Deserialize(fs);
                    cRead.Prev = (long)formatter.Deserialize(fs);
                    cRead.AlphabeticalRank = (int)formatter.Deserialize(fs);
                    cRead.key = (string)formatter.Deserialize(fs);
                    cRead.Data_Addr = (long)formatter.Deserialize(fs);
                    semFS_Release();
                    return cRead;
                }
                catch (Exception)
                {
                    semFS_Release();
                    return null;
                }
            }

            public static classBTLeaf Get(string strWord)
            {
                Boolean dummy = true;
                return Get(strWord, ref dummy, false);
            }
            /// <summary>
            /// Same descent as Insert. With bolBestFind, a missing word returns the last leaf on
            /// its search path, which in a binary search tree is the word's in-order predecessor or
            /// successor; without it, the result is null. Example: root ant with right child cat;
            /// searching bee goes right to cat, finds no left child, and returns cat, its
            /// successor. An empty word or an empty tree gives null.
            /// </summary>
            public static classBTLeaf Get(string strWord ,ref Boolean bolValid , Boolean bolBestFind)
            {
                if (strWord.Length == 0) return null;

                FS_Init();

                cRoot = Read(0);
                if (cRoot == null)
                {
                    if (fs_Tree == null)
                    {
                        FS_Init();
                        try
                        {
                            cRoot = Read(0);
                        }
                        catch (Exception)
                        {
                            return null;
                        }
                    }
                }
                if (cRoot == null)
                {
                    return null;
                }

                classBTLeaf cLeaf = cRoot;

                while (true)
                {
                    if (String.Compare(strWord, cLeaf.key) < 0)
                    {
                        if (cLeaf.Left >= 0)
                        {
                            cLeaf = Read(cLeaf.Left);
                            continue;
                        }
                        else if (bolBestFind)
                        {
                            break;
                        }
                        return null;
                    }
                    else if (String.Compare(strWord, cLeaf.key) > 0 )
                    {
                        if (cLeaf.Right >= 0)
                        {
                            cLeaf = Read(cLeaf.Right);
                            continue;
                        }
                        else if (bolBestFind)
                        {
                            break;
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else
                    {
                        break;
                    }
                }
                return cLeaf;
            }

            /// <summary>
            /// New leaves are always written at the current end of the file, and their address is
            /// also stored in cLeaf.Addr.
            /// </summary>
            public static long Append(ref classBTLeaf cLeaf)
            {
                cLeaf.Addr = BinTree_NextAddress;
                Write(cLeaf.Addr, ref cLeaf);
                return cLeaf.Addr;
            }

            /// <summary>
            /// Rewrites the leaf at its own Addr, so the leaf must come from Read or Append. An
            /// in-place rewrite leaves the following record intact only while key, the one
            /// variable-length field, is unchanged.
            /// </summary>
            public static void Write(ref classBTLeaf cLeaf)
            {
                Write(cLeaf.Addr, ref cLeaf);
            }
            private static void Write(long lngAddr, ref classBTLeaf cLeaf)
            {
                semFS_WaitOne();
                fs.Position = lngAddr;
                formatter.Serialize(fs, cLeaf.Left);
                formatter.Serialize(fs, cLeaf.Right);
                formatter.Serialize(fs, cLeaf.Valid);
                formatter.Serialize(fs, cLeaf.Next);
                formatter.Serialize(fs, cLeaf.Prev);
                formatter.Serialize(fs, cLeaf.AlphabeticalRank);

                formatter.Serialize(fs, cLeaf.key);
                formatter.Serialize(fs, cLeaf.Data_Addr);

                if (cLeaf.Addr != lngAddr) cLeaf.Addr = lngAddr;
                semFS_Release();

            }

            /// <summary>
            /// A semaphore of count 1 acts as a lock around each seek-then-serialize sequence,
            /// since all records share one stream position.
            /// </summary>
            private static Semaphore semFS = new Semaphore(1, 1);

            /// <summary>
            /// Records are only added at the end, so the file length is where the next one starts.
            /// </summary>
            public static long BinTree_NextAddress
            {
                get
                {
                    return fs.Length;
                }
            }
            /// <summary>
            /// The binder limits Deserialize to the primitive types a record holds; anything else
            /// throws, which Read turns into null.
            /// </summary>
            private static BinaryFormatter formatter = new BinaryFormatter() { Binder = new classPrimitiveBinder() };
        }

        /// <summary>
        /// Opens the tree file once, creating it if it's absent, and always goes on to the data
        /// file's FS_Init so both stores are open together. Repeated calls reuse the open streams.
        /// </summary>
        public static void FS_Init()
        {
            if (fs_Tree == null)
            {
                if (File.Exists(formRenneRa.IOMap(Filename_Tree))) fs_Tree = new FileStream(Filename_Tree, FileMode.Open);
                else fs_Tree = new FileStream(Filename_Tree, FileMode.Create);
            }

            classALLETO_LLItem.FS_Init();
        }

        private static void ThisShouldNotHappen()
        {
            MessageBox.Show("this should not happen");
        }

    }
}
