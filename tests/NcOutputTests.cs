/*
 * Checks NC output from the export dialog against one program tree. PROGRAM_A holds OP_A1 and
 * PROGRAM_A_SUB with OP_A2, PROGRAM_B holds OP_B1, and tool T1 sits in the machine-tool view.
 * OkWithNc sets the nodes selected in the navigator, turns the workpiece export off, picks a path
 * choice and the mill3ax post, then closes the dialog with Ok. Results are read from part1.NC, the
 * post template file and the captured messages.
 */
using System.IO;
using System.Linq;
using NXOpen;
using NXOpen.CAM;
using NXOpen.UF;
using NXOpen.UIStyler;
using Xunit;

namespace BrareTix.Tests
{
    public class NcOutputTests : AddinTest
    {
        private readonly string m_strPostDir;
        /// <summary>
        /// These are the nodes a test can select by name: the two top groups, operation OP_A2 and
        /// tool T1.
        /// </summary>
        private readonly CAMObject[] m_nodes;

        public NcOutputTests()
        {
            AddOrientGroup("MCS_MILL");
            NCGroup program = m_part.CAMSetup.GetRoot(CAMSetup.View.ProgramOrder);
            NCGroup groupA = program.Add(new NCGroup("PROGRAM_A"));
            groupA.Add(new Operation("OP_A1"));
            NCGroup groupB = program.Add(new NCGroup("PROGRAM_B"));
            groupB.Add(new Operation("OP_B1"));
            m_nodes = new CAMObject[]
            {
                groupA, groupB, groupA.Add(new NCGroup("PROGRAM_A_SUB")).Add(new Operation("OP_A2")),
                m_part.CAMSetup.GetRoot(CAMSetup.View.MachineTool).Add(new Tool("T1", Tool.Types.Mill, Tool.Subtypes.Mill5)),
            };
            m_strPostDir = Path.Combine(m_strTempDir, "post");
            Directory.CreateDirectory(m_strPostDir);
            // The .pui is created empty. Only its folder and base name show up in the template
            // entry asserted below.
            File.WriteAllText(Path.Combine(m_strPostDir, "mill3ax.pui"), "");
        }

        private void OkWithNc(string strPathChoice, params string[] selectedNodes)
        {
            // First throws if a name is not in m_nodes. Passing no names leaves the selection
            // empty.
            UFSession.GetUFSession().UiOnt.SelectedNodes = selectedNodes.Select(strName => m_nodes.First(node => node.Name == strName).Tag).ToArray();
            ShowDialog(dialog =>
            {
                SetToggle(dialog, "toggleWorkpiece", false);
                Choose(dialog, "ePathGroup", strPathChoice);
                ChoosePost(dialog, Path.Combine(m_strPostDir, "mill3ax.pui"));
                return DialogResponse.Ok;
            });
        }

        private string NcFile => Path.Combine(ExportFolder, "part1.NC");

        [Fact]
        public void OkRegistersThePostOnceAndWritesTheWholeProgram()
        {
            OkWithNc("全部路径");

            // The whole program is written depth first, so OP_A2 under PROGRAM_A_SUB comes before
            // OP_B1.
            Assert.Equal(new[] { "Post: mill3ax", "Units: Metric", "Operation: OP_A1", "Operation: OP_A2", "Operation: OP_B1" }, File.ReadAllLines(NcFile));
            Assert.Empty(NXMessages);

            OkWithNc("全部路径");

            string strDir = Win(m_strPostDir) + "\\";
            // After two exports, the template holds its existing entry, a blank line and a single
            // mill3ax line. The post is registered once, with .tcl and .def paths built from the
            // .pui folder and base name.
            Assert.Equal(new[] { "other_post,a.tcl,a.def", "", $"mill3ax,{strDir}mill3ax.tcl,{strDir}mill3ax.def" }, File.ReadAllLines(TemplatePostPath));
        }

        [Theory]
        [InlineData("PROGRAM_A", new[] { "OP_A1", "OP_A2" })]
        [InlineData("OP_A2", new[] { "OP_A2" })]
        public void SinglePathWritesTheSelectedGroupOrOperation(string strNode, string[] operations)
        {
            OkWithNc("单个路径（组）", strNode);

            // A group yields every operation beneath it, including those in subgroups. A single
            // operation yields only itself.
            Assert.Equal(new[] { "Post: mill3ax", "Units: Metric" }.Concat(operations.Select(op => "Operation: " + op)), File.ReadAllLines(NcFile));
        }

        [Theory]
        [InlineData("没有选中的路径或路径组")]
        [InlineData("只有选择单条路径或单个路径组才能输出", "PROGRAM_A", "PROGRAM_B")]
        [InlineData("程序树中选择了未知类型的对象，仅支持在程序视图下选择单条路径或路径组", "T1")]
        public void SinglePathRefusesAnyOtherSelection(string strMessage, params string[] selectedNodes)
        {
            // The refused cases are: nothing selected, two groups selected, or a tool selected.
            // Each shows its own message, writes no NC file and leaves the template with only its
            // existing entry.
            OkWithNc("单个路径（组）", selectedNodes);

            Assert.Equal(new[] { strMessage }, m_messageBoxes);
            Assert.False(File.Exists(NcFile));
            Assert.Equal(new[] { "other_post,a.tcl,a.def" }, File.ReadAllLines(TemplatePostPath));
        }
    }
}
