/*
 * Object kinds numbered 0 to 17, Button through UserDefined; _num, at 18, equals their count, so
 * any member added before it moves _num.
 */
using System.Windows.Forms;

namespace SPObjects
{
    public enum enuSweepPrune_ObjectType
    {
        Button = 0,
        ButtonControl,
        CheckBox,
        CheckedListBox,
        ComboBox,
        getPoint,
        getRectangle,
        getSize,
        GroupBox,
        Label,
        ListBox,
        numericUpDown,
        Panel,
        PictureBox,
        ProgressBar,
        TextBox,
        TrackBar,
        UserDefined,
        _num
    };
}
