/*
 * Restores a file encrypted under the same password scheme. A key built from a fixed password
 * drives a Rijndael decrypting stream over the input file, and its plaintext is copied byte by
 * byte into a newly created output file. Any failure is printed to the console and reported as
 * false.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace MiteRix.EnDecryption
{
    public class Decrypter
    {

        public static bool Decrypt(string inputFile, string outputFile)
        {
            {
                string password = @"myKey123"; // Your Key Here
                try
                {
                    UnicodeEncoding UE = new UnicodeEncoding();
                    byte[] key = UE.GetBytes(password);

                    FileStream fsCrypt = new FileStream(inputFile, FileMode.Open);

                    RijndaelManaged RMCrypto = new RijndaelManaged();

                    // The same bytes serve as both key and IV, so the password's UTF-16 length
                    // must equal the 16-byte block size.
                    CryptoStream cs = new CryptoStream(fsCrypt, RMCrypto.CreateDecryptor(key, key), CryptoStreamMode.Read);

                    FileStream fsOut = new FileStream(outputFile, FileMode.Create);

                    int data;
                    while ((data = cs.ReadByte()) != -1)
                        fsOut.WriteByte((byte)data);

                    fsOut.Close();
                    cs.Close();
                    fsCrypt.Close();
                    return true;
                }
                catch (Exception ex)
                {
                    Console.WriteLine("File Decryption failed     " + ex.Message);
                    return false;
                }
            }
        }
    }
}
