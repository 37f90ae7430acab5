/*
 * Tests CommonService's helpers: network lookups, file moves, object serialization, DES
 * encryption, MD5, URL and query parsing, DataTable joins and creation, text cleanup, text files,
 * logging and images. xUnit makes a new instance for each test, so every test gets a fresh service
 * and its own temporary directory. The constructor creates that directory and Dispose deletes it.
 * WriteFile puts files inside it.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using RalsaRio.CommonModule;
using RalsaRio.Interfaces;
using Xunit;

namespace CommonModule.Tests
{
    public class CommonServiceTests : IDisposable
    {
        private readonly CommonService service = new CommonService();
        /// <summary>
        /// The "N" format gives 32 hex digits without dashes, so instances never share a directory.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "cm-" + Guid.NewGuid().ToString("N"));

        public CommonServiceTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            // The recursive delete also removes every subfolder and file a test left behind.
            Directory.Delete(dir, true);
        }

        private string WriteFile(string name, string text)
        {
            string path = Path.Combine(dir, name);
            // A relative name such as "a/b/f.txt" first creates a and a/b under dir.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void GetLocalMac_ReturnsAdapterMacAddress()
        {
            // Six two-digit uppercase hex groups joined by colons, e.g. "00:1A:2B:3C:4D:5E". The
            // machine needs a non-loopback adapter with a MAC address.
            Assert.Matches("^([0-9A-F]{2}:){5}[0-9A-F]{2}$", service.GetLocalMac());
        }

        [Fact]
        public void GetLocalIP_ReturnsIPv4Address()
        {
            // IPAddress.Parse throws on a string that is not an address. InterNetwork means IPv4.
            Assert.Equal(AddressFamily.InterNetwork, IPAddress.Parse(service.GetLocalIP()).AddressFamily);
        }

        [Fact]
        public void MoveFolder_MovesTreeAndReplacesExistingFiles()
        {
            // Source a holds g.txt and b/f.txt, and dst already has a/g.txt. The tree must land
            // under dst/a and overwrite that file.
            WriteFile(@"a/g.txt", "new g");
            WriteFile(@"a/b/f.txt", "f");
            string old = WriteFile(@"dst/a/g.txt", "old g");

            service.MoveFolder(Path.Combine(dir, "a"), Path.Combine(dir, "dst"));

            // The old file now holds the new text, so an existing file is replaced, not skipped.
            Assert.Equal("new g", File.ReadAllText(old));
            Assert.Equal("f", File.ReadAllText(Path.Combine(dir, "dst", "a", "b", "f.txt")));
            Assert.False(File.Exists(Path.Combine(dir, "a", "g.txt")));
            Assert.False(File.Exists(Path.Combine(dir, "a", "b", "f.txt")));
        }

        [Fact]
        public void ObjectBytes_RoundTripPlainAndZipped()
        {
            string[] value = { "one", "two" };

            Assert.Equal(value, service.ConvertBytesToObject(service.ConvertObjectToBytes(value)));
            byte[] zipped = service.ConvertObjectToZipBytes(value);
            // 0x1f 0x8b are the gzip magic bytes.
            Assert.Equal(new byte[] { 0x1f, 0x8b }, new[] { zipped[0], zipped[1] });
            Assert.Equal(value, service.ConvertZipBytesToObject(zipped));
            // Null in gives null out for both calls tested.
            Assert.Null(service.ConvertObjectToBytes(null));
            Assert.Null(service.ConvertZipBytesToObject(null));
        }

        [Fact]
        public void DES_BuiltInKeyRoundTripsAsHex()
        {
            string cipher = service.DESEncrypt("firmware 1.0");

            // The cipher is uppercase hex in whole groups of 16 characters, one group per 8-byte
            // DES block.
            Assert.Matches("^([0-9A-F]{16})+$", cipher);
            Assert.Equal("firmware 1.0", service.DESDecrypt(cipher));
        }

        [Fact]
        public void EncryptString_KeyAndDefaultKeyRoundTrip()
        {
            string cipher = service.EncryptString("secret text", "my key");

            Assert.Equal("secret text", service.DecryptString(cipher, "my key"));
            // The one-argument overload equals the two-argument call with shuyuguid, and equal
            // text and key give equal ciphers.
            Assert.Equal(service.EncryptString("secret text", GlobalConstants.shuyuguid), service.EncryptString("secret text"));
            Assert.Equal("secret text", service.DecryptString(service.EncryptString("secret text")));
        }

        [Fact]
        public void DecryptString_WrongKeyOrMalformedInputGivesNull()
        {
            string cipher = service.EncryptString("secret text", "my key");

            // A wrong key and text that is not a cipher both give null rather than an exception.
            Assert.Null(service.DecryptString(cipher, "other key"));
            Assert.Null(service.DecryptString("XYZ1", "my key"));
        }

        [Fact]
        public void EncryptFile_KeyAndDefaultKeyRoundTrip()
        {
            string plain = WriteFile("plain.bin", "file body");
            string cipher = Path.Combine(dir, "cipher.bin");

            // EncryptFile returns bytes, and DecryptFile reads a path, so the bytes are written to
            // a file in between.
            File.WriteAllBytes(cipher, service.EncryptFile(plain, "file key"));
            // "file body" is ASCII, so decoding with Encoding.Default gives back the written text.
            Assert.Equal("file body", Encoding.Default.GetString(service.DecryptFile(cipher, "file key")));

            File.WriteAllBytes(cipher, service.EncryptFile(plain));
            Assert.Equal("file body", Encoding.Default.GetString(service.DecryptFile(cipher)));
        }

        [Fact]
        public void EncryptFile_MissingFileOrWrongKeyThrows()
        {
            string cipher = Path.Combine(dir, "cipher.bin");
            File.WriteAllBytes(cipher, service.EncryptFile(WriteFile("plain.bin", "file body"), "file key"));

            // Assert.Throws needs the exact type Exception. A missing input file and a wrong key
            // both surface as plain Exceptions with fixed messages, one for encryption and one for
            // decryption.
            Assert.Equal("加密错误！", Assert.Throws<Exception>(() => service.EncryptFile(Path.Combine(dir, "none"), "k")).Message);
            Assert.Equal("解密错误！", Assert.Throws<Exception>(() => service.DecryptFile(cipher, "other key")).Message);
        }

        [Fact]
        public void MD5_OfStringAndFile()
        {
            // This is the known MD5 of "abc" in uppercase hex. A file holding the same three bytes
            // gives the same hash, and a missing file gives null.
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", service.MD5EncryptStr("abc"));
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", service.GetMD5Hash(WriteFile("abc.txt", "abc")));
            Assert.Null(service.GetMD5Hash(Path.Combine(dir, "none")));
        }

        [Fact]
        public void GetParms_DropsHostAndNeedsTwoTerms()
        {
            // The leading host segment is dropped, and the empty segments from the outer slashes
            // are left out. If only the host remains, or the input is empty, the result is null.
            Assert.Equal(new[] { "Default.aspx", "ab" }, service.GetParms("/www.example.com/Default.aspx/ab/"));
            Assert.Null(service.GetParms("/www.example.com/"));
            Assert.Null(service.GetParms(string.Empty));
        }

        /// <summary>
        /// Rows come as flat pairs of key and name, so (1, "a", 2, "b") makes two rows.
        /// </summary>
        private static DataTable Table(string name, string key, params object[] rows)
        {
            DataTable table = new DataTable(name);
            table.Columns.Add(key, typeof(int));
            table.Columns.Add("name", typeof(string));
            for (int i = 0; i < rows.Length; i += 2)
            {
                table.Rows.Add(rows[i], rows[i + 1]);
            }
            return table;
        }

        [Fact]
        public void Join_InnerLeftRightAndFull()
        {
            DataTable left = Table("l", "id", 1, "a", 2, "b");
            DataTable right = Table("r", "lid", 2, "x", 3, "y");

            // Both tables have "name", so the right one becomes "name_2". The inner join on id =
            // lid keeps only the row with 2.
            DataTable inner = service.Join(left, right, "id", "lid", false, false);
            Assert.Equal(new[] { "id", "name", "lid", "name_2" }, new[] { inner.Columns[0].ColumnName, inner.Columns[1].ColumnName, inner.Columns[2].ColumnName, inner.Columns[3].ColumnName });
            Assert.Equal(new object[] { 2, "b", 2, "x" }, inner.Rows[0].ItemArray);
            Assert.Equal(1, inner.Rows.Count);

            // The left join keeps left row 1, which has no match, with DBNull in lid. This call
            // and the next use the DataColumn and column-array overloads.
            DataTable leftJoin = service.Join(left, right, left.Columns["id"], right.Columns["lid"], true, false);
            Assert.Equal(2, leftJoin.Rows.Count);
            Assert.Equal(DBNull.Value, leftJoin.Rows[0]["lid"]);

            DataTable rightJoin = service.Join(left, right, new[] { left.Columns["id"] }, new[] { right.Columns["lid"] }, false, true);
            Assert.Equal(2, rightJoin.Rows.Count);
            // Right row 3 has no left match, so both left columns are DBNull.
            Assert.Equal(new object[] { DBNull.Value, DBNull.Value, 3, "y" }, rightJoin.Rows[1].ItemArray);

            // The full join gives 3 rows: matched 2, left-only 1 and right-only 3.
            Assert.Equal(3, service.Join(left, right, "id", "lid", true, true).Rows.Count);
        }

        [Fact]
        public void CreateTable_ColumnsRequiredAndKeys()
        {
            // Each comma-separated field is "name type" with an optional REQUIRED, expression or
            // DEFAULT value. Here "id*2" becomes a computed column and the third argument names
            // the primary key.
            DataTable table = service.CreateTable("t", "id Int32 REQUIRED, name string, total Decimal id*2, n Int32 DEFAULT 5", "id");

            Assert.Equal(typeof(int), table.Columns["id"].DataType);
            Assert.False(table.Columns["id"].AllowDBNull);
            Assert.True(table.Columns["name"].AllowDBNull);
            Assert.Equal(typeof(string), table.Columns["name"].DataType);
            Assert.Equal("id*2", table.Columns["total"].Expression);
            Assert.Equal(5, table.NewRow()["n"]);
            Assert.Equal(new[] { table.Columns["id"] }, table.PrimaryKey);
        }

        [Fact]
        public void CreateTable_MalformedFieldOrUnknownType()
        {
            // A field without a type makes the whole call return null, while an unknown type name
            // throws TypeLoadException.
            Assert.Null(service.CreateTable("t", "id Int32, name"));
            Assert.Throws<TypeLoadException>(() => service.CreateTable("t", "id NoSuchType"));
        }

        [Fact]
        public void StripHT_AndHtmlDecode()
        {
            // Tags are removed, and "&nbsp;" with the following space ends up as a single space.
            Assert.Equal("Hello world", service.StripHT("<p class=\"x\">Hello&nbsp; <b>world</b></p>"));
            Assert.Equal("<a> & \"b\"", service.HtmlDecode("&lt;a&gt; &amp; &quot;b&quot;"));
        }

        [Fact]
        public void GetQueryString_DecodesUtf8AndGb2312()
        {
            // With decoding on, both UTF-8 and GB2312 percent bytes are decoded. Keys match
            // regardless of case, and "flag" with no '=' gives null.
            var query = service.GetQueryString("?Name=%E4%B8%AD%E6%96%87&city=%D6%D0&flag", null, true);

            Assert.Equal("中文", query["name"]);
            Assert.Equal("中", query["CITY"]);
            Assert.Null(query["flag"]);
            // With decoding off, values stay percent-encoded, and a trailing '&' adds no broken
            // entry.
            Assert.Equal("%E4%B8%AD", service.GetQueryString("a=%E4%B8%AD", null, false)["a"]);
            Assert.Equal("1", service.GetQueryString("a=1&", null, false)["a"]);
        }

        [Fact]
        public void UrlCoding_Utf8AndGb2312()
        {
            // Encoding gives lowercase UTF-8 hex and '+' for a space. Decoding reads UTF-8 as well
            // as GB2312 bytes.
            Assert.Equal("%e4%b8%ad+a", service.MyUrlEnCode("中 a"));
            Assert.Equal("中文abc", service.MyUrlDeCode(service.MyUrlEnCode("中文abc"), null));
            Assert.Equal("中", service.MyUrlDeCode("%D6%D0", null));
        }

        [Fact]
        public void TextFiles_WriteAppendEmptyCheckAndLog()
        {
            string file = Path.Combine(dir, "sub", "t.txt");
            // An empty directory and a missing one both count as empty. WriteTxt returns false,
            // not an exception, when the parent folder is absent.
            Assert.True(service.GetDirectoryIsEmpty(dir));
            Assert.True(service.GetDirectoryIsEmpty(Path.Combine(dir, "none")));
            Assert.False(service.WriteTxt(file, "x"));

            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // WriteTxt overwrites the file and WriteTxtAppend adds to its end, giving "one two".
            Assert.True(service.WriteTxt(file, "one"));
            Assert.True(service.WriteTxtAppend(file, " two"));
            Assert.Equal("one two", File.ReadAllText(file));
            Assert.False(service.GetDirectoryIsEmpty(dir));

            // The log goes to BasePath/logs/ under today's yyyyMMdd date and contains the
            // exception's type and message.
            Assert.True(service.WriteLog(new InvalidOperationException("log me")));
            string log = Path.Combine(GlobalConstants.BasePath, "logs", DateTime.Now.ToString("yyyyMMdd") + ".log");
            Assert.Contains("System.InvalidOperationException: log me", File.ReadAllText(log));
        }

        [Fact]
        public void GetSplitKey_AndGenerateCheckCode()
        {
            // Splitting happens on ASCII commas, full-width commas, ideographic spaces and spaces,
            // and empty pieces are dropped.
            Assert.Equal(new[] { "a", "b", "c", "d" }, service.GetSplitKey(" a, b　c，d "));
            // The check code has the requested length of 8 and uses only digits and uppercase
            // letters.
            Assert.Matches("^[0-9A-Z]{8}$", service.GenerateCheckCode(8));
        }

        [Fact]
        public void Images_ScaleCutAndSave()
        {
            Bitmap source = new Bitmap(10, 20);
            // Scaling 10x20 by 0.5 gives 5x10, and the source keeps its width of 10 afterwards.
            Assert.Equal(new Size(5, 10), service.ImgScale(source, 0.5).Size);
            Assert.Equal(new Size(4, 4), service.ImgScaleCut(source, 2, 16, 36, 4, 4).Size);
            Assert.Equal(10, source.Width);
            Assert.Equal(new Size(10, 20), service.ImgScale(new Bitmap(10, 20), 1).Size);
            // The cut from (2, 17) asks for 50x50 but is clipped to the image: 10 - 2 = 8 wide and
            // 20 - 17 = 3 high.
            Assert.Equal(new Size(8, 3), service.ImgCut(new Bitmap(10, 20), 2, 17, 50, 50).Size);

            string path = Path.Combine(dir, "out.jpg");
            // Saving at quality 80 to a .jpg path writes a file that reads back as JPEG.
            Assert.True(service.SaveImg(new Bitmap(10, 20), 80, path));
            using (Image saved = Image.FromFile(path))
            {
                Assert.Equal(ImageFormat.Jpeg, saved.RawFormat);
            }
        }

        [Fact]
        public void ImgCut_OutOfRangeGivesNull()
        {
            // A start at x = 10, equal to the width, leaves nothing to cut and gives null, and a
            // null image also gives null.
            Assert.Null(service.ImgCut(new Bitmap(10, 20), 10, 0, 5, 5));
            Assert.Null(service.ImgCut(null, 0, 0, 5, 5));
        }
    }
}
