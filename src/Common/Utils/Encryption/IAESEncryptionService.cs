/*
 * Extends the string encryption contract with access to a public key as bytes.
 */
using Common.Utils.Encryption;

namespace Common.Utils.Encryption
{
    public interface IAESEncryptionService : IEncryptionService
    {
        byte[] GetPublicKey();
    }
}
