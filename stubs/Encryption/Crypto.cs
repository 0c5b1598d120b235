// Stand-in for Encryption.Crypto (the outside "Encryption" assembly), written from this project's calls:
// the ctor with a CryptoTypes value, Decrypt(string) and the aeskey/aesiv pair.
// Decrypt decodes nothing and hands its input back, so the code's hidden strings stay hidden.
// aeskey/aesiv are this stand-in's own fixed AES-256 key and IV, so the offline AD credentials
// file can be written and read back.

namespace Encryption
{
    public class Crypto
    {
        public enum CryptoTypes
        {
            encTypeRijndael,
            encTypeAES,
            encTypeRC2
        }

        public byte[] aeskey = new byte[]
        {
            0x5A, 0x13, 0xC7, 0x2E, 0x91, 0x4B, 0xF0, 0x68, 0x3D, 0xA2, 0x7C, 0x05, 0xE9, 0x36, 0xB4, 0x8F,
            0x21, 0xD6, 0x4A, 0x9B, 0x70, 0x0E, 0xC3, 0x58, 0xAF, 0x12, 0x67, 0xFC, 0x84, 0x3B, 0xD0, 0x49
        };

        public byte[] aesiv = new byte[]
        {
            0x6E, 0xB1, 0x0C, 0x93, 0x47, 0xDA, 0x25, 0x7F, 0xE2, 0x18, 0x5B, 0xC6, 0x3A, 0x84, 0xF9, 0x01
        };

        private readonly CryptoTypes cryptoType;

        public Crypto(CryptoTypes cryptoType)
        {
            this.cryptoType = cryptoType;
        }

        public string Decrypt(string value)
        {
            return value;
        }
    }
}
