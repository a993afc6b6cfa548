using System;
using System.Management;
using System.Security.Cryptography;
using System.Text;

namespace BrareTix
{
    /// <summary>
    /// Registration number of a machine, derived from its processor id and the volume serial of
    /// its system disk. NXMain compares it with the number built in.
    /// </summary>
    public class MachineCfgCode
    {
        /// <summary>
        /// Derives the registration number from the two ids: the MD5 of "cpuId|diskSerial" in
        /// upper-case hex, in groups of four. The same ids always give the same number.
        /// </summary>
        public string CreateCustomRigNum(string strCpuId, string strDiskSerial)
        {
            byte[] hash;
            using (MD5 md5 = MD5.Create())
            {
                hash = md5.ComputeHash(Encoding.UTF8.GetBytes(strCpuId + "|" + strDiskSerial));
            }
            string strHex = BitConverter.ToString(hash).Replace("-", "");
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < strHex.Length; i += 4)
            {
                if (i > 0)
                {
                    sb.Append('-');
                }
                sb.Append(strHex, i, 4);
            }
            return sb.ToString();
        }

        /// <summary>
        /// This machine's registration number. An id that can't be read counts as empty.
        /// </summary>
        public string getRNum()
        {
            string strCpuId = ReadWmiValue("Win32_Processor", "ProcessorId", null);
            string strSystemDrive = Environment.GetEnvironmentVariable("SystemDrive") ?? "C:";
            string strDiskSerial = ReadWmiValue("Win32_LogicalDisk", "VolumeSerialNumber", strSystemDrive);
            return CreateCustomRigNum(strCpuId, strDiskSerial);
        }

        //读取WMI类中第一个（或DeviceID相同的）对象的属性值，读取失败时返回空字符串（Mono没有WMI）
        private static string ReadWmiValue(string strClass, string strProperty, string strDeviceID)
        {
            try
            {
                using (ManagementClass mc = new ManagementClass(strClass))
                {
                    foreach (ManagementBaseObject obj in mc.GetInstances())
                    {
                        if (strDeviceID == null || strDeviceID.Equals(Convert.ToString(obj["DeviceID"]), StringComparison.OrdinalIgnoreCase))
                        {
                            return Convert.ToString(obj[strProperty]).Trim();
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return string.Empty;
        }
    }
}
