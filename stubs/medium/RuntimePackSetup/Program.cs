// Stands in for the setup program of the MELVENIX Software Runtime Pack on the real installation medium.
// It only records itself where the installer's InstallRegistryCondition looks.
using Microsoft.Win32;

namespace RuntimePackSetup
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            Registry.SetValue(@"HKEY_CURRENT_USER\Software\MELVENIX\RuntimePack", "Installed", 1, RegistryValueKind.DWord);
            return 0;
        }
    }
}
