/*
 * Saves and loads the project file as XML text that is GZip-compressed and Base64-encoded.
 * SaveFile writes a side file with ".xml" appended and then moves it over the target, so a failure
 * while writing leaves the existing file as it was. OpenFile first tries the raw bytes as plain
 * XML through ZAN.Narrow, then falls back to reading the text and decompressing it. If the first
 * pass yields no XML, it offers to copy path + ".bak" over the file and tries once more. Errors
 * are shown in message boxes rather than thrown.
 */
using System;
using System.Text;
using System.IO;
using System.Windows.Forms;
using Cherry;

using System.Xml;

namespace WallColumn.柱工程
{
    class FileEdit
    {
        static public bool SaveFile(string txt, string path)
        {
            FileInfo file = new FileInfo(path);
            // Creates a missing folder so the side file can be written there.
            if (!file.Directory.Exists)
                file.Directory.Create();
            try
            {
                StreamWriter sw = new StreamWriter(path + ".xml");
                txt = GZipCompressString(txt);
                sw.Write(txt);
                sw.Close();

                // File.Move fails when the destination exists, so the old file is deleted only
                // after the new content is safely written.
                if (File.Exists(path))
                    File.Delete(path);
                File.Move(path + ".xml", path);

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "SaveFile");
                return false;
            }
            return true;
        }
        static public XmlDocument OpenFile(string path)
        {
            XmlDocument xml = new XmlDocument();
            xml.XmlResolver = null;
            String str1 = "";
            if (File.Exists(path))
            {
                // At most two passes run; the second happens only after a backup was copied in
                // during the first.
                for (int i = 0; i < 2; i++)
                {
                    try
                    {
                        FileStream fs = new FileStream(path, FileMode.Open, System.IO.FileAccess.Read, FileShare.Read);
                        byte[] buffer = new byte[fs.Length];
                        fs.Read(buffer, 0, buffer.Length);
                        fs.Close();
                        string Txt = ZAN.Narrow(buffer);
                        xml.LoadXml(Txt);
                    }
                    catch (Exception ex)
                    {
                        str1 += ex.Message + "\r\n";
                    }
                    // An InnerXml shorter than 10 characters counts as a failed load, so the file
                    // is read again as text and decompressed. The line breaks added while reading
                    // are whitespace that Convert.FromBase64String skips, and a successful load
                    // clears earlier errors.
                    if (xml.InnerXml.Length < 10)
                    {
                        StreamReader sr = File.OpenText(path);
                        String Txt = "";
                        string line;
                        while ((line = sr.ReadLine()) != null)
                        {
                            if (line != null)
                                Txt += line + "\r\n";
                        }
                        sr.Close();
                        try
                        {
                            Txt = GZipDecompressString(Txt);
                            xml.LoadXml(Txt);
                            str1 = "";
                        }
                        catch (Exception ex)
                        {
                            str1 += ex.Message;
                        }
                    }
                    bool boo1 = false;
                    string path1 = path + ".bak";
                    // The backup is offered only on the first pass, only when the load still left
                    // fewer than 5 characters of XML, and only if a .bak file exists. Accepting
                    // overwrites the damaged file and loops to read it again.
                    if (i == 0 && xml.InnerXml.Length < 5 && File.Exists(path1))
                    {
                        DialogResult dr = MessageBox.Show("文件" + new FileInfo(path).Name + "已损坏，是否从备份文件中进行恢复？", "OpenFile", MessageBoxButtons.YesNo);
                        if (dr == DialogResult.Yes)
                        {
                            File.Copy(path1, path, true);
                            boo1 = true;
                            str1 = "";
                        }
                    }
                    // Without a restore the loop ends after one pass.
                    if (boo1 == false)
                    {
                        break;
                    }

                }
            }
            // Errors from all attempts collect in str1 and are shown together. The returned
            // document may be empty, so callers get an XmlDocument either way.
            if (str1.Length > 0)
                MessageBox.Show(str1, "OpenFile");
            return xml;
        }

        public static string GZipCompressString(string rawString)
        {
            // Empty input stays empty instead of becoming the Base64 form of a bare GZip header.
            if (string.IsNullOrEmpty(rawString) || rawString.Length == 0)
            {
                return "";
            }
            else
            {
                byte[] rawData = System.Text.Encoding.UTF8.GetBytes(rawString.ToString());
                byte[] zippedData = Compress(rawData);
                return (string)(Convert.ToBase64String(zippedData));
            }
        }
        static byte[] Compress(byte[] rawData)
        {
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            // leaveOpen is true so ms can still be read after Close, which flushes the GZip
            // trailer into it.
            System.IO.Compression.GZipStream compressedzipStream = new System.IO.Compression.GZipStream(ms, System.IO.Compression.CompressionMode.Compress, true);
            compressedzipStream.Write(rawData, 0, rawData.Length);
            compressedzipStream.Close();
            return ms.ToArray();
        }

        public static string GZipDecompressString(string zippedString)
        {
            if (string.IsNullOrEmpty(zippedString) || zippedString.Length == 0)
            {
                return "";
            }
            else
            {
                try
                {
                    byte[] zippedData = Convert.FromBase64String(zippedString.ToString());
                    return (string)(System.Text.Encoding.UTF8.GetString(Decompress(zippedData)));
                }
                catch
                {
                    // Text that is not valid Base64 or GZip comes back unchanged, so OpenFile's
                    // LoadXml then parses it as plain XML.
                    return zippedString;
                }
            }
        }
        static byte[] Decompress(byte[] zippedData)
        {
            System.IO.MemoryStream ms = new System.IO.MemoryStream(zippedData);
            System.IO.Compression.GZipStream compressedzipStream = new System.IO.Compression.GZipStream(ms, System.IO.Compression.CompressionMode.Decompress);
            System.IO.MemoryStream outBuffer = new System.IO.MemoryStream();
            byte[] block = new byte[1024];
            // Reads in 1024-byte blocks until Read returns 0, because the decompressed length is
            // not stored ahead of the data.
            while (true)
            {
                int bytesRead = compressedzipStream.Read(block, 0, block.Length);
                if (bytesRead <= 0)
                    break;
                else
                    outBuffer.Write(block, 0, bytesRead);
            }
            compressedzipStream.Close();
            return outBuffer.ToArray();
        }
    }
}
