/*
 * Checks the tool list the export dialog writes and the conversion of tool parameters into
 * JDNC_TOOLEX and JDNC_HOLDER records. AddTool creates tools through their NX builders. A dialog
 * run with the tool list on writes a .toolgroup file, which ReadToolGroupFile parses into one
 * key/value map per tool for AssertValues. Lower-level tests build AsmTool values directly and
 * pass them through SetJDTool, or fill one from a builder with GetMillToolParam first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NXOpen;
using NXOpen.CAM;
using NXOpen.UIStyler;
using Xunit;

namespace BrareTix.Tests
{
    public class ToolListTests : AddinTest
    {
        /// <summary>A tool under the machine-tool view, set up through the builder the add-in reads it with.</summary>
        private MillingToolBuilder AddTool(string strName, Tool.Types type, Tool.Subtypes subtype, int nHolderSections = 1, NCGroup parent = null)
        {
            // parent defaults to the machine-tool root. The tap and bore tests pass POCKET_1 to
            // nest tools one level down.
            Tool tool = (parent ?? m_part.CAMSetup.GetRoot(CAMSetup.View.MachineTool)).Add(new Tool(strName, type, subtype));
            CAMGroupCollection groups = m_part.CAMSetup.CAMGroupCollection;
            // The subtype is checked first: DrillTap and DrillBore get their own builders, any
            // other Drill type gets the standard drill builder, and every other tool gets the mill
            // builder.
            MillingToolBuilder builder = subtype == Tool.Subtypes.DrillTap ? groups.CreateDrillTapToolBuilder(tool)
                : subtype == Tool.Subtypes.DrillBore ? groups.CreateDrillBoreToolBuilder(tool)
                : type == Tool.Types.Drill ? (MillingToolBuilder)groups.CreateDrillStdToolBuilder(tool)
                : groups.CreateMillToolBuilder(tool);
            // Section i gets 32 + 10i as its first value, 40 − i as its second and 30 + 10i as its
            // fourth. Two sections give (32, 40, 30) and (42, 39, 40); nHolderSections 0 adds
            // none.
            for (int i = 0; i < nHolderSections; i++)
            {
                builder.HolderSectionBuilder.AddSection(32 + 10 * i, 40 - i, 0, 30 + 10 * i, 0);
            }
            return builder;
        }

        private static List<Dictionary<string, string>> ReadToolGroupFile(string strPath)
        {
            // Each line starting with "[" opens a new tool section, and every other line is read
            // as a key=value pair for the last section opened.
            var sections = new List<Dictionary<string, string>>();
            foreach (string strLine in File.ReadAllLines(strPath))
            {
                if (strLine.StartsWith("["))
                {
                    sections.Add(new Dictionary<string, string>());
                }
                else
                {
                    // The split is at the first '=' only, so a value may itself contain '='. A
                    // line without '=', or a pair before any header, throws.
                    string[] keyValue = strLine.Split(new[] { '=' }, 2);
                    sections.Last()[keyValue[0]] = keyValue[1];
                }
            }
            return sections;
        }

        private static void AssertValues(Dictionary<string, string> section, string strValues)
        {
            // strValues holds space-separated key=value pairs. Values are compared as exact
            // strings, so numbers need the file's four-decimal form, such as 10.0000.
            foreach (string strPair in strValues.Split(' '))
            {
                string[] keyValue = strPair.Split('=');
                // A missing key throws instead of failing the assert. The failure message names
                // the tool, the found value and the expected value.
                Assert.True(section[keyValue[0]] == keyValue[1], $"{section["Name"]}: {keyValue[0]}={section[keyValue[0]]}, expected {keyValue[1]}");
            }
        }

        [Fact]
        public void OkWritesEveryToolOfTheMachineToolView()
        {
            MillingToolBuilder flat = AddTool("T1_FLAT", Tool.Types.Mill, Tool.Subtypes.Mill5, 2);
            flat.TlNumberBuilder.Value = 1;
            flat.TlAdjRegBuilder.Value = 11;
            flat.TlCutcomRegBuilder.Value = 21;
            flat.TlDiameterBuilder.Value = 10;
            flat.TlFluteLnBuilder.Value = 30;
            flat.TlHeightBuilder.Value = 75;
            flat.HolderSectionBuilder.TlHolderOffsetBuilder.Value = 5;
            MillingToolBuilder taper = AddTool("T2_TAPER", Tool.Types.Mill, Tool.Subtypes.Mill5);
            taper.TlDiameterBuilder.Value = 8;
            taper.TlCor1RadBuilder.Value = 1;
            taper.TlTaperAngBuilder.Value = 5;
            taper.TlFluteLnBuilder.Value = 25;
            taper.TlHeightBuilder.Value = 60;
            taper.UseTaperedShank = true;
            taper.TaperedShankDiameterBuilder.Value = 12;
            taper.TaperedShankLengthBuilder.Value = 20;
            taper.TaperedShankTaperLengthBuilder.Value = 5;
            MillingToolBuilder ball = AddTool("T3_BALL", Tool.Types.Mill, Tool.Subtypes.MillBall);
            ball.TlDiameterBuilder.Value = 6;
            ball.TlCor1RadBuilder.Value = 3;
            ball.TlFluteLnBuilder.Value = 12;
            ball.TlHeightBuilder.Value = 50;
            MillingToolBuilder chamfer = AddTool("T4_CHAMFER", Tool.Types.Mill, Tool.Subtypes.MillChamfer);
            chamfer.TlDiameterBuilder.Value = 10;
            chamfer.TlTaperAngBuilder.Value = 45;
            chamfer.ChamferLengthBuilder.Value = 2;
            chamfer.TlHeightBuilder.Value = 50;
            MillingToolBuilder sphere = AddTool("T5_SPHERE", Tool.Types.Mill, Tool.Subtypes.MillSpherical);
            sphere.TlDiameterBuilder.Value = 10;
            sphere.TlShankDiaBuilder.Value = 6;
            sphere.TlHeightBuilder.Value = 60;
            MillingToolBuilder drill = AddTool("T6_DRILL", Tool.Types.Drill, Tool.Subtypes.DrillStandard);
            drill.TlNumberBuilder.Value = 6;
            drill.TlAdjRegBuilder.Value = 16;
            drill.TlDiameterBuilder.Value = 10;
            drill.TlPointAngBuilder.Value = 118;
            drill.TlHeightBuilder.Value = 80;
            // A pocket under the machine-tool view holds the last two tools.
            NCGroup pocket = m_part.CAMSetup.GetRoot(CAMSetup.View.MachineTool).Add(new NCGroup("POCKET_1"));
            MillingToolBuilder tap = AddTool("T7_TAP", Tool.Types.Drill, Tool.Subtypes.DrillTap, 1, pocket);
            tap.TlDiameterBuilder.Value = 8;
            tap.TlPitchBuilder.Value = 1.25;
            tap.TlFluteLnBuilder.Value = 20;
            tap.TlShankDiaBuilder.Value = 6;
            tap.TlHeightBuilder.Value = 70;
            MillingToolBuilder bore = AddTool("T8_BORE", Tool.Types.Drill, Tool.Subtypes.DrillBore, 1, pocket);
            bore.TlNumberBuilder.Value = 8;
            bore.TlDiameterBuilder.Value = 20;
            bore.TlHeightBuilder.Value = 90;
            AddOrientGroup("MCS_MILL");

            ShowDialog(dialog =>
            {
                SetToggle(dialog, "toggleWorkpiece", false);
                SetToggle(dialog, "toggleNC", false);
                SetToggle(dialog, "toggleToolList", true);
                return DialogResponse.Ok;
            });

            // This is checked first so that any reported error shows up before the field asserts.
            Assert.Equal(new string[0], NXMessages);
            List<Dictionary<string, string>> tools = ReadToolGroupFile(Path.Combine(ExportFolder, "ToolListofpart1.toolgroup"));
            // Tools appear in tree order, with the two in POCKET_1 after those directly under the
            // root.
            Assert.Equal(new[] { "T1_FLAT", "T2_TAPER", "T3_BALL", "T4_CHAMFER", "T5_SPHERE", "T6_DRILL", "T7_TAP", "T8_BORE" }, tools.Select(t => t["Name"]));
            // Level n lists the section's first, fourth and second AddSection values. Level1
            // 32,30,40 comes from (32, 40, 30) and Level2 42,40,39 from (42, 39, 40). FixLength 70
            // matches the 75 height less the 5 holder offset.
            AssertValues(tools[0], "Number=1 Type=0 Status=15 TopDiam=10.0000 Height=30.0000 Length=75.0000 FixLength=70.0000 ToolLength=85.0000 " +
                "LengthCompensation=11 RadiusCompensation=21 ShankHeight=0.0000 ShankTopDiam=10.0000 ShankBtmDiam=10.0000 " +
                "HolderLevels=2 Level1=32.0000,30.0000,40.0000 Level2=42.0000,40.0000,39.0000");
            // SideAng 10 is twice the 5° taper angle, as in the Mill5 theory below.
            AssertValues(tools[1], "Type=5 SideAng=10.0000 BtmDiam=8.0000 CorRadi=1.0000 FluteLength=25.0000 Height=60.0000 FixLength=80.0000 ToolLength=90.0000 " +
                "ShankTopDiam=12.0000 ShankBtmDiam=20.3313 ShankHeight=20.0000 ShankConeLen=5.0000 HolderLevels=1");
            AssertValues(tools[2], "Type=1 TopDiam=6.0000 Height=12.0000 FixLength=50.0000 ToolLength=60.0000");
            // SideAng 90 is twice the 45° angle. BtmDiam 6 is the 10 diameter less twice the 2
            // chamfer length.
            AssertValues(tools[3], "Type=7 TopDiam=10.0000 SideAng=90.0000 BtmDiam=6.0000 Height=2.0000 ShoulderLen=50.0000 Length=50.0000");
            AssertValues(tools[4], "Type=15 TopDiam=10.0000 Height=8.0000");
            // SideAng carries the 118° point angle. Height 3.0043 is the point height of a 10
            // diameter drill: 5 / tan(59°) ≈ 5 / 1.6643.
            AssertValues(tools[5], "Number=6 Type=6 SideAng=118.0000 Height=3.0043 FixLength=80.0000 LengthCompensation=16 RadiusCompensation=16");
            // Height takes the same value as the 1.25 pitch.
            AssertValues(tools[6], "Type=33 Teeth=16 Pitch=1.2500 Height=1.2500 ShankBtmDiam=6.0000");
            // The bore's 20 diameter appears as ShankBtmDiam.
            AssertValues(tools[7], "Number=8 Type=1 ShankBtmDiam=20.0000 FixLength=90.0000 HolderLevels=1");
            Assert.Empty(NXMessages);
        }

        [Fact]
        public void ToolWithoutReadValuesIsListedWithoutHolderAndTheNcFileFollows()
        {
            AddTool("T1_FLAT", Tool.Types.Mill, Tool.Subtypes.Mill5);
            // The reamer has no values set and no holder section. It is still listed, with
            // HolderLevels=0, and the NC file is still written.
            AddTool("T2_REAM", Tool.Types.Drill, Tool.Subtypes.DrillReam, 0);
            AddOrientGroup("MCS_MILL");
            m_part.CAMSetup.GetRoot(CAMSetup.View.ProgramOrder).Add(new Operation("OP_1"));
            string strPost = Path.Combine(m_strTempDir, "mill3ax.pui");
            File.WriteAllText(strPost, "");

            ShowDialog(dialog =>
            {
                SetToggle(dialog, "toggleWorkpiece", false);
                SetToggle(dialog, "toggleToolList", true);
                ChoosePost(dialog, strPost);
                return DialogResponse.Ok;
            });

            List<Dictionary<string, string>> tools = ReadToolGroupFile(Path.Combine(ExportFolder, "ToolListofpart1.toolgroup"));
            Assert.Equal(new[] { "T1_FLAT", "T2_REAM" }, tools.Select(t => t["Name"]));
            AssertValues(tools[0], "HolderLevels=1");
            AssertValues(tools[1], "HolderLevels=0");
            Assert.Equal(new[] { "Post: mill3ax", "Units: Metric", "Operation: OP_1" }, File.ReadAllLines(Path.Combine(ExportFolder, "part1.NC")));
            Assert.Empty(NXMessages);
        }

        private static PackageCAMDataV12.AsmTool MillTool(double dRadius, double dTaperAngle, int nHolderSteps)
        {
            var asmTool = new PackageCAMDataV12.AsmTool();
            // The tool is a Mill5 with diameter 10, flute length 30 and length 75. Each holder
            // step is 30 bottom, 31 top and 5 high, indexed from 0.
            asmTool.AsmtToolParam.NXSubTypes = Tool.Subtypes.Mill5;
            asmTool.AsmtToolParam.TlDiameter = 10;
            asmTool.AsmtToolParam.TlLowRadius = dRadius;
            asmTool.AsmtToolParam.TlTaperAngle = dTaperAngle;
            asmTool.AsmtToolParam.TlFluteLength = 30;
            asmTool.AsmtToolParam.TlLength = 75;
            asmTool.asmtHolderParam.stepParamlist = Enumerable.Range(0, nHolderSteps)
                .Select(i => new PackageCAMDataV12.ToolHolderStepParam { nStepIndex = i, dBottomDiam = 30, dTopDiam = 31, dHeight = 5 }).ToList();
            return asmTool;
        }

        private static (JDNC_TOOLEX, JDNC_HOLDER) SetJDTool(PackageCAMDataV12.AsmTool asmTool)
        {
            // All four records are initialised before the call, but only toolex and holder are
            // returned for checks.
            var toolex = new JDNC_TOOLEX();
            toolex.INITIAL_JDNC_TOOLEX();
            var holder = new JDNC_HOLDER();
            holder.INITIAL_JDNC_HOLDER();
            var procParam = new JDNC_TOOLPROCPARAMEX();
            procParam.INITIAL_JDNC_TOOLPROCPARAMEX();
            var extShank = new JDNC_EXTSHANK();
            extShank.INITIAL_JDNC_EXTSHANK();
            new PackageCAMDataV12().SetJDTool(asmTool, ref toolex, ref holder, ref procParam, ref extShank);
            return (toolex, holder);
        }

        [Theory]
        [InlineData(0, 0, 0, 10, 0, 30)]
        [InlineData(2, 0, 2, 10, 0, 30)]
        [InlineData(0, 5, 3, 4, 10, 75)]
        [InlineData(2, 5, 5, 4, 10, 75)]
        public void Mill5TypeFollowsCornerRadiusAndTaper(double dRadius, double dTaperAngle, int nType, double dTopDiam, double dBtmDiam, double dHeight)
        {
            (JDNC_TOOLEX toolex, _) = SetJDTool(MillTool(dRadius, dTaperAngle, 1));

            // The type follows corner radius and taper: 0 for flat, 2 with a radius, 3 with a
            // taper, 5 with both. Without taper, top diameter is the cutter's 10 and height the 30
            // flute length. With taper, top diameter is 4, bottom diameter 10 and height the 75
            // length. SideAng is always twice the taper angle.
            Assert.Equal(new[] { nType, dTopDiam, dBtmDiam, dHeight, dRadius, 2 * dTaperAngle },
                new[] { toolex.m_nToolType, toolex.m_dTopDiam, toolex.m_dBtmDiam, toolex.m_dHeight, toolex.m_dCorRadi, toolex.m_dSideAng });
        }

        [Fact]
        public void HolderLevelsAreCopiedUpToTenAndBeyondOnlyReported()
        {
            (_, JDNC_HOLDER ten) = SetJDTool(MillTool(0, 0, 10));
            Assert.Equal(10, ten.m_nLevelNum);
            // With exactly ten steps, all fit and the tenth lands in index 9 with 30, 31 and 5.
            Assert.Equal(new[] { 30.0, 31.0, 5.0 }, new[] { ten.m_dBtmDiam[9], ten.m_dTopDiam[9], ten.m_dHeight[9] });
            Assert.Empty(NXMessages);

            (_, JDNC_HOLDER eleven) = SetJDTool(MillTool(0, 0, 11));
            // With eleven steps the count still reads 11, but index 0 holds 20, 20 and 10 instead
            // of the first step's 30, 31 and 5. An error message is recorded.
            Assert.Equal(11, eleven.m_nLevelNum);
            Assert.Equal(new[] { 20.0, 20.0, 10.0 }, new[] { eleven.m_dBtmDiam[0], eleven.m_dTopDiam[0], eleven.m_dHeight[0] });
            Assert.Equal(new[] { "Error: 刀柄级数超出预定数量" }, NXMessages);
        }

        [Fact]
        public void TaperedBallShankBottomDiameterLeavesOutTheCutterDiameter()
        {
            MillingToolBuilder ball = AddTool("T_BALL_TAPER", Tool.Types.Mill, Tool.Subtypes.MillBall);
            ball.TlDiameterBuilder.Value = 6;
            ball.TlCor1RadBuilder.Value = 3;
            ball.TlTaperAngBuilder.Value = 5;
            ball.TlHeightBuilder.Value = 50;
            var asmTool = new PackageCAMDataV12.AsmTool();
            asmTool.AsmtToolParam.NXSubTypes = Tool.Subtypes.MillBall;

            // The builder is cast to MillToolBuilder for the call, and asmTool carries the
            // MillBall subtype into it.
            new PackageCAMDataV12().GetMillToolParam((MillToolBuilder)ball, ref asmTool);

            // The expected 14.2468 comes from a 6 diameter ball with a 5° taper and a 50 height.
            Assert.Equal(14.2468, asmTool.AsmtToolParam.TlShankBotmDiameter);
            (JDNC_TOOLEX toolex, _) = SetJDTool(asmTool);
            // With the taper, the ball converts to type 4 with SideAng 10 (twice the 5° taper),
            // corner radius 3 and the shank bottom diameter read from the builder.
            Assert.Equal(new[] { 4, 10, 3.0, 14.2468 }, new[] { toolex.m_nToolType, toolex.m_dSideAng, toolex.m_dCorRadi, toolex.m_dShankBtmDiam });
        }
    }
}
