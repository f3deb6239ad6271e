/*
 * Computes MD5 digests of strings, byte arrays and streams as 32-character lowercase hex, and
 * checks an input against an expected hex digest. The string overloads first encode the text with
 * Encoding.Default, so their digest depends on that platform encoding. The stream overloads hash
 * from the stream's current position to its end.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace Engine
{
    public static class MD5Hash
    {
        public static string Get(string input)
        {
            return MD5Hash.Get(Encoding.Default.GetBytes(input));
        }
        
        public static string Get(byte[] input)
        {
            MD5 md5 = MD5.Create();

            byte[] hash = md5.ComputeHash(input);
            // Clear frees the hash object; the digest has already been returned in its own array.
            md5.Clear();

            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < hash.Length; i++)
            {
                // "x2" writes each byte as two lowercase hex digits, so a 16-byte digest gives 32
                // characters.
                sb.Append(hash[i].ToString("x2"));
            }

            return sb.ToString();
        }

        public static string Get(Stream stream)
        {
            MD5 md5 = MD5.Create();
            byte[] hash = md5.ComputeHash(stream);
            md5.Clear();

            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < hash.Length; i++)
            {
                sb.Append(hash[i].ToString("x2"));
            }

            return sb.ToString();
        }

        public static bool Verify(string input, string hash)
        {
            // Hash the input.
            string hashOfInput = MD5Hash.Get(input); 

            // Create a StringComparer an compare the hashes.
            StringComparer comparer = StringComparer.OrdinalIgnoreCase;

            // Case is ignored, so an expected digest written in uppercase also matches.
            return 0 == comparer.Compare(hashOfInput, hash);
        }

        public static bool Verify(byte[] input, string hash)
        {
            // Hash the input.
            string hashOfInput = MD5Hash.Get(input);

            StringComparer comparer = StringComparer.OrdinalIgnoreCase;

            return 0 == comparer.Compare(hashOfInput, hash);
        }

        public static bool Verify(Stream input, string hash)
        {
            // Hash the input.
            string hashOfInput = MD5Hash.Get(input);

            StringComparer comparer = StringComparer.OrdinalIgnoreCase;

            return 0 == comparer.Compare(hashOfInput, hash);
        }
    }
}
