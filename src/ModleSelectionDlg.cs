/*
 * Wraps the ModleSelectionDlg.dlx Block UI Styler dialog; each constructor loads the layout and
 * registers four callbacks that NX then calls. initialize_cb looks up the group, the two
 * enumerations and the body collector by block ID. dialogShown_cb uses those fields to normalize
 * the setting enumeration, replays update_cb and writes the group label. update_cb keeps the
 * collector's visibility and m_bExportAllParts in step with the setting, and ok_cb copies the
 * collector's selection into m_tagObj.
 */
using System;
using NXOpen;
using NXOpen.Utilities;
using NXOpen.UF;
using NXOpen.BlockStyler;
using System.Windows.Forms;

namespace BrareTix
{
    /// <summary>
    /// Block UI Styler dialog for choosing which bodies to export. After Show returns Ok, callers read
    /// m_bExportAllParts and m_tagObj.
    /// </summary>
    public class ModleSelectionDlg
    {
        private static Session theSession = null;
        private static UI theUI = null;

        /// <summary>
        /// Distinct powers of two (64, 1, 2 and 4), so they can be combined with a bitwise OR.
        /// </summary>
        public static readonly int EntityType_AllowBodies = 1 << 6;
        public static readonly int BodyRules_SingleBody = 1 << 0;
        public static readonly int BodyRules_FeatureBodies = 1 << 1;
        public static readonly int BodyRules_BodiesinGroup = 1 << 2;

        private string theDlxFileName;
        private NXOpen.BlockStyler.BlockDialog theDialog;
        private NXOpen.BlockStyler.Group groupEpModle;
        private NXOpen.BlockStyler.Enumeration enumEpSetting;
        private NXOpen.BlockStyler.BodyCollector bodySelect0;
        private NXOpen.BlockStyler.Enumeration enumSystem;
        /// <summary>
        /// Filled by ok_cb even when the collector is hidden, and null if the collector block was
        /// never found.
        /// </summary>
        public TaggedObject[] m_tagObj;
        private string m_strTytle;
        /// <summary>
        /// Written only in update_cb and false until the setting enumeration has been processed
        /// there.
        /// </summary>
        public bool m_bExportAllParts;

        public ModleSelectionDlg()
        {
            try
            {
                theSession = Session.GetSession();
                theUI = UI.GetUI();

                theDlxFileName = "ModleSelectionDlg.dlx";

                theDialog = theUI.CreateDialog(theDlxFileName);
                theDialog.AddOkHandler(new BlockDialog.Ok(this.ok_cb));
                theDialog.AddUpdateHandler(new BlockDialog.Update(this.update_cb));
                theDialog.AddInitializeHandler(new BlockDialog.Initialize(this.initialize_cb));
                theDialog.AddDialogShownHandler(new BlockDialog.DialogShown(this.dialogShown_cb));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public ModleSelectionDlg(string strType)
        {
            try
            {
                theSession = Session.GetSession();
                theUI = UI.GetUI();

                theDlxFileName = "ModleSelectionDlg.dlx";

                theDialog = theUI.CreateDialog(theDlxFileName);

                // String concatenation treats a null strType as empty, giving only the fixed
                // suffix. The parameterless constructor leaves m_strTytle null.
                m_strTytle = strType + "模型数据";

                theDialog.AddOkHandler(new BlockDialog.Ok(this.ok_cb));
                theDialog.AddUpdateHandler(new BlockDialog.Update(this.update_cb));
                theDialog.AddInitializeHandler(new BlockDialog.Initialize(this.initialize_cb));
                theDialog.AddDialogShownHandler(new BlockDialog.DialogShown(this.dialogShown_cb));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static int GetUnloadOption(string arg)
        {
            return (int)Session.LibraryUnloadOption.Immediately;
        }

        public static void UnloadLibrary(string arg)
        {
        }

        public NXOpen.UIStyler.DialogResponse Show()
        {

            try
            {
                // The caller tells OK from cancel by this response; a failure returns 0.
                return theDialog.Show();
            }
            catch (Exception ex)
            {
                theUI.NXMessageBox.Show("Block Styler", NXOpen.NXMessageBox.DialogType.Error, ex.ToString());
            }
            // When Show throws, the error is displayed and 0 is returned in place of a dialog
            // response.
            return 0;
        }

        public void Dispose()
        {
            if (theDialog != null)
            {
                theDialog.Dispose();
                theDialog = null;
            }
        }

        public void initialize_cb()
        {
            try
            {
                // Must run before dialogShown_cb and update_cb, which use these fields without
                // null checks.
                groupEpModle = (NXOpen.BlockStyler.Group)theDialog.TopBlock.FindBlock("groupEpModle");
                enumEpSetting = (NXOpen.BlockStyler.Enumeration)theDialog.TopBlock.FindBlock("enumEpSetting");
                bodySelect0 = (NXOpen.BlockStyler.BodyCollector)theDialog.TopBlock.FindBlock("bodySelect0");
                enumSystem = (NXOpen.BlockStyler.Enumeration)theDialog.TopBlock.FindBlock("enumSystem");
            }
            catch (Exception ex)
            {
                theUI.NXMessageBox.Show("Block Styler", NXOpen.NXMessageBox.DialogType.Error, ex.ToString());
            }
        }

        public void dialogShown_cb()
        {
            try
            {
                // The current value decides what is written: "Selected object" sets index 0 and
                // anything else sets index 1. update_cb is then called directly, so the
                // collector's visibility and the export flag follow the value just written.
                if (enumEpSetting.ValueAsString == "Selected object")
                {
                    enumEpSetting.GetProperties().SetEnum("Value", 0);
                    this.update_cb(this.enumEpSetting);
                }
                else
                {
                    enumEpSetting.GetProperties().SetEnum("Value", 1);
                    this.update_cb(this.enumEpSetting);
                }

                // The label is the title built by the string constructor.
                groupEpModle.GetProperties().SetString("Label", m_strTytle);
                 
            }
            catch (Exception ex)
            {
                theUI.NXMessageBox.Show("Block Styler", NXOpen.NXMessageBox.DialogType.Error, ex.ToString());
            }
        }

        public int update_cb(NXOpen.BlockStyler.UIBlock block)
        {
            try
            {
                // Example: choosing "Selected object" shows bodySelect0 and sets m_bExportAllParts
                // to false. Any other entry hides the collector and sets the flag to true.
                if (block == enumEpSetting)
                {
                    if (enumEpSetting.ValueAsString == "Selected object")
                    {
                        bodySelect0.Show = true;
                        m_bExportAllParts = false;
                    }
                    else
                    {
                        bodySelect0.Show = false;
                        m_bExportAllParts = true;
                    }
                    
                }

                if (block == bodySelect0)
                {

                }

                NXOpen.BlockStyler.UIBlock theUIBlock = block;
                if (theUIBlock == enumSystem)
                {

                }

            }
            catch (Exception ex)
            {
                theUI.NXMessageBox.Show("Block Styler", NXOpen.NXMessageBox.DialogType.Error, ex.ToString());
            }
            return 0;
        }

        public int ok_cb()
        {
            int errorCode = 0;
            try
            {
                // Returns 0 on success and 1 when reading the selection throws. A collector that
                // was never found leaves m_tagObj null.
                if (bodySelect0 != null)
                {
                    m_tagObj = bodySelect0.GetSelectedObjects();
                }
                else
                {
                    m_tagObj = null;
                }

            }
            catch (Exception ex)
            {
                errorCode = 1;
                theUI.NXMessageBox.Show("Block Styler", NXOpen.NXMessageBox.DialogType.Error, ex.ToString());
            }

            return errorCode;
        }

        public PropertyList GetBlockProperties(string blockID)
        {
            PropertyList myBlockProperties = null;
            try
            {
                myBlockProperties = theDialog.GetBlockProperties(blockID);
            }
            catch (Exception ex)
            {
                theUI.NXMessageBox.Show("Block Styler", NXOpen.NXMessageBox.DialogType.Error, ex.ToString());
            }
            return myBlockProperties;
        }
    }
}
