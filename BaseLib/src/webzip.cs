/*
 * Gives string and byte-array GZip compression, with Base64 text wrapping, plus a Windows
 * internet-connection check. GZipCompressString encodes text as UTF-8, gzips it and returns
 * Base64, and GZipDecompressString reverses those steps. Both return an empty string for empty
 * input.
 */
namespace BaseLib
{
    using System;
    using System.Linq;
    using System.Text;
    using System.Runtime.InteropServices;

    public class webzip
    {
        [DllImport("wininet.dll")]
        private extern static bool InternetGetConnectedState(out int connectionDescription, int reservedValue);

        public static bool IsConnected()
        {
            int desc = 0;
            // Calls wininet's InternetGetConnectedState and returns only its result, discarding
            // the connection description flags.
            return InternetGetConnectedState(out desc, 0);
        }
        /// <summary>
        /// GZip 알고리즘을 사용하여 압축된 문자열을 원래 문자열 복원
        /// </summary>
        /// <param name="zippedString">원본문자열</param>
        /// <returns> 압축해제된 문자열</returns>
        public static string GZipDecompressString(string zippedString)
        {
            if (String.IsNullOrEmpty(zippedString) || zippedString.Length == 0)
            {
                return "";
            }

            try
            {
                // Any failure in Base64 decoding, decompression or UTF-8 decoding returns the
                // input unchanged, so text that was never compressed passes through.
                byte[] bytes = Convert.FromBase64String(zippedString.ToString());
                return Encoding.UTF8.GetString(Decompress(bytes));
            }
            catch
            {
                return zippedString;
            }

        }



        public static byte[] Decompress(byte[] zippedData)
        {
            if (zippedData == null)
            {
                return null;
            }

            System.IO.MemoryStream ms = new System.IO.MemoryStream(zippedData);
            // Closing the GZipStream later also closes ms, because leaveOpen is not set.
            System.IO.Compression.GZipStream compressedzipStream = new System.IO.Compression.GZipStream(ms, System.IO.Compression.CompressionMode.Decompress);
            System.IO.MemoryStream outBuffer = new System.IO.MemoryStream();

            byte[] block = new byte[1024];
            while (true)
            {
                // Reads 1024-byte blocks until Read returns 0 at the end of the stream.
                int bytesRead = compressedzipStream.Read(block, 0, block.Length);
                if (bytesRead <= 0)
                {
                    break;
                }
                else
                {
                    outBuffer.Write(block, 0, bytesRead);
                }
            }
            compressedzipStream.Close();
            return outBuffer.ToArray();
        }

        /// <param name="rawString">원본문자열</param>
        /// <returns>압축 문자열</returns>
        public static string GZipCompressString(string rawString)
        {
            if (String.IsNullOrEmpty(rawString) || rawString.Length == 0)
            {
                return "";
            }


            byte[] rawData = System.Text.Encoding.UTF8.GetBytes(rawString.ToString());
            byte[] zippedData = Compress(rawData);
            // The Base64 text round-trips through GZipDecompressString.
            return (String)(Convert.ToBase64String(zippedData));



        }

        public static byte[] Compress(byte[] rawData)
        {

            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            // leaveOpen is true so that ms can still be read after the GZip stream is closed.
            System.IO.Compression.GZipStream compressedzipStream = new System.IO.Compression.GZipStream(ms, System.IO.Compression.CompressionMode.Compress, true);
            compressedzipStream.Write(rawData, 0, rawData.Length);
            // Closing flushes the remaining compressed data and the GZip trailer into ms. Reading
            // ms before this would give truncated output.
            compressedzipStream.Close();

            return ms.ToArray();



        }

    }

}
