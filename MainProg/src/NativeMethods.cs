using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace MainProg
{

    [Localizable(false)]
    internal static class NativeMethods
    {
        [DllImport("user32.dll")]
        internal static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wp, IntPtr lp);

        /// <summary>
        /// Lets a windowed process write to the console that started it. Dispose sends Enter so the
        /// console prompt comes back after output.
        /// </summary>
        public class GuiConsoleWriter : IDisposable
        {
            private bool _disposed;

            [DllImport("kernel32", SetLastError = true)]
            private static extern bool AttachConsole(int dwProcessId);

            internal bool AttachedToConsole { get; private set; }

            public GuiConsoleWriter()
            {
                // Output stream
                var standardOutput = Console.OpenStandardOutput();
                // The writer on the standard output that existed at startup is replaced once the
                // process has attached to the parent console.
                Program.StdOutWriter = new StreamWriter(standardOutput) { AutoFlush = true };

                // Attach to parent console
                AttachedToConsole = false;
                try
                {
                    // AttachConsole returns false for Window Application. but set focus to calling console
                    AttachedToConsole = AttachConsole(-1); // attach to parent process console
                    if (AttachedToConsole)
                    {
                        Program.StdOutWriter = new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true };
                        Application.EnableVisualStyles();
                        Application.SetCompatibleTextRenderingDefault(false);
                    }
                }
                catch (Exception e)
                {
                    if (AttachedToConsole)
                        Console.WriteLine(e.ToString());
                    else
                        MessageBox.Show(e.ToString());

                    // On failure the writer is released at once, so later writes through it fail.
                    Dispose();
                }
            }

            private void Dispose(bool disposing)
            {
                // Dispose runs only once; later calls do nothing.
                if (_disposed) return;
                if (disposing)
                {
                    // Release the console output writer
                    if (AttachedToConsole) ConsoleNewLine();
                    Program.StdOutWriter.Dispose();
                }

                _disposed = true;
            }

            public void Dispose()
            {
                Dispose(true);
            }

            private static void ConsoleNewLine()
            {
                //not used in debugger, because the enter is last
                //written by process main
                try
                {
                    if (!Debugger.IsAttached)
                        SendKeys.SendWait("{ENTER}");
                }
                catch (Exception) { }
            }
        }
    }
}
