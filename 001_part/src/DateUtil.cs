/*
 * Reorders text made of Persian and non-Persian runs so the runs come out in reverse order, and
 * separately turns post addresses into file names. ReverseTokens cuts a segment each time the scan
 * crosses between a character in PersianChars and one outside it. Whitespace, digits and
 * punctuation never cut, so they stay with the run before them. Each segment has its edge
 * whitespace swapped and a trailing punctuation mark moved to its front, then the segment list is
 * reversed and joined.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Windows.Forms;

/// <summary>
/// replace persian words
/// </summary>
public sealed class DateUtil
{
    private static readonly char[] Punctuations
                = new[] { '(', ')', '{', '}', '[', ']', '+', '=', '-', ' ', '_', '*', '&', '^', '%', '$', '#', '@', '!', '~', '`', ':', ';', '"', '\'', '|', '\\', '>', '<', ',', '/', };
    private static readonly char[] PersianChars = new[] 
 {
      'ض' ,
      'ص' ,
      'ث' ,
      'ق' ,
      'ف' ,
      'غ' ,
      'ع' ,
      'ه' ,
      'خ' ,
      'ح' ,
      'ج' ,
      'چ' ,
      'ش' ,
      'س' ,
      'ی' ,
      'ب' ,
      'ل' ,
      'ا' ,
      'ت' ,
      'ن' ,
      'ک' ,
      'گ' ,
      'پ' ,
      'ظ' ,
      'ط' ,

      'ز' ,
      'ر' ,
      'ذ' ,
      'د' ,
      'ئ' ,
      'ء' ,
      'و' ,
      '؟' ,
      '،' ,
      '؛' ,
      'ۀ' ,
      'آ' ,
      'ـ' ,
      'ة' ,
      'م' ,
      'ي' ,
      'ژ' ,
      'ؤ' ,
      'إ' ,
      'أ' ,
 
      'ً' ,
      'ٌ' ,
      'ٍ' ,
      'َ' ,
      'ُ' ,
      'ِ' ,
      'ّ' ,
      'ك' ,
      '\u200C'           
    };
    
    /// <summary>
    /// replace wrong persian arab chars
    /// </summary>
    /// <param name="html">input string</param>
    /// <returns></returns>
    public static string ReverseTokens(string html)
    {
        var words = new List<string>();

        bool foundPersian = false;
        int currentPosition = 0;

        // html must not be null. Trace for "ab سلام": the first Persian letter at index 3 closes
        // the segment "ab ", whose trailing space moves to the front as " ab"; "سلام" is the last
        // segment, and reversing gives "سلام ab".
        for (int i = 0; i < html.Length; i++)
        {
            var currentChar = html[i];

            //
            if (char.IsWhiteSpace(currentChar) || IsPunctuations(currentChar) || char.IsNumber(currentChar))
                continue;

            //
            bool canAdd = false;
            string word = string.Empty;

            if (IsPersian(currentChar))
            {
                // Only the first Persian letter of a run cuts; later letters of the same run fall
                // through without effect.
                if (!foundPersian)
                {
                    //
                    canAdd = true;
                    word = html.Substring(currentPosition, i - currentPosition);

                    //remove last & at front punctuations
                    word = TrimPunctuations(word);
                    foundPersian = true;
                    currentPosition = i;
               }
            }
            else if (foundPersian)
            {
                //
                canAdd = true;
                word = html.Substring(currentPosition, i - currentPosition);

                //remove last & at front punctuations
                word = TrimPunctuations(word);
                foundPersian = false;

                currentPosition = i;

            }

            if (canAdd)
            {
                
                // Inside the loop the whitespace swap runs before the punctuation move; for the
                // last segment below the order is the other way round.
                word = RevertPunctuationsAtEnd(word);
                words.Add(word);
            }
        }

        //
        var lastWord = html.Substring(currentPosition, html.Length - currentPosition);
        lastWord = RevertPunctuationsAtEnd(lastWord);
        lastWord = TrimPunctuations(lastWord);
        words.Add(lastWord);

        // Only the segment order is reversed; characters inside a segment keep their order.
        words.Reverse();

        return string.Concat(words.ToArray());

    }


    /// <summary>
    /// A post's address as the name its page is saved under: the path after the host without its
    /// extension, with '_' for '/'. "http://a.blogspot.com/2009/11/post.html" gives "2009_11_post".
    /// </summary>
    public static string Format(string url)
    {
        Uri uri;
        // Input that is not an absolute URI is used whole as the path, e.g. "a/b.htm" gives "a_b".
        string path = Uri.TryCreate(url, UriKind.Absolute, out uri) ? uri.AbsolutePath : url;
        path = path.Trim('/');
        int dot = path.LastIndexOf('.');
        // A dot counts as an extension only after the last slash: "v1.2/post" keeps its dot and
        // gives "v1.2_post"; with no dot, -1 is never greater, so nothing is cut.
        if (dot > path.LastIndexOf('/'))
        {
            path = path.Substring(0, dot);
        }
        return path.Replace('/', '_');
    }

    /// <summary>
    /// move punction a the end of words
    /// </summary>
    /// <param name="word"></param>
    /// <returns></returns>
    private static string TrimPunctuations(string word)
    {
        if (string.IsNullOrEmpty(word))
            return word;

        string tword = word;

        //
        string startPunctuation = null;
        string endPunctuation = null;

        //
        if (char.IsWhiteSpace(tword[0]))
        {
            tword = tword.TrimStart();
            startPunctuation = word.Substring(0, word.Length - tword.Length);
            word = tword;
        }

        //
        if (tword.Length > 0 && char.IsWhiteSpace(tword[tword.Length - 1]))
        {
            tword = tword.TrimEnd();
            endPunctuation = word.Substring(word.Length - (word.Length - tword.Length), (word.Length - tword.Length));
        }

        return endPunctuation + tword + startPunctuation;

    }

    /// <summary>
    /// move punction a the end of words
    /// </summary>
    /// <param name="word"></param>
    /// <returns></returns>
    private static string RevertPunctuationsAtEnd(string word)
    {
        //
        string sword = word.Trim();
        if (sword.Length > 0)
        {
            var lastChar = sword[sword.Length - 1];
            // When the last non-blank character is punctuation, its last occurrence is removed and
            // its mirror put at the front: "abc!" becomes "!abc" and "abc)" becomes "(abc".
            if (IsPunctuations(lastChar))
            {
                var index = word.LastIndexOf(lastChar);
                lastChar = RevertChar(lastChar);
                word = lastChar + word.Remove(index, 1);
            }
        }
        return word;
    }

    /// <summary>
    /// return opposite char
    /// </summary>
    /// <param name="ch"></param>
    /// <returns></returns>
    private static char RevertChar(char ch)
    {
        //
        switch (ch)
        {
            // Only the three bracket pairs are swapped; any other character comes back as it is.
            case '(':
                return ')';

            case ')':
                return '(';

            case '[':
                return ']';

            case ']':
                return '[';

            case '{':
                return '}';

            case '}':
                return '{';

            default:
                return ch;
        }
    }

    /// <summary>
    /// return true if char is punctuations
    /// </summary>
    /// <param name="ch"></param>
    /// <returns></returns>
    private static bool IsPunctuations(char ch)
    {
        // char.IsSymbol adds Unicode math, currency, modifier and other symbols beyond the table.
        return char.IsSymbol(ch) || Array.IndexOf(Punctuations, ch) != -1;
    }

    /// <summary>
    /// return true if char is persian
    /// </summary>
    /// <param name="ch"></param>
    /// <returns></returns>
    private static bool IsPersian(char ch)
    {
        return Array.IndexOf(PersianChars, ch) != -1;
    }

}
