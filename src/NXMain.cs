/*
 * Entry point run by NX. It compares the value from getRNum with the one CreateCustomRigNum builds
 * from two fixed strings, and shows a message and stops when they differ. Otherwise, a first
 * argument of "PackageCAMData" opens PackageCAMDataV12. Only NXException is caught, and every
 * return gives 0.
 */
using System;
using NXOpen;


using NXOpen.UF;
using System.Windows.Forms;


namespace BrareTix
{
    public class NXMain
    {
        private static Session theSession;
        private static UI theUI;
        public static bool isDisposeCalled;
        public static int Main(string[] args)
        {
            int errorCode = 0;

            try
            {

                theSession = Session.GetSession();
                theUI = UI.GetUI();

                MachineCfgCode rY = new MachineCfgCode();
                string strSerial = rY.getRNum();
                string strSerial1 = rY.CreateCustomRigNum("BFEBFBFF000506E3", "1C8EDD63");
                if (strSerial != strSerial1)
                {
                    MessageBox.Show("没有插件使用权限！");
                    return errorCode;
                }

                BasePart workPart = theSession.Parts.Work;
                BasePart displayPart = theSession.Parts.Display;


                // Null or empty args give an empty string, so no dialog opens.
                string strType = (args != null && args.Length > 0) ? args[0] : string.Empty;

                if (strType.Equals("PackageCAMData"))
                {
                    PackageCAMDataV12 PackageCAMData = new PackageCAMDataV12();
                    PackageCAMData.Show();
                }
            }
            catch (NXOpen.NXException ex)
            {
                MessageBox.Show(ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return errorCode;
        }

    }
}
