/*
 * Appends text behind a separator (a newline, a comma and space, or a space) only when the builder
 * already holds text, so joined output never starts with a separator.
 */
using System.Text;

namespace Archmage {
    
    public static class StringBuilderExtensions {
        public static void AppendLinePrior(this StringBuilder stringBuilder, string text)
        {
            if (stringBuilder.Length > 0)
            {
                stringBuilder.AppendLine();
            }

            stringBuilder.Append(text);
        }
        
        public static void AppendCommaPrior(this StringBuilder stringBuilder, string text)
        {
            // Appending a and then b to an empty builder gives a, b. An empty first text leaves
            // Length at 0, so the next text gets no comma.
            if (stringBuilder.Length > 0)
            {
                stringBuilder.Append(", ");
            }

            stringBuilder.Append(text);
        }

        public static void AppendSpacePrior(this StringBuilder stringBuilder, string text)
        {
            if (stringBuilder.Length > 0)
            {
                stringBuilder.Append(" ");
            }

            stringBuilder.Append(text);
        }
    }
}
