/*
 * Counts errors and warnings for the installer's start-up. Error texts are appended back to back
 * in one buffer, which Program.Run adds to its start message through GetErrors. Warnings and
 * information are written straight to Program.writeToOutput.
 */
using System.Text;

namespace MainProg
{
    /// <summary>
    /// Collects errors and warnings for the message shown at start; information goes to the output.
    /// </summary>
    internal class InstallerLogEventHandler : LogEventHandler
    {
        private readonly StringBuilder _errors = new StringBuilder();
        private int _noOfErrors;
        private int _noOfWarnings;

        public override void LogError(string logText)
        {
            _noOfErrors++;
            _errors.Append(logText);
        }

        public override void LogWarning(string logText)
        {
            _noOfWarnings++;
            // A warning is counted but not kept, so GetErrors never contains warnings.
            Program.writeToOutput.WriteLine(logText);
        }

        public override void LogInfo(string logText)
        {
            Program.writeToOutput.WriteLine(logText);
        }

        public override int GetNoOfErrors() => _noOfErrors;

        public override int GetNoOfWarnings() => _noOfWarnings;

        public override string GetErrors() => _errors.ToString();
    }
}
