using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;

namespace WebUtils
{
    public class CustomRichTextBox : RichTextBox
    {
        SolidBrush _watermarkBrush;
        Font _font;
        StringFormat _stringFormat;
        HandleRef m_svHandle;

        [DllImport("user32", CharSet = CharSet.Auto)]
        private static extern IntPtr GetDC(IntPtr hdc);

        [DllImport("user32", CharSet = CharSet.Auto)]
        private static extern int ReleaseDC(IntPtr hdc, IntPtr hdcRelease);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessage(HandleRef hWnd, EditMessages Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern bool LockWindowUpdate(IntPtr Handle);

        public enum EditMessages
        {
            EM_GETLINECOUNT = 0xba,    // Gets Line count
            EM_LINEINDEX = 0xbb,    // gets char position of the first char of a line
            EM_LINEFROMCHAR = 0xc1,    // gets line from char position
            EM_CharFromPos = 0xd7,    // gets char position of mouse pointer
            EM_PosFromChar = 0x426,   // Get location of character from character index, 
            EM_FIRSTVISIBLELINE = 0xce,
            EM_LINESCROLL = 0XB6
        }

        int _lines = -1;

        public CustomRichTextBox()
        {
            // determine when the control's background needs to be repainted
            this.SetStyle(ControlStyles.Opaque | ControlStyles.AllPaintingInWmPaint, true);

            // double buffer the control's display to avoid flicker
            this.SetStyle(ControlStyles.DoubleBuffer, true);

            // create the font that will be displayed and scaled it up
            _font = new Font(this.Font.FontFamily, 2 * this.Font.Size);

            // create the string format that will center the text
            _stringFormat = new StringFormat(StringFormatFlags.NoClip);
            _stringFormat.Alignment = StringAlignment.Center;

            _watermarkBrush = new SolidBrush(Color.FromArgb(128, Color.Maroon));
         }

        private IUIMisc FindUIMisc()
        {
            return this.FindForm() as IUIMisc;
        }

        /// <summary>
        /// The brush, the font and the string format are released with the control; the brush
        /// otherwise from the finalizer.
        /// </summary>
        ~CustomRichTextBox()
        {
            _watermarkBrush.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _watermarkBrush.Dispose();
                _font.Dispose();
                _stringFormat.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnSelectionChanged(EventArgs e)
        {
            base.OnSelectionChanged(e);
            // Only a collapsed caret is reported, and only when the hosting form implements
            // IUIMisc and says it is ready.
            if (this.FindUIMisc() != null && this.SelectionLength == 0 && this.FindUIMisc().IsReady)
                SynchronizeText();
            // Repaints on every selection change so the watermark is redrawn over the new text.
            Invalidate();
        }

        internal int FirstVisibleLine()
        {
            if (m_svHandle.Handle == IntPtr.Zero)
            {
                m_svHandle = new HandleRef(this, this.Handle);
            }
            // EM_FIRSTVISIBLELINE returns a zero-based line index; the handle is cached on first
            // use, so the window handle is created here if it does not exist yet.
            return (int)SendMessage(m_svHandle, EditMessages.EM_FIRSTVISIBLELINE, IntPtr.Zero, IntPtr.Zero);
        }

        internal int LastVisibleLine()
        {
            int iTopVisTextline = this.FirstVisibleLine();
            // Estimates the last line from control height over font height, e.g. a 150 pixel box
            // with a 15 pixel font gives first line plus 10. Lines with differing fonts or
            // wrapping make this approximate.
            int iLastVisTextline = iTopVisTextline + (this.Height / this.Font.Height);

            // Clamped to the line count, and a result of 0 is also replaced by the line count, so
            // an empty box gives 0.
            if ((iLastVisTextline > this.Lines.Length) || (iLastVisTextline == 0))
            {
                iLastVisTextline = this.Lines.Length;
            }

            return iLastVisTextline;
        }

        internal void SynchronizeText()
        {
            try
            {
                int cursorPos = this.SelectionStart;
                int iLine = this.GetLineFromCharIndex(cursorPos);
                if (m_svHandle.Handle == IntPtr.Zero)
                {
                    m_svHandle = new HandleRef(this, this.Handle);
                }
                // A wParam of -1 asks for the start of the line holding the caret, so subtracting
                // it gives the zero-based column, e.g. caret 57 on a line starting at 50 gives 7.
                int offset = cursorPos - (int)SendMessage(m_svHandle, EditMessages.EM_LINEINDEX, new IntPtr(-1), IntPtr.Zero); // offset in line
                int iTopVisTextline = (int)SendMessage(m_svHandle, EditMessages.EM_FIRSTVISIBLELINE, IntPtr.Zero, IntPtr.Zero);
                // Same estimate as LastVisibleLine, repeated here with the handle already cached.
                int iLastVisTextline = iTopVisTextline + (this.Height / this.Font.Height);
                if ((iLastVisTextline > this.Lines.Length) || (iLastVisTextline == 0))
                {
                    iLastVisTextline = this.Lines.Length;
                }
                // Reports line, column, first and last visible line to the host form, in that
                // order.
                FindUIMisc().SynchronizeText(iLine, offset, iTopVisTextline, iLastVisTextline);
            }
            catch
            {
                // Any failure while reporting is swallowed; the only sign is an audible beep.
                Console.Beep();
            }
        }

        private void DoPaint()
        {
            // Skipped in the designer and when the form is not an IUIMisc host, since ToLanguage
            // comes from the host.
            if(this.DesignMode || FindUIMisc()==null)
                    return;

            // if there is no window yet, cut short
            if (!IsHandleCreated)
                return;

            // delcare graphics object at this scope so it can be disposed
            Graphics graphics = null;

            try
            {
                // create a graphics instance so we can use high level functions
                // Graphics of the window itself, where user32's GetDC is not to be had (Mono).
                graphics = Graphics.FromHwnd(this.Handle);
                if (graphics == null)
                    return;

                StringFormat stringFormat = new StringFormat(StringFormatFlags.NoClip);
                stringFormat.Alignment = StringAlignment.Center;
                // draw the string in the bottom half of the control
                graphics.DrawString(FindUIMisc().ToLanguage + " Ready to Translate.", _font, _watermarkBrush, new RectangleF(new Point(this.ClientRectangle.X, this.ClientRectangle.Y + (this.ClientRectangle.Height / 2)), new SizeF(this.ClientRectangle.Width, this.ClientRectangle.Height / 2)), stringFormat);
                stringFormat.Dispose();
            }
            finally
            {
                if (graphics != null)
                {
                    graphics.Dispose();
                }
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            // Only shrinking text forces a repaint, so leftover watermark pixels from removed
            // lines are cleared.
            if (this.Lines.Length < _lines)
                Invalidate();
            // Starts at -1, so the first change never triggers this repaint.
            _lines = this.Lines.Length;
        }

        protected override void OnVScroll(EventArgs e)
        {
            base.OnVScroll(e);
            // Scrolling moves text under a fixed watermark, so the whole control is repainted.
            Invalidate();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
        }

        protected override void WndProc(ref Message m)
        {
            // Base handling runs first so the watermark is drawn after the control's own WM_PAINT.
            base.WndProc(ref m);

            switch (m.Msg)
            {
                // the watermark is painted after all other control painting
                case 0xF: // WM_PAINT
                    DoPaint();
                    break;
                default:
                    break;
            }
        }
    }
}
