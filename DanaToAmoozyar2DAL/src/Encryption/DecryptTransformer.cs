using System;
using System.Security.Cryptography;

namespace DanaToAmoozyar2DAL.Encryption
{
	/// <summary>
	/// سازنده تبدیل رمزگشایی، با بردار ورودی که رمز نگار به کار برد
	/// </summary>
	public class DecryptTransformer
	{
		EncryptionAlgorithm algorithmID;
		byte[] initVec;
		string securityKey;

		public DecryptTransformer( EncryptionAlgorithm algId, byte[] iv )
		{
			algorithmID = algId;
			initVec = iv;
		}

		public void SetSecurityKey( string key )
		{
			securityKey = key;
		}

		public ICryptoTransform GetCryptoTransform()
		{
			SymmetricAlgorithm algo = EncryptEngine.CreateAlgorithm(algorithmID, securityKey);
			return algo.CreateDecryptor(algo.Key, initVec);
		}
	}
}
