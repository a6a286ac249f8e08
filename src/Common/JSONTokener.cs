/*
 * Parses lenient JSON-like text into SFJSONObject tables and strings, reading left to right with
 * one shared cursor, pos, over the input. nextValue skips whitespace and comments through
 * nextCleanInternal, then dispatches on the first significant character: '{' goes to readObject
 * and a quote goes to nextString, which calls readEscapeCharacter for backslash sequences.
 * readObject calls nextValue for keys and values, so nested objects advance the same cursor. Only
 * objects and quoted strings produce values; arrays, numbers and literals yield null.
 */
using System;
using System.Collections;
using System.Text;
using System.Globalization;

namespace Common
{
    public sealed class JSONTokener
    {
        private string in_Renamed;
        /// <summary>
        /// Index of the next unread character; it only moves forward, except for the one-character
        /// step back in readObject.
        /// </summary>
        private int pos;
        public Hashtable mTable = new Hashtable();

        public JSONTokener(string input)
        {
            this.in_Renamed = input;
        }
        public object nextValue()
        {
            int c = nextCleanInternal();

            switch (c)
            {
                case -1:
                    return null;

                case '{':
                    return readObject();

                case '\'':
                case '"':
                    return nextString((char)c);
                // Any other character is already consumed when null is returned, so an unquoted
                // number such as 12 leaves its later digit unread.
                default:
                    return null;
            }
        }
        /// <summary>
        /// Returns the next character that is not whitespace or part of a comment, as an int, with
        /// pos moved past it, or -1 once the input is used up. Block comments, double-slash
        /// comments and # comments are skipped.
        /// </summary>
        private int nextCleanInternal()
        {
            while (pos < in_Renamed.Length)
            {
                char c = in_Renamed.Substring(pos++, 1).ToCharArray()[0];
                switch (c)
                {
                    case '\t':
                    case ' ':
                    case '\n':
                    case '\r':
                        continue;

                    case '/':
                        // A '/' at the very end cannot start a comment, so it is returned as an
                        // ordinary character.
                        if (pos == in_Renamed.Length)
                        {
                            return c;
                        }
                        char charpos = in_Renamed.Substring(pos, 1).ToCharArray()[0];
                        switch (charpos)
                        {
                            case '*':
                                pos++;
                                int commentEnd = in_Renamed.IndexOf("*/", pos);
                                if (commentEnd == -1)
                                {
                                    return 0;
                                }
                                pos = commentEnd + 2;
                                continue;

                            case '/':
                                pos++;
                                skipToEndOfLine();
                                continue;

                            default:
                                return c;
                        }

                    case '#':
                        skipToEndOfLine();
                        continue;

                    default:
                        return c;
                }
            }
            return -1;
        }
        /// <summary>
        /// Consumes characters up to and including the first \r or \n; for \r\n only the \r is
        /// consumed here, and the \n is later skipped as whitespace.
        /// </summary>
        private void skipToEndOfLine()
        {
            while (pos < in_Renamed.Length)
            {
                char c = in_Renamed.Substring(pos, 1).ToCharArray()[0];
                if (c == '\r' || c == '\n')
                {
                    pos++;
                    break;
                }
                pos++;
            }
        }
        /// <summary>
        /// Called with pos just past the opening quote; returns the text up to the matching quote
        /// and leaves pos after it. For a\tb" the builder receives a, then a tab, then b at the
        /// closing quote. The other quote kind needs no escape inside. Unterminated text, or a
        /// backslash as the last character, gives an empty string.
        /// </summary>
        public string nextString(char quote)
        {
            /*
            * For strings that are free of escape sequences, we can just extract
            * the result as a substring of the input. But if we encounter an escape
            * sequence, we need to use a StringBuilder to compose the result.
            */
            StringBuilder builder = null;

            /* the index of the first character not yet appended to the builder. */
            int start = pos;

            while (pos < in_Renamed.Length)
            {
                char c = in_Renamed.Substring(pos++, 1).ToCharArray()[0];
                if (c == quote)
                {
                    if (builder == null)
                    {
                        string res = in_Renamed.Substring(start, pos - 1 - start);
                        return res;
                    }
                    else
                    {
                        builder.Append(in_Renamed, start, pos - 1 - start);
                        return builder.ToString();
                    }
                }

                if (c == '\\')
                {
                    if (pos == in_Renamed.Length)
                    {
                        return string.Empty;
                    }
                    if (builder == null)
                    {
                        builder = new StringBuilder();
                    }
                    // Flushes the plain run before the backslash, then the decoded character;
                    // start then moves past the escape sequence.
                    builder.Append(in_Renamed, start, pos - 1 - start);
                    builder.Append(readEscapeCharacter());
                    start = pos;
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// Reads the character after a backslash. A u escape takes exactly four hex digits; if
        /// fewer than four remain, or they do not parse, a space is returned, and on a parse
        /// failure pos still skips the four characters. Unknown escapes return the character
        /// itself, as quote and backslash do.
        /// </summary>
        private char readEscapeCharacter()
        {
            char escaped = in_Renamed.Substring(pos++, 1).ToCharArray()[0];
            switch (escaped)
            {
                case 'u':
                    if (pos + 4 > in_Renamed.Length)
                    {
                        return ' ';
                    }
                    string hex = in_Renamed.Substring(pos, 4);
                    pos += 4;
                    ushort code;
                    if (!ushort.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
                    {
                        return ' ';
                    }
                    return (char)code;

                case 't':
                    return '\t';

                case 'b':
                    return '\b';

                case 'n':
                    return '\n';

                case 'r':
                    return '\r';

                case 'f':
                    return '\f';
                case '\'':
                case '"':
                case '\\':
                default:
                    return escaped;
            }
        }

        /// <summary>
        /// Called after nextValue has consumed '{'. An empty object returns null, not an empty
        /// SFJSONObject. Otherwise the peeked character is pushed back with pos-- and pairs are
        /// read until '}'; a missing separator or an unexpected character after a value ends the
        /// parse with null.
        /// </summary>
        private SFJSONObject readObject()
        {
            SFJSONObject result = new SFJSONObject();
            int first = nextCleanInternal();
            if (first == '}')
            {
                return null;
            }
            else if (first != -1)
            {
                pos--;
            }

            while (true)
            {
                object key = nextValue();
                int separator = nextCleanInternal();
                // A key may be followed by ':' or '=', and an optional '>' directly after it, so
                // both '=>' and ':>' are accepted.
                if (separator != ':' && separator != '=')
                {
                    return null;
                }
                if (pos < in_Renamed.Length && in_Renamed.Substring(pos,1).ToCharArray()[0] == '>')
                {
                    pos++;
                }
                // A key that is not a string fails the cast, and a repeated key makes
                // Hashtable.Add in put throw.
                result.put((string)key, nextValue());
                switch (nextCleanInternal())
                {
                    case '}':
                        return result;
                    // Pairs may be separated by ',' or ';'.
                    case ';':
                    case ',':
                        continue;
                    default:
                        return null;

                }
            }
        }
    }
}
