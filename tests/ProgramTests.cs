/*
 * Drives the NAV program the way a calling application does. Each test writes request values under
 * a per-user registry key, runs the program's entry point and reads the results back from that
 * key. A Function value picks SHA-512, SHA3-512, SHA-256 or AES decryption, and each function's
 * values share a prefix such as SHA512 or AES. A failure should leave NOT in the result and a
 * message in the error value, while a success empties any stale error.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;
using Xunit;

// The registry key is shared by every test, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NAV.Tests
{
    public class ProgramTests
    {
        const string KeyName = "Software\\NAV Online";
        // Program is internal: the tests start it, as Windows does, through the entry point.
        static readonly MethodInfo Main = Assembly.Load("NAV").EntryPoint;

        public ProgramTests()
        {
            // Passing false makes the delete do nothing when the key is absent. xUnit builds a new
            // instance for every test, so every test starts without the key.
            Registry.CurrentUser.DeleteSubKeyTree(KeyName, false);
        }

        // Does what the calling application does: puts the request into the key, starts the
        // program through its entry point and hands back the key for reading the result.
        static RegistryKey Run(params string[] request)
        {
            RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyName);
            // The arguments are name and value pairs, so "Function", "SHA" sets Function to SHA.
            // An odd count throws at request[i + 1].
            for (int i = 0; i < request.Length; i += 2)
            {
                key.SetValue(request[i], request[i + 1]);
            }
            // The key is closed before the program runs, since the program opens the key itself.
            key.Close();
            Main.Invoke(null, null);
            return Registry.CurrentUser.OpenSubKey(KeyName);
        }

        // Published test vectors for the three-byte message "abc".
        public static TheoryData<string, string, string> Abc = new TheoryData<string, string, string>
        {
            { "SHA", "SHA512", "DDAF35A193617ABACC417349AE20413112E6FA4E89A97EA20A9EEEE64B55D39A2192992A274FC1A836BA3C23A3FEEBBD454D4423643CE80E2A9AC94FA54CA49F" },
            { "SHA3", "SHA3512", "B751850B1A57168A5693CD924B6B096E08F621827444F70D884F5D0240D2712E10E116E9192AF3C91A7EC57647E3934057340B4CF408D5A56592F8274EEC53F0" },
            { "SHA256", "SHA256", "BA7816BF8F01CFEA414140DE5DAE2223B00361A396177A9CB410FF61F20015AD" },
        };

        [Theory]
        [MemberData(nameof(Abc))]
        public void Hashes_the_text_and_clears_a_stale_error(string function, string prefix, string expected)
        {
            RegistryKey key = Run("Function", function, prefix + "Mode", "Text", prefix + "String", "abc", prefix + "Error", "stale");

            Assert.Equal(expected, key.GetValue(prefix + "Hash"));
            Assert.Equal("", key.GetValue(prefix + "Error"));
        }

        [Theory]
        [MemberData(nameof(Abc))]
        public void Hashes_the_file_named_in_file_mode(string function, string prefix, string expected)
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "abc");

            RegistryKey key = Run("Function", function, prefix + "Mode", "File", prefix + "String", path);
            // Deleting the file here is harmless because the program has already written its
            // result to the key.
            File.Delete(path);

            Assert.Equal(expected, key.GetValue(prefix + "Hash"));
        }

        [Theory]
        [InlineData("SHA", "SHA512")]
        [InlineData("SHA3", "SHA3512")]
        [InlineData("SHA256", "SHA256")]
        public void Gives_NOT_for_an_unreadable_file_or_an_empty_text(string function, string prefix)
        {
            // A fresh GUID name in the temp folder, so no file by that name exists.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

            RegistryKey key = Run("Function", function, prefix + "Mode", "File", prefix + "String", path);
            Assert.Equal("NOT", key.GetValue(prefix + "Hash"));
            Assert.Contains(path, (string)key.GetValue(prefix + "Error"));

            // Function is not set again, because the key still holds it from the first run. The
            // stale hash checks that NOT overwrites an old result.
            key = Run(prefix + "Mode", "Text", prefix + "String", "", prefix + "Hash", "stale");
            Assert.Equal("NOT", key.GetValue(prefix + "Hash"));
        }

        static string Encrypt(string plainText, string aesKey)
        {
            using (Aes aes = Aes.Create())
            {
                // ECB without padding turns the 64-character text into exactly four 16-byte
                // blocks. A length that is not a multiple of 16 would throw here.
                aes.Mode = CipherMode.ECB;
                aes.Padding = PaddingMode.None;
                aes.Key = Encoding.ASCII.GetBytes(aesKey);
                byte[] data = Encoding.ASCII.GetBytes(plainText);
                return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length));
            }
        }

        [Fact]
        public void Decrypts_the_first_48_characters_and_clears_a_stale_error()
        {
            string plainText = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz+/";
            // 32 ASCII characters give a 256-bit key.
            string aesKey = "0123456789abcdef0123456789abcdef";

            RegistryKey key = Run("Function", "AES", "AESString", Encrypt(plainText, aesKey), "AESKey", aesKey, "AESError", "stale");

            // The 48 characters are the first three of the four decrypted blocks.
            Assert.Equal(plainText.Substring(0, 48), key.GetValue("AESDecode"));
            Assert.Equal("", key.GetValue("AESError"));
        }

        [Theory]
        [InlineData("0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz+/", "0123456789abcde")]
        [InlineData("0123456789ABCDEFGHIJKLMNOPQRSTUV", "0123456789abcdef")]
        public void Gives_NOT_and_the_message_for_a_bad_key_or_a_short_text(string plainText, string aesKey)
        {
            // The text is always encrypted with the 16-character key. The first case then passes a
            // 15-character key, which is not a valid AES length. The second passes the right key
            // but only 32 bytes of cipher text, fewer than the 48 characters decoded.
            RegistryKey key = Run("Function", "AES", "AESString", Encrypt(plainText, "0123456789abcdef"), "AESKey", aesKey);

            Assert.Equal("NOT", key.GetValue("AESDecode"));
            Assert.NotEmpty((string)key.GetValue("AESError"));
        }

        [Fact]
        public void Writes_nothing_without_the_key()
        {
            // There is no Run call, so the key the constructor deleted stays absent, and the
            // program must not create it.
            Main.Invoke(null, null);

            Assert.Null(Registry.CurrentUser.OpenSubKey(KeyName));
        }
    }
}
