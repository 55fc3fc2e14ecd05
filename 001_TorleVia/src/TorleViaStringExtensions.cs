/*
 * Tests for a substring ignoring case with ordinal rules; a null source returns false rather than
 * throwing.
 */
using System;

namespace TorleVia {
    public static class TorleViaStringExtensions {
        public static bool ContainsCaseInsensitiveSimple(this string source, string toCheck) {
            if(source == null) {
                return false;
            }
            return source.IndexOf(toCheck, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
