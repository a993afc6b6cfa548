// Plain stand-in for NX's Block UI Styler (namespace NXOpen.BlockStyler): a dialog made from a view
// file, its blocks and their properties. Show() is modal as in NX; a test or try plays the person
// at the open dialog through BlockDialog.Person. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using NXOpen.UIStyler;

namespace NXOpen.BlockStyler
{
    public class BlockDialog
    {
        public delegate int Apply();
        public delegate int Ok();
        public delegate int Update(UIBlock block);
        public delegate void Initialize();
        public delegate void DialogShown();
        public delegate int Cancel();

        /// <summary>
        /// Plays the person at the open dialog: changes blocks through their own properties, tells
        /// the dialog of each change with Changed, and returns the button pressed. With no person
        /// set, the dialog is cancelled.
        /// </summary>
        public static Func<BlockDialog, DialogResponse> Person;

        private Apply m_apply;
        private Ok m_ok;
        private Update m_update;
        private Initialize m_initialize;
        private DialogShown m_dialogShown;
        private Cancel m_cancel;

        /// <summary>Each view line is "type id", and for an enumeration its members separated by |.</summary>
        internal BlockDialog(IEnumerable<string> viewLines)
        {
            foreach (string strLine in viewLines.Where(l => l.Trim().Length > 0))
            {
                string[] parts = strLine.Trim().Split(new[] { ' ' }, 3);
                Type blockType = typeof(UIBlock).Assembly.GetType("NXOpen.BlockStyler." + parts[0], true);
                var block = (UIBlock)Activator.CreateInstance(blockType, true);
                block.BlockID = parts[1];
                if (block is Enumeration enumeration && parts.Length > 2)
                {
                    enumeration.SetEnumMembers(parts[2].Split('|'));
                }
                TopBlock.m_blocks.Add(block);
            }
        }

        public CompositeBlock TopBlock { get; } = new CompositeBlock();

        public void AddApplyHandler(Apply handler) => m_apply = handler;
        public void AddOkHandler(Ok handler) => m_ok = handler;
        public void AddUpdateHandler(Update handler) => m_update = handler;
        public void AddInitializeHandler(Initialize handler) => m_initialize = handler;
        public void AddDialogShownHandler(DialogShown handler) => m_dialogShown = handler;
        public void AddCancelHandler(Cancel handler) => m_cancel = handler;

        public PropertyList GetBlockProperties(string blockID) => TopBlock.FindBlock(blockID)?.GetProperties();

        /// <summary>Tells the dialog that the person changed a block: runs the Update handler.</summary>
        public int Changed(UIBlock block) => m_update == null ? 0 : m_update(block);

        public DialogResponse Show()
        {
            m_initialize?.Invoke();
            m_dialogShown?.Invoke();
            DialogResponse response = Person == null ? DialogResponse.Cancel : Person(this);
            switch (response)
            {
                case DialogResponse.Ok:
                    m_ok?.Invoke();
                    break;
                case DialogResponse.Apply:
                    m_apply?.Invoke();
                    break;
                default:
                    m_cancel?.Invoke();
                    break;
            }
            return response;
        }

        public void Dispose() { }
    }

    public class UIBlock
    {
        public string BlockID { get; internal set; }

        public string Label { get; set; }

        public PropertyList GetProperties() => new PropertyList(this);
    }

    public class CompositeBlock : UIBlock
    {
        internal readonly List<UIBlock> m_blocks = new List<UIBlock>();

        public UIBlock FindBlock(string blockID) => m_blocks.FirstOrDefault(b => b.BlockID == blockID);
    }

    public class PropertyList
    {
        private readonly UIBlock m_block;

        internal PropertyList(UIBlock block) { m_block = block; }

        public void SetEnum(string propertyName, int value)
        {
            if (propertyName != "Value" || !(m_block is Enumeration enumeration))
            {
                throw new NXException("No enum property " + propertyName + " on " + m_block.BlockID);
            }
            enumeration.ValueAsString = enumeration.GetEnumMembers()[value];
        }

        public void SetString(string propertyName, string value)
        {
            if (propertyName != "Label")
            {
                throw new NXException("No string property " + propertyName + " on " + m_block.BlockID);
            }
            m_block.Label = value;
        }
    }

    public class Group : UIBlock
    {
        public bool Expanded { get; set; }
    }

    public class Enumeration : UIBlock
    {
        private string[] m_members = new string[0];
        private string m_strValue = "";

        public string[] GetEnumMembers() => (string[])m_members.Clone();

        /// <summary>New members: the value goes to the first of them.</summary>
        public void SetEnumMembers(string[] members)
        {
            m_members = (string[])members.Clone();
            m_strValue = m_members.FirstOrDefault() ?? "";
        }

        public string ValueAsString
        {
            get => m_strValue;
            set
            {
                if (!m_members.Contains(value))
                {
                    throw new NXException("No member " + value + " in " + BlockID);
                }
                m_strValue = value;
            }
        }
    }

    public class Toggle : UIBlock
    {
        public bool Value { get; set; }
    }

    public class BodyCollector : UIBlock
    {
        private TaggedObject[] m_selected = new TaggedObject[0];

        public bool Show { get; set; } = true;

        public string StepStatusAsString { get; set; } = "Optional";

        public TaggedObject[] GetSelectedObjects() => (TaggedObject[])m_selected.Clone();

        /// <summary>Holds the pick; a null entry selects nothing.</summary>
        public void SetSelectedObjects(TaggedObject[] objects) => m_selected = objects.Where(o => o != null).ToArray();
    }

    public class FileSelection : UIBlock
    {
        public string Path { get; set; } = "";
    }

    public class FolderSelection : UIBlock
    {
        public string Path { get; set; } = "";
    }

    public class StringBlock : UIBlock { }

    public class Button : UIBlock { }

    public class Label : UIBlock { }
}
