using System;
using System.Text;
using System.Security.Cryptography;

namespace GardeVio.Common
{
	public class AES
	{
		// 키: 문자열의 UTF8 바이트를 32바이트(AES-256)로 자르거나 0으로 채운다. IV: 키의 앞 16바이트 (ECB 는 IV 없음).
		private static Aes Create( string key, CipherMode mode )
		{
			byte[] keyBytes = new byte[32];
			byte[] src = Encoding.UTF8.GetBytes( key ?? string.Empty );
			Array.Copy( src, keyBytes, Math.Min( src.Length, keyBytes.Length ) );
			
			Aes aes = Aes.Create();
			aes.Mode = mode;
			aes.Padding = PaddingMode.PKCS7;
			aes.Key = keyBytes;
			
			byte[] iv = new byte[16];
			Array.Copy( keyBytes, iv, iv.Length );
			aes.IV = iv;
			return aes;
		}
		
		public static string Encrypt( string plainText, string key, CipherMode mode )
		{
			using ( Aes aes = Create( key, mode ) )
			using ( ICryptoTransform encryptor = aes.CreateEncryptor() )
			{
				byte[] data = Encoding.UTF8.GetBytes( plainText );
				return Convert.ToBase64String( encryptor.TransformFinalBlock( data, 0, data.Length ) );
			}
		}
		
		public static string Decrypt( string cipherText, string key, CipherMode mode )
		{
			using ( Aes aes = Create( key, mode ) )
			using ( ICryptoTransform decryptor = aes.CreateDecryptor() )
			{
				byte[] data = Convert.FromBase64String( cipherText );
				return Encoding.UTF8.GetString( decryptor.TransformFinalBlock( data, 0, data.Length ) );
			}
		}
	}
}
