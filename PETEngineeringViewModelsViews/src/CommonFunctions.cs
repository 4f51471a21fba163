using System.Globalization;
using System.Resources;

namespace PET.EngineeringModels.Common
{
    /// <summary>
    /// Help texts for the input forms, kept in HelpText.resx under the key "form.control".
    /// Uses no WPF type, so it also runs where WPF does not.
    /// </summary>
    public static class CommonFunctions
    {
        private static readonly ResourceManager HelpTexts =
            new ResourceManager("PET.EngineeringModels.Common.HelpText", typeof(CommonFunctions).Assembly);

        /// <summary>
        /// Returns the help text for the control on the form, or "" when there is none.
        /// </summary>
        public static string GetHelpText(string formName, string controlName)
        {
            return HelpTexts.GetString(formName + "." + controlName, CultureInfo.InvariantCulture) ?? "";
        }

        /// <summary>
        /// As GetHelpText, with value1 and value2 put in for {0} and {1} of the text.
        /// </summary>
        public static string GetHelpText(string formName, string controlName, double value1, double value2)
        {
            return string.Format(CultureInfo.InvariantCulture, GetHelpText(formName, controlName), value1, value2);
        }
    }
}
