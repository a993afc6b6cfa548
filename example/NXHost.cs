// Does NX's part and no more: opens a work part in the stand-in session, then calls the add-in's
// NXMain.Main with this program's arguments ("PackageCAMData" when there are none).
using System;
using System.IO;
using NXOpen;

namespace NXHost
{
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            // NX gives a part's path with backslashes.
            string strPartPath = Path.Combine(Path.GetTempPath(), "part1.prt").Replace('/', '\\');
            Session.GetSession().Parts.Work = new Part(strPartPath);
            return BrareTix.NXMain.Main(args.Length > 0 ? args : new[] { "PackageCAMData" });
        }
    }
}
