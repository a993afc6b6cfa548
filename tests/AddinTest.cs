/*
 * Base fixture for the add-in's tests. Each test builds a fresh temp folder holding the work part
 * path, an NX root and a post template, points the shared NX session at that part, and undoes the
 * shared state in Dispose. Helpers fill the part with bodies and orient groups. They play a person
 * at PackageCAMDataV12's dialog by changing a block and then calling BlockDialog.Changed, so the
 * dialog's update handler sees each change. ShowDialog sets the person before Show, because Show
 * calls it while the dialog is open, and runs Show inside CloseMessageBoxes so no message box can
 * stall the test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using NXOpen;
using NXOpen.BlockStyler;
using NXOpen.CAM;
using NXOpen.UF;
using NXOpen.UIStyler;
using Xunit;

// One NX session, and message boxes that block: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrareTix.Tests
{
    /// <summary>
    /// Opens a work part in a temp folder, as NX gives it (a backslash path), with UGII_ROOT_DIR
    /// beside it; captures NX's message window (standard output) and closes WinForms message boxes.
    /// </summary>
    public abstract class AddinTest : IDisposable
    {
        protected readonly string m_strTempDir = Path.Combine(Path.GetTempPath(), "PackageCAMData_" + Guid.NewGuid().ToString("N"));
        protected readonly Part m_part;
        protected readonly List<string> m_messageBoxes = new List<string>();
        private readonly StringWriter m_nxOutput = new StringWriter();
        private readonly TextWriter m_oldOut = Console.Out;

        protected AddinTest()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(TemplatePostPath));
            File.WriteAllText(TemplatePostPath, "other_post,a.tcl,a.def\n");
            // UGII_ROOT_DIR becomes ...\NX\UGII\ with a trailing backslash; the template written
            // above sits in the sibling folder NX\MACH\resource\postprocessor.
            Environment.SetEnvironmentVariable("UGII_ROOT_DIR", Win(Path.Combine(m_strTempDir, "NX", "UGII")) + "\\");
            m_part = new Part(Win(Path.Combine(m_strTempDir, "part1.prt")));
            Session.GetSession().Parts.Work = m_part;
            // The navigator selection is static, so whatever an earlier test selected is cleared
            // here.
            UFSession.GetUFSession().UiOnt.SelectedNodes = new Tag[0];
            Console.SetOut(m_nxOutput);
        }

        public void Dispose()
        {
            Console.SetOut(m_oldOut);
            // Person is static: if it stays set, it would answer the next test's dialog.
            BlockDialog.Person = null;
            Directory.Delete(m_strTempDir, true);
        }

        protected string TemplatePostPath => Path.Combine(m_strTempDir, "NX", "MACH", "resource", "postprocessor", "template_post.dat");

        /// <summary>What NX's message window showed, a line a message.</summary>
        protected string[] NXMessages => m_nxOutput.ToString().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);

        /// <summary>
        /// Path.Combine may join with '/', so "/tmp/x/part1.prt" becomes "\tmp\x\part1.prt".
        /// </summary>
        protected static string Win(string strPath) => strPath.Replace('/', '\\');

        /// <summary>The one timestamped folder under ExporFile_part1.</summary>
        protected string ExportFolder => Directory.GetDirectories(Path.Combine(m_strTempDir, "ExporFile_part1")).Single();

        /// <summary>Runs the action, closing each WinForms message box it opens and keeping its text.</summary>
        protected void CloseMessageBoxes(Action action)
        {
            // A WinForms timer ticks on this thread only while messages are pumped, which a modal
            // message box does while it waits. Each tick therefore closes the box that is blocking
            // action; it closes every open form, not only message boxes.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    // Keeps the private field msgbox_text where the form has one; otherwise, or
                    // when that field is null, it keeps the form's title.
                    FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    m_messageBoxes.Add((string)text?.GetValue(form) ?? form.Text);
                    form.Close();
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Stop();
                timer.Dispose();
            }
        }

        /// <summary>Shows the export dialog as NX does, with the person playing at it.</summary>
        protected PackageCAMDataV12 ShowDialog(Func<BlockDialog, DialogResponse> person)
        {
            var dialog = new PackageCAMDataV12();
            BlockDialog.Person = person;
            CloseMessageBoxes(() => dialog.Show());
            return dialog;
        }

        protected Body[] AddBodies(params string[] names)
        {
            Body[] bodies = names.Select(name => new Body(name)).ToArray();
            m_part.Bodies.AddRange(bodies);
            return bodies;
        }

        protected CoordinateSystem AddOrientGroup(string strName)
        {
            // The group goes straight under the Geometry view's root, and its MCS is a new CSYS
            // with the same name.
            OrientGeometry group = m_part.CAMSetup.GetRoot(CAMSetup.View.Geometry).Add(new OrientGeometry(strName));
            var csys = new CoordinateSystem(strName);
            m_part.CAMSetup.CAMGroupCollection.CreateMillOrientGeomBuilder(group).Mcs = csys;
            return csys;
        }

        protected static T Block<T>(BlockDialog dialog, string strId) where T : UIBlock => (T)dialog.TopBlock.FindBlock(strId);

        protected static void SetToggle(BlockDialog dialog, string strId, bool bValue)
        {
            var toggle = Block<Toggle>(dialog, strId);
            toggle.Value = bValue;
            dialog.Changed(toggle);
        }

        protected static void Choose(BlockDialog dialog, string strId, string strMember)
        {
            var enumeration = Block<Enumeration>(dialog, strId);
            // A name that is not among the members gives index -1, and SetEnum then throws
            // IndexOutOfRangeException.
            enumeration.GetProperties().SetEnum("Value", Array.IndexOf(enumeration.GetEnumMembers(), strMember));
            dialog.Changed(enumeration);
        }

        protected static void Pick(BlockDialog dialog, string strId, params TaggedObject[] objects)
        {
            var collector = Block<BodyCollector>(dialog, strId);
            collector.SetSelectedObjects(objects);
            dialog.Changed(collector);
        }

        protected static void ChoosePost(BlockDialog dialog, string strPostPath)
        {
            var post = Block<FileSelection>(dialog, "nativePostFileBrowser");
            post.Path = Win(strPostPath);
            dialog.Changed(post);
        }
    }
}
