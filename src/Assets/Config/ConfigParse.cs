/*
 * Helpers that turn raw table cell strings into usable values: newline markers, empty checks,
 * quote stripping, and separator-split lists of strings, ints and uints.
 */
using System.Collections.Generic;
using UnityEngine;



namespace Assets.Config
{
    public static class ConfigParse
    {
        /// <summary>
        /// 将字符串表示(\\n)替换为footnote/newLine(\n)
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string ReplaceNewLineSymbol(string str)
        {
            // Both the two-character sequence backslash-n and the text /n become real line breaks,
            // so a literal /n in a cell does not survive.
            string str1 = str.Replace("\\n", "\n");
            str1 = str1.Replace("/n", "\n");
            return str1;
        }

        public static bool StringIsNull(string str)
        {
            // A cell holding 0 counts as empty, so the list parsers give null or an empty list for
            // it.
            return string.IsNullOrEmpty(str) || str == "0";
        }

        public static string DelQuotationMarks(string str)
        {
            // Only a leading quote triggers stripping, and then the first and last characters are
            // removed whatever the last one is.
            if (str.IndexOf('"') == 0)
            {
               str = str.Substring(1, str.Length - 2);
            }
            return str;
        }

    
        public static List<string> ToStringList(string str,char factor = ',')
        {
            if (StringIsNull(str))
            {
                return null;
            }
            List<string> sl = new List<string>();
            string[] arry = str.Split(factor);

            sl.AddRange(arry);
			
			// Splitting a string that ends in the separator yields a trailing empty entry: 1,2,
			// gives 1, 2 and an empty entry. Only that last empty entry is dropped.
			if(string.IsNullOrEmpty(sl[sl.Count - 1])){
				sl.RemoveAt(sl.Count - 1);
			}

            return sl;
        }

        public static List<int> ToIntList(string str, char factor = ',')
        {
            List<int> il = new List<int>();
            List<string> sl = ToStringList(str,factor);
            if (sl != null && sl.Count > 0)
            {
                int count = sl.Count;
                for (int i = 0; i < count; i++)
                {
                    // Inner empty entries, as in 3,,5, are skipped. Any other non-numeric entry
                    // makes Parse throw.
                    if (string.IsNullOrEmpty(sl[i]))
                        continue;
                    int tmp = int.Parse(sl[i]);
                    il.Add(tmp);
                }
            }


            return il;
        }

        public static List<uint> ToUintList(string str ,char factor =',')
        {
            List<uint> il = new List<uint>();
            List<string> sl = ToStringList(str,factor);
            if (sl != null && sl.Count > 0)
            {
                int count = sl.Count;
                for (int i = 0; i < count; i++)
                {
                    if (string.IsNullOrEmpty(sl[i]))
                        continue;
                    uint tmp = uint.Parse(sl[i]);
                    il.Add(tmp);
                }
            }
            return il;
        }
    }
}
