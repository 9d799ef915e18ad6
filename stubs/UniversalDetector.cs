// Stand-in for Mozilla.NUniversalCharDet's UniversalDetector (served by no registry): only the members that
// Search.Google.ResList calls, handing the detection on to Ude.NetStandard's CharsetDetector.
namespace Mozilla.NUniversalCharDet
{
    public class UniversalDetector
    {
        private Ude.CharsetDetector detector = new Ude.CharsetDetector();

        public UniversalDetector(object listener)
        {
        }

        public void HandleData(byte[] buf, int offset, int length)
        {
            detector.Feed(buf, offset, length);
        }

        public bool IsDone()
        {
            return detector.IsDone();
        }

        public void DataEnd()
        {
            detector.DataEnd();
        }

        public string GetDetectedCharset()
        {
            return detector.Charset;
        }
    }
}
