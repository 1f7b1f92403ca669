using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace ValleTec.Internet
{
    public static class StringUtil
    {
        public static string ClipString(string data, string start, string end)
        {
            return ClipString(data, 0, start, end);
        }
        public static string ClipString(string data, string start)
        {
            return ClipString(data, 0, start);
        }
        /// <summary>
        /// When start is not found, IndexOf gives -1, so i is start.Length - 1 and null is
        /// returned; e.g. "ab=cd" with start "=" gives "cd".
        /// </summary>
        public static string ClipString(string data, int index, string start)
        { 
            int i = data.IndexOf(start, index) + start.Length;
            
            if (i < start.Length)
            {
                return null;
            }

            return data.Substring(i);
        }
        public static string UnEscape(string s)
        {
            StringBuilder strd = new StringBuilder();
            StringBuilder hexchar = new StringBuilder();
            char c;
            int len;

            for(int i = 0; i < s.Length; ++i)
            {
                c = s[i];
                
                switch(c)
                {
                    case '\\':
                        ++i;
                        c = s[i];

                        switch(c)
                        {
                            case 'u':
                                hexchar.Remove(0, hexchar.Length);

                                ++i;
                                for(len = i + 4; i < len; ++i)
                                {
                                    c = s[i];

                                    if(hexchar.Length > 0 || c != '0')
                                    {
                                        hexchar.Append(c);
                                    }
                                }

                                // The inner loop leaves i one past the fourth digit, and without
                                // this step back the outer ++i would skip a character.
                                --i;
                                strd.Append((char)Convert.ToInt16(hexchar.ToString(), 16));
                                break;
                            // Any escaped character other than u is appended as itself, e.g. \"
                            // gives " and \n gives n.
                            default:
                                strd.Append(c);
                                break;
                        }
                        break;

                    default:
                        strd.Append(c);
                        break;
                }
            }

            return strd.ToString();
        }
        public static string StripHTML(string source)
        {
            // The lazy pattern removes each tag up to its first '>'; '.' does not match newlines,
            // so a tag split across lines stays.
            return Regex.Replace(source, "<.*?>", string.Empty);
        }

        public static string ClipString(string data, int index, string start, string end)
        {
            int i = data.IndexOf(start, index) + start.Length;
            
            if (i < start.Length)
            {
                return null;
            }

            int j = data.IndexOf(end, i);

            // j is -1 when end is missing and equals i when end directly follows start, and both
            // give null. E.g. "a[b]c" with "[" and "]" gives i 2, j 3 and "b".
            if (j <= i)
            {
                return null;
            }

            return data.Substring(i, j - i);
        }
    }
}
