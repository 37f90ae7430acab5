/*
 * Collects unrelated helpers behind ICommonService: machine identity lookups, HTML and folder
 * helpers, binary and gzip object serialization, DES, MD5 and SHA-1 based hashing and encryption
 * of strings and files, DataTable joins and schema building, text and query-string parsing,
 * check-code generation, and image scaling, cropping and JPEG saving. Most methods stand alone.
 * The only instance state is sKey and sIV, which each DES method taking a key string overwrites
 * from a SHA-1 hash of that string before it configures its provider. The one-argument encrypt and
 * decrypt overloads, the Join overloads, ImgScaleCut and WriteLog delegate to sibling methods.
 * Many methods catch exceptions and return null, false or a fallback value instead of throwing.
 */
using System;
using RalsaRio.Interfaces.Services;

using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Collections.Generic;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Data;
using RalsaRio.Interfaces;

using System.Web;
using System.Management;
using System.Collections.Specialized;


namespace RalsaRio.CommonModule
{
    /// <summary>
    /// Instances carry state only in sKey and sIV. Every keyed DES call rewrites both, so calls
    /// made from several threads on one instance share them.
    /// </summary>
    public class CommonService :ICommonService
    {
        /// <summary>
        /// DES key derived per call: the first 8 bytes of the SHA-1 hash of the caller's key
        /// string. It is read only inside the method that wrote it.
        /// </summary>
        private byte[] sKey;
        /// <summary>
        /// DES IV derived per call: bytes 8 to 15 of the same SHA-1 hash. Bytes 16 to 19 of the
        /// 20-byte hash go unused.
        /// </summary>
        private byte[] sIV;
        #region 获取本机Mac地址IP地址
        /// <summary>
        /// 获取本机Mac地址
        /// </summary>
        /// <returns></returns>
        public string GetLocalMac()
        {
            // The result is the MAC of the first adapter WMI reports as IP-enabled. If no adapter
            // qualifies, or any step throws, the current date as a long date string (culture
            // dependent) is returned instead, so callers always get a non-empty string.
            string mac;
            try
            {
                mac = null;
                ManagementObjectSearcher query = new ManagementObjectSearcher("SELECT * FROM Win32_NetworkAdapterConfiguration");
                ManagementObjectCollection queryCollection = query.Get();
                foreach (ManagementObject mo in queryCollection)
                {
                    // This compares against Boolean.ToString output. If a property value is null,
                    // the call throws and control lands in the catch, which returns the date
                    // fallback.
                    if (mo["IPEnabled"].ToString() == "True")
                    {
                        mac = mo["MacAddress"].ToString();
                        // Stops at the first match, so the adapter chosen depends on the order in
                        // which WMI enumerates adapters.
                        break;
                    }
                }
                if (string.IsNullOrEmpty(mac))
                {
                    return DateTime.Now.ToLongDateString();
                }
                else
                {
                    return mac;
                }

            }
            catch
            {
                return DateTime.Now.ToLongDateString();
            }
        }
        #endregion

        /// <summary>
        /// 设置元素及其所有子元素不可选中
        /// </summary>
        /// <param name="element"></param>
        public void Unselectable(HtmlElement element)
        {
            // The null check ends the recursion. The method walks the tree depth-first through
            // each element's direct Children, setting unselectable="on" on the element and on
            // every descendant.
            if (element == null)
            {
                return;
            }
            element.SetAttribute("unselectable", "on");
            HtmlElementCollection allChildren = element.Children;
            foreach (HtmlElement e in allChildren)
            {
                Unselectable(e);
            }
        }

        /// <summary>
        /// 递归移动文件目录
        /// </summary>
        /// <param name="strFromPath">来自目录</param>
        /// <param name="strToPath">目标目录</param>
        public void MoveFolder(string strFromPath, string strToPath)
        {
            // The source folder is moved as a whole into the target. From C:\a\b into D:\x, files
            // land in D:\x\b and subfolder C:\a\b\c becomes D:\x\b\c. Only files are moved; the
            // source directories themselves remain. All failures are swallowed, including a
            // missing source path.
            try
            {
                string sourceName = new DirectoryInfo(strFromPath).Name;

                // Paths are joined with a literal backslash, so strToPath should not end with one
                // or the join produces a doubled separator.
                if (!Directory.Exists(strToPath + @"\" + sourceName))
                {
                    //被移目录不存在，建立被移目录以便转移
                    Directory.CreateDirectory(strToPath + @"\" + sourceName);
                }

                //获取本级目录所有文件
                string[] FileList = Directory.GetFiles(strFromPath);

                for (int i = 0; i < FileList.Length; i++)
                {
                    // Each file is handled in its own try. A locked or failing file is skipped and
                    // the remaining files are still moved.
                    string fileStr = Path.GetFileName(FileList[i]);
                    // The existing target file is deleted first because File.Move does not
                    // overwrite. Deleting a file that is not there is a no-op.
                    try
                    {
                        //根据目标文件，删除被移目标文件（即删除当前文件夹中已经存在的文件，以便转移过来的文件进行替换）
                        File.Delete(strToPath + @"\" + sourceName + @"\" + fileStr);
                        //转移文件
                        File.Move(FileList[i], strToPath + @"\" + sourceName + @"\" + fileStr);
                    }
                    catch
                    {

                    }
                }

                //获取所有子目录，并运行MoveFolder递归，依次深入转移目录中所有目录文件
                DirectoryInfo[] objSubDirect = new DirectoryInfo(strFromPath).GetDirectories();
                for (int i = 0; i < objSubDirect.Length; i++)
                {
                    // The new destination folder is passed as the target, so each subfolder is
                    // recreated beneath it under its own name and the nesting is preserved.
                    MoveFolder(strFromPath + @"\" + objSubDirect[i].Name, strToPath + @"\" + sourceName);
                }

            }
            catch
            {
            }

        }

        /// <summary>
        /// 将二进制序列化数据恢复为对象
        /// </summary>
        /// <param name="buff">二进制数据</param>
        /// <returns> 对象 </returns>
        public object ConvertBytesToObject(byte[] buff)
        {
            //检查数据
            if (buff == null)
            {
                // A null buffer gives null, mirroring ConvertObjectToBytes, which returns null for
                // a null object.
                return null;
            }

            BinaryFormatter binFmt = new BinaryFormatter();
            MemoryStream memStream = new MemoryStream(buff);

            // Reads back a graph written by ConvertObjectToBytes. Malformed data or an unloadable
            // type makes Deserialize throw, and that exception reaches the caller.
            object obj = binFmt.Deserialize(memStream);

            memStream.Close();
            memStream.Dispose();

            return obj;
        }

        /// <summary>
        /// 将对象序列话为二进制数据
        /// </summary>
        /// <param name="obj"> 对象 </param>
        /// <returns> 二进制数据 </returns>
        public byte[] ConvertObjectToBytes(object obj)
        {
            //检查数据
            if (obj == null)
            {
                // A null object gives null, not an empty array, so round-tripping null through the
                // two methods yields null.
                return null;
            }

            //序列化对象至数组
            MemoryStream memStream = new MemoryStream();
            BinaryFormatter binFmt = new BinaryFormatter();

            // The object graph must be marked serializable, or Serialize throws and the exception
            // propagates.
            binFmt.Serialize(memStream, obj);

            byte[] buff = memStream.ToArray();

            memStream.Close();
            memStream.Dispose();

            return buff;
        }

        /// <summary>
        /// 将压缩的二进制序列化数据恢复为对象
        /// </summary>
        /// <param name="buff">二进制数据</param>
        /// <returns>对象</returns>
        public object ConvertZipBytesToObject(byte[] buff)
        {
            //检查数据
            if (buff == null)
            {
                // Same null contract as ConvertBytesToObject. Input must be output of
                // ConvertObjectToZipBytes: gzip wrapped around BinaryFormatter data.
                return null;
            }

            //解压缩对象
            MemoryStream ms = new MemoryStream(buff);
            // Deserialize reads straight from the decompressing stream, so the decompressed bytes
            // are never held as a separate array.
            GZipStream gzs = new GZipStream(ms, CompressionMode.Decompress);

            //恢复对象
            BinaryFormatter binFmt = new BinaryFormatter();

            object obj = binFmt.Deserialize(gzs);

            ms.Close();
            gzs.Close();

            return obj;
        }

        /// <summary>
        /// 将对象序列化为压缩的二进制数据
        /// </summary>
        /// <param name="obj">对象</param>
        /// <returns>二进制数据</returns>
        public byte[] ConvertObjectToZipBytes(object obj)
        {
            //检查数据
            if (obj == null)
            {
                // A null object gives null. Otherwise the object is serialized first and the whole
                // buffer is then gzip-compressed.
                return null;
            }

            //序列化对象至数组
            MemoryStream ms = new MemoryStream();
            BinaryFormatter binFmt = new BinaryFormatter();

            binFmt.Serialize(ms, obj);

            //压缩数组
            MemoryStream zipMs = new MemoryStream();
            // A second stream receives the compressed bytes, so the serialized bytes in ms stay
            // intact for ToArray.
            GZipStream gzs = new GZipStream(zipMs, CompressionMode.Compress);
            byte[] data = ms.ToArray();
            gzs.Write(data, 0, data.Length);

            // Closing gzs must come before zipMs.ToArray, because gzip writes its final block and
            // trailer on close. Closing also closes zipMs, but MemoryStream.ToArray still works on
            // a closed stream.
            gzs.Close();
            byte[] buff = zipMs.ToArray();
            ms.Close();

            return buff;
        }

        /// <summary>
        /// Des加密
        /// </summary>
        /// <param name="text">加密的字符</param>
        /// <returns></returns>
        #region Des加密
        public string DESEncrypt(string text)
        {
            // Plaintext bytes come from Encoding.Default, the system ANSI code page on .NET
            // Framework, and DESDecrypt uses the same encoding to read them back. The cipher uses
            // the provider defaults, CBC with PKCS7 padding, so output is a multiple of 8 bytes: a
            // 5-byte input pads to one block and becomes 16 hex characters.
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            byte[] inputByteArray = Encoding.Default.GetBytes(text);   //首先你需要使用待密钥构造一个des密文服务, 将待加密的字符写进内存流（MemoryStream）之中，接着你需要构造一个加密流对象：

            // Key and IV both take the ASCII bytes of GlobalConstants.GenerateKey. DES needs
            // exactly 8 bytes, so any other length makes the Key setter throw.
            des.Key = ASCIIEncoding.ASCII.GetBytes(GlobalConstants.GenerateKey);
            des.IV = ASCIIEncoding.ASCII.GetBytes(GlobalConstants.GenerateKey);

            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            // FlushFinalBlock pads and writes the last block. Without it, ms would be missing the
            // final 8 bytes.
            cs.FlushFinalBlock();
            StringBuilder ret = new StringBuilder();
            // Each byte becomes two uppercase hex digits, the format DESDecrypt parses.
            foreach (byte b in ms.ToArray())
            {
                ret.AppendFormat("{0:X2}", b);

            }

            return ret.ToString();
        }
        #endregion

        /// <summary>
        /// Des解密
        /// </summary>
        /// <param name="text">解密的字符</param>
        /// <returns></returns>
        #region des解密
        public string DESDecrypt(string text)
        {
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();

            // Hex pairs are parsed back into bytes: "0AFF" gives {0x0A, 0xFF}. Integer division
            // drops a trailing odd character, and a non-hex pair makes Convert.ToInt32 throw
            // FormatException.
            byte[] inputByteArray = new byte[text.Length / 2];
            for (int i = 0; i < text.Length / 2; i++)
            {
                int x = Convert.ToInt32(text.Substring(i * 2, 2), 16);
                inputByteArray[i] = (byte)x;
            }
            des.Key = ASCIIEncoding.ASCII.GetBytes(GlobalConstants.GenerateKey);
            des.IV = ASCIIEncoding.ASCII.GetBytes(GlobalConstants.GenerateKey);
            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write);
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            // On the decryptor, FlushFinalBlock strips the PKCS7 padding. A wrong key or altered
            // text usually fails the padding check here, and that exception is not caught in this
            // method.
            cs.FlushFinalBlock();

            return System.Text.Encoding.Default.GetString(ms.ToArray());
        }
        #endregion

        /// <summary>
        /// 字符串进行MD5加密，加密32位长度类型字符串
        /// </summary>
        /// <param name="text">要加密的字符串</param>
        /// <returns></returns>
        #region MD5加密
        public string MD5EncryptStr(string text)
        {
            // The text is hashed as UTF-8 bytes, unlike the DES helpers, which use
            // Encoding.Default. The 16-byte hash becomes 32 uppercase hex characters. A null text
            // throws.
            MD5 md5 = MD5.Create();
            string outStr = "";
            byte[] bytes = md5.ComputeHash(Encoding.GetEncoding("UTF-8").GetBytes(text));
            for (int i = 0; i < bytes.Length; i++)
                outStr += bytes[i].ToString("X2");
            return outStr;
        }
        #endregion

        /// <summary>
        /// 获取文件名称并加密
        /// </summary>
        /// <param name="pathName">文件目录名称</param>
        /// <returns></returns>
        #region 文件名称加密
        static FileStream GetFileStream(string pathName)
        {
            // Opens the file read-only with FileShare.ReadWrite, so a file that another process
            // still has open for writing can still be read.
            return new FileStream(pathName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        }
        /// <summary>
        /// Streams the file through MD5 rather than loading it whole. The result matches
        /// MD5EncryptStr's format, 32 uppercase hex characters. Any failure, such as a missing file
        /// or denied access, returns null.
        /// </summary>
        public string GetMD5Hash(string pathName)
        {
            string strResult = "";
            string strHashData = "";

            byte[] arrbytHashValue;
            System.IO.FileStream oFileStream = null;
            System.Security.Cryptography.MD5CryptoServiceProvider oMD5Hasher = new System.Security.Cryptography.MD5CryptoServiceProvider();
            try
            {
                oFileStream = GetFileStream(pathName);
                arrbytHashValue = oMD5Hasher.ComputeHash(oFileStream);
                oFileStream.Close();
                // BitConverter produces pairs like "AB-CD-..."; removing the dashes leaves plain
                // hex.
                strHashData = System.BitConverter.ToString(arrbytHashValue);
                strHashData = strHashData.Replace("-", "");
                strResult = strHashData;
            }
            catch (System.Exception)
            {
                return null;
            }
            return strResult;
        }
        #endregion

        /// <summary>
        /// DES加密文件
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <param name="keyStr">密钥字符串</param>
        /// <returns></returns>
        #region DES加密文件
        public byte[] EncryptFile(string filePath, string keyStr)
        {
            // The whole file is read into memory, and its length is cast to int. The result is the
            // ciphertext bytes; the file on disk is not changed. Any failure is replaced by a new
            // Exception carrying only the message, without the original exception attached.
            try
            {
                byte[] outBt = null;
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                FileStream fsr = File.OpenRead(filePath);
                byte[] bytIn = new byte[fsr.Length];
                fsr.Read(bytIn, 0, (int)fsr.Length);
                fsr.Close();

                // The key string is turned into bytes with Encoding.Default, so decrypting with
                // the same key string on a machine with a different ANSI code page can derive
                // different key bytes.
                byte[] keyBytes = System.Text.Encoding.Default.GetBytes(keyStr);

                //Sha算法加密
                SHA1 sha1 = new SHA1Managed();
                // SHA-1 yields 20 bytes. The loops below split them into an 8-byte key (bytes 0 to
                // 7) and an 8-byte IV (bytes 8 to 15). DecryptFile, EncryptString and
                // DecryptString derive them the same way, so each pair interoperates given the
                // same key string.
                byte[] hashBytes = sha1.ComputeHash(keyBytes);

                //定义向量
                sKey = new byte[8];
                sIV = new byte[8];
                for (int i = 0; i < 8; i++)
                {
                    sKey[i] = hashBytes[i];
                }

                for (int j = 8; j < 16; j++)
                {
                    sIV[j - 8] = hashBytes[j];
                }

                des.Key = sKey;
                des.IV = sIV;

                MemoryStream ms = new MemoryStream();
                CryptoStream csEn = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write);
                csEn.Write(bytIn, 0, bytIn.Length);
                // FlushFinalBlock writes the padded final block, so the ciphertext length is the
                // file length rounded up to the next multiple of 8. An 8-byte file gains a full
                // extra block and becomes 16 bytes.
                csEn.FlushFinalBlock();
                outBt = ms.ToArray();
                csEn.Close();
                ms.Close();
                return outBt;
            }
            catch
            {
                throw new Exception("加密错误！");
            }
        }
        #endregion
        /// <summary>
        /// DES解密文件
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <param name="keyStr">密钥字符串</param>
        /// <returns></returns>
        #region DES解密文件
        public byte[] DecryptFile(string filePath, string keyStr)
        {
            // Mirrors EncryptFile. It reads the ciphertext file whole, derives the same key and IV
            // from the key string, and returns the plaintext bytes without writing them anywhere.
            try
            {
                byte[] outBt = null;
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                FileStream fsIn = File.OpenRead(filePath);
                byte[] bytIn = new byte[fsIn.Length];
                fsIn.Read(bytIn, 0, (int)fsIn.Length);
                fsIn.Close();

                byte[] keyBytes = System.Text.Encoding.Default.GetBytes(keyStr);

                //Sha算法加密
                SHA1 sha1 = new SHA1Managed();
                byte[] hashBytes = sha1.ComputeHash(keyBytes);

                //定义向量
                sKey = new byte[8];
                sIV = new byte[8];
                for (int i = 0; i < 8; i++)
                {
                    sKey[i] = hashBytes[i];
                }

                for (int j = 8; j < 16; j++)
                {
                    sIV[j - 8] = hashBytes[j];
                }

                des.Key = sKey;
                des.IV = sIV;
                MemoryStream msDe = new MemoryStream();
                CryptoStream csDe = new CryptoStream(msDe, des.CreateDecryptor(), CryptoStreamMode.Write);
                csDe.Write(bytIn, 0, bytIn.Length);
                // Padding is removed here. A wrong key string typically fails the padding check,
                // and the catch rethrows that as the generic decryption error.
                csDe.FlushFinalBlock();
                outBt = msDe.ToArray();
                csDe.Close();
                msDe.Close();
                return outBt;
            }
            catch
            {
                throw new Exception("解密错误！");
            }
        }
        #endregion

        #region 字符加密与解密
        /// <summary>
        /// 字符串字符密的秘钥和密码加密
        /// </summary>
        /// <param name="inputStr"></param>
        /// <param name="keyStr"></param>
        /// <returns></returns>
        public string EncryptString(string inputStr, string keyStr)
        {
            // Produces the same hex format as DESEncrypt, but the key and IV come from the SHA-1
            // of keyStr instead of a constant. Any exception, including a null argument, returns
            // null.
            try
            {
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                byte[] inputByteArray = Encoding.Default.GetBytes(inputStr);
                byte[] keyBytes = System.Text.Encoding.Default.GetBytes(keyStr);

                //Sha算法加密
                SHA1 sha1 = new SHA1Managed();
                byte[] hashBytes = sha1.ComputeHash(keyBytes);

                //定义向量
                sKey = new byte[8];
                sIV = new byte[8];
                for (int i = 0; i < 8; i++)
                {
                    sKey[i] = hashBytes[i];
                }

                for (int j = 8; j < 16; j++)
                {
                    sIV[j - 8] = hashBytes[j];
                }

                des.Key = sKey;
                des.IV = sIV;
                MemoryStream ms = new MemoryStream();
                CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write);
                cs.Write(inputByteArray, 0, inputByteArray.Length);
                cs.FlushFinalBlock();
                StringBuilder ret = new StringBuilder();
                // Each cipher byte becomes two uppercase hex digits, the format DecryptString
                // parses.
                foreach (byte b in ms.ToArray())
                {
                    ret.AppendFormat("{0:X2}", b);
                }
                cs.Close();
                ms.Close();
                return ret.ToString();
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// 字符串密钥和密文字符串解密
        /// </summary>
        /// <param name="inputStr"></param>
        /// <param name="keyStr"></param>
        /// <returns></returns>
        public string DecryptString(string inputStr, string keyStr)
        {
            // Reverses EncryptString: hex pairs to bytes, the same SHA-1 key derivation, then
            // decryption read back as Encoding.Default text. Malformed hex or a padding failure
            // from a wrong key returns null. PKCS7 checks can still occasionally pass with a wrong
            // key and yield garbage text.
            try
            {
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                byte[] inputByteArray = new byte[inputStr.Length / 2];
                for (int i = 0; i < inputStr.Length / 2; i++)
                {
                    int x = Convert.ToInt32(inputStr.Substring(i * 2, 2), 16);
                    inputByteArray[i] = (byte)x;
                }
                byte[] keyBytes = System.Text.Encoding.Default.GetBytes(keyStr);
                //Sha算法加密
                SHA1 sha1 = new SHA1Managed();
                byte[] hashBytes = sha1.ComputeHash(keyBytes);

                //定义向量
                sKey = new byte[8];
                sIV = new byte[8];
                for (int i = 0; i < 8; i++)
                {
                    sKey[i] = hashBytes[i];
                }

                for (int j = 8; j < 16; j++)
                {
                    sIV[j - 8] = hashBytes[j];
                }

                des.Key = sKey;
                des.IV = sIV;
                MemoryStream ms = new MemoryStream();
                CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write);
                cs.Write(inputByteArray, 0, inputByteArray.Length);
                cs.FlushFinalBlock();
                return Encoding.Default.GetString(ms.ToArray());
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// 调用安全IC卡的DES算法
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public string EncryptString(string str)
        {
            // Uses GlobalConstants.shuyuguid as the key string, so output only round-trips with
            // the matching one-argument DecryptString or with the keyed overload given the same
            // constant.
            return EncryptString(str, GlobalConstants.shuyuguid);
        }
        /// <summary>
        /// 调用安全IC卡的DES算法解密
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public string DecryptString(string str)
        {
            // Decrypts text produced by the one-argument EncryptString, using the same constant
            // key string.
            return DecryptString(str, GlobalConstants.shuyuguid);
        }

        public byte[] EncryptFile(string filepath)
        {
            // File counterpart of the constant-key string helpers. It returns the encrypted bytes
            // and leaves the file unchanged.
            return EncryptFile(filepath, GlobalConstants.shuyuguid);
        }

        public byte[] DecryptFile(string filepath)
        {
            // Decrypts bytes produced by the one-argument EncryptFile, using the same constant key
            // string.
            return DecryptFile(filepath, GlobalConstants.shuyuguid);
        }

        #endregion

        /// <summary>
        /// 切分页面参数数组
        /// </summary>
        /// <param name="localPath">URL 或 Server.MapPath(要切分的字符串)</param>
        /// <returns>参数对象</returns>
        #region 切分参数,返回当前页的参数数组，
        public string[] GetParms(string localPath)
        {
            //根据 '/' 切分字符串 , 移除空格 ,
            //End_To 域名,Default.aspx,[ab,bc,c-d.apsx最后一个参数]
            if (localPath == string.Empty) return null;

            // Splits on '/' and drops empty pieces, so doubled or trailing slashes add no entries.
            // A null path passes the empty check and throws at Split.
            List<string> terms = new List<string>();
            terms.AddRange(localPath.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries));
            //检查数据
            if (terms == null || terms.Count < 2) return null;

            //去掉域名
            terms.RemoveAt(0);
            return terms.ToArray();
        }
        #endregion

        /// <summary>
        /// 带表连接两张表或数据集
        /// </summary>
        /// <param name="left"> 主表或主视图 </param>
        /// <param name="right"> 从表或从视图 </param>
        /// <param name="leftCols"> 主相关数据列数组 </param>
        /// <param name="rightCols"> 从相关数据列数组 </param>
        /// <param name="includeLeftJoin"> 是否包含主表数据（仅交集为 false，外连接为 true） </param>
        /// <param name="includeRightJoin"> 是否包含从表数据（仅交集为 false，外连接为 true） </param>
        /// <returns> 连接后的两表数据集 </returns>
        #region 两表连接数据集
        public DataTable Join(DataTable left, DataTable right, DataColumn[] leftCols, DataColumn[] rightCols,
                bool includeLeftJoin, bool includeRightJoin)
        {
            // The join runs on copies of both tables inside a private DataSet, because a
            // DataRelation needs both tables in the same DataSet. The caller's tables and their
            // DataSets are left untouched. Key columns are matched to the copies by name, so
            // leftCols and rightCols must list the same number of columns, with compatible types,
            // in order.
            DataTable table = new DataTable("JoinResult");

            using (DataSet set = new DataSet())
            {
                //建立数据集结构
                set.Tables.AddRange(new DataTable[] { left.Copy(), right.Copy() });
                DataColumn[] lColumns = new DataColumn[leftCols.Length];
                for (int i = 0; i < leftCols.Length; i++)
                {
                    // The copy's column is looked up by name. A name missing from the left table
                    // gives null here, and the DataRelation constructor then fails.
                    lColumns[i] = set.Tables[0].Columns[leftCols[i].ColumnName];
                }
                DataColumn[] rColumns = new DataColumn[rightCols.Length];
                for (int i = 0; i < rightCols.Length; i++)
                {
                    rColumns[i] = set.Tables[1].Columns[rightCols[i].ColumnName];
                }

                //建立连接虚表
                for (int i = 0; i < left.Columns.Count; i++)
                {
                    // Output columns are every left column followed by every right column, in that
                    // order. The row-building code below relies on this layout.
                    table.Columns.Add(left.Columns[i].ColumnName, left.Columns[i].DataType);
                }
                for (int i = 0; i < right.Columns.Count; i++)
                {
                    string colName = right.Columns[i].ColumnName;
                    while (table.Columns.Contains(colName)) colName += "_2"; //防止重名
                    table.Columns.Add(colName, right.Columns[i].DataType);
                }

                //连接数据
                DataRelation r0 = new DataRelation("rLeft", lColumns, rColumns, false);
                set.Relations.Add(r0);
                // BeginLoadData suspends index maintenance and constraint checks during the bulk
                // load. LoadDataRow with true marks each row as Unchanged.
                table.BeginLoadData();
                foreach (DataRow r in set.Tables[0].Rows)
                {
                    DataRow[] children = r.GetChildRows(r0);
                    if (children != null && children.Length > 0)
                    {
                        object[] parent = r.ItemArray;
                        // Each matching pair becomes one output row. A left row with Id=1 and two
                        // right rows with Id=1 produce two rows, each with the left values
                        // followed by one right row's values.
                        foreach (DataRow c in children)
                        {
                            object[] child = c.ItemArray;
                            object[] jObjs = new object[parent.Length + child.Length];
                            Array.Copy(parent, 0, jObjs, 0, parent.Length);
                            Array.Copy(child, 0, jObjs, parent.Length, child.Length);
                            table.LoadDataRow(jObjs, true);
                        }
                    }
                    else if (includeLeftJoin)
                    {
                        // The left-outer row supplies only the left values. LoadDataRow leaves the
                        // remaining right columns as DBNull.
                        object[] parent = r.ItemArray;
                        object[] jObjs = new object[parent.Length];
                        Array.Copy(parent, 0, jObjs, 0, parent.Length);
                        table.LoadDataRow(jObjs, true);
                    }
                }
                if (includeRightJoin)
                {
                    // The reverse relation finds right rows with no left match. Matched right rows
                    // were already emitted in the first pass, so this pass adds only the unmatched
                    // ones.
                    DataRelation r1 = new DataRelation("rRight", rColumns, lColumns, false);
                    set.Relations.Add(r1);

                    foreach (DataRow r in set.Tables[1].Rows)
                    {
                        DataRow[] children = r.GetChildRows(r1);
                        if (children == null || children.Length == 0)
                        {
                            object[] child = r.ItemArray;
                            object[] jObjs = new object[table.Columns.Count];
                            // Right values are placed at the end of the row. With 3 left and 2
                            // right columns, jObjs has length 5 and the values go to indexes 3 and
                            // 4, leaving the left columns DBNull.
                            Array.Copy(child, 0, jObjs, (jObjs.Length - child.Length), child.Length);
                            table.LoadDataRow(jObjs, true);
                        }
                    }
                }
                table.EndLoadData();
            }
            return table;
        }
        #endregion

        /// <summary>
        /// 带表连接两张表或数据集
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <param name="FJC">主相关数据列对象</param>
        /// <param name="SJC">从相关数据列对象</param>
        /// <param name="includeLeftJoin"></param>
        /// <param name="includeRightJoin"></param>
        /// <returns></returns>
        #region 两表连接数据集重载
        public DataTable Join(DataTable left, DataTable right, DataColumn FJC, DataColumn SJC,
                bool includeLeftJoin, bool includeRightJoin)
        {
            // Single-column form: each column is wrapped in a one-element array and the array
            // overload does the join.
            return this.Join(left, right, new DataColumn[] { FJC }, new DataColumn[] { SJC },
                includeLeftJoin, includeRightJoin);
        }
        /// <summary>
        /// 带表连接两张表或数据集重载
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <param name="FJC">主相关数据列名称</param>
        /// <param name="SJC">从相关数据列名称</param>
        /// <param name="includeLeftJoin"></param>
        /// <param name="includeRightJoin"></param>
        /// <returns></returns>
        public DataTable Join(DataTable left, DataTable right, string FJC, string SJC,
                 bool includeLeftJoin, bool includeRightJoin)
        {
            // Columns are looked up by name. An unknown name yields null, and the array overload
            // then fails with an exception.
            return this.Join(left, right, new DataColumn[] { left.Columns[FJC] }, new DataColumn[] { right.Columns[SJC] },
                includeLeftJoin, includeRightJoin);
        }         
        #endregion

        /// <summary>
        /// 由字符串创建表结构
        /// </summary>
        /// <param name="tableName"> 表名 </param>
        /// <param name="fieldList">
        /// 字符串格式：[列名1],[系统类型2],[[DEFAULT <缺省值1>] or [REQUIRED]（是否必须）];
        ///                [列名2],[系统类型2],[[DEFAULT <缺省值2>] or [REQUIRED]（是否必须）];
        /// </param>
        /// <returns> 返回该表结构 </returns>
        #region 由字符串创建表结构
        public DataTable CreateTable(string tableName, string fieldList)
        {
            // Fields are separated by commas only, and the parts inside a field by single spaces:
            // name, type, then an optional modifier. For example "Id Int32 REQUIRED,Name
            // String,Qty Int32 DEFAULT 0". Any field with only one part makes the whole call
            // return null, so an empty list or a trailing comma returns null.
            DataTable table = new DataTable(tableName);
            string[] fields = fieldList.Split(new char[] { ',' });
            DataColumn column;
            foreach (string field in fields)
            {
                // Splitting into at most 3 parts keeps any spaces inside the modifier together,
                // such as an expression or "DEFAULT some text". Two consecutive spaces create an
                // empty part and shift the type.
                string[] sections = field.Trim().Split(" ".ToCharArray(), 3);
                if (sections.Length == 2) //使用字段列名、字段类型描述
                {
                    // The type name is prefixed with "System." and resolved ignoring case, so
                    // "int32" maps to System.Int32. An unknown type throws, because throwOnError
                    // is true.
                    column = table.Columns.Add(sections[0].Trim(),
                        System.Type.GetType("System." + sections[1].Trim(), true, true));
                    column.AllowDBNull = true;
                }
                else if (sections.Length == 3) //使用字段列名、字段类型、缺值索引描述
                {
                    string temp = sections[2].Trim();
                    if (temp.ToUpper() == "REQUIRED")
                    {
                        column = table.Columns.Add(sections[0].Trim(), System.Type.GetType("System." + sections[1].Trim(), true, true));
                        column.AllowDBNull = false;
                    }
                    else if (temp.ToUpper().StartsWith("DEFAULT "))
                    {
                        column = table.Columns.Add(sections[0].Trim(), System.Type.GetType("System." + sections[1].Trim(), true, true));
                        // Substring(8) skips the 8 characters of "DEFAULT ": "DEFAULT 0" gives
                        // "0".
                        column.DefaultValue = temp.Substring(8).Trim();
                    }
                    else
                    {
                        // Any other modifier becomes the column's Expression, making it a computed
                        // column.
                        column = table.Columns.Add(sections[0].Trim(), System.Type.GetType("System." + sections[1].Trim(), true, true), temp);
                    }
                }
                else return null;
            }
            return table;
        }
        /// <summary>
        /// 由字符串创建表结构
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="fieldList">
        /// 字符串格式：[列名1],[系统类型2],[[DEFAULT <缺省值1>] or [REQUIRED]（是否必须）];
        ///                [列名2],[系统类型2],[[DEFAULT <缺省值2>] or [REQUIRED]（是否必须）];
        /// </param>
        /// <param name="keyFieldList">
        /// 字符串格式：[使用索引的列名1],[使用索引的列名2],...
        /// </param>
        /// <returns>返回该表结构</returns>
        public DataTable CreateTable(string tableName, string fieldList, string keyFieldList)
        {
            // If the field list is invalid, the base overload returns null and the next column
            // access throws.
            DataTable table = this.CreateTable(tableName, fieldList);
            // Split always yields at least one entry, so PrimaryKey is always assigned. Names are
            // trimmed before lookup, and an unknown name puts a null into the key array. Setting
            // PrimaryKey also adds a unique constraint and disallows nulls in those columns.
            string[] keyFields = keyFieldList.Split(new char[] { ',' });
            if (keyFields.Length > 0)
            {
                DataColumn[] keys = new DataColumn[keyFields.Length];
                for (int i = 0; i < keyFields.Length; i++)
                {
                    keys[i] = table.Columns[keyFields[i].Trim()];
                }
                table.PrimaryKey = keys;
            }
            return table;
        }
        #endregion

        /// <summary>
        /// 剥离HTML标记的函数
        /// </summary>
        /// <param name="strHtml">要剥离的字符串</param>
        /// <returns>剥离结果</returns>
        #region 剥离HTML标记(要求string)
        public string StripHT(string strHtml)
        {
            // The lazy pattern removes each tag as the shortest run from '<' to '>' on one line.
            // "." does not match newlines, so a tag spanning lines survives the regex. The Replace
            // calls below then strip its loose brackets, leaving the tag text.
            Regex objRegExp = new Regex("<.+?>", RegexOptions.IgnoreCase);
            string strOutput = objRegExp.Replace(strHtml, "");
            strOutput = strOutput.Replace("<", "");
            strOutput = strOutput.Replace(">", "");
            // "&nbsp;" is dropped rather than turned into a space, and other entities stay as-is.
            // "<b>a&nbsp;b</b>" becomes "ab".
            strOutput = strOutput.Replace("&nbsp;", "");
            return strOutput;
        }
        #endregion

        /// <summary>
        /// 寻找文件
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool GetDirectoryIsEmpty(string path)
        {
            try
            {
                // All subdirectories are searched and only files count, so a tree holding nothing
                // but empty folders is reported empty. A missing path or an access error also
                // reports true.
                if (Directory.GetFiles(path, "*", System.IO.SearchOption.AllDirectories).Length > 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }

            }
            catch
            {
                return true;
            }
        }

        /// <summary>
        /// 写日志
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        public bool WriteLog(Exception ex)
        {
            bool result = false;
            try
            {
                // Logs go to a "logs" folder under GlobalConstants.BasePath, which is created on
                // demand.
                string logPath = GlobalConstants.BasePath + "\\logs";
                if (!Directory.Exists(logPath))
                {
                    Directory.CreateDirectory(logPath);
                }
                // One file per day, named yyyyMMdd.log. Each entry is the current time, a space,
                // the full exception text with stack trace, and CRLF. A null exception throws, is
                // caught, and returns false.
                result = WriteTxtAppend(logPath + "\\" + DateTime.Now.ToString("yyyyMMdd") + ".log", DateTime.Now.ToString() + " " + ex.ToString() + "\r\n");
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 把文本追加到文件
        /// </summary>
        /// <param name="fileName">文件表达式</param>
        /// <param name="text">追加的文本</param>
        /// <returns>如果成功返回 true，否则返回 false</returns>
        #region 把文本追加到文件
        public bool WriteTxtAppend(string fileName, string writetext)
        {
            // FileMode.Append creates a missing file. StreamWriter writes the UTF-8 byte-order
            // mark only when the stream starts at position 0, so a new file gets one and later
            // appends do not.
            StreamWriter sw = null;
            FileStream fs = null;
            bool result = false;
            try
            {
                fs = new FileStream(fileName, FileMode.Append, FileAccess.Write);
                sw = new StreamWriter(fs, Encoding.UTF8);
                sw.Write(writetext);
                sw.Flush();
                result = true;
            }
            catch
            {
            }
            finally
            {
                // Closing the writer also closes fs. The second Close is then a no-op, and it
                // still covers the case where the writer was never created.
                if (sw != null) sw.Close();
                if (fs != null) fs.Close();
            }
            return result;
        }

        /// <summary>
        /// 把文本写入文件
        /// </summary>
        /// <param name="fileName">文件表达式</param>
        /// <param name="text">写入的文本</param>
        /// <returns>如果成功返回 true，否则返回 false</returns>
        public bool WriteTxt(string fileName, string text)
        {
            // FileMode.Create replaces any existing content. Errors are swallowed and reported as
            // false.
            StreamWriter sw = null;
            FileStream fs = null;
            bool result = false;
            try
            {
                fs = new FileStream(fileName, FileMode.Create, FileAccess.Write);
                sw = new StreamWriter(fs, Encoding.UTF8);
                sw.Write(text);
                sw.Flush();
                result = true;
            }
            catch
            {
            }
            finally
            {
                if (sw != null) sw.Close();
                if (fs != null) fs.Close();
            }
            return result;
        }
        #endregion

        /// <summary>
        /// 头部或尾部截取字符串
        /// </summary>
        /// <param email="orgStr">原始字符串</param>
        /// <param email="saveStrIndex">保留尾部或头部,如果为负数则保留尾部,否则保留头部 </param>
        /// <param email="fillStr">少于原始字符串的用什么字符串补足</param>
        /// <returns></returns>
        private string InterceptString(string orgStr, int saveStrIndex, string fillStr)
        {
            // A positive count keeps the head and a negative one keeps the tail, padding with
            // fillStr when the string is too short. ("abcdef", 3) gives "abc", ("abcdef", -2)
            // gives "ef", ("ab", -4, "0") gives "00ab" and ("ab", 4, "0") gives "ab00". Zero
            // returns the input unchanged. Math.Abs(int.MinValue) throws OverflowException.
            if (saveStrIndex == 0 || orgStr.Length == System.Math.Abs(saveStrIndex))//空字符串或长度等于原始字符串
            {
                return orgStr;
            }
            int len = orgStr.Length;
            if (orgStr.Length > System.Math.Abs(saveStrIndex))//字符串长度大于要截取的字符串长度
            {
                if (saveStrIndex < 0)//截取尾部
                {
                    return orgStr.Substring(orgStr.Length + saveStrIndex);
                }
                else //截取头部
                {
                    return orgStr.Substring(0, saveStrIndex);
                }

            }
            else//原始字符串小于要截取的长度
            {
                if (saveStrIndex < 0)
                {
                    //补足不了带头部补字符
                    for (int i = 0; i < System.Math.Abs(saveStrIndex) - len; i++)
                    {
                        // fillStr is added once per missing character. A two-character fillStr
                        // therefore makes the result longer than the requested length.
                        orgStr = orgStr.Insert(0, fillStr);
                    }
                    return orgStr;
                }
                else
                {
                    //补足不了带尾部补字符
                    for (int i = 0; i < (System.Math.Abs(saveStrIndex) - len); i++)
                    {
                        orgStr = orgStr + fillStr;
                    }
                    return orgStr;
                }

            }

        }

        /// <summary>
        /// 以某一种分隔符分割字符串
        /// </summary>
        /// <param email="str">被分割的字符串 以,或 ,　,分割</param>
        /// <returns></returns>
        #region 分割字符串

        public string[] GetSplitKey(string str)
        {
            // Separators are the ASCII space and comma plus the full-width space and comma. Empty
            // pieces are dropped, so runs of separators collapse: "a, b，c" gives ["a", "b", "c"].
            string[] keyindex = str.Split(new char[] { ' ', ',', '　', '，' });

            List<string> content = new List<string>();
            for (int i = 0; i < keyindex.Length; i++)
            {
                if (keyindex[i] != "")
                {
                    content.Add(keyindex[i]);
                }
            }
            keyindex = content.ToArray();
            return keyindex;

        }
        #endregion

        /// <summary>
        /// 计算机生成验证码
        /// </summary>
        /// <param name="length"></param>
        /// <returns></returns>
        #region 验证码
        public string GenerateCheckCode(int length)
        {
            int number;
            char code;
            string checkCode = string.Empty;

            // Each character draws 4 bytes from a cryptographic generator. A length of zero or
            // less returns an empty string.
            RandomNumberGenerator rd = RandomNumberGenerator.Create();
            byte[] randomBytes = new byte[4];
            for (int i = 0; i < length; i++)
            {
                rd.GetBytes(randomBytes);
                // Masking with int.MaxValue clears the sign bit, so the modulo results below are
                // never negative.
                number = BitConverter.ToInt32(randomBytes, 0) & int.MaxValue;
                // The low bit picks digit or uppercase letter, and the remaining bits pick which
                // one. For 84 (even): 84/2 = 42, 42 % 10 = 2, giving '2'. For 37 (odd): 37/2 = 18,
                // 18 % 26 = 18, giving 'S'.
                if (number % 2 == 0)
                {
                    code = (char)('0' + number / 2 % 10);
                }
                else
                {
                    code = (char)('A' + number / 2 % 26);
                }
                checkCode = checkCode + code;
            }
            return checkCode;
        }
        #endregion

        /// <summary>
        ///  获取本机相关IP
        /// </summary>
        /// <returns></returns>
        public string GetLocalIP()
        {
            // Returns the first IPv4 address that name resolution yields for this host, in
            // resolver order, or "" if there is none. Resolution failures are not caught.
            IPAddress[] addressList = Dns.GetHostAddresses(Dns.GetHostName());

            foreach (IPAddress ip in addressList)
            {
                if (ip.AddressFamily.Equals(AddressFamily.InterNetwork))
                {
                    return ip.ToString();
                }
            }

            return "";
        }

        #region URL字符串编码(解码用Request)

        /// <summary>
        /// 获取查询字符串
        /// </summary>
        /// <param name="queryString">queryString 字符串</param>
        /// <param name="encoding">编码</param>
        /// <param name="isEncoded">是否解码</param>
        /// <returns></returns>
        public NameValueCollection GetQueryString(string queryString, Encoding encoding, bool isEncoded)
        {
            // Removes every '?', not just a leading one. Keys compare case-insensitively, and
            // assigning through the indexer replaces earlier values, so for a duplicate key the
            // last value wins.
            queryString = queryString.Replace("?", "");
            NameValueCollection result = new NameValueCollection(StringComparer.OrdinalIgnoreCase);
            if (!string.IsNullOrEmpty(queryString))
            {
                int count = queryString.Length;
                // Each outer pass parses one segment. The inner loop stops on '&', and the outer
                // i++ then skips that '&'.
                for (int i = 0; i < count; i++)
                {
                    int startIndex = i;
                    int index = -1;
                    while (i < count)
                    {
                        char item = queryString[i];
                        if (item == '=')
                        {
                            // Only the first '=' splits key from value, so "b=x=y" gives key "b"
                            // and value "x=y".
                            if (index < 0)
                            {
                                index = i;
                            }
                        }
                        else if (item == '&')
                        {
                            break;
                        }
                        i++;
                    }
                    string key = null;
                    string value = null;
                    if (index >= 0)
                    {
                        key = queryString.Substring(startIndex, index - startIndex);
                        // i points at the '&' or at the end, so the value runs from after '=' up
                        // to it. In "a=12&", index=1 and i=4, which gives length 2, "12".
                        value = queryString.Substring(index + 1, (i - index) - 1);
                    }
                    else
                    {
                        // A segment with no '=' becomes a key with a null value: "c" maps c to
                        // null.
                        key = queryString.Substring(startIndex, i - startIndex);
                    }
                    if (isEncoded)
                    {
                        result[MyUrlDeCode(key, encoding)] = MyUrlDeCode(value, encoding);
                    }
                    else
                    {
                        result[key] = value;
                    }
                    // A trailing '&' adds an entry with an empty key and an empty value: "a=1&"
                    // gives a="1" and ""="".
                    if ((i == (count - 1)) && (queryString[i] == '&'))
                    {
                        result[string.Empty] = string.Empty;
                    }
                }
            }
            return result;
        }


        public string MyUrlDeCode(string str, Encoding encoding)
        {
            // With no encoding given, the method guesses. It decodes as UTF-8 and re-encodes; if
            // the uppercased result matches the uppercased input, UTF-8 is used, otherwise GB2312.
            // Uppercasing both sides matters because HttpUtility.UrlEncode emits lowercase hex.
            // Bytes that are not valid UTF-8 decode to replacement characters that do not
            // re-encode identically, which selects GB2312.
            if (encoding == null && str != null)
            {
                Encoding utf8 = Encoding.UTF8;
                string code = HttpUtility.UrlDecode(str.ToUpper(), utf8);
                string encode = HttpUtility.UrlEncode(code, utf8).ToUpper();
                if (str.ToUpper() == encode)
                    encoding = Encoding.UTF8;
                else
                    encoding = Encoding.GetEncoding("gb2312");
            }
            return HttpUtility.UrlDecode(str, encoding);
        }

        /// <summary>
        /// UTF8编码
        /// </summary>
        /// <param name="str">要编码的字符串</param>
        /// <returns>编码结果</returns>
        #region UTF8编码
        public string MyUrlEnCode(string str)
        {
            // Uses UTF-8, encodes spaces as '+' and emits lowercase hex escapes.
            return HttpUtility.UrlEncode(str, Encoding.UTF8);
        }
        #endregion

        /// <summary>
        /// Turns entities such as "&amp;amp;" and "&amp;lt;" back into characters.
        /// </summary>
        public string HtmlDecode(string html)
        {
            return HttpUtility.HtmlDecode(html);
        }
        #endregion

        /// <summary>
        /// 按倍数缩放图片
        /// </summary>
        /// <param email="image">要被缩放的图形</param>
        /// <param email="multiple">缩放倍数</param>
        /// <returns>缩放结果</returns>
        #region 按倍数缩放图形(要求Image,double)
        public Image ImgScale(Image image, double multiple)
        {
            // A factor of exactly 1 returns a clone, so the caller always receives a new image it
            // can dispose independently of the input.
            if (multiple == 1) return image.Clone() as Image;

            int fromX = 0, fromY = 0;
            int orgWidth = image.Width, orgHeight = image.Height;

            // Sizes round up: a 101×50 image at 0.5 becomes ceil(50.5)=51 by 25. A factor of zero
            // or less gives a non-positive size, and the Bitmap constructor throws outside the
            // try.
            int wid = Convert.ToInt32(System.Math.Ceiling(image.Width * multiple));
            int hei = Convert.ToInt32(System.Math.Ceiling(image.Height * multiple));

            Image thumb = new Bitmap(wid, hei);
            Graphics g = Graphics.FromImage(thumb);

            try
            {
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                // The default Bitmap format has an alpha channel, so the cleared background stays
                // transparent wherever the drawing does not cover it.
                g.Clear(Color.Transparent);
                g.DrawImage(image, new Rectangle(0, 0, wid, hei), new Rectangle(fromX, fromY, orgWidth, orgHeight), GraphicsUnit.Pixel);
                return thumb;
            }
            catch (Exception)
            {
                // A drawing failure still returns the bitmap, possibly blank. The caller owns it
                // in either case; only the Graphics is disposed.
                return thumb;
            }
            finally
            {
                g.Dispose();
            }
        }
        #endregion

        /// <summary>
        /// 从图片截取图片
        /// </summary>
        /// <param email="b">要被截取的图形对象</param>
        /// <param email="StartX">截取的起始横坐标</param>
        /// <param email="StartY">截取的起始纵坐标</param>
        /// <param email="iWidth">截取的宽度</param>
        /// <param email="iHeight">截取的高度</param>
        /// <returns></returns>
        #region 截取图片(要求Image   ImgMaxWidth ImgMaxHeight) 

        public Image ImgCut(Image b, int StartX, int StartY, int iWidth, int iHeight)
        {
            if (b == null)
            {
                return null;
            }

            int w = b.Width;
            int h = b.Height;
            // A start point past the right or bottom edge returns null.
            if (StartX >= w || StartY >= h)
            {
                return null;
            }

            // Width and height are clamped to the image: on a 100×80 image, start (90,70) with
            // size 30×30 becomes 10×10.
            if (StartX + iWidth > w)
            {
                iWidth = w - StartX;
            }

            if (StartY + iHeight > h)
            {
                iHeight = h - StartY;
            }

            try
            {
                // The output is 24-bit RGB, so any transparency in the source is lost. A zero size
                // makes this constructor throw, which returns null.
                Image bmpOut = new Bitmap(iWidth, iHeight, PixelFormat.Format24bppRgb);

                Graphics g = Graphics.FromImage(bmpOut);
                g.DrawImage(b, new Rectangle(0, 0, iWidth, iHeight), new Rectangle(StartX, StartY, iWidth, iHeight), GraphicsUnit.Pixel);
                g.Dispose();

                return bmpOut;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
		/// 缩放并截取图片
		/// </summary>
		/// <param name="image">原始图片</param>
		/// <param name="multiple">缩放倍数</param>
		/// <param name="StartX">截取的起始横坐标</param>
		/// <param name="StartY">截取的起始纵坐标</param>
		/// <param name="iWidth">截取的宽度</param>
		/// <param name="iHeight">截取的高度</param>
		/// <returns></returns>
        public Image ImgScaleCut(Image image, double multiple, int StartX, int StartY, int iWidth, int iHeight)
        {
            // Crop coordinates are in scaled pixels. The intermediate image is disposed on exit,
            // which is fine because ImgCut copies into a new bitmap.
            using (Image scaled = ImgScale(image, multiple))
            {
                return ImgCut(scaled, StartX, StartY, iWidth, iHeight);
            }
        }
        #endregion

        /// <summary>
        /// 图片保存，自动适应图片压缩质量并保存
        /// </summary>
        /// <param name="image">图片</param>
        /// <param name="quailty">当前图片压缩比当前值（1-100）</param>
        /// <param name="destPath"> 保存的完整路径</param>
        /// <returns></returns>
        public bool SaveImg(Image image, long quailty, string destPath)
        {
            try
            {

                // Always encodes as JPEG, whatever the extension of destPath. If no JPEG codec is
                // found, Save fails and the method returns false.
                ImageCodecInfo ici = this.GetEncoder(ImageFormat.Jpeg);
                EncoderParameters eps = new EncoderParameters(1);
                // The quality value goes straight to the JPEG Quality parameter, which uses the 0
                // to 100 scale.
                EncoderParameter ep = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quailty);
                eps.Param[0] = ep;
                image.Save(destPath, ici, eps);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// 获取一定特殊格式图像的编码解码器
        /// </summary>
        /// <param name="format">图像格式</param>
        /// <returns></returns>
        private ImageCodecInfo GetEncoder(ImageFormat format)
        {
            // Returns the first codec whose FormatID equals the format's Guid, or null when none
            // matches.
            ImageCodecInfo[] imageEncoders = ImageCodecInfo.GetImageDecoders();
            foreach (ImageCodecInfo imageEncoder in imageEncoders)
            {
                if (imageEncoder.FormatID == format.Guid)
                {
                    return imageEncoder;
                }
            }
            return null;
        }

    }
}
