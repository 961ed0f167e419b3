/*
 * Packages a signature-capture result for event handlers: the file path, XML availability, XML
 * path and symbology ID are stored as given, while the barcode bytes are kept and also decoded as
 * UTF-8 text.
 */
using System;
using System.Text;

namespace Intermec.DataCollection2
{
    public class SignatureCaptureEventArgs : System.EventArgs
    {
        public string SignatureCaptureFile;
        public bool XmlFileAvailable;
        public string XmlFilePath;
        public String BarcodeData;
        public int SymbologyID;
        public byte[] BarcodeDataBuffer;

        public SignatureCaptureEventArgs(string inpSignatureCapFile,bool xmlStatus,
            string xmlPath, byte[] barcodeDataBuffer, int symbID)
        {
            SignatureCaptureFile = inpSignatureCapFile;
            XmlFileAvailable = xmlStatus;
            XmlFilePath = xmlPath;
            SymbologyID = symbID;
            // A null buffer becomes an empty array and an empty string, so handlers can read both
            // fields without null checks.
            if (barcodeDataBuffer != null)
            {
                BarcodeData = GetUTF8String(barcodeDataBuffer); 
                BarcodeDataBuffer = barcodeDataBuffer;
            }
            else
            {
                BarcodeData = string.Empty;
                BarcodeDataBuffer = new byte[0];
            }
        }

        ~SignatureCaptureEventArgs()
        {
        }

        private string GetUTF8String(byte[] dataBuf)
        {
            UTF8Encoding myencod = new UTF8Encoding();
            System.Text.Decoder dcoder = myencod.GetDecoder();

            // Counts characters first to size the array exactly; invalid byte sequences become
            // replacement characters instead of throwing, because the parameterless UTF8Encoding
            // constructor does not throw on invalid bytes.
            int charCount = dcoder.GetCharCount(dataBuf, 0, dataBuf.Length);
            char[] ch = new char[charCount];
            dcoder.GetChars(dataBuf, 0, dataBuf.Length, ch, 0);
            return new string(ch);
        }
    }
}
