/*
 * Adds fluent extension methods that hand RSA key saving, key parsing, encryption, decryption,
 * signing and checking to ISecurityPublic and ISecurityPrivate. String receivers forward to the
 * interfaces' text members and byte[] receivers to their Data members, so the extensions add no
 * logic of their own. The Save methods return the same key so calls can be chained.
 */
using System.IO;
using System.Security.Cryptography;

namespace Galvaza.Shared.Security;

public static class SecurityExtension
{
    public static ISecurityPrivate SavePrivate(this ISecurityPrivate key, string filename)
    {
        // File.WriteAllText creates the file or overwrites an existing one, so any key already
        // stored at filename is replaced without warning.
        File.WriteAllText(filename, key.PrivatePkcs());
        return key;
    }
    public static ISecurityPrivate SavePrivateXml(this ISecurityPrivate key, string filename)
    {
        File.WriteAllText(filename, key.PrivateXml());
        return key;
    }

    public static ISecurityPublic SavePublic(this ISecurityPublic key, string filename)
    {
        File.WriteAllText(filename, key.PublicPkcs());
        return key;
    }
    public static ISecurityPublic SavePublicXml(this ISecurityPublic key, string filename)
    {
        File.WriteAllText(filename, key.PublicXml());
        return key;
    }
    public static ISecurityPublic ReadPublicKey(this string pemOrXml)
    {
        return ISecurityPublic.Create(pemOrXml);
    }

    public static ISecurityPrivate ReadPrivateKey(this string pemOrXml)
    {
        return ISecurityPrivate.Create(pemOrXml);
    }
    public static string EncryptWith(this string data, ISecurityPublic key)
    {
        return key.Encrypt(data);
    }
    public static string DecryptWith(this string cipherText, ISecurityPrivate key)
    {
        return key.Decrypt(cipherText);
    }

    public static string SignWith(this string text, ISecurityPrivate key)
    { 
        return key.Sign(text);
    }
    /// <summary>
    /// The receiver is the signed text and the third argument the signature to check; swapping them
    /// passes the values into the wrong parameters of Validate.
    /// </summary>
    public static bool ValidateWith(this string text, ISecurityPublic key, string signature)
    {
        return key.Validate(text, signature);
    }

    public static byte[] EncryptDataWith(this byte[] data, ISecurityPublic key)
    {
        return key.EncryptData(data);
    }

    public static byte[] DecryptDataWith(this byte[] data, ISecurityPrivate key)
    {
        return key.DecryptData(data);
    }

    public static byte[] SignDataWith(this byte[] data, ISecurityPrivate key)
    { 
        return key.SignData(data);
    }
    public static bool ValidateDataWith(this byte[] data, ISecurityPublic key, byte[] signature)
    {
        return key.ValidateData(data, signature);
    }

    /// <summary>
    /// Whether the returned wrapper takes ownership of rsa or disposes it depends on Create, so
    /// callers should not assume either.
    /// </summary>
    public static ISecurityPublic ReadPublicKey(this RSA rsa) => ISecurityPublic.Create(rsa);
    public static ISecurityPrivate ReadPrivateKey(this RSA rsa) => ISecurityPrivate.Create(rsa);

}
