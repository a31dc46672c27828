using System;
using System.IO;
using Galvaza.Shared.Security;

string text = args.Length > 0 ? args[ 0 ] : "some text";
string privatePath = Path.Combine( Path.GetTempPath(), "galvaza-example-private.pem" );
string publicPath = Path.Combine( Path.GetTempPath(), "galvaza-example-public.pem" );

using ( ISecurityPrivate generated = ISecurityPrivate.Create() )
{
    generated.SavePrivate( privatePath ).SavePublic( publicPath );
}
Console.WriteLine( $"Keys saved to {privatePath} and {publicPath}" );

using ISecurityPrivate privateKey = File.ReadAllText( privatePath ).ReadPrivateKey();
using ISecurityPublic publicKey = File.ReadAllText( publicPath ).ReadPublicKey();

string cipherText = publicKey.Encrypt( text );
Console.WriteLine( $"Encrypted: {cipherText}" );
Console.WriteLine( $"Decrypted: {privateKey.Decrypt( cipherText )}" );

string signature = privateKey.Sign( text );
Console.WriteLine( $"Signature: {signature}" );
Console.WriteLine( $"Valid for \"{text}\": {publicKey.Validate( text, signature )}" );
Console.WriteLine( $"Valid for \"{text}!\": {publicKey.Validate( text + "!", signature )}" );
