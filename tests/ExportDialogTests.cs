/*
 * Drives the PackageCAMDataV12 export dialog through scripted user actions and checks what it
 * shows and writes. Each test adds orient groups and bodies to the part, then calls ShowDialog
 * with a callback that reads or sets blocks by id and returns the response that closes the dialog.
 * Results are checked in three places: the returned dialog's coordinate-system fields, the files
 * in the export folder, and two captured message lists. m_messageBoxes holds message-box texts and
 * NXMessages holds warnings and errors.
 */
using System.IO;
using System.Linq;
using NXOpen;
using NXOpen.BlockStyler;
using NXOpen.CAM;
using NXOpen.UIStyler;
using Xunit;

namespace BrareTix.Tests
{
    public class ExportDialogTests : AddinTest
    {
        [Fact]
        public void OpenSetsDefaultsCoordinateListsAndExportFolder()
        {
            // The first orient group added is the one all three coordinate enumerations start on.
            // csysMill is kept so the dialog's fields can be compared to it by reference.
            CoordinateSystem csysMill = AddOrientGroup("MCS_MILL");
            AddOrientGroup("MCS_2");
            string[] values = null, coordinateMembers = null;
            string strFolder = null;

            PackageCAMDataV12 dlg = ShowDialog(dialog =>
            {
                // The four toggles are read as "True" or "False" and the seven enumerations as
                // their shown strings. That gives the eleven values in the order asserted below.
                values = new[] { "toggleWorkpiece", "toggleNC", "toggleBlack", "toggleFixture" }
                    .Select(id => Block<Toggle>(dialog, id).Value.ToString())
                    .Concat(new[] { "enumWorkpieceSelect", "enumBlackSelect", "enumFixtureSelect", "ePathGroup", "enumWorkpieceCoordinate", "enumBlackCoordinate", "enumFixtureCoordinate" }
                    .Select(id => Block<Enumeration>(dialog, id).ValueAsString)).ToArray();
                coordinateMembers = Block<Enumeration>(dialog, "enumFixtureCoordinate").GetEnumMembers();
                strFolder = Block<FolderSelection>(dialog, "nativeFolderBrowserSave").Path;
                return DialogResponse.Apply;
            });

            // By default workpiece and NC export are on and black and fixture are off. All three
            // pick modes start on "Selected object", the path group on "全部路径", and every
            // coordinate enumeration on the first group.
            Assert.Equal(new[] { "True", "True", "False", "False", "Selected object", "Selected object", "Selected object", "全部路径", "MCS_MILL", "MCS_MILL", "MCS_MILL" }, values);
            // The members follow the order in which the orient groups were added.
            Assert.Equal(new[] { "MCS_MILL", "MCS_2" }, coordinateMembers);
            Assert.Same(csysMill, dlg.m_coordinateSystemWorkpiece);
            Assert.Same(csysMill, dlg.m_coordinateSystemBlack);
            Assert.Same(csysMill, dlg.m_coordinateSystemFixture);
            // The folder block shows the export folder in Windows form with a trailing backslash.
            Assert.Equal(Win(ExportFolder) + "\\", strFolder);
            // The export folder's own name is a time stamp with two digits each for month, day,
            // hour, minute and second.
            Assert.Matches(new System.Text.RegularExpressions.Regex(@"^\d\d月\d\d日\d\d时\d\d分\d\d秒$"), Path.GetFileName(ExportFolder));
            Assert.Empty(m_messageBoxes);
        }

        [Fact]
        public void OkExportsEachRoleThatIsOnWithItsBodiesAndCsys()
        {
            Body[] bodies = AddBodies("BODY_1", "BODY_2", "BODY_3");
            AddOrientGroup("MCS_MILL");
            AddOrientGroup("MCS_2");

            ShowDialog(dialog =>
            {
                // Only the first and third bodies are picked, so the workpiece file lists BODY_1
                // and BODY_3 but not BODY_2.
                Pick(dialog, "bodySelectWorkpiece", bodies[0], bodies[2]);
                Choose(dialog, "enumWorkpieceCoordinate", "MCS_2");
                SetToggle(dialog, "toggleBlack", true);
                // "全部对象" exports every body without a pick, which is why the black file lists all
                // three.
                Choose(dialog, "enumBlackSelect", "全部对象");
                // The fixture is switched on with nothing picked and no all-objects choice. It
                // writes no file and raises the single empty-pick warning asserted below.
                SetToggle(dialog, "toggleFixture", true);
                SetToggle(dialog, "toggleNC", false);
                return DialogResponse.Ok;
            });

            // Each exported file records the IGES settings file under the temp NX folder, then the
            // role's csys, then its bodies. The files are numbered by role: 1 workpiece, 2 black,
            // 3 fixture.
            string strSettings = "Settings: " + Win(Path.Combine(m_strTempDir, "NX", "iges", "igesexport.def"));
            Assert.Equal(new[] { "IGES", strSettings, "Csys: MCS_2", "Body: BODY_1", "Body: BODY_3" },
                File.ReadAllLines(Path.Combine(ExportFolder, "工件模型-1.igs")));
            Assert.Equal(new[] { "IGES", strSettings, "Csys: MCS_MILL", "Body: BODY_1", "Body: BODY_2", "Body: BODY_3" },
                File.ReadAllLines(Path.Combine(ExportFolder, "毛坯模型-2.igs")));
            Assert.False(File.Exists(Path.Combine(ExportFolder, "夹具模型-3.igs")));
            Assert.Equal(new[] { "Warning: 模型导出时存在拾取集为空" }, NXMessages);
        }

        [Fact]
        public void OkWritesIntoAChosenFolderGivenWithoutTrailingBackslash()
        {
            AddBodies("BODY_1");
            AddOrientGroup("MCS_MILL");
            // An operation and a post file are added so the NC file can be written alongside the
            // model and the tool list.
            m_part.CAMSetup.GetRoot(CAMSetup.View.ProgramOrder).Add(new Operation("OP_1"));
            string strPost = Path.Combine(m_strTempDir, "mill3ax.pui");
            File.WriteAllText(strPost, "");
            string strChosen = Path.Combine(m_strTempDir, "chosen");
            Directory.CreateDirectory(strChosen);

            ShowDialog(dialog =>
            {
                SetToggle(dialog, "toggleToolList", true);
                ChoosePost(dialog, strPost);
                var folder = Block<FolderSelection>(dialog, "nativeFolderBrowserSave");
                // The path is given without a trailing backslash. The asserts check that the files
                // still land inside strChosen.
                folder.Path = Win(strChosen);
                // Changed is called by hand so the dialog's handler sees the new folder, as it
                // would after a user edit.
                dialog.Changed(folder);
                Choose(dialog, "enumWorkpieceSelect", "全部对象");
                return DialogResponse.Ok;
            });

            // Output names follow the part name: ToolListof plus the part name plus .toolgroup,
            // and the part name plus .NC.
            Assert.All(new[] { "工件模型-1.igs", "ToolListofpart1.toolgroup", "part1.NC" },
                strFile => Assert.True(File.Exists(Path.Combine(strChosen, strFile)), strFile));
            Assert.Empty(NXMessages);
        }

        [Fact]
        public void ChoicesOpenAndCloseGroupsSwitchCollectorsAndClearThePick()
        {
            Body[] bodies = AddBodies("BODY_1");
            AddOrientGroup("MCS_MILL");
            bool[] states = null;
            int nPicked = -1;
            string strSelect = null;

            ShowDialog(dialog =>
            {
                SetToggle(dialog, "toggleBlack", true);
                SetToggle(dialog, "toggleFixture", true);
                // This is read while the workpiece toggle is still on, before the toggle is
                // switched off below.
                bool bRequired = Block<BodyCollector>(dialog, "bodySelectWorkpiece").StepStatusAsString == "Required";
                SetToggle(dialog, "toggleWorkpiece", false);
                SetToggle(dialog, "toggleNC", false);
                Choose(dialog, "enumFixtureSelect", "全部对象");
                bool bFixtureHidden = !Block<BodyCollector>(dialog, "bodySelectFixture").Show;
                Choose(dialog, "enumFixtureSelect", "Selected object");
                // Expected states in order: group4 and group5 open after the black and fixture
                // toggles go on, and the workpiece collector is required. groupWorkpiece and
                // group51 are closed after the workpiece and NC toggles go off. The fixture
                // collector is hidden under "全部对象" and shown again under "Selected object".
                states = new[]
                {
                    Block<Group>(dialog, "group4").Expanded, Block<Group>(dialog, "group5").Expanded, bRequired,
                    Block<Group>(dialog, "groupWorkpiece").Expanded, Block<Group>(dialog, "group51").Expanded,
                    bFixtureHidden, Block<BodyCollector>(dialog, "bodySelectFixture").Show,
                };
                Pick(dialog, "bodySelectBlack", bodies[0]);
                // "清除对象" acts as a command rather than a lasting choice. It empties the black
                // pick, and the enumeration falls back to "Selected object".
                Choose(dialog, "enumBlackSelect", "清除对象");
                nPicked = Block<BodyCollector>(dialog, "bodySelectBlack").GetSelectedObjects().Length;
                strSelect = Block<Enumeration>(dialog, "enumBlackSelect").ValueAsString;
                return DialogResponse.Cancel;
            });

            Assert.Equal(new[] { true, true, true, false, false, true, true }, states);
            Assert.Equal(0, nPicked);
            Assert.Equal("Selected object", strSelect);
        }

        [Fact]
        public void CancelRemovesTheExportFolderOnlyWhileItIsEmpty()
        {
            AddOrientGroup("MCS_MILL");
            // With nothing written, cancel deletes the time-stamped folder, so ExporFile_part1 is
            // left with no subfolder.
            ShowDialog(dialog => DialogResponse.Cancel);
            Assert.Empty(Directory.GetDirectories(Path.Combine(m_strTempDir, "ExporFile_part1")));

            ShowDialog(dialog =>
            {
                // A file placed in the export folder before cancelling keeps that folder from
                // being removed.
                File.WriteAllText(Path.Combine(ExportFolder, "kept.txt"), "");
                return DialogResponse.Cancel;
            });
            Assert.True(File.Exists(Path.Combine(ExportFolder, "kept.txt")));
            Assert.Empty(NXMessages);
        }

        [Fact]
        public void NoOrientGroupIsReportedAndTheFolderIsStillMade()
        {
            string strFolder = null;

            ShowDialog(dialog =>
            {
                // Without any orient group the dialog still opens, reports the read failure once
                // and still shows the export folder.
                strFolder = Block<FolderSelection>(dialog, "nativeFolderBrowserSave").Path;
                return DialogResponse.Apply;
            });

            Assert.Equal(new[] { "读取坐标系失败！" }, m_messageBoxes);
            Assert.Equal(Win(ExportFolder) + "\\", strFolder);
        }

        [Fact]
        public void UnknownCoordinateNameIsReportedAndTheCsysStays()
        {
            AddOrientGroup("MCS_MILL");
            CoordinateSystem csys2 = AddOrientGroup("MCS_2");

            PackageCAMDataV12 dlg = ShowDialog(dialog =>
            {
                Choose(dialog, "enumWorkpieceCoordinate", "MCS_2");
                // MCS_GONE is added only to the enumeration's members, with no orient group behind
                // it, so choosing it fails the name lookup.
                Block<Enumeration>(dialog, "enumWorkpieceCoordinate").SetEnumMembers(new[] { "MCS_MILL", "MCS_2", "MCS_GONE" });
                Choose(dialog, "enumWorkpieceCoordinate", "MCS_GONE");
                return DialogResponse.Cancel;
            });

            Assert.Equal(new[] { "坐标系设置错误！通过名称未找到对应的坐标系" }, m_messageBoxes);
            // After the failed lookup, the workpiece csys stays at MCS_2, the last choice that
            // matched a group.
            Assert.Same(csys2, dlg.m_coordinateSystemWorkpiece);
        }
    }
}
