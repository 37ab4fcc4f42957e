using System;
using System.Xml.Serialization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;  
using System.Security.Cryptography;
using System.Security;

/// <summary>
/// Returns lowercase hex of the SHA-1 of the UTF-8 bytes of the input.
/// </summary>
public class CydenexSHA1
{
    //computes a SHA1 hash via the .NET libraries
    public static string SHA1Sum(string strToEncrypt)
    {
        UTF8Encoding enc = new UTF8Encoding();
        byte[] bytes = enc.GetBytes(strToEncrypt);
        //System.Security.Cryptography
        SHA1Managed sha1 = new SHA1Managed();
        byte[] hash = sha1.ComputeHash(bytes);

        string hashString = string.Empty;

        for (int i = 0; i < hash.Length; ++i)
        {
            // Each byte is padded to two hex digits so the output stays 40 characters, e.g. 0x0a
            // becomes "0a" rather than "a".
            hashString += Convert.ToString(hash[i], 16).PadLeft(2, '0');
        }
        //should net us a 40-long string of hex chars
        return hashString.PadLeft(32, '0');
    }
}
