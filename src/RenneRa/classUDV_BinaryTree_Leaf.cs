/*
 * Plain records for the variant store: a tree leaf holding file offsets of its children and its
 * word list, and a list item chained through next. A value of -1 means no link.
 */
namespace RenneRa
{
    public class classUDV_BinaryTree_Leaf
    {
        public long left    = -1;
        public long right   = -1;
        public long data    = -1;       //This is a link to the LL of vairants and filenames
        public string strBracket = "";
        /// <summary>
        /// Where the leaf sits in the tree file; this field is not written with the leaf.
        /// </summary>
        public long address = -1;

        public classUDV_BinaryTree_Leaf() { }
        public classUDV_BinaryTree_Leaf(string strBracket) { this.strBracket = strBracket; }
    }

    public class classUDV_LL_Item
    {
        public long next = -1;

        public string WordSpelling    = "";
        public string WordType    = "";
        public string Filename = "";

        public classUDV_LL_Item() { }
        public classUDV_LL_Item(string strWordSpelling, string strWordType, string strFilename) { WordSpelling = strWordSpelling; WordType = strWordType; Filename = strFilename; }
    }
}
