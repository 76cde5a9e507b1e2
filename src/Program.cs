/*
 * Serves as a windowless helper that takes its request from the registry key Software\NAV Online
 * under the current user and writes its answer back into the same key. The Function value picks
 * one task. SHA, SHA3 and SHA256 hash either a file's bytes or an ASCII string, and AES decrypts
 * one Base64 text with ECB. Each task reads its own named input values and writes a result value
 * and an error value for the caller to poll afterwards. ReadFile and AES_Decrypt_block are the
 * only helpers, and each is called from a single branch.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Security.Cryptography;
using Microsoft.Win32;
using SHA3.Net;

namespace NAV
{
    static class Program
    {
        /// <summary>
        /// Az alkalmazás fő belépési pontja.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // OpenSubKey with one argument opens the key read-only. If the key is missing, the
            // program ends without writing anything.
            RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\NAV Online");
            if (key != null)
            {
                // A Function value that matches none of the four names below leaves the registry
                // untouched.
                string function = (string)key.GetValue("Function");
                if (function == "SHA")
                {
                    byte[] Data;
                    if ((string)key.GetValue("SHA512Mode") == "File")
                    {
                        try
                        {
                            // A missing file, a denied access or a short read all land in the
                            // catch below. The catch stores the exception message and leaves Data
                            // empty, so the empty-data branch then marks the hash as NOT.
                            Data = ReadFile((string)key.GetValue("SHA512String"));
                        }
                        catch (Exception e)
                        {
                            // The key is reopened through CreateSubKey because the handle from
                            // OpenSubKey cannot be written to.
                            RegistryKey key2 = Registry.CurrentUser.CreateSubKey("Software\\NAV Online");
                            key2.SetValue("SHA512Error", e.Message);
                            key2.Close();
                            Data = new byte[0];   
                        }
                    }
                    else
                    {
                        // An input string of length zero also yields empty Data and is reported as
                        // NOT rather than hashed. Characters outside ASCII become '?' bytes before
                        // hashing.
                        Data = Encoding.ASCII.GetBytes((string)key.GetValue("SHA512String"));
                    }
                    // The error value is cleared only on success. After an empty input, any
                    // earlier error text stays in place beside the NOT marker.
                    if(Data.Length > 0)
                    {
                        string Hash = "";
                        SHA512Managed ShaHash = new SHA512Managed();
                        byte[] Output = ShaHash.ComputeHash(Data);
                        RegistryKey key2 = Registry.CurrentUser.CreateSubKey("Software\\NAV Online");
                        foreach (Byte Value in Output)
                        {
                            // Each byte becomes two uppercase hex digits, for example 0x0A becomes
                            // "0A". SHA-512's 64 bytes give a 128-character string.
                            Hash += Value.ToString("X02");
                        }
                        key2.SetValue("SHA512Hash", Hash);
                        key2.SetValue("SHA512Error", "");
                        key2.Close();
                    }
                    else
                    {
                        RegistryKey key2 = Registry.CurrentUser.CreateSubKey("Software\\NAV Online");
                        key2.SetValue("SHA512Hash", "NOT");
                        key2.Close(); 
                    }
                }
                // Follows the same read, hash and write steps as the SHA branch, but every value
                // name carries the SHA3512 prefix and the SHA3.Net algorithm is used. Its 64-byte
                // digest also gives 128 hex characters.
                if (function == "SHA3")
                {
                    byte[] Data = new byte[0];
                    if ((string)key.GetValue("SHA3512Mode") == "File")
                    {
                        try
                        {
                            Data = ReadFile((string)key.GetValue("SHA3512String"));
                        }
                        catch (Exception e)
                        {
                            RegistryKey key2 = Registry.CurrentUser.CreateSubKey("Software\\NAV Online");
                            key2.SetValue("SHA3512Error", e.Message);
                            key2.Close();
                            Data = new byte[0];
                        }
                    }
                    else
                    {
                        Data = Encoding.ASCII.GetBytes((string)key.GetValue("SHA3512String"));
                    }
                    if (Data.Length > 0)
                    {
                        string Hash = "";
                        HashAlgorithm ShaHash = Sha3.Sha3512();
                        byte[] Output = ShaHash.ComputeHash(Data);
                        RegistryKey key2 = Registry.CurrentUser.CreateSubKey("Software\\NAV Online");
                        foreach (Byte Value in Output)
                        {
                            Hash += Value.ToString("X02");
                        }
                        key2.SetValue("SHA3512Hash", Hash);
                        key2.SetValue("SHA3512Error", "");
                        key2.Close();
                    }
                    else
                    {
                        RegistryKey key2 = Registry.CurrentUser.CreateSubKey("Software\\NAV Online");
                        key2.SetValue("SHA3512Hash", "NOT");
                        key2.Close();
                    }
                }
                // Follows the same steps again with the SHA256 value names. The 32-byte digest
                // gives 64 hex characters.
                if (function == "SHA256")
                {
                    byte[] Data = new byte[0];
                    if ((string)key.GetValue("SHA256Mode") == "File")
                    {
                        try
                        {
                            Data = ReadFile((string)key.GetValue("SHA256String"));
                        }
                        catch (Exception e)
                        {
                            RegistryKey key2 = Registry.CurrentUser.CreateSubKey("Software\\NAV Online");
                            key2.SetValue("SHA256Error", e.Message);
                            key2.Close();
                            Data = new byte[0];
                        }
                    }
                    else
                    {
                        Data = Encoding.ASCII.GetBytes((string)key.GetValue("SHA256String"));
                    }
                    if (Data.Length > 0)
                    {
                        string Hash = "";
                        SHA256 ShaHash = SHA256.Create();
                        byte[] Output = ShaHash.ComputeHash(Data);
                        RegistryKey key2 = Registry.CurrentUser.CreateSubKey("Software\\NAV Online");
                        foreach (Byte Value in Output)
                        {
                            Hash += Value.ToString("X02");
                        }
                        key2.SetValue("SHA256Hash", Hash);
                        key2.SetValue("SHA256Error", "");
                        key2.Close();
                    }
                    else
                    {
                        RegistryKey key2 = Registry.CurrentUser.CreateSubKey("Software\\NAV Online");
                        key2.SetValue("SHA256Hash", "NOT");
                        key2.Close();
                    }
                }
                if (function == "AES")
                {
                    // Any failure in this branch writes NOT and the exception message. This covers
                    // invalid Base64, a key of the wrong length, a ciphertext that is not whole
                    // blocks, or a plaintext too short to cut.
                    try
                    {
                        using (Aes myAes = Aes.Create())
                        {
                            byte[] cipherText = Convert.FromBase64String((string)key.GetValue("AESString"));
                            // The key text is used byte for byte, so AESKey must be 16, 24 or 32
                            // ASCII characters to form a valid AES key.
                            byte[] Key = Encoding.ASCII.GetBytes((string)key.GetValue("AESKey"));
                            byte[] plainText = AES_Decrypt_block(cipherText, Key);
                            // Encoding.Default decodes with the system's default code page. Only
                            // the first 48 characters are kept, so a plaintext shorter than 48
                            // characters throws and the catch reports it.
                            string Decode = Encoding.Default.GetString(plainText).Substring(0,48);
                            RegistryKey key2 = Registry.CurrentUser.CreateSubKey("Software\\NAV Online");
                            key2.SetValue("AESDecode", Decode);
                            key2.SetValue("AESError", "");
                            key2.Close();
                        }
                    }
                    catch (Exception e)
                    {
                        RegistryKey key2 = Registry.CurrentUser.CreateSubKey("Software\\NAV Online");
                        key2.SetValue("AESDecode", "NOT");
                        key2.SetValue("AESError", e.Message);
                        key2.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Reads the whole file into a buffer sized from the stream length at open time.
        /// </summary>
        static byte[] ReadFile(string FileName)
        {
            FileStream fs = File.Open(FileName, FileMode.Open, FileAccess.Read);
            byte[] Buffer = new byte[fs.Length];
            // Read may return fewer bytes than asked for, so it is called until the buffer is
            // full; a file that ends first throws instead of leaving zeros in the buffer.
            for (int Offset = 0, Count; Offset < Buffer.Length; Offset += Count)
            {
                Count = fs.Read(Buffer, Offset, Buffer.Length - Offset);
                if (Count == 0)
                    throw new EndOfStreamException();
            }
            fs.Close();
            return Buffer;
        }
        /// <summary>
        /// Decrypts every 16-byte block independently, with no padding removed. The output
        /// therefore has exactly the ciphertext's length.
        /// </summary>
        static byte[] AES_Decrypt_block(byte[] cipherText, byte[] Key)
        {
            byte[] plainText = new byte[cipherText.Length];

            using (AesManaged aes = new AesManaged())
            {
                aes.Mode = CipherMode.ECB;
                aes.BlockSize = 128;
                // Assigning Key further down resets the key size to the key's own length. This
                // makes 128 only a starting value.
                aes.KeySize = 128;
                // With no padding, the ciphertext length must be a multiple of 16 bytes. For
                // example, 64 bytes decrypt to four blocks of 64 plaintext bytes.
                aes.Padding = PaddingMode.None;
                aes.Key = Key;

                // ECB mode does not use the IV, so the randomly generated one passed here has no
                // effect on the output.
                var decryptor = aes.CreateDecryptor(aes.Key, aes.IV);
                decryptor.TransformBlock(cipherText, 0, cipherText.Length, plainText, 0);
            }
            return plainText;
        }
    }
}
