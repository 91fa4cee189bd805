/*
 * Encrypts and decrypts strings with a password-derived key: AESEncryption is the public entry
 * point and CryptoClass does the byte work. Encrypt takes the UTF-16 bytes of text and password,
 * draws a random salt, derives key and IV with Rfc2898DeriveBytes, encrypts with the chosen
 * algorithm and returns Base64 of salt followed by ciphertext. Decrypt peels the salt off the
 * front, so both sides must agree on salt size, iteration count, algorithm and the key-then-IV
 * draw order. Rijndael is used when no algorithm is given.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace DanaToAmoozyar2DAL.Encryption
{
 public enum EncryptionAlgorithm
 {
  DES = 0,
  Rc2,
  Rijndael,
  TripleDes
 }

 public sealed class AESEncryption
 {
  private AESEncryption()
  {
   //Private Constructor...
  }
  
#region Public Static Functions
  public static string Encrypt(string textToBeEncrypted, string passWord)
  {
   return (Encrypt(textToBeEncrypted, passWord, EncryptionAlgorithm.Rijndael));
  }

  public static string Encrypt(string textToBeEncrypted, string passWord, EncryptionAlgorithm encrAlgo)
  {
   CryptoClass objCEAS = new CryptoClass();

   byte[] byteToBeEncrypted = System.Text.Encoding.Unicode.GetBytes(textToBeEncrypted);
   byte[] passWordBytes = System.Text.Encoding.Unicode.GetBytes(passWord);

   // A fresh random salt on each call means the same text and password give a different string
   // every time.
   byte[] saltBytes = objCEAS.GetRandomBitsArray();

   byte[] bytesEncrypted = objCEAS.AES_Encrypt(byteToBeEncrypted, passWordBytes, saltBytes, encrAlgo);

   string strEncrypted = Convert.ToBase64String(saltBytes.Concat(bytesEncrypted).ToArray());

   return (strEncrypted);
  }

  public static string Decrypt(string textToBeDecrypted, string passWord)
  {
   return (Decrypt(textToBeDecrypted, passWord, EncryptionAlgorithm.Rijndael));
  }

  public static string Decrypt(string textToBeDecrypted, string passWord, EncryptionAlgorithm encrAlgo)
  {
   CryptoClass objCEAS = new CryptoClass();

   byte[] bytesToBeDecrypted = Convert.FromBase64String(textToBeDecrypted); 
   byte[] passwordBytes = System.Text.Encoding.Unicode.GetBytes(passWord); 
   
   // Takes the first SaltValueSize bytes (128 on a new CryptoClass) as the salt, matching how
   // Encrypt prefixes it; the remaining bytes are the ciphertext.
   byte[] saltBytes = bytesToBeDecrypted.Take(objCEAS.SaltValueSize).ToArray();
   
   byte[] bytesDecrypted = objCEAS.AES_Decrypt(bytesToBeDecrypted.Skip(saltBytes.Length).ToArray(), passwordBytes, saltBytes, encrAlgo);
   
   return (System.Text.Encoding.Unicode.GetString(bytesDecrypted));
  }
#endregion

 }

 internal class CryptoClass
 {
  internal CryptoClass(){}

#region Internal Fields
  /// <summary>
  /// The getter falls back to SALT_BYTE_SIZE when the stored value is 0 or less, so a fresh
  /// instance reports 128; setting 0 stores 0 but still reads back as 128.
  /// </summary>
  internal int SaltValueSize
  {
   get
   {
    if (_saltValueSize <= 0)
     _saltValueSize = SALT_BYTE_SIZE;
    return _saltValueSize;
   }
   set
   {
    if (value < 0)
     _saltValueSize = SALT_BYTE_SIZE;
    else
     _saltValueSize = value;
   }
  }
 
#endregion

#region Internal Functions
  internal byte[] AES_Encrypt(byte[] bytesToBeEncrypted, byte[] passwordBytes, byte[] saltBytes, EncryptionAlgorithm encrAlgo) 
  {
   //Set encrypted data to null
   byte[] encryptedBytes = null;

   int hashIterations = PASSWORD_ITERATIONS;

   //Generate the encrypted bytes after encrypting the original bytes with the password bytes...
   MemoryStream ms = new MemoryStream();

   Rfc2898DeriveBytes rfc2898DeriveBytes = new Rfc2898DeriveBytes(passwordBytes, saltBytes, hashIterations);

   using (SymmetricAlgorithm algo = this.GetCryptoAlgorithm(encrAlgo))
   {
    // Key and IV come in that order from one derived-byte stream: for RijndaelManaged's default
    // 256-bit key and 128-bit block that is 32 bytes then 16, and decryption must draw them in the
    // same order to get the same values.
    algo.Key = rfc2898DeriveBytes.GetBytes(algo.KeySize / BITS_IN_A_BYTE);
    algo.IV = rfc2898DeriveBytes.GetBytes(algo.BlockSize / BITS_IN_A_BYTE);

    CryptoStream cs = new CryptoStream(ms, algo.CreateEncryptor(), CryptoStreamMode.Write);

  
    cs.Write(bytesToBeEncrypted, 0, bytesToBeEncrypted.Length);
    // Closing the CryptoStream flushes the final padded block into the MemoryStream; ToArray is
    // read only after that, and it still works once the stream is closed.
    cs.Close();

   }

   encryptedBytes = ms.ToArray();

   return encryptedBytes;
  }

  internal byte[] AES_Decrypt(byte[] bytesToBeDecrypted, byte[] passwordBytes, byte[] saltBytes, EncryptionAlgorithm encrAlgo) 
  {
   //Set decrypted bytes to null
   byte[] decryptedBytes = null;
   
   int hashIterations = PASSWORD_ITERATIONS;

   //Generate the decrypted bytes after decrypting the original bytes with the password bytes...
   MemoryStream ms = new MemoryStream();

   Rfc2898DeriveBytes rfc2898DeriveBytes = new Rfc2898DeriveBytes(passwordBytes, saltBytes, hashIterations);

   using (SymmetricAlgorithm algo = this.GetCryptoAlgorithm(encrAlgo))
   {
    algo.Key = rfc2898DeriveBytes.GetBytes(algo.KeySize / BITS_IN_A_BYTE);
    algo.IV = rfc2898DeriveBytes.GetBytes(algo.BlockSize / BITS_IN_A_BYTE);

    CryptoStream cs = new CryptoStream(ms, algo.CreateDecryptor(), CryptoStreamMode.Write);
   
    cs.Write(bytesToBeDecrypted, 0, bytesToBeDecrypted.Length);
    cs.Close();   
   }

   decryptedBytes = ms.ToArray();

   return decryptedBytes;
  }

  internal byte[] GetRandomBitsArray()
  {
   //Generate an array of random bits...
   RNGCryptoServiceProvider rnd = new RNGCryptoServiceProvider();
   byte[] rndBits = new byte[this.SaltValueSize];

   rnd.GetBytes(rndBits);
   rnd.Dispose();
   return rndBits;
  }


#endregion

#region Private Functions

    /// <summary>
    /// Maps the enum to a provider instance; a value outside the four named cases leaves it null,
    /// and the Key assignment in the caller then throws.
    /// </summary>
    private SymmetricAlgorithm GetCryptoAlgorithm(EncryptionAlgorithm encrAlgo)
    {
        SymmetricAlgorithm algo = null;

        switch (encrAlgo)
        {
            case EncryptionAlgorithm.DES:
                algo = new DESCryptoServiceProvider();
                break;

            case EncryptionAlgorithm.Rc2:
                algo = new RC2CryptoServiceProvider();
                break;

            case EncryptionAlgorithm.Rijndael:
                algo = new RijndaelManaged();
                break;

            case EncryptionAlgorithm.TripleDes:
                algo = new TripleDESCryptoServiceProvider();
                break;
        }

        return algo;
    }

 #endregion

#region Members
  private int _saltValueSize;

  /// <summary>
  /// Changing SALT_BYTE_SIZE or PASSWORD_ITERATIONS makes strings produced before the change split
  /// at the wrong salt length or derive a different key.
  /// </summary>
  private const int SALT_BYTE_SIZE = 128;
  private const int PASSWORD_ITERATIONS = 53;
  private const int BITS_IN_A_BYTE = 8;
 #endregion

 }
}
