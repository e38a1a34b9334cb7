// Stand-in for ThoughtWorks.QRCode's QRCodeEncoder (not served by any package registry):
// only the members this project calls. The QR symbol itself is made by the QRCoder package.
using System.Drawing;
using System.Text;
using QRCoder;

namespace ThoughtWorks.QRCode.Codec
{
    public class QRCodeEncoder
    {
        /// <summary>
        /// Pixels per module of the drawn symbol.
        /// </summary>
        public int QRCodeScale { get; set; }

        public QRCodeEncoder()
        {
            QRCodeScale = 4;
        }

        /// <summary>
        /// Draws content as a black-on-white QR symbol (error correction M), the text taken as
        /// UTF-8 when encoding is UTF-8.
        /// </summary>
        public Bitmap Encode(string content, Encoding encoding)
        {
            using (QRCodeGenerator generator = new QRCodeGenerator())
            using (QRCodeData data = generator.CreateQrCode(content, QRCodeGenerator.ECCLevel.M, encoding is UTF8Encoding))
            using (QRCoder.QRCode code = new QRCoder.QRCode(data))
            {
                return code.GetGraphic(QRCodeScale);
            }
        }
    }
}
