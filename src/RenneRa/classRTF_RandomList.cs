/*
 * Keeps a file of names in shuffled order and hands them out one at a time. The file starts with a
 * header at offset 0 holding the highest record index. Records follow from byte 256 in fixed slots
 * whose width Size measures once by serializing a 100-character string, so record n sits at 256 +
 * n × Size. When the file is missing, Init gathers the file names from the source directory's
 * subdirectories, writes them in random order and saves the header; otherwise it loads the header.
 * Next reads records from the highest index down to 0 and lowers the in-memory count, which
 * reaches the header only through Index_Save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

using StringLibrary;

namespace RenneRa
{
    public class classRTF_RandomList
    {
        const int intStandardFilename_Size = 25;

        private static BinaryFormatter formatter          = new BinaryFormatter();
        private static FileStream      fs                 = null;
        private static Random          rnd                = new Random();
        const          long            lngAddr_Start      = 256;
        private static long            lngSize            = -1;
        /// <summary>
        /// Highest record index still to hand out; -1 means none, and Max treats a negative value
        /// as not yet loaded.
        /// </summary>
        private static int             intMax             = -1;  //No valid index is -1

        private static string Filename { get { return Directory.GetCurrentDirectory() + "\\BuildTreeWordList.rnd"; } }
        /// <summary>
        /// Max-- reads through the getter and writes back one less, so with intMax at 2 successive
        /// calls return records 2, 1 and 0, then "".
        /// </summary>
        public static string Next()
        {
            if (fs == null)
                Init();

            // Negative once record 0 has been handed out.
            if (intMax < 0)
                return "";
            else
                return Read(Max--);
        }
        public static string Read(int intIndex)
        {
            fs.Position = Address(intIndex);
            return (string)formatter.Deserialize(fs);
        }
        private static void Write(int intIndex, string strFilename)
        {
            fs.Position = Address(intIndex);
            System.Diagnostics.Debug.Print(fs.Position.ToString());
            formatter.Serialize(fs, strFilename);
        }
        private static long Address(int intIndex) { return lngAddr_Start + intIndex * Size; }

        public static long Size
        {
            get
            {
                // Measured once and cached: a string of 100 spaces is serialized to a scratch file
                // in the working directory, and its byte length becomes the slot width, so a name
                // of up to 100 single-byte characters fits in one slot.
                if (lngSize < 0)
                {
                    int intTemp = 0;
                    string strFilename = classALLETO_LLItem.WorkingDirectory + "tempShabangoobledeedo" + intTemp.ToString() + ".tmp";
                    while (File.Exists(formRenneRa.IOMap(strFilename)))
                        strFilename = classALLETO_LLItem.WorkingDirectory + "temp" + (++intTemp).ToString() + ".tmp";

                    using (FileStream stream = new FileStream(strFilename, FileMode.Create))
                    {
                        BinaryFormatter formatter = new BinaryFormatter();
                        formatter.Serialize(stream, "".PadRight(100, ' '));
                        lngSize = stream.Length;
                    }

                    File.Delete(formRenneRa.IOMap(strFilename));
                }

                return lngSize;
            }
        }

        public static int Max { get
            {
                //intIndex of largest entry
                if (intMax < 0)
                {
                    fs.Position = 0;
                    intMax = (int)formatter.Deserialize(fs);
                }
                return intMax;
            }
            set { intMax = value; } }

        public static void Index_Reset()
        {
            Init();
            if (fs != null)
            {
                // Floor division gives the highest index when the last record is shorter than a
                // slot. With three records the length is 256 + 2 × Size plus less than a slot,
                // which gives 2.
                intMax = (int)((fs.Length - lngAddr_Start) / Size);
                Index_Save();
            }
        }
        /// <summary>
        /// If the file is not open this opens it first, then computes the count again. The last
        /// record is shorter than a slot and still counts.
        /// </summary>
        public static int NumEntries { get { if (fs != null) return (int)((fs.Length - lngAddr_Start + Size - 1) / Size); else { Init(); return NumEntries; } } }

        //Index determines the number of records.
        //It keeps a count of the number
        public static void Index_Save()
        {
            if (fs != null)
            {
                fs.Position = 0;
                formatter.Serialize(fs, intMax);
            }
        }
        public static void Index_Load()
        {
            if (fs != null)
            {
                fs.Position = 0;
                intMax = (int)formatter.Deserialize(fs);
            }
        }

        private static void Init()
        {
            if (fs == null)
            {
                if (File.Exists(formRenneRa.IOMap(Filename)))
                {
                    fs = new FileStream(Filename, FileMode.Open);
                    Index_Load();
                }
                else
                {
                    fs = new FileStream(Filename, FileMode.Create);
                    Build();
                    Index_Save();
                }
            }
        }
        private static void Append(string strFilename)
        {
            strFilename = strFilename.Substring(strDirectory_Source.Length + 1).Replace(@".html", "");
            strFilename = strFilename.PadRight(intStandardFilename_Size, ' ');

            if (fs.Length < lngAddr_Start) fs.Position = lngAddr_Start; else fs.Position = fs.Length;
            System.Diagnostics.Debug.Print(fs.Position.ToString());
            formatter.Serialize(fs, strFilename);
        }
        private static string strDirectory_Source { get { return formRenneRa.strDirectory_Source; } }

        private static void Build()
        {
            if (!Directory.Exists(formRenneRa.IOMap(strDirectory_Source)))
                Directory.CreateDirectory(formRenneRa.IOMap(strDirectory_Source));

            // Only the immediate subdirectories are scanned, each for its own files, and files
            // lying directly in the source directory are not included. The sort order does not
            // survive the shuffle below.
            List<string> lstDir = Directory.GetDirectories(formRenneRa.IOMap(strDirectory_Source)).ToList();
            lstDir = lstDir.OrderBy(strDirectory => strDirectory, new Compare_Alphabetical()).ToList();
            var lstFiles = new List<string>();

            while (lstDir.Count > 0)
            {
                lstFiles.AddRange(Directory.GetFiles(lstDir[0]));
                lstDir.RemoveAt(0);
            }

            // Set before writing so that the header saved after Build holds count − 1; with no
            // files this is -1, and Next then returns "".
            Max = lstFiles.Count - 1;
            int intRndIndex = 0;
            while(lstFiles.Count > 0)
            {
                // NextDouble is below 1, so i falls in 0 … Count − 1; for example, Count 4 and 0.6
                // give 2. Each pick is removed, so every file is written exactly once.
                int i = (int)(rnd.NextDouble() * lstFiles.Count);
                string strFilename = lstFiles[i];
                // Drops the source directory and its separator from the front and removes ".html",
                // so each record holds a short relative name.
                strFilename = strFilename.Substring(strDirectory_Source.Length + 1).Replace(@".html", "");
                lstFiles.RemoveAt(i);

                Write(intRndIndex++, strFilename);
            }
        }
    }
}
