using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

using StringLibrary;

namespace RenneRa
{
    /// <summary>
    /// A word index of the English entry files: a binary search tree of class_BinTree_Record, one
    /// per word, each leading a chain of class_LL_Record that names the files holding the word.
    /// Records refer to each other by their index in lstBinTree and lstLL; -1 means none.
    /// </summary>
    public class classBinTrees
    {
        public enum enuFileDataTypes { English, _num };

        public class classFileData
        {
            public int int_LL_RecordIndex_NextAvailable = 0;
        }

        public class classDictionary
        {
            public classFileData[] cFileData = new classFileData[(int)enuFileDataTypes._num];
            public List<class_BinTree_Record> lstBinTree = new List<class_BinTree_Record>();
            public List<class_LL_Record> lstLL = new List<class_LL_Record>();

            public classDictionary()
            {
                for (int i = 0; i < cFileData.Length; i++) cFileData[i] = new classFileData();
            }

            /// <summary>
            /// Indexes every word of the Heading and Definition of each file under the English
            /// folder: letter?\name.txt and altsub\name.txt.
            /// </summary>
            public void Build(string strDirectory_English)
            {
                string strDirectory_Mapped = formRenneRa.IOMap(strDirectory_English);
                if (!Directory.Exists(strDirectory_Mapped)) return;
                foreach (string strDirectory in Directory.GetDirectories(strDirectory_Mapped))
                    foreach (string strFile in Directory.GetFiles(strDirectory, "*.txt"))
                    {
                        string strFilename = Path.GetFileNameWithoutExtension(strFile);
                        classEnglishFileContent cContent = new classEnglishFileContent(strDirectory_English, strFilename);
                        foreach (string strWord in Words(cContent.Heading + " " + cContent.Definition))
                            Insert(strWord, strFilename, cContent.Heading ?? strFilename);
                    }
            }

            /// <summary>
            /// Lower case, without fadas, split at everything that is not a letter or a digit.
            /// </summary>
            public static List<string> Words(string strText)
            {
                return Regex.Split(classStringLibrary.Deaccent(strText.ToLower()), @"[^\p{L}\p{N}]+").Where(strWord => strWord.Length > 0).Distinct().ToList();
            }

            private void Insert(string strWord, string strFilename, string strHeading)
            {
                int intRecord = Find(strWord, true);
                class_BinTree_Record cRecord = lstBinTree[intRecord];
                classDictionary cDictionary = this;
                class_LL_Record cLL = new class_LL_Record(ref cDictionary, enuFileDataTypes.English);
                cFileData[(int)enuFileDataTypes.English].int_LL_RecordIndex_NextAvailable++;
                cLL.filename = strFilename;
                cLL.strHeading = strHeading;
                cLL.next = cRecord.LL;
                lstLL.Add(cLL);
                cRecord.LL = cLL.intMyIndex;
            }

            /// <summary>
            /// The index of the word's record; -1 when it is missing, unless bolAdd adds it.
            /// </summary>
            private int Find(string strWord, bool bolAdd)
            {
                int intParent = -1, intCompare = 0;
                for (int intRecord = lstBinTree.Count > 0 ? 0 : -1; intRecord >= 0; )
                {
                    intCompare = string.CompareOrdinal(strWord, lstBinTree[intRecord].strWord);
                    if (intCompare == 0) return intRecord;
                    intParent = intRecord;
                    intRecord = intCompare < 0 ? lstBinTree[intRecord].left : lstBinTree[intRecord].right;
                }
                if (!bolAdd) return -1;
                lstBinTree.Add(new class_BinTree_Record() { strWord = strWord, LL = -1 });
                if (intParent >= 0 && intCompare < 0) lstBinTree[intParent].left = lstBinTree.Count - 1;
                else if (intParent >= 0) lstBinTree[intParent].right = lstBinTree.Count - 1;
                return lstBinTree.Count - 1;
            }

            /// <summary>
            /// The files that hold every one of the words, in order of heading; none for no words.
            /// </summary>
            public List<class_LL_Record> Search(List<string> lstWords)
            {
                List<class_LL_Record> lstResults = null;
                foreach (string strWord in lstWords)
                {
                    List<class_LL_Record> lstFiles = new List<class_LL_Record>();
                    int intRecord = Find(strWord, false);
                    for (int intLL = intRecord < 0 ? -1 : lstBinTree[intRecord].LL; intLL >= 0; intLL = lstLL[intLL].next)
                        lstFiles.Add(lstLL[intLL]);
                    lstResults = lstResults == null ? lstFiles : lstResults.Where(cLL => lstFiles.Any(cFile => cFile.filename == cLL.filename)).ToList();
                }
                return (lstResults ?? new List<class_LL_Record>()).OrderBy(cLL => cLL.strHeading).ToList();
            }
        }
    }
}
