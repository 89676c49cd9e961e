/*
 * Encrypts and decrypts strings with Rijndael in ECB mode with PKCS7 padding. Text is turned into
 * UTF-8 bytes, encrypted and returned as Base64, and Decipher reverses those steps. The
 * one-argument overloads use the static key field, and the two-argument ones take the key as text.
 */
using System;
using System.Text;
using System.Security.Cryptography;

public class EncryptDecipherTool
{
    static string key = "12345678123456781234567812345678";

    public EncryptDecipherTool()
    {
    }

    /// <summary>
    /// 加密
    /// </summary>
    /// <param name="content"></param>
    /// <returns></returns>
    public static string Encrypt(string content)
    {
        return Encrypt(content, key);
    }
    public static string Encrypt(string content, string k)
    {
        // The key's UTF-8 byte length must be 16, 24 or 32, or setting Key throws. ECB mode uses
        // no IV, so none is set.
        byte[] keyArray = Encoding.UTF8.GetBytes(k);
        RijndaelManaged rDel = new RijndaelManaged();
        rDel.Key = keyArray;
        rDel.Mode = CipherMode.ECB;
        rDel.Padding = PaddingMode.PKCS7;
        ICryptoTransform cTransform = rDel.CreateEncryptor();
        byte[] toEncryptArray = Encoding.UTF8.GetBytes(content);
        byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
        return System.Convert.ToBase64String(resultArray, 0, resultArray.Length);
    }

    /// <summary>
    /// 解密方法
    /// </summary>
    /// <param name="content"></param>
    /// <returns></returns>
    public static string Decipher(string content)
    {
        return Decipher(content, key);
    }
    public static string Decipher(string content, string k)
    {
        byte[] keyArray = Encoding.UTF8.GetBytes(k);
        RijndaelManaged rDel = new RijndaelManaged();
        rDel.Key = keyArray;
        rDel.Mode = CipherMode.ECB;
        rDel.Padding = PaddingMode.PKCS7;
        ICryptoTransform cTransform = rDel.CreateDecryptor();
        // Input that is not valid Base64 throws FormatException. Data encrypted under a different
        // key usually fails the PKCS7 padding check with CryptographicException.
        byte[] toDecipherArray = System.Convert.FromBase64String(content);
        byte[] resultArray = cTransform.TransformFinalBlock(toDecipherArray, 0, toDecipherArray.Length);
        return Encoding.UTF8.GetString(resultArray);
    }
}
