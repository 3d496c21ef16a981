/*
 * A Label that acts as a button. Hovering swaps between an idle and a highlight image when both
 * are set, and otherwise between idle and highlight colour pairs. A click can flip the toggled
 * state, which raises a callback, and can step the text through a list. setColors picks one of
 * four colour sets from Toggled and Highlight. Only the enter and leave handlers call it, so
 * colours change only on hover transitions.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ObdeRen
{
    public class classLabelButton : Label
    {
        /// <summary>
        /// Remembered so that the eventHandler_Click setter can detach it from Click before
        /// attaching a replacement.
        /// </summary>
        EventHandler _eventHandler_Click = null;

        //------------------------------
        

        int intTextCounter = 0;
        /// <summary>
        /// The texts that clicks cycle through; intTextCounter is the index of the one shown.
        /// </summary>
        List<string> _lstText = new List<string>();

        //--------------------------
        Color clrForecolor_Idle = Color.Black;
        Color clrForecolor_Highlight = Color.White;

        Color clrBackcolor_Idle = Color.White;
        public Color clrBackcolor_Highlight = Color.Black;

        //---------------------------
        //when the label is toggled

        Color clrForeColor_Toggled_Idle = Color.Black;
        Color clrForeColor_Toggled_Highlight = Color.White;
            
        Color clrBackColor_Toggled_Idle = Color.White;
        public Color clrBackColor_Toggled_Highlight = Color.Black;

        //-----------------------------

        bool bolCanBeToggled = false;
        bool bolToggled = false;

        /// <summary>
        /// Called by the Toggled setter only when the value actually changes.
        /// </summary>
        public EventHandler eToggleChanged_Event = null;

        /// <summary>
        /// Wires the hover and click handlers once, and nothing here unsubscribes them.
        /// </summary>
        public classLabelButton()
        {
            this.MouseEnter += new EventHandler(ClassLabelButton_MouseEnter);
            this.MouseLeave += new EventHandler(ClassLabelButton_MouseLeave);

            this.MouseClick += new MouseEventHandler(ClassLabelButton_MouseClick);
        }

        public List<string> lstText
        {
            get { return _lstText; }
            set 
            { 
                // Setting the list shows its first entry, and the next click the second.
                _lstText = value;
                intTextCounter = 0;
                if (_lstText.Count > 0)
                    this.Text = _lstText[0];
            }
        }

        //------------------
        public Color Forecolor_Idle
        {
            get { return clrForecolor_Idle; }
            set { clrForecolor_Idle = value;  }
        }
        //------------------
        public Color Forecolor_Highlight
        {
            get { return clrForecolor_Highlight; }
            set { clrForecolor_Highlight = value; }
        }
        //------------------
        public Color Backcolor_Idle
        {
            get { return clrBackcolor_Idle; }
            set { clrBackcolor_Idle = value;}
        }
   
        public Color Backcolor_Highlight
        {
            get { return clrBackcolor_Highlight; }
            set { clrBackcolor_Highlight = value;}
        }

        //----------
        public Color ForeColor_Toggled_Idle
        {
            get { return clrForeColor_Toggled_Idle; }
            set { clrForeColor_Toggled_Idle = value; }
        }
        //------------------
        public Color ForeColor_Toggled_Highlight
        {
            get { return clrForeColor_Toggled_Highlight; }
            set { clrForeColor_Toggled_Highlight = value; }
        }
        //------------------
        public Color BackColor_Toggled_Idle
        {
            get { return clrBackColor_Toggled_Idle; }
            set { clrBackColor_Toggled_Idle = value; }
        }
        //------------------
        public Color BackColor_Toggled_Highlight
        {
            get { return clrBackColor_Toggled_Highlight; }
            set { clrBackColor_Toggled_Highlight = value; }
        }

        //---------------------

        public bool CanBeToggled
        {
            get { return bolCanBeToggled; }
            set { bolCanBeToggled = value; }
        }

        public bool Toggled
        {
            get { return bolToggled; }
            set 
            { 
                // Assigning the current value raises nothing. Toggle always flips the value, so
                // each call reaches the event check.
                if(bolToggled!=value)
                {
                    bolToggled = value;
                    if(eToggleChanged_Event!=null)
                        eToggleChanged_Event(this, new EventArgs());
                }
            }
        }

        public void Toggle()
        {
            Toggled = !Toggled;
        }

        //---------------
        bool _bolHighlight = false;

        /// <summary>
        /// Set by the mouse enter and leave handlers and read by setColors to choose the highlight
        /// or idle colour.
        /// </summary>
        bool Highlight
        {
            get { return _bolHighlight; }
            set {_bolHighlight = value;}
        }


        Image _img_Idle = null;
        public Image img_Idle
        {
            get { return _img_Idle; }
            set
            {
                if (_img_Idle != value)
                {
                    _img_Idle = value;
                    // AutoSize is turned off whenever an image is assigned, because the hover
                    // handlers size the label to the image. The image assigned last decides it.
                    this.AutoSize = (_img_Idle == null);

                }
            }
        }

        Image _img_Highlight = null;
        public Image img_Highlight
        {
            get { return _img_Highlight; }
            set
            {
                if (_img_Highlight != value)
                {
                    _img_Highlight = value;
                    this.AutoSize = (_img_Highlight == null);
                }
            }
        }
        //-----------------
        public EventHandler eventHandler_Click
        {
            get { return _eventHandler_Click;}
            set 
            {
                if (_eventHandler_Click != value)
                {
                    // The old handler is removed before the new one is added, so only one stays
                    // attached; removing a null delegate does nothing.
                    this.Click -= _eventHandler_Click;
                    _eventHandler_Click = value;
                    this.Click += _eventHandler_Click;
                }
            }
        }
        //-------------------


        //------------------
        private void ClassLabelButton_MouseLeave(object sender, EventArgs e)
        {
            Highlight = false;
            // Images are swapped only when both are set; otherwise the colour pairs are used.
            if (img_Highlight != null && img_Idle != null)
            {
                this.Image = img_Idle;
                this.Size = img_Idle.Size;
            }
            else
            {
               setColors();

            }
        }

        private void ClassLabelButton_MouseEnter(object sender, EventArgs e)
        {

            Highlight = true;
            if (img_Highlight != null && img_Idle!=null)
            {
                this.Image = img_Highlight;
                this.Size = img_Highlight.Size;
            }
            else
            {

             setColors();
            }

        }

        private void setColors()
        {
            // Toggled picks the toggled or plain pair of colours, and Highlight picks idle or
            // highlight within that pair.
            if (Toggled)
            {
                this.ForeColor = Highlight ? ForeColor_Toggled_Highlight : ForeColor_Toggled_Idle;
                this.BackColor = Highlight ? BackColor_Toggled_Highlight : BackColor_Toggled_Idle;
            }
            else 
            {
                this.ForeColor = Highlight ? Forecolor_Highlight : Forecolor_Idle;
                this.BackColor = Highlight ? Backcolor_Highlight : Backcolor_Idle;
            }
        }

    private void ClassLabelButton_MouseClick(object sender, MouseEventArgs e) 
    {
            // Toggling happens before the text advances. Colours are not reapplied here, so the
            // new Toggled state shows only on the next enter or leave.
            if (CanBeToggled)
                Toggle();
            
            // The counter wraps with a modulo: with three entries, a counter of 2 becomes (2 + 1)
            // % 3 = 0, back to the first text.
            if (lstText.Count > 0)
            {
                //jump to the next position in the list
                intTextCounter = (intTextCounter + 1) % lstText.Count;
                //change the text
                this.Text = lstText[intTextCounter];
            }

        }


    }//class
}//namespace
