using System;

namespace Brarelio.Common.Core.Extensions
{
    public static class RandomExtensions
    {
        private const string CHARACTERS = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

        /// <summary>
        /// Returns a string of the given length of random upper-case letters and digits.
        /// </summary>
        public static string GetString(this Random random, int length)
        {
            char[] characters = new char[length];
            for (int i = 0; i < length; i++)
            {
                characters[i] = CHARACTERS[random.Next(CHARACTERS.Length)];
            }
            return new string(characters);
        }
    }
}
