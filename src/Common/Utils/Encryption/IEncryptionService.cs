/*
 * Pair of string encrypt and decrypt calls, with ciphertext passed as a string.
 */
namespace Common.Utils.Encryption
{
    public interface IEncryptionService
    {
        string EncryptString(string plainText);
        string DecryptString(string cipherText);
    }
}
