using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Galvaza.Shared.Security;
using Xunit;

namespace Galvaza.Shared.Security.Tests;

public class SecurityTests : IDisposable
{
    private const string Text = "Halo, dunia ✓ ünïcödé";
    private static readonly byte[] Data = Encoding.UTF8.GetBytes( Text );
    private static readonly ISecurityPrivate Key = ISecurityPrivate.Create( 2048 );
    private readonly string _dir = Directory.CreateTempSubdirectory().FullName;

    public void Dispose() => Directory.Delete( _dir, true );

    private string TempFile( string name ) => Path.Combine( _dir, name );

    [Fact]
    public void CreateGeneratesKeyOfRequestedSize()
    {
        // One RSA block is as long as the key, so the ciphertext length shows the size.
        Assert.Equal( 512, ISecurityPrivate.Create().EncryptData( Data ).Length );
        Assert.Equal( 256, Key.EncryptData( Data ).Length );
    }

    [Fact]
    public void EncryptDecryptText()
    {
        Assert.Equal( Text, Key.Decrypt( Key.Encrypt( Text ) ) );
        Assert.Equal( Text, Key.Decrypt( Key.Encrypt( Text ), RSAEncryptionPadding.OaepSHA256 ) );
        Assert.Equal( Text, Key.Decrypt( Key.Encrypt( Text, RSAEncryptionPadding.Pkcs1 ), RSAEncryptionPadding.Pkcs1 ) );
    }

    [Fact]
    public void EncryptDecryptBytes()
    {
        Assert.Equal( Data, Key.DecryptData( Key.EncryptData( Data ) ) );
    }

    [Fact]
    public void EncryptionErrorsThrow()
    {
        Assert.ThrowsAny<CryptographicException>( () => Key.Decrypt( Key.Encrypt( Text, RSAEncryptionPadding.Pkcs1 ) ) );
        // OAEP SHA-256 with a 2048-bit key caps the input at 256 - 2 * 32 - 2 = 190 bytes.
        Assert.Equal( 190, Key.DecryptData( Key.EncryptData( new byte[ 190 ] ) ).Length );
        Assert.ThrowsAny<CryptographicException>( () => Key.EncryptData( new byte[ 191 ] ) );
    }

    [Fact]
    public void SignValidateText()
    {
        string signature = Key.Sign( Text );
        Assert.True( Key.Validate( Text, signature ) );
        Assert.True( Key.Validate( Text, signature, HashAlgorithmName.SHA512, RSASignaturePadding.Pkcs1 ) );
        Assert.False( Key.Validate( Text + "!", signature ) );
        string pss = Key.Sign( Text, HashAlgorithmName.SHA256, RSASignaturePadding.Pss );
        Assert.True( Key.Validate( Text, pss, HashAlgorithmName.SHA256, RSASignaturePadding.Pss ) );
    }

    [Fact]
    public void SignValidateBytes()
    {
        byte[] signature = Key.SignData( Data );
        Assert.True( Key.ValidateData( Data, signature ) );
        Assert.False( Key.ValidateData( new byte[ 3 ], signature ) );
    }

    [Fact]
    public void MalformedSignatureThrowsWhileWrongOneIsFalse()
    {
        Assert.Throws<FormatException>( () => Key.Validate( Text, "not base64!" ) );
        Assert.False( Key.Validate( Text, Convert.ToBase64String( new byte[ 256 ] ) ) );
    }

    [Fact]
    public void EncryptDecryptFile()
    {
        File.WriteAllBytes( TempFile( "plain" ), Data );
        Key.EncryptFile( TempFile( "plain" ), TempFile( "cipher" ) );
        Key.DecryptFile( TempFile( "cipher" ), TempFile( "out" ) );
        Assert.Equal( Data, File.ReadAllBytes( TempFile( "out" ) ) );
    }

    [Fact]
    public void SignValidateFile()
    {
        File.WriteAllBytes( TempFile( "plain" ), Data );
        string signature = Key.SignFile( TempFile( "plain" ) );
        Assert.True( Key.ValidateFile( TempFile( "plain" ), signature ) );
        Assert.True( Key.Validate( Text, signature ) );
        File.WriteAllText( TempFile( "plain" ), Text + "!" );
        Assert.False( Key.ValidateFile( TempFile( "plain" ), signature ) );
    }

    [Fact]
    public void ExportPublicKey()
    {
        ISecurityPublic publicKey = Key;
        Assert.StartsWith( "-----BEGIN RSA PUBLIC KEY-----", Key.PublicPkcs() );
        Assert.Equal( Key.PublicPkcs(), publicKey.ExportPublicKey() );
        Assert.Equal( Key.PublicPkcs(), new string( PemEncoding.Write( "RSA PUBLIC KEY", Convert.FromBase64String( Key.PublicKey() ) ) ) );
        Assert.Contains( "<Modulus>", Key.PublicXml() );
        Assert.DoesNotContain( "<D>", Key.PublicXml() );
        string spki = new string( PemEncoding.Write( "PUBLIC KEY", Key.ExportSubjectPublicKeyInfo() ) );
        Assert.Equal( Key.PublicXml(), ISecurityPublic.Create( spki ).PublicXml() );
    }

    [Fact]
    public void ExportPrivateKey()
    {
        Assert.StartsWith( "-----BEGIN RSA PRIVATE KEY-----", Key.PrivatePkcs() );
        Assert.Equal( Key.PrivatePkcs(), Key.ExportPrivateKey() );
        Assert.Equal( Key.PrivatePkcs(), new string( PemEncoding.Write( "RSA PRIVATE KEY", Convert.FromBase64String( Key.PrivateKey() ) ) ) );
        Assert.Contains( "<D>", Key.PrivateXml() );
        string pkcs8 = new string( PemEncoding.Write( "PRIVATE KEY", Key.ExportPkcs8PrivateKey() ) );
        Assert.Equal( Key.PrivateXml(), ISecurityPrivate.Create( pkcs8 ).PrivateXml() );
    }

    [Fact]
    public void LoadKeyFromPemOrXml()
    {
        string signature = Key.Sign( Text );
        Assert.True( ISecurityPublic.Create( Key.PublicPkcs() ).Validate( Text, signature ) );
        Assert.True( Key.PublicXml().ReadPublicKey().Validate( Text, signature ) );
        Assert.Equal( Text, ISecurityPrivate.Create( Key.PrivateXml() ).Decrypt( Key.Encrypt( Text ) ) );
        Assert.Equal( signature, Key.PrivatePkcs().ReadPrivateKey().Sign( Text ) );
    }

    [Fact]
    public void LoadErrorsThrow()
    {
        Assert.ThrowsAny<CryptographicException>( () => ISecurityPublic.Create( "neither PEM nor XML" ) );
        ISecurityPrivate publicOnly = Key.PublicPkcs().ReadPrivateKey();
        Assert.ThrowsAny<CryptographicException>( () => publicOnly.Decrypt( Key.Encrypt( Text ) ) );
        Assert.ThrowsAny<CryptographicException>( () => publicOnly.Sign( Text ) );
    }

    [Fact]
    public void WrapLiveRsaObject()
    {
        using RSA rsa = RSA.Create();
        rsa.ImportFromPem( Key.PrivatePkcs() );
        using ( ISecurityPrivate wrapped = ISecurityPrivate.Create( rsa ) )
        {
            Assert.Equal( Text, wrapped.Decrypt( rsa.ReadPublicKey().Encrypt( Text ) ) );
        }
        Assert.True( Key.Validate( Text, rsa.ReadPrivateKey().Sign( Text ) ) );

        ISecurityPublic fromText = ISecurityPublic.Create( Key.PublicPkcs() );
        fromText.Dispose();
        Assert.Throws<ObjectDisposedException>( () => fromText.Encrypt( Text ) );
    }

    [Fact]
    public void LoadFromCertificate()
    {
        using RSA rsa = RSA.Create();
        rsa.ImportFromPem( Key.PrivatePkcs() );
        var request = new CertificateRequest( "CN=test", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1 );
        using X509Certificate2 certificate = request.CreateSelfSigned( DateTimeOffset.Now, DateTimeOffset.Now.AddDays( 1 ) );
        string cipherText = ISecurityPublic.Create( certificate ).Encrypt( Text );
        Assert.Equal( Text, ISecurityPrivate.Create( certificate ).Decrypt( cipherText ) );

        using X509Certificate2 publicOnly = X509CertificateLoader.LoadCertificate( certificate.RawData );
        Assert.Throws<InvalidOperationException>( () => ISecurityPrivate.Create( publicOnly ) );
    }

    [Fact]
    public void SaveKeysToFiles()
    {
        ISecurityPublic saved = Key.SavePrivate( TempFile( "private.pem" ) )
            .SavePrivateXml( TempFile( "private.xml" ) )
            .SavePublic( TempFile( "public.pem" ) )
            .SavePublicXml( TempFile( "public.xml" ) );
        Assert.Same( Key, saved );

        string signature = Key.Sign( Text );
        foreach ( string name in new[] { "private.pem", "private.xml", "public.pem", "public.xml" } )
        {
            Assert.True( File.ReadAllText( TempFile( name ) ).ReadPublicKey().Validate( Text, signature ) );
        }
        foreach ( string name in new[] { "private.pem", "private.xml" } )
        {
            Assert.Equal( signature, File.ReadAllText( TempFile( name ) ).ReadPrivateKey().Sign( Text ) );
        }
    }

    [Fact]
    public void ChainingShortcuts()
    {
        Assert.Equal( Text, Text.EncryptWith( Key ).DecryptWith( Key ) );
        Assert.True( Text.ValidateWith( Key, Text.SignWith( Key ) ) );
        Assert.Equal( Data, Data.EncryptDataWith( Key ).DecryptDataWith( Key ) );
        Assert.True( Data.ValidateDataWith( Key, Data.SignDataWith( Key ) ) );
    }

    [Fact]
    public void DefaultOptionsAgreeWithProviderDefaults()
    {
        RsaSecurityOptions options = RsaSecurityOptions.Default;
        Assert.Equal( Text, Key.Decrypt( Key.Encrypt( Text, options.EncryptionPadding ) ) );
        Assert.True( Key.Validate( Text, Key.Sign( Text, options.HashAlgorithm, options.SignaturePadding ) ) );
    }
}
