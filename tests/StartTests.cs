/*
 * Checks the add-in's start-up gate and the registration number that MachineCfgCode builds from
 * two ids.
 */
using NXOpen.BlockStyler;
using Xunit;

namespace BrareTix.Tests
{
    public class StartTests : AddinTest
    {
        [Fact]
        public void MainRefusesThisMachineAndOpensNoDialog()
        {
            bool bPersonCalled = false;
            // Person answers any block dialog in place of a user. The flag shows whether a dialog
            // was ever opened.
            BlockDialog.Person = dialog => { bPersonCalled = true; return NXOpen.UIStyler.DialogResponse.Cancel; };
            int nResult = -1;

            // Main returns 0 after the refusal message box, and no dialog runs.
            CloseMessageBoxes(() => nResult = NXMain.Main(new[] { "PackageCAMData" }));

            Assert.Equal(0, nResult);
            Assert.Equal(new[] { "没有插件使用权限！" }, m_messageBoxes);
            Assert.False(bPersonCalled);
        }

        [Fact]
        public void RegistrationNumberOfThisMachineDiffersFromTheBuiltInOne()
        {
            MachineCfgCode cfgCode = new MachineCfgCode();

            // The number built from these two ids differs from what getRNum returns.
            Assert.NotEqual(cfgCode.CreateCustomRigNum("BFEBFBFF000506E3", "1C8EDD63"), cfgCode.getRNum());
        }

        [Fact]
        public void RegistrationNumberFollowsBothIds()
        {
            MachineCfgCode cfgCode = new MachineCfgCode();
            string strNum = cfgCode.CreateCustomRigNum("BFEBFBFF000506E3", "1C8EDD63");

            // The same ids give the same number. Changing the last character of either id changes
            // the number.
            Assert.Equal(strNum, cfgCode.CreateCustomRigNum("BFEBFBFF000506E3", "1C8EDD63"));
            Assert.NotEqual(strNum, cfgCode.CreateCustomRigNum("BFEBFBFF000506E4", "1C8EDD63"));
            Assert.NotEqual(strNum, cfgCode.CreateCustomRigNum("BFEBFBFF000506E3", "1C8EDD64"));
        }
    }
}
