/*
 * Adds private-key operations to RsaPublicProvider: decryption, signing, file variants of both and
 * private key export, all run on the inherited RSAKey. String methods convert text through UTF-8
 * and Base64 and hand off to the byte-array methods. Overloads without parameters fill in OAEP
 * SHA-256, or SHA-512 with PKCS#1, which are the same defaults the public side uses, so data made
 * with the defaults on one side is read with the defaults on the other.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Galvaza.Shared.Security;

/// <summary>
/// Provider berbasis RSA yang mendukung operasi Private Key
/// dan mewarisi operasi public dari RsaPublicProvider.
/// </summary>
internal class RsaPrivateProvider : RsaPublicProvider, ISecurityPrivate
{
    /// <summary>
    /// Unless ownsKey is true, ownership stays with the caller, so Dispose leaves this key alone. A
    /// key without private parameters is accepted here, and private operations then throw when
    /// called.
    /// </summary>
    public RsaPrivateProvider( RSA rsa, bool ownsKey = false ) : base( rsa, ownsKey )
    {
    }

    public RsaPrivateProvider( string pemOrXml )
        : base( pemOrXml )
    {
    }

    // --- DECRYPTION ---

    public string Decrypt( string cipherText )
    {
        return Decrypt( cipherText, RSAEncryptionPadding.OaepSHA256 );
    }

    public string Decrypt( string cipherText, RSAEncryptionPadding padding )
    {
        // cipherText must be Base64, and the decrypted bytes are read as UTF-8, matching how
        // Encrypt encodes its input.
        return Encoding.UTF8.GetString( DecryptData( Convert.FromBase64String( cipherText ), padding ) );
    }

    public byte[] DecryptData( byte[] cipherData )
    {
        return DecryptData( cipherData, RSAEncryptionPadding.OaepSHA256 );
    }

    public byte[] DecryptData( byte[] cipherData, RSAEncryptionPadding padding )
    {
        return RSAKey.Decrypt( cipherData, padding );
    }

    // --- SIGNING ---

    public string Sign( string text )
    {
        return Sign( text, HashAlgorithmName.SHA512, RSASignaturePadding.Pkcs1 );
    }

    public string Sign( string text, HashAlgorithmName hashAlgorithm, RSASignaturePadding padding )
    {
        return Convert.ToBase64String( SignData( Encoding.UTF8.GetBytes( text ), hashAlgorithm, padding ) );
    }

    public byte[] SignData( byte[] data )
    {
        return SignData( data, HashAlgorithmName.SHA512, RSASignaturePadding.Pkcs1 );
    }

    public byte[] SignData( byte[] data, HashAlgorithmName hashAlgorithm, RSASignaturePadding padding )
    {
        return RSAKey.SignData( data, hashAlgorithm, padding );
    }

    // --- FILE OPERATIONS ---

    public void DecryptFile( string inputFilePath,
        string outputFilePath,
        RSAEncryptionPadding padding = null )
    {
        byte[] cipherBytes = File.ReadAllBytes( inputFilePath );
        // The whole file goes through one RSA operation, so it must hold a single ciphertext
        // block; with a 4096-bit key and OAEP SHA-256 that block is 512 bytes and carries at most
        // 512 - 2*32 - 2 = 446 plaintext bytes.
        byte[] plainBytes = DecryptData( cipherBytes, padding ?? RSAEncryptionPadding.OaepSHA256 );
        File.WriteAllBytes( outputFilePath, plainBytes );
    }

    public string SignFile( string filePath,
        HashAlgorithmName? hashAlgorithm = null,
        RSASignaturePadding padding = null )
    {
        byte[] fileBytes = File.ReadAllBytes( filePath );
        byte[] signature = SignData(
            fileBytes,
            hashAlgorithm ?? HashAlgorithmName.SHA512,
            padding ?? RSASignaturePadding.Pkcs1 );

        return Convert.ToBase64String( signature );
    }

    // --- EXPORT KEYS ---

    public string PrivateXml()
    {
        // Passing true includes the private parameters in the XML.
        return RSAKey.ToXmlString( true );
    }

    public string PrivateKey()
    {
        // Base64 of the PKCS#1 RSAPrivateKey DER, without PEM header lines.
        return Convert.ToBase64String( RSAKey.ExportRSAPrivateKey() );
    }

    public string PrivatePkcs()
    {
        return RSAKey.ExportRSAPrivateKeyPem();
    }

    public byte[] ExportPkcs8PrivateKey()
    {
        // Unlike PrivateKey, this returns raw PKCS#8 DER bytes rather than Base64 PKCS#1.
        return RSAKey.ExportPkcs8PrivateKey();
    }
}
