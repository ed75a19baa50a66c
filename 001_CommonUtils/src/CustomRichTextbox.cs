/*
 * Extends RichTextBox to draw a half-transparent caption, set through OverlayedText, across the
 * lower half of its client area after every WM_PAINT, and to report caret moves to the hosting
 * form when that form implements IUIMisc. When the selection collapses to a caret and the form
 * reports IsReady, UpdateCaretPos passes the line, the column and the first visible line to
 * SynchronizeText, but only when the line has changed. A window handle is wrapped lazily in
 * _hrTxtTranslated and shared by FirstVisibleLine and UpdateCaretPos. Selection changes, vertical
 * scrolls and text that loses lines call Invalidate, so the caption is drawn again over freshly
 * painted text.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace CommonUtils
{
    public class CustomRichTextBox : RichTextBox
    {
        #region EditMessages enum
        /// <summary>
        /// Many of the needed Edit-Class messages are not 
        /// included in the .NET Framework, though they can 
        /// be found in the C header files.
        /// </summary>
        public enum EditMessages
        {
            /// <summary>
            /// Sent as the Msg argument of SendMessage; this class itself sends only EM_LINEINDEX
            /// and EM_FIRSTVISIBLELINE.
            /// </summary>
            EM_LINEINDEX = 187,
            EM_LINEFROMCHAR = 193,
            EM_FIRSTVISIBLELINE = 206,
            EM_CharFromPos = 215,
            EM_LINESCROLL = 182,
            EM_GETLINECOUNT = 186,
            EM_PosFromChar = 1062
        }
        #endregion

        #region API declarations
        //API sendmessage for getting line and FirstVisibleLine with a reference of a handle as param
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessage(HandleRef hWnd, EditMessages Msg, IntPtr wParam, IntPtr lParam);

        //GetDC for overLayedText
        [DllImport("user32", EntryPoint = "GetDC")]
        
        static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("user32", EntryPoint = "ReleaseDC")]
        static extern int ReleaseDC(IntPtr hWnd, IntPtr hdc);
        #endregion

        #region API wrappers for WM messages
        /// <summary>
        /// WndProc acts only on WM_PAINT; the WM_NCPAINT and WM_NCACTIVATE cases add nothing to the
        /// base handling.
        /// </summary>
        const int WM_PAINT = 0x000F;
        const int WM_NCPAINT = 0x00000085;
        const int WM_ACTIVATE = 0x0006;
        const int WM_NCACTIVATE = 0x0086;
        #endregion

        [DllImport("user32.dll")]
        static extern bool LockWindowUpdate(IntPtr hWndLock);

        #region private fields
        SolidBrush _semiTransBrush;
        Font _fontOverlay;
        StringFormat _strformat;
        /// <summary>
        /// A default HandleRef holds a zero handle, which FirstVisibleLine and UpdateCaretPos read
        /// as "not yet wrapped" and then fill from Handle.
        /// </summary>
        HandleRef _hrTxtTranslated;
        string _overlayedText = null;
        #endregion

        #region private properties
        /// <summary>
        /// Looked up again on every access through FindForm; null when the control sits on no form
        /// or the form does not implement IUIMisc.
        /// </summary>
        private IUIMisc ParentForm
        {
            get { return this.FindForm() as IUIMisc; }
        } 

        #endregion

        #region constructor
        public CustomRichTextBox()
            : base()
        {
            // Opaque together with AllPaintingInWmPaint stops the background from being erased in
            // a separate message, so all drawing happens in WM_PAINT, where the overlay is added.
            SetStyle(ControlStyles.Opaque | ControlStyles.AllPaintingInWmPaint /* don't allow the background message to be passed */ | ControlStyles.DoubleBuffer, true);

            // Alpha 128 of 255 makes the caption about half transparent over the text beneath it.
            _semiTransBrush = new SolidBrush(Color.FromArgb(128, 128, 0, 0));
            // Sized once from the control's font at construction, at twice its size, e.g. 9pt
            // becomes 18pt; a later change of Font does not resize it.
            _fontOverlay = new Font(this.Font.FontFamily, 2.0f * this.Font.Size);
            _strformat = new StringFormat(StringFormatFlags.NoClip);
            _strformat.Alignment = StringAlignment.Center;
        } 

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _semiTransBrush.Dispose();
                _fontOverlay.Dispose();
                _strformat.Dispose();
            }
            base.Dispose(disposing);
        }

        ~CustomRichTextBox()
        {
            _semiTransBrush.Dispose();
        } 
        #endregion

        #region event overrides
        protected override void OnSelectionChanged(EventArgs e)
        {
            base.OnSelectionChanged(e);

            // The caret position is reported only when nothing is selected, so dragging out a
            // selection sends nothing; Invalidate below still runs so the overlay is redrawn.
            if (!(ParentForm == null) && SelectionLength == 0 && ParentForm.IsReady)
            {
                UpdateCaretPos();
            }

            Invalidate();
        } 
        #endregion

        #region methods
        internal int FirstVisibleLine()
        {
            if (HandleRef.ToIntPtr(_hrTxtTranslated) == IntPtr.Zero)
            {
                _hrTxtTranslated = new HandleRef(this, this.Handle);
            }

            return (int)SendMessage(_hrTxtTranslated, EditMessages.EM_FIRSTVISIBLELINE, IntPtr.Zero, IntPtr.Zero);
        }

        internal int LastVisibleLine()
        {
            int firstVisibleLine = FirstVisibleLine();
            int lastVisibleLine = firstVisibleLine + this.Height / this.Font.Height;

            if (lastVisibleLine > this.Lines.Length || lastVisibleLine == 0)
                lastVisibleLine = this.Lines.Length;

            return lastVisibleLine;
        }
        #endregion


        #region interface implementation
        /// <summary>
        /// -1 is never a real line index, so the first UpdateCaretPos call always reports.
        /// </summary>
        int _prevLine = -1;
        int _lineCount = -1;
        internal void UpdateCaretPos()
        {
            try
            {
                int currentLine;
                int charNumber;

                int start = this.SelectionStart;
                currentLine = this.GetLineFromCharIndex(start);
                // Moves within the same line return here, so a column change alone is not sent to
                // the form.
                if (_prevLine == currentLine)
                    return;
                _prevLine = currentLine;

                if (HandleRef.ToIntPtr(_hrTxtTranslated) == IntPtr.Zero)
                {
                    _hrTxtTranslated = new HandleRef(this, this.Handle);
                }

                // EM_LINEINDEX with -1 gives the character index where the caret's line starts;
                // e.g. caret at 57 on a line starting at 50 gives column 7.
                charNumber = start - (int)SendMessage(_hrTxtTranslated, EditMessages.EM_LINEINDEX, new IntPtr(-1), IntPtr.Zero);
                int topVisible = (int)SendMessage(_hrTxtTranslated, EditMessages.EM_FIRSTVISIBLELINE, IntPtr.Zero, IntPtr.Zero);
                int bottomVisible = topVisible + (this.Height) / this.Font.Height;
                
                ParentForm.SynchronizeText(currentLine, charNumber, topVisible);
            }
            catch
            {
                // By this point _prevLine already holds the new line, so the same line is not
                // reported again until the caret leaves it.
                Console.Beep();
            }
        }
        /// <summary>
        /// Write-only; the new text shows on the next paint, as setting it does not invalidate.
        /// </summary>
        public string OverlayedText
        {
            set { _overlayedText = value; }
        }

        /// <summary>
        /// Draws through a device context taken from the window after the base control has painted;
        /// e.g. a 400x200 client area gets a rectangle from (0,100) of size 400x100 with the text
        /// centred horizontally.
        /// </summary>
        private void PaintOverlayedLanguage()
        {
            if (DesignMode) return;

            if (ParentForm == null) return;

            IntPtr hDC = IntPtr.Zero;

            // Every handle GetDC returns here is given back by ReleaseDC in the finally block.
            hDC = GetDC(this.Handle);
            if (hDC == IntPtr.Zero) return;

            Graphics gphx = null;
            
            try
            {
                gphx = Graphics.FromHdc(hDC);
                if (gphx == null) return;

                StringFormat _strformat = new StringFormat(StringFormatFlags.NoClip);
                _strformat.Alignment = StringAlignment.Center;

                gphx.DrawString(_overlayedText, _fontOverlay, _semiTransBrush,
                    new RectangleF(new PointF(ClientRectangle.X, ClientRectangle.Y + ClientRectangle.Height / 2), new SizeF(ClientRectangle.Width, ClientRectangle.Height / 2)), _strformat);
                _strformat.Dispose();
            }
            finally
            {
                if (gphx != null) gphx.Dispose();
                ReleaseDC(this.Handle, hDC);
            }
        } 
        #endregion

        /// <summary>
        /// Repaints only when the line count drops, so the rows freed by removed lines are cleared;
        /// _lineCount starts at -1, so the first change just records the count.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (this.Lines.Length < _lineCount)
                this.Invalidate();
            _lineCount = this.Lines.Length;
        }

        /// <summary>
        /// The overlay stays at a fixed client position, so each scroll needs a repaint to draw it
        /// again over the moved text.
        /// </summary>
        protected override void OnVScroll(EventArgs e)
        {
            base.OnVScroll(e);
            this.Invalidate();
        }


        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
        }

        /// <summary>
        /// base.WndProc runs first so the overlay lands on top of the text the control has just
        /// painted.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);

            switch (m.Msg)
            {
                case WM_PAINT:
                    PaintOverlayedLanguage();
                    break;
                case WM_NCPAINT:
                    break;
                case WM_NCACTIVATE:
                    break;
            }
        }
    }
}
