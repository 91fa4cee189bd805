using System;
using System.IO;
using System.Security.Cryptography;

namespace DanaToAmoozyar2DAL.Encryption
{
	/// <summary>
	/// این کلاس نقش رمز نگاری متون مختلف را بر عهده دارد
	/// </summary>
	public class Encryptor
	{
		//نمونه ای از الگوریتم رمز نگاری به همراه کلید رمز نگاری
		EncryptEngine engin;

		//IVبردار ورودی الگوریتم 
		public byte[] IV;

		/// <summary>
		/// ایجاد یک نمونه از کلاس رمز نگار
		/// </summary>
		/// <param name="algID">الگوریتم رمز نگاری درخواستی از کاربر</param>
		public Encryptor( EncryptionAlgorithm algID,string key )
		{
			engin = new EncryptEngine(algID,key);
		}

		/// <summary>
		/// Replacing the engine means later Encrypt calls no longer use the key given to the
		/// constructor.
		/// </summary>
		public EncryptEngine EncryptEngine
		{
			get{return engin;}
			set{engin = value;}
		}

		/// <summary>
		/// متن رمز نگاری شده بر گردانده می شود
		/// </summary>
		/// <param name="MainString">متن ساده</param>
		/// <returns>متن رمز نگاری شده</returns>
		public string Encrypt(string MainString)
		{
			MemoryStream memStream = new MemoryStream();
			CryptoStream cryptoStream = new CryptoStream(memStream,engin.GetCryptTransform(),CryptoStreamMode.Write);
			StreamWriter streamWriter = new StreamWriter(cryptoStream);
			// WriteLine appends a line break, which Decryptor's ReadLine strips again.
			streamWriter.WriteLine(MainString);
			// Closing the writer flushes the final cipher block. ToArray still works on a closed
			// MemoryStream, so it is read afterward.
			streamWriter.Close();
			cryptoStream.Close();
			// IV is filled only here, so it is null until Encrypt has run once.
			IV = engin.Vector;
			byte[] cipherTextByte = memStream.ToArray();
			memStream.Close();
			return Convert.ToBase64String(cipherTextByte);
		}
	}
}
