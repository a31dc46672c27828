/*
 * Defines the public-key half of the RSA API: encryption, signature checks, file variants of both,
 * and public key export as XML, PKCS#1 or SubjectPublicKeyInfo. The static Create methods build an
 * RsaPublicProvider from an RSA object, a PEM or XML string, or a certificate. Instances are
 * disposable, but disposing releases the key only when the provider owns it.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Galvaza.Shared.Security;

/// <summary>
/// Interface untuk operasi RSA yang hanya memerlukan Public Key.
/// Cocok untuk Frontend/Mobile/Client yang tidak boleh memegang Private Key.
/// </summary>
public interface ISecurityPublic : IDisposable
{
    // --- ENCRYPTION ---

    string Encrypt(string data);

    string Encrypt(string data, RSAEncryptionPadding padding);

    byte[] EncryptData(byte[] data);

    byte[] EncryptData(byte[] data, RSAEncryptionPadding padding);

    // --- SIGNATURE VALIDATION ---

    bool Validate(string text, string signature);

    bool Validate(string text, string signature, HashAlgorithmName hashAlgorithm, RSASignaturePadding padding);

    bool ValidateData(byte[] data, byte[] signature);

    bool ValidateData(byte[] data, byte[] signature, HashAlgorithmName hashAlgorithm, RSASignaturePadding padding);

    // --- FILE OPERATIONS ---

    void EncryptFile( string inputFilePath,
        string outputFilePath,
        RSAEncryptionPadding padding = null );

    bool ValidateFile( string filePath,
        string signature,
        HashAlgorithmName? hashAlgorithm = null,
        RSASignaturePadding padding = null );

    // --- EXPORT KEYS ---

    string PublicXml();

    string PublicKey();

    string PublicPkcs();

    byte[] ExportSubjectPublicKeyInfo();

    static ISecurityPublic Create( RSA key )
    {
        // The caller keeps ownership here, so disposing the provider leaves this key usable.
        return new RsaPublicProvider( key );
    }

    static ISecurityPublic Create( string pemOrXml )
    {
        return new RsaPublicProvider( pemOrXml );
    }

    static ISecurityPublic Create( X509Certificate2 certificate )
    {
        // GetRSAPublicKey returns a new key object, so the provider is given ownership and
        // disposes it.
        return new RsaPublicProvider( certificate.GetRSAPublicKey()
            ?? throw new InvalidOperationException( "Certificate does not contain an RSA public key." ), true );
    }

    string ExportPublicKey() => PublicPkcs();
}
