// Plain stand-in for NX's .NET API, namespace NXOpen: the session, its parts and bodies, the IGES
// creator and the message window. Only what the add-in calls, plus what a host or a test needs to
// open a part. It is not NX and models no geometry.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NXOpen.CAM;

namespace NXOpen
{
    public enum Tag : uint { }

    public class NXException : Exception
    {
        public NXException(string message) : base(message) { }
    }

    public class TaggedObject
    {
        private static uint s_nLastTag;
        internal static readonly Dictionary<Tag, TaggedObject> s_objects = new Dictionary<Tag, TaggedObject>();

        public TaggedObject()
        {
            Tag = (Tag)(++s_nLastTag);
            s_objects[Tag] = this;
        }

        public Tag Tag { get; }
    }

    public class NXObject : TaggedObject
    {
        public NXObject(string strName = "") { Name = strName; }

        public string Name { get; set; }
    }

    public class Body : NXObject
    {
        public Body(string strName) : base(strName) { }
    }

    public class CoordinateSystem : NXObject
    {
        public CoordinateSystem(string strName) : base(strName) { }
    }

    public class BasePart : NXObject
    {
        public BasePart(string strFullPath) { FullPath = strFullPath; }

        public string FullPath { get; }
    }

    public class Part : BasePart
    {
        public Part(string strFullPath) : base(strFullPath) { }

        public List<Body> Bodies { get; } = new List<Body>();

        public CAMSetup CAMSetup { get; } = new CAMSetup();
    }

    public class PartCollection
    {
        public Part Work { get; set; }

        /// <summary>
        /// Always the work part here; in NX the displayed part can differ from the work part, as
        /// when a component of an assembly is made the work part.
        /// </summary>
        public Part Display => Work;
    }

    public class Session
    {
        private static readonly Session s_session = new Session();

        public enum LibraryUnloadOption { Explicitly, Immediately, AtTermination }

        public static Session GetSession() => s_session;

        public PartCollection Parts { get; } = new PartCollection();

        public DexManager DexManager { get; } = new DexManager();
    }

    public class DexManager
    {
        public IgesCreator CreateIgesCreator() => new IgesCreator();
    }

    public class ObjectSelector
    {
        public enum Scope { SelectedObjects, EntirePart, WorkPart, EntireAssembly }

        public Scope SelectionScope { get; set; }

        public SelectObjectList SelectionComp { get; } = new SelectObjectList();
    }

    public class SelectObjectList
    {
        internal readonly List<NXObject> m_objects = new List<NXObject>();

        public bool Add(NXObject[] objects)
        {
            m_objects.AddRange(objects);
            return true;
        }
    }

    public class IgesObjectTypes
    {
        public bool Curves { get; set; }
        public bool Surfaces { get; set; }
        public bool Annotations { get; set; }
        public bool Structures { get; set; }
        public bool Solids { get; set; }
    }

    /// <summary>
    /// Keeps its settings as set. Commit writes OutputFile as a short text naming the settings file,
    /// the reference CSYS and each body exported (after the selection scope), in place of an IGES
    /// translation.
    /// </summary>
    public class IgesCreator
    {
        public enum CsysrefEnum { Absolute, AbsoluteCSYS = Absolute, Workcsys }

        public bool ExportModelData { get; set; }
        public bool ExportDrawings { get; set; }
        public bool MapTabCylToBSurf { get; set; }
        public double BcurveTol { get; set; }
        public double IdenticalPointResolution { get; set; }
        public double MaxThreeDMdlSpace { get; set; }
        public IgesObjectTypes ObjectTypes { get; } = new IgesObjectTypes();
        public string OutputFile { get; set; }
        public string SettingsFile { get; set; }
        public string InputFile { get; set; }
        public ObjectSelector ExportSelectionBlock { get; } = new ObjectSelector();
        public CsysrefEnum ReferenceType { get; set; }
        public double MaxLineThickness { get; set; }
        public bool SysDefmaxThreeDMdlSpace { get; set; }
        public bool SysDefidenticalPointResolution { get; set; }
        public CoordinateSystem Csys { get; set; }
        public bool FileSaveFlag { get; set; }
        public string LayerMask { get; set; }
        public string DrawingList { get; set; }
        public string ViewList { get; set; }

        /// <summary>
        /// Only the settings file, Csys and selection reach the output; the object types,
        /// tolerances and drawing settings change nothing, whereas NX's IGES export applies them.
        /// </summary>
        public NXObject Commit()
        {
            // Selected objects: those added to SelectionComp; any other scope: the whole work part.
            List<NXObject> bodies = ExportSelectionBlock.SelectionScope == ObjectSelector.Scope.SelectedObjects
                ? ExportSelectionBlock.SelectionComp.m_objects
                : Session.GetSession().Parts.Work.Bodies.Cast<NXObject>().ToList();
            var lines = new List<string> { "IGES", "Settings: " + SettingsFile, "Csys: " + Csys?.Name };
            lines.AddRange(bodies.Select(body => "Body: " + body?.Name));
            File.WriteAllLines(OutputFile, lines);
            return null;
        }

        /// <summary>
        /// An empty body here; in NX, Destroy frees the builder.
        /// </summary>
        public void Destroy() { }
    }

    public class NXMessageBox
    {
        public enum DialogType { Error, Information }

        /// <summary>Stands for NX's message window: one line "title: text" on standard output.</summary>
        public int Show(string title, DialogType type, string text)
        {
            Console.Out.WriteLine(title + ": " + text);
            Console.Out.Flush();
            return 0;
        }
    }

    public class UI
    {
        private static readonly UI s_ui = new UI();

        public static UI GetUI() => s_ui;

        public NXMessageBox NXMessageBox { get; } = new NXMessageBox();

        /// <summary>Reads the view file from the running program's folder and makes its blocks.</summary>
        public BlockStyler.BlockDialog CreateDialog(string dialogName)
        {
            string strPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dialogName);
            if (!File.Exists(strPath))
            {
                throw new NXException("Cannot open dialog file " + strPath);
            }
            return new BlockStyler.BlockDialog(File.ReadAllLines(strPath));
        }
    }
}

namespace NXOpen.Utilities
{
    public static class NXObjectManager
    {
        public static TaggedObject Get(Tag objectTag) =>
            TaggedObject.s_objects.TryGetValue(objectTag, out TaggedObject obj) ? obj : null;
    }
}

namespace NXOpen.UIStyler
{
    public enum DialogResponse { Ok = 1, Apply, Cancel }
}
