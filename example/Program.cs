/*
 * Runs the library's helpers on the command-line words as one text. It encrypts and decrypts the
 * text with the default key, hashes it with MD5, prints this machine's MAC and IPv4 address, and
 * prints one resource string.
 */
using System;
using CommonModule.Resources;
using RalsaRio.CommonModule;

namespace CommonModule.Example
{
    /// <summary>
    /// A caller's use of the library: CommonService's helpers on a text, and one string of Res.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // With no arguments it prints the usage line and exits with code 1.
            if (args.Length == 0)
            {
                Console.WriteLine("Usage: MONO_IOMAP=all mono example/bin/Debug/net48/Example.exe TEXT");
                return 1;
            }
            // The arguments are joined by single spaces, so `Example.exe a b` gives the same text
            // as one quoted argument "a b".
            string text = string.Join(" ", args);
            CommonService service = new CommonService();
            // The cipher is passed straight back to DecryptString, so the "Decrypted" line should
            // show the input text again.
            string cipher = service.EncryptString(text);
            Console.WriteLine("DES, default key: " + cipher);
            Console.WriteLine("Decrypted:        " + service.DecryptString(cipher));
            Console.WriteLine("MD5:              " + service.MD5EncryptStr(text));
            Console.WriteLine("MAC address:      " + service.GetLocalMac());
            Console.WriteLine("IPv4 address:     " + service.GetLocalIP());
            Console.WriteLine("Res.FUS_MNU_Yes:  " + Res.FUS_MNU_Yes);
            return 0;
        }
    }
}
