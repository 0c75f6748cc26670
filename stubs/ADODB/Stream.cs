// Stand-in for the ADODB.Stream COM object of Windows (ADO), which exists on Windows only:
// the content of a message that CDO.Message.GetStream returns, written out with SaveToFile.
using System.IO;

namespace ADODB
{
    public class Stream : _Stream
    {
        private byte[] content;

        public Stream(byte[] content)
        {
            this.content = content;
        }

        public void SaveToFile(string FileName, SaveOptionsEnum Options = SaveOptionsEnum.adSaveCreateNotExist)
        {
            var mode = Options == SaveOptionsEnum.adSaveCreateOverWrite ? FileMode.Create : FileMode.CreateNew;
            using (var file = new FileStream(FileName, mode))
            {
                file.Write(this.content, 0, this.content.Length);
            }
        }

        public void Close()
        {
            this.content = null;
        }
    }
}
