// Stand-in for the maker's queue library MSMQHandler over MSMQ, which Linux lacks. A plain stand-in: the queue path
// is a folder, and each message written becomes one new file holding its bytes, numbered in the order written.
using System.IO;

namespace MSMQHandler
{
    public enum MessageFormat
    {
        ByteArray
    }

    public class OrdrEQueuewriter
    {
        private readonly string strQueuePath;

        public OrdrEQueuewriter(string strQueuePath, MessageFormat objFormat)
        {
            this.strQueuePath = strQueuePath;
        }

        public void WriteMessage(byte[] bMessage)
        {
            Directory.CreateDirectory(strQueuePath);
            int nMessage = Directory.GetFiles(strQueuePath).Length;
            string strFile;
            do
            {
                nMessage++;
                strFile = Path.Combine(strQueuePath, nMessage.ToString("D8") + ".msg");
            } while (File.Exists(strFile));
            File.WriteAllBytes(strFile, bMessage);
        }
    }
}
