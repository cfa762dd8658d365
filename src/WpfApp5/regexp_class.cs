/*
 * Both helpers return capture group 1 of the last match of a pattern. reg_chu_kan matches
 * case-insensitively, while reg_chu_mline uses Singleline so that a dot also matches newlines.
 */
using System;
using System.Text.RegularExpressions;


namespace WpfApp5
{
    // メインスレッド側処理内で使うデリゲートの定義しておく
    public class regexp_class
    {

        // デリゲートの定義
        private delegate void del_mes(string mes_del, int select);

        // -------------------------------
        // 正規表現
        // ヒットしたO番目
        public static string reg_chu_kan(string text, string reg)
        {
            string wk_reg = "";

            try
            {
                var r = new Regex(reg, RegexOptions.IgnoreCase);
                for (var m = r.Match(text); m.Success; m = m.NextMatch())
                {
                    // Each later match overwrites wk_reg, so for bit_rate=128000 then
                    // bit_rate=64000 the result is 64000. No match, or an invalid pattern, returns
                    // an empty string.
                    wk_reg = m.Groups[1].Value;
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message + e.StackTrace);

            }

            return wk_reg;

        }


        public static string reg_chu_mline(string text, string reg)
        {
            string wk_reg = "";

            try
            {
                // ヒットしたO番目
                var r = new Regex(reg, RegexOptions.Singleline);
                for (var m = r.Match(text); m.Success; m = m.NextMatch())
                {
                    // As above, the last match wins; a pattern without a group gives an empty
                    // group 1 and so an empty result.
                    wk_reg = m.Groups[1].Value;
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message + e.StackTrace);
            }
            return wk_reg;
        }



    }
}
