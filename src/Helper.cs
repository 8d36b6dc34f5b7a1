/*
 * Encrypts and decrypts byte arrays with AES and strings with TripleDES, each keyed by the MD5
 * digest of a fixed string held in a static field. The byte methods use hash and return raw
 * ciphertext, while the text methods use hashText, encode the string as UTF-8 and wrap the result
 * in Base64. Every call rebuilds its key and cipher, so the two strings are the only shared state,
 * and data decrypts only with the matching pair.
 */
using System.Security.Cryptography;
using System.Text;
public static class Helper
{
    /// <summary>
    /// Changing this makes all ciphertext produced earlier by Encrypt undecryptable by Decrypt.
    /// </summary>
    private static string hash = "ENCRYPTION_KEY_PLACEHOLDER";
    private static string hashText = "TEXT_KEY_PLACEHOLDER";

    public static byte[] Encrypt(byte[] input)
    {
        using (MD5CryptoServiceProvider mD5 = new MD5CryptoServiceProvider())
        {
            // MD5 yields 16 bytes, so this is AES-128; ECB needs no IV, and PKCS7 pads to whole
            // 16-byte blocks, so 5 input bytes give 16 and 16 give 32.
            byte[] key = mD5.ComputeHash(UTF8Encoding.UTF8.GetBytes(hash));
            using (AesCryptoServiceProvider aes = new AesCryptoServiceProvider
            {
                Key = key,
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7
            })
            {
                return aes.CreateEncryptor().TransformFinalBlock(input, 0, input.Length);
            }
        }
    }
    public static byte[] Decrypt(byte[] input)
    {
        using (MD5CryptoServiceProvider mD5 = new MD5CryptoServiceProvider())
        {
            byte[] key = mD5.ComputeHash(UTF8Encoding.UTF8.GetBytes(hash));
            using (AesCryptoServiceProvider aes = new AesCryptoServiceProvider
            {
                Key = key,
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7
            })
            {
                // Input whose length is not a multiple of 16 throws; a wrong key or damaged data
                // usually fails the padding check with a CryptographicException.
                return aes.CreateDecryptor().TransformFinalBlock(input, 0, input.Length);
            }
        }
    }
    public static string EncryptText(string input)
    {
        byte[] inputArray = Encoding.UTF8.GetBytes(input);
        using (MD5CryptoServiceProvider mD5 = new MD5CryptoServiceProvider())
        {
            // The 16-byte digest serves as the TripleDES key; with 8-byte blocks a 3-byte string
            // encrypts to 8 bytes, which Base64 turns into 12 characters.
            byte[] keyArray = mD5.ComputeHash(UTF8Encoding.UTF8.GetBytes(hashText));
            using (TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider
            {
                Key = keyArray,
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7
            })
            {
                byte[] resultArray = tdes.CreateEncryptor().TransformFinalBlock(inputArray, 0, inputArray.Length);
                return System.Convert.ToBase64String(resultArray, 0, resultArray.Length);
            }
        }
    }
    public static string DecryptText(string input)
    {
        // Invalid Base64 throws a FormatException here, before any key is built.
        byte[] inputArray = System.Convert.FromBase64String(input);
        using (MD5CryptoServiceProvider mD5 = new MD5CryptoServiceProvider())
        {
            byte[] keyArray = mD5.ComputeHash(UTF8Encoding.UTF8.GetBytes(hashText));
            using (TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider
            {
                Key = keyArray,
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7
            })
            {
                byte[] resultArray = tdes.CreateDecryptor().TransformFinalBlock(inputArray, 0, inputArray.Length);
                return UTF8Encoding.UTF8.GetString(resultArray);
            }
        }
    }
}
