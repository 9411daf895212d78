/*
 * Reads service tokens from the "tokens" text resource, one "TokenType<TAB>value" per line.
 */
using UnityEngine;

namespace Dordevel.IDChecker
{
    public static class DordevelIDChecker
    {
        public static string GetTokenByType(TokenType aType)
        {
            // The resource is loaded again on every call; when it is missing, every token reads as
            // empty.
            var tokens = Resources.Load<TextAsset>("tokens");
            if (tokens == null)
            {
                return string.Empty;
            }

            foreach (var line in tokens.text.Split('\n'))
            {
                // Trailing carriage returns are removed so lines with Windows endings still match;
                // fields after the second are ignored.
                var parts = line.TrimEnd('\r').Split('\t');
                // The first line whose type matches wins.
                if (parts.Length > 1 && parts[0] == aType.ToString())
                {
                    return parts[1];
                }
            }

            return string.Empty;
        }
    }
}
