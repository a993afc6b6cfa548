// Plain stand-in for NX's user-function session (namespace NXOpen.UF): the operation navigator's
// selection, which a test or try sets, and the object names and types asked of it.
using NXOpen.CAM;
using NXOpen.Utilities;

namespace NXOpen.UF
{
    public class UFSession
    {
        private static readonly UFSession s_session = new UFSession();

        public static UFSession GetUFSession() => s_session;

        public UFUiOnt UiOnt { get; } = new UFUiOnt();

        public UFObj Obj { get; } = new UFObj();
    }

    public class UFUiOnt
    {
        /// <summary>The nodes selected in the operation navigator; a test or try sets them.</summary>
        public Tag[] SelectedNodes { get; set; } = new Tag[0];

        public void AskSelectedNodes(out int count, out Tag[] objects)
        {
            objects = (Tag[])SelectedNodes.Clone();
            count = objects.Length;
        }
    }

    public class UFObj
    {
        public void AskName(Tag objectTag, out string name) => name = ((NXObject)NXObjectManager.Get(objectTag)).Name;

        /// <summary>100 for an operation, 121 for any NCGroup, 0 otherwise.</summary>
        public void AskTypeAndSubtype(Tag objectTag, out int type, out int subtype)
        {
            TaggedObject obj = NXObjectManager.Get(objectTag);
            type = obj is Operation ? 100 : obj is NCGroup ? 121 : 0;
            subtype = 0;
        }
    }
}
