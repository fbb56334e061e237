/*
 * Direction of a crypto operation: Encrypt is 0 and Decrypt is 1.
 */
namespace Ionic.Zip
{
    internal enum CryptoMode
    {
        Encrypt,
        Decrypt
    }
}
