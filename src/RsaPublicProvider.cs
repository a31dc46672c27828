using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Galvaza.Shared.Security;

/// <summary>
/// Implementasi Security Provider berbasis RSA untuk operasi dengan Public Key.
/// Cocok untuk Frontend/Client yang hanya bisa Enkripsi dan Verifikasi Tanda Tangan.
/// </summary>
internal class RsaPublicProvider : ISecurityPublic
{
    protected readonly RSA RSAKey;
    /// <summary>
    /// This is true only when this instance created RSAKey or was handed ownership of it, and only
    /// then does Dispose release it.
    /// </summary>
    private readonly bool _ownsKey;

    /// <summary>
    /// Inisialisasi provider RSA publik dari objek RSA yang sudah ada.
    /// </summary>
    /// <param name="rsa">Instance RSA yang berisi key publik</param>
    /// <param name="ownsKey">True when the provider takes ownership and Dispose releases the key</param>
    public RsaPublicProvider( RSA rsa, bool ownsKey = false )
    {
        RSAKey = rsa;
        _ownsKey = ownsKey;
    }

    /// <summary>
    /// Inisialisasi provider RSA publik dari key publik dalam format PEM atau XML.
    /// </summary>
    /// <param name="pemOrXml">Key dalam format PEM atau XML</param>
    public RsaPublicProvider( string pemOrXml )
    {
        RSAKey = RSA.Create();
        _ownsKey = true;
        // Any PEM failure, including a string with no PEM block, falls through to XML. If both
        // fail, the caller sees the XML parser's exception.
        try
        {
            RSAKey.ImportFromPem( pemOrXml.AsSpan() );
        }
        catch
        {
            try
            {
                RSAKey.FromXmlString( pemOrXml );
            }
            catch
            {
                RSAKey.Dispose();
                throw;
            }
        }
    }

    // --- ENCRYPTION ---

    public string Encrypt( string data )
    {
        return Encrypt( data, RSAEncryptionPadding.OaepSHA256 );
    }

    public string Encrypt( string data, RSAEncryptionPadding padding )
    {
        return Convert.ToBase64String( EncryptData(
            Encoding.UTF8.GetBytes( data ),
            padding ) );
    }

    public byte[] EncryptData( byte[] data )
    {
        return EncryptData( data, RSAEncryptionPadding.OaepSHA256 );
    }

    public byte[] EncryptData( byte[] data, RSAEncryptionPadding padding )
    {
        // This is one RSA operation, so input is capped by key size and padding. With OAEP SHA-256
        // and a 4096-bit key the cap is 512 − 2×32 − 2 = 446 bytes, and the output is always 512
        // bytes, or 684 Base64 characters.
        return RSAKey.Encrypt( data, padding );
    }

    // --- SIGNATURE VALIDATION ---

    public bool Validate( string text, string signature )
    {
        return Validate( text, signature, HashAlgorithmName.SHA512, RSASignaturePadding.Pkcs1 );
    }

    public bool Validate( string text,
        string signature,
        HashAlgorithmName hashAlgorithm,
        RSASignaturePadding padding )
    {
        // A malformed signature string throws FormatException instead of returning false.
        return ValidateData(
            Encoding.UTF8.GetBytes( text ),
            Convert.FromBase64String( signature ),
            hashAlgorithm,
            padding );
    }

    public bool ValidateData( byte[] data, byte[] signature )
    {
        return ValidateData( data, signature, HashAlgorithmName.SHA512, RSASignaturePadding.Pkcs1 );
    }

    public bool ValidateData( byte[] data,
        byte[] signature,
        HashAlgorithmName hashAlgorithm,
        RSASignaturePadding padding )
    {
        // A wrong signature returns false rather than throwing.
        return RSAKey.VerifyData( data, signature, hashAlgorithm, padding );
    }

    // --- FILE OPERATIONS ---

    public void EncryptFile( string inputFilePath,
        string outputFilePath,
        RSAEncryptionPadding padding = null )
    {
        byte[] plainBytes = File.ReadAllBytes( inputFilePath );
        // The file is encrypted as one block, so files larger than the EncryptData limit throw.
        byte[] cipherBytes = EncryptData( plainBytes, padding ?? RSAEncryptionPadding.OaepSHA256 );
        File.WriteAllBytes( outputFilePath, cipherBytes );
    }

    public bool ValidateFile( string filePath,
        string signature,
        HashAlgorithmName? hashAlgorithm = null,
        RSASignaturePadding padding = null )
    {
        byte[] fileBytes = File.ReadAllBytes( filePath );
        byte[] signatureBytes = Convert.FromBase64String( signature );

        return ValidateData(
            fileBytes,
            signatureBytes,
            hashAlgorithm ?? HashAlgorithmName.SHA512,
            padding ?? RSASignaturePadding.Pkcs1 );
    }

    // --- EXPORT KEYS ---

    public string PublicXml()
    {
        // Passing false keeps private parameters out even when the key holds them.
        return RSAKey.ToXmlString( false );
    }

    public string PublicKey()
    {
        return Convert.ToBase64String( RSAKey.ExportRSAPublicKey() );
    }

    public string PublicPkcs()
    {
        return RSAKey.ExportRSAPublicKeyPem();
    }

    public byte[] ExportSubjectPublicKeyInfo()
    {
        return RSAKey.ExportSubjectPublicKeyInfo();
    }

    public void Dispose()
    {
        if ( _ownsKey )
        {
            RSAKey.Dispose();
        }
    }
}
