/*
 * Expands percent escapes in a string: %% gives %, %[n]% gives the n-th argument counting from 1,
 * and %n% or %N% gives a newline. Any other or malformed token gives empty text. The scan position
 * and inputs live in fields shared by Format and its helpers, so one instance formats one string
 * at a time. Example: "Hi %[1]%%n%" with ["Bob"] gives "Hi Bob" and a newline.
 */
using System;
using System.Collections.Generic;

public class TextFormatter
{
    public TextFormatter()
    {
    }

    // 当前下标
    private int i;
    // 参数列表
    private List<string> args;
    //文本
    private string text;
    //文本长度
    private int length;

    public string Format(string text, List<String> args)
    {
        if (text == null)
            return string.Empty;

        string resultStr = string.Empty;

        this.text = text;
        // A null args list is treated as empty, so every %[n]% then expands to nothing.
        if (args != null)
            this.args = args;
        else
            this.args = new List<string>();

        length = text.Length;
        i = 0;
        while (i < length)
        {
            char ch = text[i];
            if (ch == '%')
            {
                i++;
                // A % at the very end discards the whole result: "100%" returns empty text.
                if (i >= length)
                {
                    DebugManager.Instance().Log("非法字符串,存在没有成对的%");
                    return string.Empty;
                }
                ch = text[i];
                if (ch == '%')
                    resultStr += '%';
                else
                    resultStr += ParseToken();
            }
            else
            {
                resultStr += ch;
            }
            // The helpers normally leave i on the closing %, so this step moves past it.
            i++;
        }
        return resultStr;
    }

    private string ParseToken()
    {
        List<string> parameters = new List<string>();
        char ch = text[i];
        string token = string.Empty;
        char chs = ' ';
        if (ch == '[')
        {
            token = ParseLiteral();
            i++;

            if (i == length || text[i] != '%')
            {
                return string.Empty;
            }

            return token;
        }
        else if ((ch >= 'a' && ch <= 'z') || (ch >= 'A' && ch <= 'Z'))
        {

            // Letters after the first are gathered into comma-separated parameters up to the
            // closing %, and a [n] among them is replaced by argument n.
            i++;
            while (i < length)
            {
                chs = text[i];
                if (chs == '[')
                {
                    token += ParseLiteral();
                }
                else if (chs == ',')
                {
                    parameters.Add(token);
                    token = string.Empty;
                }
                else if (chs == '%')
                {
                    parameters.Add(token);
                    break;
                }
                else
                {
                    token += chs;
                }
                i++;
            }

            if (i == length || text[i] != '%')
            {
                return string.Empty;
            }

            return ParseLiteralToken(ch, parameters);
        }

        return string.Empty;
    }

    /// <summary>
    /// Reads the digits after [ as a 1-based argument index. A non-digit, a missing ], or an index
    /// of 0 or beyond the list gives empty text. Example: [2] with two arguments returns the
    /// second.
    /// </summary>
    private string ParseLiteral()
    {
        i++;
        int j = 0;
        if (i == length)
        {
            return string.Empty;
        }
        char ch = text[i];
        while (i < length && ch != ']')
        {
            if (ch < '0' || ch > '9')
            {
                return string.Empty;
            }
            j = j * 10 + (ch - '0');
            i++;
            if (i == length)
                break;
            ch = text[i];
        }

        string res = string.Empty;
        if (j >= 1 && j <= args.Count)
        {
            res = args[j - 1];
        }

        if (i == length || text[i] != ']')
        {
            return string.Empty;
        }

        return res;
    }

    /// <summary>
    /// Only n and N are recognised, and both give a newline; the parameters do not change the
    /// result.
    /// </summary>
    private string ParseLiteralToken(char token, List<string> parameters)
    {
        string result = string.Empty;
        switch (token)
        {
            case 'n':
            case 'N':
                result = '\n'.ToString();
                break;
        }
        return result;
    }
}
