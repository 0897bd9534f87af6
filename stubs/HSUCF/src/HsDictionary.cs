// Stand-in for the HSUCF data dictionary (outside code): field name → value, values read as
// dynamic; '+' joins two dictionaries, GenneralHelper copies one into another, Log writes the
// framework log.
using System.Collections.Generic;

namespace HSUCF.WPF.Common
{
    public class HsDictionary : Dictionary<string, dynamic>
    {
        /// <summary>A new dictionary with the entries of both; b's value wins on a shared key.</summary>
        public static HsDictionary operator +(HsDictionary a, HsDictionary b)
        {
            var sum = new HsDictionary();
            GenneralHelper.CastToDictionary(a, sum);
            GenneralHelper.CastToDictionary(b, sum);
            return sum;
        }
    }

    public static class GenneralHelper
    {
        /// <summary>Copies every entry of source into target (nothing when source is null).</summary>
        public static void CastToDictionary(HsDictionary source, HsDictionary target)
        {
            if (source == null)
                return;
            foreach (var entry in source)
                target[entry.Key] = entry.Value;
        }
    }

    public static class Log
    {
        public static void Write(string message)
        {
            HSUCF.WPF.Core.UcfContext.LogInfo(message);
        }
    }
}
