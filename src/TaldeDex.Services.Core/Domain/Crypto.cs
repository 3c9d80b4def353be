using System.Security.Cryptography;
using System.Text;

namespace TaldeDex.Services.Core.Domain
{
    /// <summary>
    /// Cifrado simétrico de contraseñas. La misma entrada produce siempre el mismo texto, de modo
    /// que el login compara el resultado con la contraseña almacenada.
    /// </summary>
    public static class Crypto
    {
        /// <summary>
        /// Cifra con AES-CBC; la clave se deriva (PBKDF2) de la frase, la sal, el algoritmo hash,
        /// las iteraciones y el tamaño de clave en bits, y el vector inicial es initVector.
        /// </summary>
        /// <returns>El texto cifrado en Base64.</returns>
        public static string Encrypt(string plainText, string passPhrase, string saltValue, string hashAlgorithm,
                                     int passwordIterations, string initVector, int keySize)
        {
            var key = Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(passPhrase), Encoding.UTF8.GetBytes(saltValue),
                passwordIterations, new HashAlgorithmName(hashAlgorithm.ToUpperInvariant()), keySize / 8);

            using var aes = Aes.Create();
            aes.Key = key;
            var cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText), Encoding.UTF8.GetBytes(initVector), PaddingMode.PKCS7);
            return Convert.ToBase64String(cipher);
        }
    }
}
