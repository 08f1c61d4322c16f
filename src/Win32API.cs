using System.Diagnostics;

namespace FennoVo.WinAPI
{
    public class Win32API
    {
        // On Windows the default trace listener hands the text to the Win32 OutputDebugString.
        public static void OutputDebugString(string lpOutputString)
        {
            Trace.WriteLine(lpOutputString);
        }
    }
}
