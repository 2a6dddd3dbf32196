/*
 * Round-trips random bytes through Encrypter and Decrypter via files, and checks that a missing or
 * non-encrypted input makes Decrypt return false instead of throwing.
 */
using System.IO;
using MiteRix.EnDecryption;
using Xunit;

namespace MiteRix.Tests
{
    public class EnDecryptionTests
    {
        [Fact]
        public void EncryptedFileDecryptsBackByteForByte()
        {
            var plain = Path.GetTempFileName();
            var crypt = Path.GetTempFileName();
            var back = Path.GetTempFileName();
            var bytes = new byte[1000];
            // The fixed seed 7 gives the same 1000 bytes on every run.
            new System.Random(7).NextBytes(bytes);
            File.WriteAllBytes(plain, bytes);

            Encrypter.Encrypt(plain, crypt);
            Assert.True(Decrypter.Decrypt(crypt, back));

            // The cipher file must differ from the plain bytes, while the decrypted file must
            // match them exactly.
            Assert.NotEqual(bytes, File.ReadAllBytes(crypt));
            Assert.Equal(bytes, File.ReadAllBytes(back));
        }

        [Fact]
        public void MissingOrCorruptInputIsReportedNotThrown()
        {
            var missing = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var output = Path.GetTempFileName();
            var corrupt = Path.GetTempFileName();
            // 1000 zero bytes form input that was never produced by Encrypter, so decrypting it
            // must fail.
            File.WriteAllBytes(corrupt, new byte[1000]);

            // Passes as long as tryEncrypt on a missing file does not throw.
            Encrypter.tryEncrypt(missing, output);
            Assert.False(Decrypter.Decrypt(missing, output));
            Assert.False(Decrypter.Decrypt(corrupt, output));
        }
    }
}
