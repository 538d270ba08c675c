using System.Security.Cryptography;
using System.Text;

namespace ralvito.util;

public static class StringCipher
{
    private const int Iterations = 1000;

    /// <summary>
    /// cipherText: base64 of salt (16 bytes), IV (16 bytes) and the AES-CBC cipher, keyed from passPhrase
    /// </summary>
    public static string Decrypt(string cipherText, string passPhrase)
    {
        var bytes = Convert.FromBase64String(cipherText);
        using var aes = Aes.Create();
        aes.Key = Rfc2898DeriveBytes.Pbkdf2(passPhrase, bytes[..16], Iterations, HashAlgorithmName.SHA256, 32);
        return Encoding.UTF8.GetString(aes.DecryptCbc(bytes[32..], bytes[16..32]));
    }
}
