using UnityEngine;
using System;
using System.Security.Cryptography;
using System.IO;

namespace GaldeDor {

// Util class for encrypting and decrypting using an AES algorithm
public static class Encrypter {

    private static string EncryptionKey = "ENCRYPTION_KEY_PLACEHOLDER";

    private static byte[] Salt = System.Text.Encoding.ASCII.GetBytes("SALT_PLACEHOLDER");

    /// <summary>
    /// Output is Base64 of the AES ciphertext of the UTF-16 bytes of clearText. An empty string
    /// still gives one 16-byte padding block, which is 24 Base64 characters. Null throws.
    /// </summary>
    public static string Encrypt(string clearText)
    {
        // Convert the text to an array of bytes
        byte[] clearBytes = System.Text.Encoding.Unicode.GetBytes(clearText);

        using (Aes encryptor = Aes.Create())
        {
            // Use a Password Derive Bytes to "streengthen" the key, for more details check
            // http://msdn.microsoft.com/en-us/library/system.security.cryptography.rfc2898derivebytes(v=vs.110).aspx
            Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(EncryptionKey, Salt);
            // Key and IV both come from one derived stream: the first 32 bytes are the 256-bit key
            // and the next 16 are the IV. With a fixed password and salt, equal text always gives
            // equal output.
            encryptor.Key = pdb.GetBytes(32);
            encryptor.IV = pdb.GetBytes(16);

            // Crate a new memory stream and an encryptor object
            using (MemoryStream ms = new MemoryStream())
            {
                using (CryptoStream cs = new CryptoStream(ms, encryptor.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    // Write the data and prevent the stream from being modified afterwards
                    cs.Write(clearBytes, 0, clearBytes.Length);
                    // Close flushes the final padded block into ms. ToArray still works after the
                    // MemoryStream is closed with it.
                    cs.Close();
                }

                // Convert the modified result to an array of bytes
                clearText = System.Convert.ToBase64String(ms.ToArray());
            }
        }
        return clearText;
    }

    /// <summary>
    /// Must stay symmetric with Encrypt: the same UTF-16 encoding on the way back and valid Base64
    /// input, or FromBase64String throws FormatException.
    /// </summary>
    public static string Decrypt(string cipherText)
    {
        // IMPORTANT: On some encryptions (depends on the getBytes array size not the length of the key)
        // the encryption may send Name+1 characters if its the case, the URL will come with a space between the separators
        // If that the case, switch the spaces back into + signs before decrypting it
        cipherText = cipherText.Replace(" ", "+");

        // Convert the ciphered value to an array of bytes
        byte[] cipherBytes = System.Convert.FromBase64String(cipherText);

        using (Aes encryptor = Aes.Create())
        {
            // Use a Password Derive Bytes to get the key
            Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(EncryptionKey, Salt);
            // Same password, salt and read order (32 then 16 bytes) as Encrypt; any difference
            // makes decryption fail or return garbage.
            encryptor.Key = pdb.GetBytes(32);
            encryptor.IV = pdb.GetBytes(16);

            // Create a memoery stream and a decrytor object
            using (MemoryStream ms = new MemoryStream())
            {
                using (CryptoStream cs = new CryptoStream(ms, encryptor.CreateDecryptor(), CryptoStreamMode.Write))
                {
                    // Write the data and make it public
                    cs.Write(cipherBytes, 0, cipherBytes.Length);
                    cs.Close();
                }

                // Get teh values, convert the result in an Unicode string and return it
                cipherText = System.Text.Encoding.Unicode.GetString(ms.ToArray());
            }
        }
        return cipherText;
    }
}
}
