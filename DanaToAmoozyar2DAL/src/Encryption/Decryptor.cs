using System;
using System.IO;
using System.Security.Cryptography;

namespace DanaToAmoozyar2DAL.Encryption
{
	/// <summary>
	/// این کلاس نقش رمزگشایی متون مختلف را بر عهده دارد
	/// </summary>
	public class Decryptor
	{
		/// <summary>
		/// IV stays null when the one-argument constructor is used, and it is handed to
		/// DecryptTransformer as it stands.
		/// </summary>
		EncryptionAlgorithm AlgoritmID;
		byte[] IV;

		/// <summary>
		/// ایجاد یک نمونه از کلاس رمزگشا
		/// </summary>
		/// <param name="algID">الگوریتم رمزگشایی درخواستی از کاربر</param>
		public Decryptor( EncryptionAlgorithm algID )
		{
			AlgoritmID = algID;
		}

		/// <summary>
		/// ایجاد یک نمونه از کلاس رمزگشا
		/// </summary>
		/// <param name="algID">الگوریتم رمزگشایی درخواستی از کاربر</param>
		/// <param name="iv">بردار ورودی الگوریتمهای رمزگشایی</param>
		public Decryptor( EncryptionAlgorithm algID , byte[] iv)
		{
			AlgoritmID = algID;
			IV = iv;
		}

		/// <summary>
		/// متن رمزگشایی شده را تحویل می دهد
		/// </summary>
		/// <param name="MainString">متنی که نیاز است تا بر روی آن عمل رمزگشایی صورت بگیرد</param>
		/// <param name="key">کلید رمزگشایی</param>
		/// <returns>متن رمزگشایی شده</returns>
		public string Decrypt(string MainString, string key)
		{
			DecryptTransformer dec = new DecryptTransformer(AlgoritmID, IV);
			dec.SetSecurityKey(key);
			// Surrounding whitespace is trimmed before Base64 decoding. A null string, or text
			// that is not Base64, throws here.
			byte[] cipherTextByte = Convert.FromBase64String(MainString.Trim());
			MemoryStream memoryStream = new MemoryStream(cipherTextByte);
			CryptoStream cryptoStream = new CryptoStream(memoryStream, dec.GetCryptoTransform(), CryptoStreamMode.Read);
			StreamReader sr = new StreamReader(cryptoStream);
			// Only the first line is returned. Encryptor writes with WriteLine, so its trailing
			// line break is dropped here, and any text after a line break inside the plaintext is
			// lost.
			string text = sr.ReadLine();
			sr.Close();
			cryptoStream.Close();
			memoryStream.Close();
			return text;
		}
	}
}
