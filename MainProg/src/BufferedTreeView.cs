/*
 * A tree view that turns on the native double-buffer extended style once its window handle exists,
 * before the base handler runs.
 */
using System;
using System.Windows.Forms;

namespace MainProg
{
    class BufferedTreeView : TreeView
    {
        const int TVM_SETEXTENDEDSTYLE = 0x0000112C;
        const int TVM_GETEXTENDEDSTYLE = 0x0000112D;
        const int TVS_EX_DOUBLEBUFFER = 0x0004;

        protected override void OnHandleCreated(EventArgs e)
        {
            // wParam is the mask of style bits to change and lParam holds their new values, so
            // only the double-buffer bit is set.
            NativeMethods.SendMessage(Handle, TVM_SETEXTENDEDSTYLE, (IntPtr)TVS_EX_DOUBLEBUFFER, (IntPtr)TVS_EX_DOUBLEBUFFER);
            base.OnHandleCreated(e);
        }
    }
}
