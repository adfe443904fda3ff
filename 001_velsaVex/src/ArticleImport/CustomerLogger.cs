using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Web;
using velsaVex.Enums;

namespace ArticleImport
{
    /// <summary>
    /// Mail, password and URL helpers of the web pages. Partial: the members other callers use live beside it.
    /// </summary>
    public partial class CustomerLogger
    {
        /// <summary>A random password of letters, digits and symbols that scores VeryStrong.</summary>
        public static string GenerateRandomString()
        {
            const string lower = "abcdefghijkmnopqrstuvwxyz", upper = "ABCDEFGHJKLMNPQRSTUVWXYZ", digits = "23456789", symbols = "!#$%&*+-?@";
            string all = lower + upper + digits + symbols;
            var chars = new List<char>();
            using (var rng = RandomNumberGenerator.Create())
            {
                Func<string, char> pick = set =>
                {
                    var b = new byte[4];
                    rng.GetBytes(b);
                    return set[(int)(BitConverter.ToUInt32(b, 0) % (uint)set.Length)];
                };
                chars.Add(pick(lower)); chars.Add(pick(upper)); chars.Add(pick(digits)); chars.Add(pick(symbols));
                while (chars.Count < 12) chars.Add(pick(all));
                var order = new byte[chars.Count];
                rng.GetBytes(order);
                return new string(chars.Select((c, i) => new { c, k = order[i] }).OrderBy(x => x.k).Select(x => x.c).ToArray());
            }
        }

        /// <summary>
        /// Blank when empty, TooShort under 4 characters; otherwise VeryWeak plus one step for each of: 8 or more
        /// characters, 12 or more, lower and upper case letters, a digit, a symbol (at most VeryStrong).
        /// </summary>
        public static PasswordScore GetPasswordScore(string password)
        {
            if (string.IsNullOrEmpty(password)) return PasswordScore.Blank;
            if (password.Length < 4) return PasswordScore.TooShort;
            int score = (int)PasswordScore.VeryWeak;
            if (password.Length >= 8) score++;
            if (password.Length >= 12) score++;
            if (password.Any(char.IsLower) && password.Any(char.IsUpper)) score++;
            if (password.Any(char.IsDigit)) score++;
            if (password.Any(c => !char.IsLetterOrDigit(c))) score++;
            return (PasswordScore)Math.Min(score, (int)PasswordScore.VeryStrong);
        }

        /// <summary>True when a text is made of very few different characters ("aaaaaaa", "abababab").</summary>
        public static bool HasFewDistinctCharacters(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return true;
            return text.Where(c => !char.IsWhiteSpace(c)).Select(char.ToLowerInvariant).Distinct().Count() < 4;
        }

        /// <summary>The application's address as the browser reached it, ending with '/'.</summary>
        public static string GetBaseUrl(HttpRequest request)
        {
            string path = request.ApplicationPath ?? "/";
            return request.Url.GetLeftPart(UriPartial.Authority) + (path.EndsWith("/") ? path : path + "/");
        }

        /// <summary>The text without the characters a file name can't hold.</summary>
        public static string SanitizeFileName(string name)
        {
            if (name == null) return null;
            var invalid = Path.GetInvalidFileNameChars();
            return new string(name.Where(c => !invalid.Contains(c)).ToArray());
        }
    }
}

namespace ResourceStrings
{
    /// <summary>The same helpers under the name the other callers use.</summary>
    public class CustomerLogger : ArticleImport.CustomerLogger
    {
    }
}
