/*
 * Stores user-defined variant brackets in an unbalanced binary search tree kept in one file, with
 * each node linked to a list of word records kept in a second file. Insert walks from the root at
 * offset 0 by String.Compare and either appends a new leaf at the end of the tree file and
 * repoints its parent or, for a bracket already present, prepends a record to that leaf's list.
 * Search and KillWords walk the tree the same way, and SPContainer_Build walks all of it in order
 * to lay out labels. Nodes and records are written with BinaryFormatter and addressed by byte
 * offset, and a stored leaf is rewritten in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Drawing;

using StringLibrary;
using SPObjects;


namespace RenneRa
{
    public class classUserDefinedVariant
    {
        public class classUDV_SearchResult
        {
            /// <summary>
            /// Stays false for every not-found result; only a found bracket sets it, even when its
            /// list is empty.
            /// </summary>
            private bool bolValid = false;

            public List<classALLETO_AppendWordInfo> lst = new List<classALLETO_AppendWordInfo>();

            public classUDV_SearchResult() { }
            public classUDV_SearchResult(bool bolValid) { this.bolValid = bolValid; }

            public bool Valid { get { return bolValid; } }
        }
        private static string Filename_Tree { get { return _strFilename_Tree; } }
        private static string Filename_Data { get { return _strFilename_Data; } }

        private static string _strFilename_Tree = System.IO.Directory.GetCurrentDirectory() + @"\UserDefinedVariants_Tree.bin";
        private static string _strFilename_Data = System.IO.Directory.GetCurrentDirectory() + @"\UserDefinedVariants_Data.bin";

        private static System.Runtime.Serialization.Formatters.Binary.BinaryFormatter    formatter       = new BinaryFormatter();
        private static System.IO.FileStream                                          fsTree          = null;
        private static System.IO.FileStream                                          fsData          = null;

        public classUserDefinedVariant()
        {
        }


        /// <summary>
        /// Opens both files together the first time it runs. When the tree file is missing,
        /// classRTF_RandomList.Index_Reset runs first, and the tree and data files are then created
        /// empty.
        /// </summary>
        private static void Init()
        {
            if (fsTree == null)
            {
                if (!File.Exists(formRenneRa.IOMap(Filename_Tree))) classRTF_RandomList.Index_Reset();
                fsTree = new FileStream(Filename_Tree, File.Exists(formRenneRa.IOMap(Filename_Tree)) ? FileMode.Open : FileMode.Create); 
                fsData = new FileStream(Filename_Data, File.Exists(formRenneRa.IOMap(Filename_Data)) ? FileMode.Open : FileMode.Create); 
            }
        }


        /// <summary>
        /// Insert into the binary tree and provide a link to the data.
        /// </summary>
        /// <param name="strBracket"></param>
        /// <param name="cWordInfo"></param>
        public static void Insert(string strBracket, classALLETO_AppendWordInfo cWordInfo)
        {
            // Empty or null brackets are ignored, so neither file changes.
            if (strBracket == null || strBracket.Length == 0)
                return;

            Init();
            // An empty tree file means there is no root yet: the first leaf goes at offset 0,
            // which is where every walk starts.
            if (fsTree.Length == 0)
            {
                classUDV_BinaryTree_Leaf cLeaf = new classUDV_BinaryTree_Leaf(strBracket);
                cLeaf.data = LL_Write(cWordInfo);
                cLeaf.address = 0;
                Leaf_Write(ref cLeaf);
            }
            else
            {
                classUDV_BinaryTree_Leaf cLeafInserted = new classUDV_BinaryTree_Leaf(strBracket);
                classUDV_BinaryTree_Leaf cLeafLoaded = Leaf_Read(0);

                while (true)
                {
                    int intCompare = String.Compare(cLeafInserted.strBracket, cLeafLoaded.strBracket);

                    if (intCompare > 0)       //Right
                    {
                        // Offset 0 is the root and every appended leaf sits past it, so any real
                        // child link is above 0; -1 means no child.
                        if (cLeafLoaded.right > 0)
                            cLeafLoaded = Leaf_Read(cLeafLoaded.right);
                        else
                        {
                            // The parent is pointed at the current end of the file before it is
                            // rewritten. Rewriting it in place leaves the length unchanged,
                            // because its serialized size stays the same, so Leaf_Append then puts
                            // the new leaf exactly at that offset.
                            cLeafLoaded.right = fsTree_AppendAddress;
                            Leaf_Write(ref cLeafLoaded);

                            cLeafInserted.data = LL_Write(cWordInfo);
                            Leaf_Append(ref cLeafInserted);
                            break;
                        }
                    }

                    else if (intCompare < 0)  //Left
                    {
                        if (cLeafLoaded.left > 0)
                            cLeafLoaded = Leaf_Read(cLeafLoaded.left);
                        else
                        {
                            cLeafLoaded.left = fsTree_AppendAddress;
                            Leaf_Write(ref cLeafLoaded);

                            cLeafInserted.data = LL_Write(cWordInfo);
                            Leaf_Append(ref cLeafInserted);
                            break;
                        }
                    }

                    else
                    {
                        // A bracket already in the tree gains a new record at the end of the data
                        // file whose next is the old head, so lists read newest first. A null
                        // cWordInfo returns -1 here and detaches the existing list.
                        cLeafLoaded.data = LL_Write(cWordInfo, cLeafLoaded.data);
                        Leaf_Write(ref cLeafLoaded);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The next free offset; new leaves and the links that point to them both take it.
        /// </summary>
        private static long fsTree_AppendAddress { get { return fsTree.Length; } }


        //  --------------------------------------------------
        //  Log & Display User Defined Variants               
        //  --------------------------------------------------          


        private static SPObjects.SPContainer SPContainer = null;
        private static System.Drawing.Font fnt = new Font("mongolian baitI", 12);

        /// <summary>
        /// Rebuilds the container's contents from the tree, and a null container is ignored.
        /// Brackets appear in ascending String.Compare order, each followed by one row per list
        /// record.
        /// </summary>
        public static void SPContainer_Build(ref SPContainer spContainer)
        {
            if (spContainer == null)
                return;

            Init();
            SPContainer = spContainer;

            SPContainer.Building_Start();

            SPContainer.recSPArea = new Rectangle(0, 0, 10, 10);
            fsTree.Position = 0;
            // Leaf_Read returns null on an empty or unreadable file, and the recursion then draws
            // nothing.
            classUDV_BinaryTree_Leaf cLeaf = Leaf_Read(0);
            SPContainer_Build_Recurse(ref cLeaf);
            SPContainer.Building_Complete();
            SPContainer.recVisible = new Rectangle(0, 0, SPContainer.pic.Width, SPContainer.pic.Height);
        }

        /// <summary>
        /// In-order walk: left subtree, this leaf, right subtree; a -1 link reads back as null and
        /// ends that branch.
        /// </summary>
        private static void SPContainer_Build_Recurse(ref classUDV_BinaryTree_Leaf cLeaf)
        {
            if (cLeaf == null)
                return;

            classUDV_BinaryTree_Leaf cLeafLeft = Leaf_Read(cLeaf.left);
            SPContainer_Build_Recurse(ref cLeafLeft);

            SPContainer_Build_ObjectAppend(ref cLeaf);

            classUDV_BinaryTree_Leaf cLeafRight = Leaf_Read(cLeaf.right);
            SPContainer_Build_Recurse(ref cLeafRight);
        }

        private static void SPContainer_Build_ObjectAppend(ref classUDV_BinaryTree_Leaf cLeaf)
        {
            if (cLeaf != null)
            {
                Label lbl = new Label(ref SPContainer);
                lbl.Text = cLeaf.strBracket;
                lbl.AutoSize = true;
                lbl.Left = 0;
                lbl.Top = SPContainer.recSPArea.Height;
                SPContainer.SetToFit(ref lbl.cEle);

                //Read Data
                List<classUDV_LL_Item> cLL = LL_Read(cLeaf.data);

                // A leaf whose data is -1, as after KillWords, yields an empty list, so only its
                // bracket label appears.
                foreach (classUDV_LL_Item cLLItem in cLL)
                {
                    if (cLLItem == null)
                        formRenneRa.ThisShouldNotHappen();
                    else
                    {
                        // The three labels of a row all take Top from recSPArea.Bottom before
                        // SetToFit is called on the last one, so they share one line at x 50, 223
                        // and 350.
                        Label lblFilename = new Label(ref SPContainer);
                        lblFilename.Text = cLLItem.Filename + " : ";
                        lblFilename.AutoSize = true;
                        lblFilename.Left = 50;
                        lblFilename.BackColor = Color.LightGray;
                        lblFilename.Top = SPContainer.recSPArea.Bottom;

                        Label lblHeadWord = new Label(ref SPContainer);
                        lblHeadWord.Text = cLLItem.WordSpelling;
                        lblHeadWord.AutoSize = true;
                        lblHeadWord.Left = 223;
                        lblHeadWord.BackColor = Color.Yellow;
                        lblHeadWord.Top = SPContainer.recSPArea.Bottom;

                        Label wordType = new Label(ref SPContainer);
                        wordType.Text = cLLItem.WordType;
                        wordType.AutoSize = true;
                        wordType.Left = 350;
                        wordType.BackColor = Color.Orange;
                        wordType.Top = SPContainer.recSPArea.Bottom;
                        SPContainer.SetToFit(ref wordType.cEle);
                    }
                }
            }
        }

        //  --------------------------------------------------
        //  Search
        //  --------------------------------------------------
        public static classUDV_SearchResult Search(string strBracket)
        {
            Init();
            // With no tree yet the result has Valid false and an empty list, the same as for a
            // bracket that is not found.
            if (fsTree.Length == 0)
                return new classUDV_SearchResult();

            classUDV_BinaryTree_Leaf cLeaf = Leaf_Read(0);

            while(true)
            {
                // Uses the same culture-sensitive String.Compare as Insert; the walk only finds a
                // bracket because both sides order strings alike.
                int intCompare = String.Compare(strBracket, cLeaf.strBracket);
                if (intCompare > 0)       //Right
                {
                    if (cLeaf.right > 0)
                        cLeaf = Leaf_Read(cLeaf.right);
                    else
                        return new classUDV_SearchResult();
                }

                else if (intCompare < 0)  //Left
                {
                    if (cLeaf.left > 0)
                        cLeaf = Leaf_Read(cLeaf.left);
                    else
                        return new classUDV_SearchResult();
                }

                else    //data is the offset to the matches
                {
                    // A match on "a" reports no result instead of listing its words; its data is
                    // kept.
                    if (String.Compare(strBracket, "a") == 0)
                    {
                        return new classUDV_SearchResult();
                    }
                    List<classUDV_LL_Item> cLL = LL_Read(cLeaf.data);
                    // Valid is true even when the list is empty, as after KillWords, and every
                    // returned word is marked AboveSuspicion.
                    classUDV_SearchResult cUDV_search = new classUDV_SearchResult(true);
                    for (int i = 0; i < cLL.Count; i++)
                    {
                        classALLETO_AppendWordInfo cWordInfo = new classALLETO_AppendWordInfo(cLL[i].WordSpelling, cLL[i].WordType, cLL[i].Filename, strBracket);
                        cWordInfo.AboveSuspicion = true;
                        cUDV_search.lst.Add(cWordInfo);
                    }
                    return cUDV_search;
                }
            } 
        }

        /// <summary>
        /// delete a user defined variation.
        /// 
        /// Simply unlink the node from its matches
        /// </summary>
        /// <param name="strBracket"></param>
        public static List<classALLETO_AppendWordInfo> KillWords(string strBracket)
        {
            // Every path returns an empty list, whether the bracket is found or not.
            Init();
            if (fsTree.Length == 0)
                return new List<classALLETO_AppendWordInfo>();

            classUDV_BinaryTree_Leaf cLeaf = Leaf_Read(0);

            while (true)
            {
                int intCompare = String.Compare(strBracket, cLeaf.strBracket);
                if (intCompare > 0)       //Right
                {
                    if (cLeaf.right > 0)
                        cLeaf = Leaf_Read(cLeaf.right);
                    else
                        return new List<classALLETO_AppendWordInfo>();
                }

                else if (intCompare < 0)  //Left
                {
                    if (cLeaf.left > 0)
                        cLeaf = Leaf_Read(cLeaf.left);
                    else
                        return new List<classALLETO_AppendWordInfo>();
                }

                else    //data is the offset to the matches
                {
                    // Only the leaf's link is cleared: the leaf stays in the tree and its records
                    // stay in the data file, unreachable. A later Insert of the same bracket
                    // starts a new list whose next is -1.
                    cLeaf.data = -1;
                    Leaf_Write(ref cLeaf);
                    return new List<classALLETO_AppendWordInfo>();
                }
            }
        }

        //  --------------------------------------------------
        //  Bracket Tree
        //  --------------------------------------------------
        private static classUDV_BinaryTree_Leaf Leaf_Read(long lngAddr)
        {
            if (lngAddr < 0)
                return null;

            classUDV_BinaryTree_Leaf cLeaf = new classUDV_BinaryTree_Leaf();
            // The address is recorded on the leaf so that Leaf_Write can later rewrite it at the
            // same offset.
            fsTree.Position = cLeaf.address = lngAddr;    //jump to the offset
            try
            {
                // Fields are read in the order Leaf_Write writes them: left, right, bracket, data.
                // Any deserialize failure, such as reading past the end, gives null.
                cLeaf.left = (long)formatter.Deserialize(fsTree);
                cLeaf.right = (long)formatter.Deserialize(fsTree);
                cLeaf.strBracket = (string)formatter.Deserialize(fsTree);
                cLeaf.data = (long)formatter.Deserialize(fsTree);  //Linked List for matches
                return cLeaf;
            }
            catch (Exception)
            {
                //Attempt to deserialize has resulted in world blowing up
                return null;
            }
            
        }
        private static void Leaf_Append(ref classUDV_BinaryTree_Leaf cLeaf)
        {
            // Takes the end of the file as the leaf's address, so the caller must point the parent
            // at that same offset first.
            cLeaf.address = fsTree_AppendAddress;
            Leaf_Write(ref cLeaf);
        }
        private static void Leaf_Write(ref classUDV_BinaryTree_Leaf cLeaf)
        {
            fsTree.Position = cLeaf.address;
            formatter.Serialize(fsTree, cLeaf.left);
            formatter.Serialize(fsTree, cLeaf.right);
            formatter.Serialize(fsTree, cLeaf.strBracket);
            formatter.Serialize(fsTree, cLeaf.data);    //This should be an offset to the matches
        }

        //  --------------------------------------------------
        //  Data
        //  --------------------------------------------------
        private static List<classUDV_LL_Item> LL_Read(long lngAddr)    //offset, not address
        {
            List<classUDV_LL_Item> cRet = new List<classUDV_LL_Item>();
            classUDV_LL_Item cLL = null;

            // Follows next offsets until it reaches a negative one; a start of -1 gives an empty
            // list.
            while(lngAddr >= 0)
            {
                fsData.Position = lngAddr;

                cLL = new classUDV_LL_Item();
                // Values come back in the order LL_Write stored them, so the first string, written
                // from strHeadWord, lands in Filename, and strSpelling lands in WordSpelling.
                cLL.Filename = (string)formatter.Deserialize(fsData);
                cLL.WordSpelling = (string)formatter.Deserialize(fsData);
                cLL.WordType = (string)formatter.Deserialize(fsData);
                cLL.next = (long)formatter.Deserialize(fsData);         //next offset
                cRet.Add(cLL);
                lngAddr = cLL.next;
            }

            return cRet;
        }


        private static long LL_Write(classALLETO_AppendWordInfo cData) { return LL_Write(cData, -1); }
        private static long LL_Write(classALLETO_AppendWordInfo cData, long lngAddr_Prev)
        {
            // A null record writes nothing and returns -1, which callers store as no list.
            if (cData == null)
                return -1;

            // Each record is appended at the end of the data file, and its start offset is
            // returned for the leaf, or for the next record, to link to.
            long ret = fsData.Position = fsData.Length;
            formatter.Serialize(fsData, cData.strHeadWord);
            formatter.Serialize(fsData, cData.strSpelling);
            formatter.Serialize(fsData, cData.strWordType);
            formatter.Serialize(fsData, lngAddr_Prev);
            return ret;
        }
    }
}
