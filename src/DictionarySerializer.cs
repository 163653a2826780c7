/*
 * Converts a string dictionary to and from text in which every pair is written as key%value& and
 * read back by splitting on '&', then on '%'. For example {Name: Awoo, HasWings: False} becomes
 * "Name%Awoo&HasWings%False&", in dictionary enumeration order. The ref overloads behave the same
 * as the plain ones.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class DictionarySerializer
{ //HashStringCharacter = "name%string&"
    public static string ToString(Dictionary<string, string> Dict)
    {
        StringBuilder builder = new StringBuilder();
        foreach (KeyValuePair<string, string> pair in Dict)
        {
            builder.Append(pair.Key + "%" + pair.Value + "&");
        }
        return builder.ToString();
    }

    public static string ToString(ref Dictionary<string, string> Dict)
    {
        StringBuilder builder = new StringBuilder();
        foreach (KeyValuePair<string, string> pair in Dict)
        {
            builder.Append(pair.Key + "%" + pair.Value + "&");
        }
        return builder.ToString();
    }

    public static Dictionary<string, string> ToDictionary(string HashString)
    {
        Dictionary<string, string> Dict = new Dictionary<string, string>();
        // Empty pieces, such as the one after the trailing '&', are dropped. A piece with no '%'
        // throws IndexOutOfRangeException, text after a second '%' is lost, and a repeated key
        // makes Add throw ArgumentException; "R_ArmLeftLower%" reads back as an empty value.
        foreach (string s in HashString.Split(new[] { '&' }, System.StringSplitOptions.RemoveEmptyEntries))
        {
            string[] val = s.Split('%');
            Dict.Add(val[0], val[1]);
        }
        return Dict;
    }

    public static Dictionary<string, string> ToDictionary(ref string HashString)
    {
        Dictionary<string, string> Dict = new Dictionary<string, string>();
        foreach (string s in HashString.Split(new[] { '&' }, System.StringSplitOptions.RemoveEmptyEntries))
        {
            string[] val = s.Split('%');
            Dict.Add(val[0], val[1]);
        }
        return Dict;
    }
}
