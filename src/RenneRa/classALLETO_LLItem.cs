/*
 * Stores the data entries that tree leaves point to, in a second file. Each record holds a link to
 * the next record, a Valid flag, the word, a filename and a one-byte word type. Entries for one
 * word form a singly linked chain: Append writes a record at the file's end, and linking it in
 * means rewriting the previous record's Next. A count-1 semaphore serializes each
 * seek-and-serialize on the shared stream, and a binder limits deserialization to five primitive
 * types.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Threading;
using System.Windows.Forms;



namespace RenneRa
{
    public class classALLETO_LLItem
    {

        private const string TT_Data_BaseFilename = "ALLETO.data";
        public static string Filename_Data
        {
            get
            {
                return WorkingDirectory + TT_Data_BaseFilename;
            }
        }

        private static string _strWorkingDirectory = @"c:\Focloir_Gaeilge_Bearla\";
        public static string WorkingDirectory
        {
            get
            {
                return _strWorkingDirectory;
            }

            // Separate from classALLETO_BinaryTree.WorkingDirectory, and read only when FS_Init
            // first opens the stream.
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
                        catch(Exception ex)
                        {
                            MessageBox.Show("error creating working directory \"" + value + "\" :" + ex.Message);
                        }
                    }
                    else _strWorkingDirectory = value;
                }
            }
            
        }

        /// <summary>
        /// Valid false marks an entry deleted; Next is the next record's address, or -1 at the end
        /// of the chain.
        /// </summary>
        public Boolean Valid = true;
        public long Next = -1;
        public string Filename = "01234567";
        public string Word = "";

        

        /// <summary>
        /// The address this record was read from or last written to; -1 for a record never stored.
        /// </summary>
        public long Addr = -1;

        /// <summary>
        /// The word type is held in one byte, the same width the file stores.
        /// </summary>
        private byte bytWordType = (byte)enuALLETO_WordType._num;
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
        public enuALLETO_WordType eWordType
        {
            get
            {
                return (enuALLETO_WordType)bytWordType;
            }
            set
            {
                bytWordType = (byte)value;
            }
        }

        private static FileStream fs = null;
        private static Semaphore semFS = new Semaphore(1, 1);

        private static BinaryFormatter formatter = new BinaryFormatter() { Binder = new classPrimitiveBinder() };

        public classALLETO_LLItem()
        {

        }

        public classALLETO_LLItem(string strFilename , string strWord, enuALLETO_WordType eWordType)
        {
            Filename = strFilename;
            Word = strWord;
            this.eWordType = eWordType;
        }
        public static void FS_Init()
        {
            semFS.WaitOne();
            if (fs == null)
            {
                if (File.Exists(formRenneRa.IOMap(Filename_Data)))
                    fs = new FileStream(Filename_Data, FileMode.Open);
                else fs = new FileStream(Filename_Data, FileMode.Create);
                
            }
            semFS.Release();
        }

        /// <summary>
        /// Requires FS_Init first; since records are only added at the end, the length is the next
        /// record's address.
        /// </summary>
        public static long NextAddress
        {
            get
            {
                return fs.Length;
            }
        }

        public static long Append(ref classALLETO_LLItem cData)
        {
            long lngAddr = NextAddress;
            Write(lngAddr, ref cData);
            return lngAddr;
        }
        /// <summary>
        /// Rewrites at cData.Addr, so the record must have been read or written before; a new
        /// record's Addr of -1 is a negative Position, which throws.
        /// </summary>
        public static void Write(ref classALLETO_LLItem cData)
        {
            Write(cData.Addr ,ref cData);
        }

        /// <summary>
        /// Sets cData.Addr to the target before writing. Next is stored as a 32-bit int, so chain
        /// addresses must stay within int range. Fixed-size fields let a record be rewritten in
        /// place while Word and Filename stay unchanged.
        /// </summary>
        public static void Write(long lngAddr, ref classALLETO_LLItem cData)
        {
            semFS.WaitOne();
            fs.Position = cData.Addr = lngAddr;
            formatter.Serialize(fs, (int)cData.Next);
            formatter.Serialize(fs, cData.Valid);
            formatter.Serialize(fs, cData.Word);
            formatter.Serialize(fs, cData.Filename);
            formatter.Serialize(fs, (byte)cData.eWordType);
            semFS.Release();
        }

        /// <summary>
        /// Returns null only for negative addresses. A failed deserialize is swallowed: fields read
        /// before the failure keep their values and the rest keep their defaults. A read at the end
        /// of the file therefore gives a record with Next -1, which ends any chain walk.
        /// </summary>
        public static classALLETO_LLItem Read(long lngAddr)
        {
            if (lngAddr < 0)
            {
                return null;
            }
            semFS.WaitOne();
            classALLETO_LLItem cData = new classALLETO_LLItem();
            fs.Position = cData.Addr = lngAddr;

            try
            {
                // Order must match Write: Next, Valid, Word, Filename, type byte.
                cData.Next = (int)formatter.Deserialize(fs);
                cData.Valid = (bool)formatter.Deserialize(fs);
                cData.Word = (string)formatter.Deserialize(fs);
                cData.Filename = (string)formatter.Deserialize(fs);
                cData.eWordType = (enuALLETO_WordType)((byte)formatter.Deserialize(fs));
                
            }
            catch (Exception)
            { }
            semFS.Release();
            return cData;
        }

    }

    // Only the plain value types stored in the data files may be read back
    internal class classPrimitiveBinder : SerializationBinder
    {
        /// <summary>
        /// Matches on the type name alone; any other name throws SerializationException, which the
        /// Read methods catch.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            switch (typeName)
            {
                case "System.Int64": return typeof(long);
                case "System.Int32": return typeof(int);
                case "System.Boolean": return typeof(bool);
                case "System.String": return typeof(string);
                case "System.Byte": return typeof(byte);
            }
            throw new SerializationException("type not allowed: " + typeName);
        }
    }
}
