/*
 * Window contract taking caret line, column and visible lines; exposes ToLanguage and IsReady.
 */
using System.Windows.Forms;

namespace WebUtils
{
    public interface IUIMisc : IWin32Window
    {
        void SynchronizeText(int line, int col, int firstVisibleLine, int lastVisibleLine);

        string ToLanguage { get; }
        bool IsReady { get; }
    }
}
