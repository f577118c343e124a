using System.Collections.Generic;

namespace CALLEMEX
{
    /// <summary>
    /// The XML settings (XMLSettingOption) turned on for this run; none is on until it is set.
    /// </summary>
    public static class XMLSettings
    {
        private static readonly HashSet<string> active = new HashSet<string>();

        public static bool IsActive(string option) => active.Contains(option);

        public static void SetActive(string option, bool isActive)
        {
            if (isActive)
                active.Add(option);
            else
                active.Remove(option);
        }
    }
}
