/*
 * Tests the encryption helpers by round trips: the cipher must differ from the text, and
 * decrypting it must give the text back unchanged. The last test checks the TextTools character
 * rewriting and its reverse on fixed strings.
 */
using System.Security.Cryptography;
using DanaToAmoozyar2DAL.Encryption;
using StringCorrection;
using Xunit;

namespace Tests
{
    public class EncryptionTests
    {
        const string Text = "Data Source=.;User ID=sa;Password=رمز";

        [Theory]
        [InlineData(EncryptionAlgorithm.DES)]
        [InlineData(EncryptionAlgorithm.TripleDes)]
        public void DecryptorReadsWhatEncryptorWrote(EncryptionAlgorithm algorithm)
        {
            // Decryption is given the encryptor's IV as well as the same key.
            var encryptor = new Encryptor(algorithm, "a key of mine");
            string cipher = encryptor.Encrypt(Text);
            Assert.NotEqual(Text, cipher);
            Assert.Equal(Text, new Decryptor(algorithm, encryptor.IV).Decrypt(cipher, "a key of mine"));
        }

        [Theory]
        [InlineData(EncryptionAlgorithm.Rijndael)]
        [InlineData(EncryptionAlgorithm.TripleDes)]
        [InlineData(EncryptionAlgorithm.DES)]
        [InlineData(EncryptionAlgorithm.Rc2)]
        public void AesEncryptionRoundTrip(EncryptionAlgorithm algorithm)
        {
            string cipher = AESEncryption.Encrypt(Text, "pass", algorithm);
            // Two encryptions of the same text and password differ, so the cipher is not fixed by
            // text and password alone, yet it still decrypts.
            Assert.NotEqual(cipher, AESEncryption.Encrypt(Text, "pass", algorithm));
            Assert.Equal(Text, AESEncryption.Decrypt(cipher, "pass", algorithm));
        }

        [Fact]
        public void AesEncryptionWithAWrongPasswordFails()
        {
            string cipher = AESEncryption.Encrypt(Text, "pass");
            Assert.Equal(Text, AESEncryption.Decrypt(cipher, "pass"));
            // A wrong password may either throw CryptographicException or yield other text. The
            // test accepts both and only requires that the original text is not returned.
            string result = null;
            try { result = AESEncryption.Decrypt(cipher, "wrong"); }
            catch (CryptographicException) { }
            Assert.NotEqual(Text, result);
        }

        [Fact]
        public void CorrectCharsAndBack()
        {
            // CorrectChars trims the ends, doubles the apostrophe and rewrites letters and the
            // inner space as other code points, some as two. RecorrectChars maps those back to
            // single letters and a space but keeps the doubled apostrophe, and it swaps each
            // parenthesis and square bracket with its partner.
            string corrected = TextTools.CorrectChars(" ali'\u064A\u06A9 \u0647\u0649 ");
            Assert.Equal("ali''\u06CD\u06CC\u0643\u07B2\u06CD\u0647\u06CD\u06CC", corrected);
            Assert.Equal("ali''\u06CC\u0643 \u0647\u06CC", TextTools.RecorrectChars(corrected));
            Assert.Equal(")a(]b[", TextTools.RecorrectChars("(a)[b]"));
        }
    }
}
