using System.Text.RegularExpressions;

namespace Assets.SyranexAPI.Scripts.Utils
{
    public static class Utils
    {
        /// <summary>
        /// One "@", no spaces, and a dot in the domain part.
        /// </summary>
        public static bool IsValidEmail(string email)
        {
            return Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }
    }
}
