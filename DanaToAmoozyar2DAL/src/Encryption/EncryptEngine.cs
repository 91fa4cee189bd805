using System;
using System.Security.Cryptography;
using System.Text;

namespace DanaToAmoozyar2DAL.Encryption
{
	/// <summary>
	/// موتور رمز نگاری: الگوریتم به همراه کلید رمز نگاری
	/// Each transform gets a new IV, which Vector then gives.
	/// </summary>
	public class EncryptEngine
	{
		SymmetricAlgorithm algorithm;

		public EncryptEngine( EncryptionAlgorithm algID, string key )
		{
			algorithm = CreateAlgorithm(algID, key);
		}

		/// <summary>
		/// بردار ورودی الگوریتم که در آخرین رمز نگاری به کار رفت
		/// </summary>
		public byte[] Vector
		{
			get{return algorithm.IV;}
		}

		public ICryptoTransform GetCryptTransform()
		{
			algorithm.GenerateIV();
			return algorithm.CreateEncryptor();
		}

		/// <summary>
		/// The algorithm of algID, keyed with the key text's UTF-8 bytes, repeated or cut to the
		/// algorithm's key size. DecryptTransformer fits its key here too.
		/// </summary>
		internal static SymmetricAlgorithm CreateAlgorithm( EncryptionAlgorithm algID, string key )
		{
			SymmetricAlgorithm algo;
			switch (algID)
			{
				case EncryptionAlgorithm.DES: algo = DES.Create(); break;
				case EncryptionAlgorithm.Rc2: algo = RC2.Create(); break;
				case EncryptionAlgorithm.Rijndael: algo = Rijndael.Create(); break;
				default: algo = TripleDES.Create(); break;
			}
			byte[] keyText = Encoding.UTF8.GetBytes(key);
			byte[] fitted = new byte[algo.KeySize / 8];
			for (int i = 0; i < fitted.Length && keyText.Length > 0; i++)
				fitted[i] = keyText[i % keyText.Length];
			algo.Key = fitted;
			return algo;
		}
	}
}
