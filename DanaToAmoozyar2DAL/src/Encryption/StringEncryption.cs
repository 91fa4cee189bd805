/*
 * Wraps Encryptor and Decryptor for string use. Encrypt replaces the caller's text in place
 * through the ref parameter and returns the generated initialization vector as Base64. Decrypt
 * needs that same vector back, along with the key and algorithm. The two shorter Encrypt overloads
 * fall through to the full one with DES.
 */
using System;

namespace DanaToAmoozyar2DAL.Encryption
{
    internal static class StringEncryption
    {
        public static string Encrypt(ref string sText)
        {
            return Encrypt(ref sText, string.Empty, EncryptionAlgorithm.DES);
        }
        public static string Encrypt(ref string sText, string PrivateKey)
        {
            return Encrypt(ref sText, PrivateKey, EncryptionAlgorithm.DES);
        }
        public static string Encrypt(ref string sText, string PrivateKey, EncryptionAlgorithm AlgID)
        {
            Encryptor encryptor = new Encryptor(AlgID, PrivateKey);
            sText = encryptor.Encrypt(sText);
            // Callers must store this returned vector with the ciphertext, because Decrypt builds
            // its Decryptor from it.
            return Convert.ToBase64String(encryptor.IV);
        }
        public static string Decrypt(string sText, string PrivateKey,
            string sInitializationVector, EncryptionAlgorithm AlgID)
        {
            byte[] bIV = Convert.FromBase64String(sInitializationVector);
            Decryptor decryptor = new Decryptor(AlgID, bIV);
            return decryptor.Decrypt(sText, PrivateKey);
        }
    }
}
