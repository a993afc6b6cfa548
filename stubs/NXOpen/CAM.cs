// Plain stand-in for NX CAM (namespace NXOpen.CAM): the three views' trees that a host fills, orient
// groups with their MCS, tools whose builders all read and write the tool's own values, holder
// sections, and PostprocessWithSetting standing for NX's post. It computes no tool path.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace NXOpen.CAM
{
    public class CAMObject : NXObject
    {
        public CAMObject(string strName) : base(strName) { }
    }

    public class Operation : CAMObject
    {
        public Operation(string strName) : base(strName) { }
    }

    public class NCGroup : CAMObject
    {
        private readonly List<CAMObject> m_members = new List<CAMObject>();

        public NCGroup(string strName) : base(strName) { }

        /// <summary>The direct members, in order.</summary>
        public CAMObject[] GetMembers() => m_members.ToArray();

        /// <summary>For the host: puts an object under this group, after the others.</summary>
        public T Add<T>(T member) where T : CAMObject
        {
            m_members.Add(member);
            return member;
        }

        /// <summary>This object and all below it, in tree order.</summary>
        internal static IEnumerable<CAMObject> Walk(CAMObject obj) =>
            new[] { obj }.Concat(obj is NCGroup group ? group.m_members.SelectMany(Walk) : Enumerable.Empty<CAMObject>());
    }

    public class OrientGeometry : NCGroup
    {
        internal CoordinateSystem m_mcs;

        public OrientGeometry(string strName) : base(strName) { }
    }

    public class MillOrientGeomBuilder
    {
        private readonly OrientGeometry m_group;

        internal MillOrientGeomBuilder(OrientGeometry group) { m_group = group; }

        public CoordinateSystem Mcs
        {
            get => m_group.m_mcs;
            // Setting Mcs writes straight into the group, with no Commit, whereas NX builders
            // apply their edits only on Commit.
            set => m_group.m_mcs = value;
        }

        /// <summary>
        /// An empty body: nothing is freed, unlike NX, where Destroy deletes the builder.
        /// </summary>
        public void Destroy() { }
    }

    public class CAMSetup
    {
        public enum View { ProgramOrder, MachineTool, Geometry }
        public enum OutputUnits { Inch, Metric, PostDefined }
        public enum PostprocessSettingsOutputWarning { PostDefined, On, Yes = On }
        public enum PostprocessSettingsReviewTool { PostDefined, On, Yes = On }

        private readonly Dictionary<View, NCGroup> m_roots = new Dictionary<View, NCGroup>
        {
            { View.ProgramOrder, new NCGroup("NC_PROGRAM") },
            { View.MachineTool, new NCGroup("GENERIC_MACHINE") },
            { View.Geometry, new NCGroup("GEOMETRY") },
        };

        public CAMSetup()
        {
            CAMGroupCollection = new CAMGroupCollection(this);
            CAMOperationCollection = new CAMOperationCollection(this);
        }

        public CAMGroupCollection CAMGroupCollection { get; }

        public CAMOperationCollection CAMOperationCollection { get; }

        public NCGroup GetRoot(View view) => m_roots[view];

        internal T Find<T>(string strName) where T : CAMObject =>
            m_roots.Values.SelectMany(NCGroup.Walk).OfType<T>().FirstOrDefault(o => o.Name == strName)
            ?? throw new NXException("No object named " + strName);

        /// <summary>
        /// Stands for NX's post: writes the file with the post's name and the units, then one line
        /// for each operation under the objects given, in tree order.
        /// </summary>
        public void PostprocessWithSetting(CAMObject[] objects, string postName, string outputFile, OutputUnits units,
            PostprocessSettingsOutputWarning outputWarning, PostprocessSettingsReviewTool reviewTool)
        {
            // outputWarning and reviewTool are ignored here, unlike NX's post, which uses them to
            // decide on warning output and tool review.
            var lines = new List<string> { "Post: " + postName, "Units: " + units };
            lines.AddRange(objects.SelectMany(NCGroup.Walk).OfType<Operation>().Select(op => "Operation: " + op.Name));
            File.WriteAllLines(outputFile, lines);
        }
    }

    public class CAMGroupCollection
    {
        private readonly CAMSetup m_setup;

        internal CAMGroupCollection(CAMSetup setup) { m_setup = setup; }

        public NCGroup FindObject(string name) => m_setup.Find<NCGroup>(name);

        public MillOrientGeomBuilder CreateMillOrientGeomBuilder(NCGroup group) => new MillOrientGeomBuilder((OrientGeometry)group);

        public MillToolBuilder CreateMillToolBuilder(CAMObject tool) => new MillToolBuilder((Tool)tool);
        public DrillStdToolBuilder CreateDrillStdToolBuilder(CAMObject tool) => new DrillStdToolBuilder((Tool)tool);
        public DrillBoreToolBuilder CreateDrillBoreToolBuilder(CAMObject tool) => new DrillBoreToolBuilder((Tool)tool);
        public DrillTapToolBuilder CreateDrillTapToolBuilder(CAMObject tool) => new DrillTapToolBuilder((Tool)tool);
        public DrillCoreToolBuilder CreateDrillCoreToolBuilder(CAMObject tool) => new DrillCoreToolBuilder((Tool)tool);
    }

    public class CAMOperationCollection
    {
        private readonly CAMSetup m_setup;

        internal CAMOperationCollection(CAMSetup setup) { m_setup = setup; }

        public Operation FindObject(string name) => m_setup.Find<Operation>(name);
    }

    /// <summary>A cutting tool: its type and subtype are given when it is made; its values live here.</summary>
    public class Tool : CAMObject
    {
        public enum Types
        {
            Mill, Drill, Turn, Groove, Thread, Wedm, Barrel, Tcutter, Form, DrillSpcGroove, Solid, MillForm, Soft,
            TypesMill = Mill, TypesDrill = Drill,
        }

        public enum Subtypes
        {
            Undefined, Mill5, Mill7, Mill10, MillBall, DrillStandard, DrillCenterBell, DrillCountersink, DrillSpotFace,
            DrillSpotDrill, DrillBore, DrillReam, DrillCounterbore, DrillTap, DrillBurnishing, DrillThreadMill,
            DrillBackSpotFace, DrillStep, TurnStandard, TurnButton, TurnBoringBar, GrooveStandard, GrooveRing,
            GrooveFullNoseRadius, GrooveUserDefined, ThreadStandard, ThreadButress, ThreadAcme, ThreadTrapezoidal,
            Generic, Probe, MillChamfer, MillSpherical, DrillCore, Laser,
            SubtypesMill5 = Mill5, SubtypesMill7 = Mill7, SubtypesMill10 = Mill10, SubtypesMillBall = MillBall,
            SubtypesDrillStandard = DrillStandard, SubtypesDrillCenterBell = DrillCenterBell,
            SubtypesDrillCountersink = DrillCountersink, SubtypesDrillSpotFace = DrillSpotFace,
            SubtypesDrillSpotDrill = DrillSpotDrill, SubtypesDrillBore = DrillBore, SubtypesDrillReam = DrillReam,
            SubtypesDrillCounterbore = DrillCounterbore, SubtypesDrillTap = DrillTap,
            SubtypesMillChamfer = MillChamfer, SubtypesMillSpherical = MillSpherical, SubtypesDrillCore = DrillCore,
        }

        private readonly Types m_type;
        private readonly Subtypes m_subtype;
        internal readonly Dictionary<string, double> m_values = new Dictionary<string, double>();
        internal readonly List<HolderSection> m_sections = new List<HolderSection>();
        internal bool m_bUseTaperedShank;
        internal string m_strLibref = "";
        internal string m_strHolderLibref = "";

        public Tool(string strName, Types type, Subtypes subtype) : base(strName)
        {
            m_type = type;
            m_subtype = subtype;
        }

        public void GetTypeAndSubtype(out Types type, out Subtypes subtype)
        {
            type = m_type;
            subtype = m_subtype;
        }
    }

    public static class ToolExtensions
    {
        /// <summary>The ref form of Tool.GetTypeAndSubtype.</summary>
        public static void GetTypeAndSubtype(this Tool tool, ref Tool.Types type, ref Tool.Subtypes subtype) =>
            tool.GetTypeAndSubtype(out type, out subtype);

        /// <summary>The ref form of HolderSectionBuilder.GetAllParameters.</summary>
        public static void GetAllParameters(this HolderSectionBuilder builder, NXObject section, ref double bottomDiameter,
            ref double height, ref double taperAngle, ref double topDiameter, ref double cornerRadius) =>
            builder.GetAllParameters(section, out bottomDiameter, out height, out taperAngle, out topDiameter, out cornerRadius);
    }

    /// <summary>A value of the tool, read and written through the tool itself.</summary>
    public class InheritableDoubleBuilder
    {
        private readonly Tool m_tool;
        private readonly string m_strKey;

        internal InheritableDoubleBuilder(Tool tool, string strKey) { m_tool = tool; m_strKey = strKey; }

        public double Value
        {
            get => m_tool.m_values.TryGetValue(m_strKey, out double dValue) ? dValue : 0.0;
            set => m_tool.m_values[m_strKey] = value;
        }
    }

    public class InheritableIntBuilder
    {
        private readonly InheritableDoubleBuilder m_value;

        internal InheritableIntBuilder(Tool tool, string strKey) { m_value = new InheritableDoubleBuilder(tool, strKey); }

        public int Value
        {
            get => (int)m_value.Value;
            set => m_value.Value = value;
        }
    }

    public class HolderSection : NXObject
    {
        internal double m_dBottomDiameter, m_dHeight, m_dTaperAngle, m_dTopDiameter, m_dCornerRadius;
    }

    public class HolderSectionBuilder
    {
        private readonly Tool m_tool;

        internal HolderSectionBuilder(Tool tool) { m_tool = tool; }

        public InheritableDoubleBuilder TlHolderOffsetBuilder => new InheritableDoubleBuilder(m_tool, nameof(TlHolderOffsetBuilder));

        public int NumberOfSections => m_tool.m_sections.Count;

        public NXObject GetSection(int index) => m_tool.m_sections[index];

        public void GetAllParameters(NXObject section, out double bottomDiameter, out double height, out double taperAngle,
            out double topDiameter, out double cornerRadius)
        {
            var holderSection = (HolderSection)section;
            bottomDiameter = holderSection.m_dBottomDiameter;
            height = holderSection.m_dHeight;
            taperAngle = holderSection.m_dTaperAngle;
            topDiameter = holderSection.m_dTopDiameter;
            cornerRadius = holderSection.m_dCornerRadius;
        }

        /// <summary>For the host: adds a holder section above the others.</summary>
        public void AddSection(double bottomDiameter, double height, double taperAngle, double topDiameter, double cornerRadius) =>
            m_tool.m_sections.Add(new HolderSection
            {
                m_dBottomDiameter = bottomDiameter, m_dHeight = height, m_dTaperAngle = taperAngle,
                m_dTopDiameter = topDiameter, m_dCornerRadius = cornerRadius,
            });
    }

    /// <summary>Every tool builder reads and writes the values of the one tool it was made for.</summary>
    public class MillingToolBuilder
    {
        private readonly Tool m_tool;

        internal MillingToolBuilder(Tool tool) { m_tool = tool; }

        private InheritableDoubleBuilder Double([CallerMemberName] string strKey = null) => new InheritableDoubleBuilder(m_tool, strKey);
        private InheritableIntBuilder Int([CallerMemberName] string strKey = null) => new InheritableIntBuilder(m_tool, strKey);

        /// <summary>
        /// Every setter in this builder writes straight into the tool, with no Commit, whereas NX
        /// tool builders change the tool only when committed.
        /// </summary>
        public string TlLibref { get => m_tool.m_strLibref; set => m_tool.m_strLibref = value; }
        public string HolderLibraryReference { get => m_tool.m_strHolderLibref; set => m_tool.m_strHolderLibref = value; }
        public bool UseTaperedShank { get => m_tool.m_bUseTaperedShank; set => m_tool.m_bUseTaperedShank = value; }
        public HolderSectionBuilder HolderSectionBuilder => new HolderSectionBuilder(m_tool);

        public InheritableIntBuilder TlNumberBuilder => Int();
        public InheritableIntBuilder TlAdjRegBuilder => Int();
        public InheritableIntBuilder TlCutcomRegBuilder => Int();
        public InheritableIntBuilder TlNumFlutesBuilder => Int();
        public InheritableDoubleBuilder TlDiameterBuilder => Double();
        public InheritableDoubleBuilder TlCor1RadBuilder => Double();
        public InheritableDoubleBuilder TlTaperAngBuilder => Double();
        public InheritableDoubleBuilder TlTipAngBuilder => Double();
        public InheritableDoubleBuilder TlHeightBuilder => Double();
        public InheritableDoubleBuilder TlFluteLnBuilder => Double();
        public InheritableDoubleBuilder ChamferLengthBuilder => Double();
        public InheritableDoubleBuilder TlShankDiaBuilder => Double();
        public InheritableDoubleBuilder TlTipDiameterBuilder => Double();
        public InheritableDoubleBuilder TlPointAngBuilder => Double();
        public InheritableDoubleBuilder TlPitchBuilder => Double();
        public InheritableDoubleBuilder TaperedShankDiameterBuilder => Double();
        public InheritableDoubleBuilder TaperedShankLengthBuilder => Double();
        public InheritableDoubleBuilder TaperedShankTaperLengthBuilder => Double();

        /// <summary>
        /// Empty here; in NX, Destroy deletes the builder.
        /// </summary>
        public void Destroy() { }
    }

    public class MillToolBuilder : MillingToolBuilder { internal MillToolBuilder(Tool tool) : base(tool) { } }
    public class DrillStdToolBuilder : MillingToolBuilder { internal DrillStdToolBuilder(Tool tool) : base(tool) { } }
    public class DrillBoreToolBuilder : MillingToolBuilder { internal DrillBoreToolBuilder(Tool tool) : base(tool) { } }
    public class DrillTapToolBuilder : MillingToolBuilder { internal DrillTapToolBuilder(Tool tool) : base(tool) { } }
    public class DrillCoreToolBuilder : MillingToolBuilder { internal DrillCoreToolBuilder(Tool tool) : base(tool) { } }
}
