using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Galvaza.Shared.Security;

/// <summary>
/// Interface spesifik untuk pemegang Private Key.
/// </summary>
public interface ISecurityPrivate : ISecurityPublic
{
    // --- DECRYPTION ---

    string Decrypt(string cipherText);

    /// <summary>
    /// The padding must match the one used to encrypt, or decryption throws.
    /// </summary>
    string Decrypt(string cipherText, RSAEncryptionPadding padding);

    byte[] DecryptData(byte[] cipherData);

    byte[] DecryptData(byte[] cipherData, RSAEncryptionPadding padding);

    // --- SIGNING ---

    string Sign(string text);

    string Sign(string text, HashAlgorithmName hashAlgorithm, RSASignaturePadding padding);

    byte[] SignData(byte[] data);

    byte[] SignData(byte[] data, HashAlgorithmName hashAlgorithm, RSASignaturePadding padding);

    // --- FILE OPERATIONS ---

    void DecryptFile( string inputFilePath,
        string outputFilePath,
        RSAEncryptionPadding padding = null );

    string SignFile( string filePath,
        HashAlgorithmName? hashAlgorithm = null,
        RSASignaturePadding padding = null );

    // --- EXPORT KEYS ---

    string PrivateXml();

    string PrivateKey();

    string PrivatePkcs();

    byte[] ExportPkcs8PrivateKey();

    // --- FACTORY (OVERRIDE dengan new) ---

    static new ISecurityPrivate Create( int size = 4096 )
    {
        // The size is in bits and must be one the platform accepts, or RSA.Create throws. Each
        // call generates a new key pair, which the provider owns and disposes.
        return new RsaPrivateProvider( RSA.Create( size ), true );
    }

    static new ISecurityPrivate Create( RSA key )
    {
        return new RsaPrivateProvider( key );
    }

    static new ISecurityPrivate Create( string pemOrXml )
    {
        return new RsaPrivateProvider( pemOrXml );
    }

    static new ISecurityPrivate Create( X509Certificate2 certificate )
    {
        // GetRSAPrivateKey yields null when the certificate has no private key or its key is not
        // RSA. That case becomes an InvalidOperationException.
        return new RsaPrivateProvider( certificate.GetRSAPrivateKey()
            ?? throw new InvalidOperationException( "Certificate does not contain an RSA private key." ), true );
    }

    /// <summary>
    /// This default member is reachable only through an ISecurityPrivate reference. It returns
    /// PKCS#1 PEM.
    /// </summary>
    string ExportPrivateKey() => PrivatePkcs();
}
