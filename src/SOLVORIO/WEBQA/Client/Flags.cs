using System.Text.RegularExpressions;

namespace SOLVORIO.WEBQA.Client
{
    /// <summary>
    /// Input rules of the settings page.
    /// </summary>
    public static class Flags
    {
        /// <summary>
        /// An IPv4 address: four dotted numbers 0-255.
        /// </summary>
        public static Regex IPRegex { get; } = new Regex(
            @"^((25[0-5]|2[0-4][0-9]|1[0-9]{2}|[1-9]?[0-9])\.){3}(25[0-5]|2[0-4][0-9]|1[0-9]{2}|[1-9]?[0-9])$");

        /// <summary>
        /// A host name: dot-separated labels of letters, digits and inner hyphens; the last label has a letter.
        /// </summary>
        public static Regex NameRegex { get; } = new Regex(
            @"^(?=.{1,253}$)([A-Za-z0-9]([A-Za-z0-9-]{0,61}[A-Za-z0-9])?\.)*(?=[A-Za-z0-9-]*[A-Za-z])[A-Za-z0-9]([A-Za-z0-9-]{0,61}[A-Za-z0-9])?$");

        public static Regex EmailRegex { get; } = new Regex(
            @"^[A-Za-z0-9._%+-]+@[A-Za-z0-9]([A-Za-z0-9-]*[A-Za-z0-9])?(\.[A-Za-z0-9]([A-Za-z0-9-]*[A-Za-z0-9])?)+$");

        // Length ranges of the user fields; the maxima are the pages' keystroke caps.
        public static StringLimitNumber NumberOfHospital { get; } = new StringLimitNumber(1, 20);
        public static StringLimitNumber NumberOfDepartment { get; } = new StringLimitNumber(1, 20);
        public static StringLimitNumber NumberOfPostcode { get; } = new StringLimitNumber(1, 10);
        public static StringLimitNumber NumberOfUserName { get; } = new StringLimitNumber(1, 20);
        public static StringLimitNumber NumberOfUserAddress { get; } = new StringLimitNumber(1, 50);
        public static StringLimitNumber NumberOfUserPhone { get; } = new StringLimitNumber(1, 30);
        public static StringLimitNumber NumberOfUserEmail { get; } = new StringLimitNumber(1, 30);

        /// <summary>
        /// Result of the settings page's last input check.
        /// </summary>
        public static bool IsUserInfoCanSave { get; set; } = true;
    }
}
