using System.IO;
using System.IO.Compression;

namespace iNetNetAUTH
{
    /// <summary>
    /// The project's wrapper of its zip library, which no registry serves: it unpacks zlib data, such as the stored
    /// passwords, through System.IO.Compression.
    /// </summary>
    public class ClsXceedZip
    {
        public byte[] UnCompressData(byte[] bCompressed)
        {
            using (MemoryStream msOutput = new MemoryStream())
            {
                using (ZLibStream objZip = new ZLibStream(new MemoryStream(bCompressed), CompressionMode.Decompress))
                    objZip.CopyTo(msOutput);
                return msOutput.ToArray();
            }
        }
    }
}
