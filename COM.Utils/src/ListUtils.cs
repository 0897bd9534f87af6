/*
 * Maps a code to its display name using a list of CodeName entries, and falls back to the code
 * itself.
 */
using System.Collections.Generic;
using System.Linq;
using COM.Model;

namespace COM.Utils
{
    public static class ListUtils
    {
        public static string GetShowNameByCode(string code, List<CodeName> listTemp)
        {
            string result = code;
            if (listTemp != null && listTemp.Count > 0)
            {
                // Appending string.Empty makes a null code compare as "", so it matches an entry
                // whose Code is "". The first match wins if codes repeat.
                CodeName o = listTemp.Where(q => q.Code == code + string.Empty).ToList().FirstOrDefault();
                if (o != null)
                {
                    result = o.ShowName;
                }
            }
            return result;
        }
    }
}
