/*
 * Encrypts a file with Rijndael under a key derived from a fixed password, streaming the input
 * byte by byte through an encrypting stream into a newly created output file. The decrypter in
 * this namespace uses the same key derivation to reverse it. The two public methods do the same
 * work and differ only on failure: Encrypt lets exceptions reach the caller, tryEncrypt catches
 * them and prints a console line.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using MiteRix.Logging;

namespace MiteRix.EnDecryption
{
    public class Encrypter
    {
        public static void Encrypt(string inputFile, string outputFile)
        {
            {
                string password = @"myKey123"; // Your Key Here

                UnicodeEncoding UE = new UnicodeEncoding();
                // UnicodeEncoding yields two bytes per character, and these bytes are used as both
                // key and IV, so they must come to 16 bytes to fit the IV.
                byte[] key = UE.GetBytes(password);

                FileStream fsCrypt = new FileStream(outputFile, FileMode.Create);

                RijndaelManaged RMCrypto = new RijndaelManaged();

                CryptoStream cs = new CryptoStream(fsCrypt,
                    RMCrypto.CreateEncryptor(key, key),
                    CryptoStreamMode.Write);

                FileStream fsIn = new FileStream(inputFile, FileMode.Open);

                int data;
                while ((data = fsIn.ReadByte()) != -1)
                    cs.WriteByte((byte)data);


                RMCrypto.Dispose();
                fsIn.Close();
                // Closing the crypto stream writes the final padded block, so it has to be closed
                // before the file stream it writes to.
                cs.Close();
                fsCrypt.Close();
            }
        }


        public static void tryEncrypt(string inputFile, string outputFile)
        {
            {
                string password = @"myKey123"; // Your Key Here
                try
                {
                    UnicodeEncoding UE = new UnicodeEncoding();
                    byte[] key = UE.GetBytes(password);

                    FileStream fsCrypt = new FileStream(outputFile, FileMode.Create);

                    RijndaelManaged RMCrypto = new RijndaelManaged();

                    CryptoStream cs = new CryptoStream(fsCrypt,
                        RMCrypto.CreateEncryptor(key, key),
                        CryptoStreamMode.Write);

                    FileStream fsIn = new FileStream(inputFile, FileMode.Open);

                    int data;
                    while ((data = fsIn.ReadByte()) != -1)
                        cs.WriteByte((byte)data);


                    RMCrypto.Dispose();
                    fsIn.Close();
                    cs.Close();
                    fsCrypt.Close();

                }
                catch (Exception ex)
                {
                    Console.WriteLine("2 File Encryption failed    " + ex.Message);
                }
            }
        }
    }
}
