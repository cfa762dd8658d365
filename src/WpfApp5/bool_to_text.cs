/*
 * Converts between bool and the strings "1" and "0": to_bool gives false for any string other than
 * "1", and to_st returns "1" or "0".
 */
namespace WpfApp5
{
    public class bool_to_text
    {
        public static bool to_bool(string text)
        {
            bool wkbool = false;

            if (text == "1") { wkbool = true; }
            if (text == "0") { wkbool = false; }                      
            return wkbool;
        }


        public static string to_st(bool text)
        {
            string wkstring = "";

            if (text == true) { wkstring = "1"; }
            if (text == false) { wkstring = "0"; }
            return wkstring;
        }

    }
}
