/*
 * Holds the user's chosen workspace folder and the 32-bit and 64-bit root folders as one
 * serializable record. Two records are equal when all three paths match, ignoring case under the
 * invariant culture.
 */
using System;
using System.ComponentModel;

namespace MainProg
{
    [Serializable]
    [Localizable(false)]
    public class ApplicationSettingsUserData : IEquatable<ApplicationSettingsUserData>
    {
        /// <summary>
        /// A null argument gives false. Otherwise all three paths must match, so "C:\Work" equals
        /// "c:\work".
        /// </summary>
        public bool Equals(ApplicationSettingsUserData other)
        {
            return other != null && SelectedWorkspaceFolder.Equals(other.SelectedWorkspaceFolder,StringComparison.InvariantCultureIgnoreCase) &&
                   SelectedRootFolder32Bits.Equals(other.SelectedRootFolder32Bits, StringComparison.InvariantCultureIgnoreCase) &&
                   SelectedRootFolder64Bits.Equals(other.SelectedRootFolder64Bits, StringComparison.InvariantCultureIgnoreCase);
        }

        public string SelectedWorkspaceFolder;
        public string SelectedRootFolder32Bits;
        public string SelectedRootFolder64Bits;
    }
}
