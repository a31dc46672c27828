/*
 * Bundles the RSA padding and hash choices as a record whose init-only properties can be
 * overridden per use with a with expression.
 */
using System.Security.Cryptography;

namespace Galvaza.Shared.Security;
public record RsaSecurityOptions
{
    /// <summary>
    /// Shared instance using OAEP-SHA256 encryption and PKCS#1 v1.5 signatures over SHA-512.
    /// </summary>
    public static RsaSecurityOptions Default { get; } = new RsaSecurityOptions();
    public RSAEncryptionPadding EncryptionPadding { get; init; } = RSAEncryptionPadding.OaepSHA256;
    public HashAlgorithmName HashAlgorithm { get; init; } = HashAlgorithmName.SHA512;
    public RSASignaturePadding SignaturePadding { get; init; } = RSASignaturePadding.Pkcs1;
}
