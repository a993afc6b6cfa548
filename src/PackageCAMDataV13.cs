/*
 * Drives an NX Block Styler dialog that packages CAM data from the work part into one chosen
 * folder. It writes IGES files for the workpiece, blank and fixture bodies, a tool-group file
 * built through CJDToolListDll, and an NC file made by postprocessing. The constructor loads the
 * dialog layout and registers the callbacks. initialize_cb then resolves each block by ID, and
 * update_cb stores the bodies picked in ModleSelectionDlg into the public arrays and flags. ok_cb
 * runs the exports from those fields and the toggles. Tool export walks the machine-tool view,
 * reads each tool through an NX builder into an AsmTool, maps it onto native structures in
 * SetJDTool and hands them to the library.
 */
namespace BrareTix
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using NXOpen;
    using NXOpen.BlockStyler;
    using NXOpen.CAM;
    using NXOpen.UF;

    /// <summary>
    /// Represents the Block UI Styler application class.
    /// </summary>
    public class PackageCAMDataV13
    {
        /// <summary>
        /// Values below this count as zero when tool shapes are chosen in GetMillToolParam and
        /// SetJDTool. For example, a taper angle of 0.00005 means no taper, while 0.0001 counts as
        /// tapered.
        /// </summary>
        private const double TOOL_DOUBLE_PARAM_PRECISION = 0.0001;
        /// <summary>
        /// Static, so all instances share it. The constructor sets it, ExportIGSModle sets it
        /// again, and the static FindAllToolObj reads it, so an instance must be constructed before
        /// FindAllToolObj is called.
        /// </summary>
        private static Session theSession;
        private static NXOpen.UI theUI;
        private string theDlxFileName;
        /// <summary>
        /// Created from the layout file in the constructor and released in Dispose. Every block
        /// field below stays null until initialize_cb looks it up in this dialog's top block.
        /// </summary>
        private NXOpen.BlockStyler.BlockDialog theDialog;

        #region Block declaration
        /// <summary>
        /// update_cb matches the incoming block against these fields by reference, so a field left
        /// unassigned in initialize_cb never matches.
        /// </summary>
        private NXOpen.BlockStyler.Group group0;// Block type: Group
        private NXOpen.BlockStyler.Enumeration ePathGroup;// Block type: Enumeration
        private NXOpen.BlockStyler.Group group1;// Block type: Group
        private Toggle toggleWorkpiece;// Block type: Toggle
        private NXOpen.BlockStyler.Button btSelectWorkpiece;// Block type: Button
        private NXOpen.BlockStyler.Label labelWorkpiece;// Block type: Label
        private Toggle toggleFixture;// Block type: Toggle
        private NXOpen.BlockStyler.Button btFixture;// Block type: Button
        private NXOpen.BlockStyler.Label labelFixture;// Block type: Label
        private Toggle toggleBlack;// Block type: Toggle
        private NXOpen.BlockStyler.Button btBlack;// Block type: Button
        private NXOpen.BlockStyler.Label labelBlack;// Block type: Label
        private Toggle toggleToolList;// Block type: Toggle
        private Toggle toggleNC;// Block type: Toggle
        private NXOpen.BlockStyler.Group group2;// Block type: Group
        private NXOpen.BlockStyler.FileSelection nativePostFileBrowser;// Block type: File Selection
        private NXOpen.BlockStyler.Group group3;// Block type: Group
        private NXOpen.BlockStyler.FolderSelection nativeFolderBrowserSave;// Block type: file folder selection
        #endregion

        #region public data

        /// <summary>
        /// 工件模型
        /// </summary>
        public TaggedObject[] m_tagWorkpieceModle = null;

        /// <summary>
        /// 毛坯模型
        /// </summary>
        public TaggedObject[] m_tagBlackModle = null;

        /// <summary>
        /// 夹具模型
        /// </summary>
        public TaggedObject[] m_tagFixtureModle = null;

        /// <summary>
        /// 全部导出为工件
        /// </summary>
        public bool m_bExportAllasWps = false;

        /// <summary>
        /// 全部导出为毛坯
        /// </summary>
        public bool m_bExportAllasBlk = false;

        /// <summary>
        /// 全部导出为夹具
        /// </summary>
        public bool m_bExportAllasFxr = false;

        #endregion

        //------------------------------------------------------------------------------
        // Constructor for NX Styler class
        //------------------------------------------------------------------------------
        public PackageCAMDataV13()
        {
            // Any exception while loading the layout or registering callbacks is passed on to the
            // caller, so construction either yields a dialog with all five handlers registered or
            // fails outright.
            try
            {
                theSession = Session.GetSession();
                theUI = NXOpen.UI.GetUI();
                theDlxFileName = "PackageCAMDataV1.3.dlx";
                // initialize_cb depends on this layout containing every block ID it looks up.
                // Changing the layout name changes which IDs must exist.
                theDialog = theUI.CreateDialog(theDlxFileName);
                // Registration of callback functions
                theDialog.AddApplyHandler(new NXOpen.BlockStyler.BlockDialog.Apply(apply_cb));
                theDialog.AddOkHandler(new NXOpen.BlockStyler.BlockDialog.Ok(ok_cb));
                theDialog.AddUpdateHandler(new NXOpen.BlockStyler.BlockDialog.Update(update_cb));
                theDialog.AddInitializeHandler(new NXOpen.BlockStyler.BlockDialog.Initialize(initialize_cb));
                theDialog.AddDialogShownHandler(new NXOpen.BlockStyler.BlockDialog.DialogShown(dialogShown_cb));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        //------------------------------------------------------------------------------
        // The UI Styler Builder calls this function to unload the library
        //------------------------------------------------------------------------------
        public static void UnloadLibrary(string arg)
        {
        }

        //------------------------------------------------------------------------------
        //This method shows the dialog on the screen
        //------------------------------------------------------------------------------
        public NXOpen.UIStyler.DialogResponse Show()
        {
            try
            {
                // Errors from showing the dialog are reported in a message box rather than thrown.
                theDialog.Show();
            }
            catch (Exception ex)
            {
                theUI.NXMessageBox.Show("Block Styler", NXMessageBox.DialogType.Error, ex.ToString());
            }
            // The literal 0 is converted to DialogResponse, so the caller gets the same value
            // whichever way the dialog was closed.
            return 0;
        }

        /// <summary>
        /// Method Description:
        /// </summary>
        /// <remarks>
        /// This method provides a way to dispose of the dialog object.
        /// </remarks>
        public void Dispose()
        {
            // Setting the field to null afterwards makes a second Dispose call do nothing.
            if (theDialog != null)
            {
                theDialog.Dispose();
                theDialog = null;
            }
        }
        //------------------------------------------------------------------------------
        //---------------------Block UI Styler Callback Functions--------------------------
        //------------------------------------------------------------------------------
        /// <summary>
        /// Method Description:    Initialize callback
        /// </summary>
        /// <remarks>
        /// This method is called when a particular NXOpen.BlockStyler.UIBlock instance is 
        /// initialized. This callback gets called once before the 
        /// dialogShown_cb() callback.
        /// </remarks>
        public void initialize_cb()
        {
            try
            {
                // Each lookup casts the found block to the type this code expects. A mismatch
                // throws InvalidCastException, which the catch below reports, and every field
                // after the failing one stays unassigned.
                group0 = (NXOpen.BlockStyler.Group)theDialog.TopBlock.FindBlock("group0");
                ePathGroup = (NXOpen.BlockStyler.Enumeration)theDialog.TopBlock.FindBlock("ePathGroup");
                group1 = (NXOpen.BlockStyler.Group)theDialog.TopBlock.FindBlock("group1");
                toggleWorkpiece = (Toggle)theDialog.TopBlock.FindBlock("toggleWorkpiece");
                btSelectWorkpiece = (NXOpen.BlockStyler.Button)theDialog.TopBlock.FindBlock("btSelectWorkpiece");
                // The layout IDs of the three count labels do not follow the field names: label01
                // is the workpiece label, label02 the fixture label and label0 the blank label.
                labelWorkpiece = (NXOpen.BlockStyler.Label)theDialog.TopBlock.FindBlock("label01");
                toggleFixture = (Toggle)theDialog.TopBlock.FindBlock("toggleFixture");
                btFixture = (NXOpen.BlockStyler.Button)theDialog.TopBlock.FindBlock("btFixture");
                labelFixture = (NXOpen.BlockStyler.Label)theDialog.TopBlock.FindBlock("label02");
                toggleBlack = (Toggle)theDialog.TopBlock.FindBlock("toggleBlack");
                btBlack = (NXOpen.BlockStyler.Button)theDialog.TopBlock.FindBlock("btBlack");
                labelBlack = (NXOpen.BlockStyler.Label)theDialog.TopBlock.FindBlock("label0");
                toggleToolList = (Toggle)theDialog.TopBlock.FindBlock("toggleToolList");
                toggleNC = (Toggle)theDialog.TopBlock.FindBlock("toggleNC");
                group2 = (NXOpen.BlockStyler.Group)theDialog.TopBlock.FindBlock("group2");
                nativePostFileBrowser = (NXOpen.BlockStyler.FileSelection)theDialog.TopBlock.FindBlock("nativePostFileBrowser");
                group3 = (NXOpen.BlockStyler.Group)theDialog.TopBlock.FindBlock("group3");
                nativeFolderBrowserSave = (NXOpen.BlockStyler.FolderSelection)theDialog.TopBlock.FindBlock("nativeFolderBrowserSave");
            }
            catch (Exception ex)
            {
                theUI.NXMessageBox.Show("Block Styler", NXMessageBox.DialogType.Error, ex.ToString());
            }
        }

        /// <summary>
        /// Method Description:    DialogShown callback
        /// </summary>
        /// <remarks>
        /// This callback is executed just before the dialog launch. Thus any value set 
        /// here will take precedence and dialog will be launched showing that value.
        /// </remarks>
        public void dialogShown_cb()
        {
        }

        /// <summary>
        /// Method Description:Apply callback
        /// </summary>
        /// <remarks>
        /// This call back gets called in response to the Apply button. Called when the 
        /// 'Apply' button on the dialog is pressed. When the callback method returns a 
        /// value of 0, the acceptance returns 'false' indicating that the dialog should not be 
        /// terminated, otherwise it returns 'true'.
        /// </remarks>
        /// <returns> Return the Response value </returns>
        public int apply_cb()
        {
            // Apply does no work. ok_cb calls it first and keeps its 0 as the result unless a
            // later export step throws.
            int errorCode = 0;
            return errorCode;
        }
        /// <summary>
        /// Method Description:Update callback
        /// </summary>
        /// <remarks>
        /// This call back gets called in response to any user interaction with the UI that fires
        /// notifications. Called when a user input is provided i.e. when a UI input is changed.
        /// </remarks>
        /// <param name="block">UI Block</param>
        /// <returns> Return the Response value </returns>
        public int update_cb(NXOpen.BlockStyler.UIBlock block)
        {
            try
            {
                // Most branches are empty, so toggle, enumeration and browser changes are not
                // acted on here; ok_cb and the export methods read those blocks' values when OK is
                // pressed.
                if (block == ePathGroup)
                {

                }
                else if (block == toggleWorkpiece)
                {

                }
                else if (block == btSelectWorkpiece)
                {
                    // 工件选择对话框
                    string strTitle = "工件";
                    // ModleSelectionDlg.Show runs before its results are read, so m_tagObj and
                    // m_bExportAllParts reflect what was chosen in it. Only OK replaces the
                    // earlier pick.
                    ModleSelectionDlg dlg = new ModleSelectionDlg(strTitle);
                    if (dlg.Show() != NXOpen.UIStyler.DialogResponse.Ok)
                    {
                        return 0;
                    }
                    // dlg.m_tagObj can be null when nothing was picked. ExportIGSModle later
                    // treats a null array with the export-all flag off as an empty pick and shows
                    // a warning instead of writing that model.
                    m_tagWorkpieceModle = dlg.m_tagObj;
                    m_bExportAllasWps = dlg.m_bExportAllParts;

                    //设置label
                    string strLabel = "";
                    // The label shows ALL when the export-all flag is set, otherwise the number of
                    // picked objects, otherwise 0. For example, three bodies give "3", which
                    // FixSizeString pads to "  3  ".
                    if (this.m_bExportAllasWps)
                    {
                        strLabel = "ALL";
                    }
                    else if (null != m_tagWorkpieceModle)
                    {
                        // For a one-dimensional array, GetLength(0) equals Length, so this is
                        // simply the number of picked objects.
                        strLabel = m_tagWorkpieceModle.GetLength(0).ToString();
                    }
                    else strLabel = "0";
                    strLabel = FixSizeString(strLabel);
                    labelWorkpiece.Label = strLabel;
                }
                else if (block == labelWorkpiece)
                {

                }
                else if (block == toggleFixture)
                {

                }
                else if (block == btFixture)
                {
                    // 夹具选择对话框
                    string strTitle = "夹具";
                    // Same flow as the workpiece button, but the pick goes to m_tagFixtureModle
                    // and m_bExportAllasFxr and the count goes to labelFixture. A cancelled picker
                    // leaves both fields as they were.
                    ModleSelectionDlg dlg = new ModleSelectionDlg(strTitle);
                    if (dlg.Show() != NXOpen.UIStyler.DialogResponse.Ok)
                    {
                        return 0;
                    }
                    m_tagFixtureModle = dlg.m_tagObj;
                    m_bExportAllasFxr = dlg.m_bExportAllParts;

                    //设置label
                    string strLabel = "";
                    if (this.m_bExportAllasFxr)
                    {
                        strLabel = "ALL";
                    }
                    else if (null != m_tagFixtureModle)
                    {
                        strLabel = m_tagFixtureModle.GetLength(0).ToString();
                    }
                    else strLabel = "0";
                    strLabel = FixSizeString(strLabel);
                    labelFixture.Label = strLabel;
                }
                else if (block == labelFixture)
                {

                }
                else if (block == toggleBlack)
                {

                }
                else if (block == btBlack)
                {
                    // 毛坯选择对话框
                    string strTitle = "毛坯";
                    // Same flow again for the blank: the pick is stored in m_tagBlackModle and
                    // m_bExportAllasBlk, and the count is shown on labelBlack.
                    ModleSelectionDlg dlg = new ModleSelectionDlg(strTitle);
                    if (dlg.Show() != NXOpen.UIStyler.DialogResponse.Ok)
                    {
                        return 0;
                    }
                    m_tagBlackModle = dlg.m_tagObj;
                    m_bExportAllasBlk = dlg.m_bExportAllParts;

                    //设置label
                    string strLabel = "";
                    if (this.m_bExportAllasBlk)
                    {
                        strLabel = "ALL";
                    }
                    else if (null != m_tagBlackModle)
                    {
                        strLabel = m_tagBlackModle.GetLength(0).ToString();
                    }
                    else strLabel = "0";
                    strLabel = FixSizeString(strLabel);
                    labelBlack.Label = strLabel;
                }
                else if (block == labelBlack)
                {

                }
                else if (block == toggleToolList)
                {

                }
                else if (block == toggleNC)
                {

                }
                else if (block == nativePostFileBrowser)
                {
                }
                else if (block == nativeFolderBrowserSave)
                {
                }
            }
            catch (Exception ex)
            {
                // An exception from a picker or a label update is shown in a message box, and the
                // callback still returns 0.
                theUI.NXMessageBox.Show("Block Styler", NXMessageBox.DialogType.Error, ex.ToString());
            }
            return 0;
        }
        /// <summary>
        /// Method Description: OK handler
        /// </summary>
        /// <remarks>
        /// This call back gets called in response to either the OK or Submit button.Called when the
        /// 'OK' or 'Submit' button on the dialog is pressed or the panel gets hidden.
        /// When the callback method returns a value of 0, 
        /// the acceptance returns 'false' indicating that the dialog should not be terminated,
        /// otherwise it returns 'true'.
        /// </remarks>
        /// <returns> Return Value </returns>
        public int ok_cb()
        {
            int errorCode = 0;
            try
            {
                // apply_cb runs first and supplies the result. The IGES export follows without any
                // toggle check at this level; the tool-group and NC outputs run only when their
                // toggles are on, in that order.
                errorCode = apply_cb();
                // ExportIGSModle writes only the models whose toggles are on. It shows a warning
                // and skips any toggled model that has no pick and no export-all flag.
                ExportIGSModle();
                if (toggleToolList.Value)
                    OutputToolGroup();
                if (toggleNC.Value)
                    OutputNcFileWithPost();
            }
            catch (Exception ex)
            {
                // An exception from the IGES or tool-group export sets the result to 1 and skips
                // every later step. For example, a failure while writing the workpiece file means
                // no tool list and no NC file are produced.
                errorCode = 1;
                theUI.NXMessageBox.Show("Block Styler", NXMessageBox.DialogType.Error, ex.ToString());
            }
            return errorCode;
        }
        //------------------------------------------------------------------------------
        // Following method retrieves the properties assosiated with specified UI Block
        //------------------------------------------------------------------------------
        public NXOpen.BlockStyler.PropertyList GetBlockProperties(string blockID)
        {
            NXOpen.BlockStyler.PropertyList propertyList = null;
            try
            {
                // Returns null when the lookup throws, after showing the error, so callers must
                // handle a null list.
                propertyList = theDialog.GetBlockProperties(blockID);
            }
            catch (Exception ex)
            {
                theUI.NXMessageBox.Show("Block Styler", NXMessageBox.DialogType.Error, ex.ToString());
            }
            return propertyList;
        }
        //------------------------------------------------------------------------------

        #region 导出备用相关函数
        /// <summary>
        /// 导出工件 夹具 毛坯三个IGS文件
        /// </summary>
        public void ExportIGSModle()
        {
            // The three models go to fixed file names in the same folder, in the order workpiece,
            // blank, fixture. Each goes through the overload below with its own pick and
            // export-all flag, and a model whose toggle is off is skipped even if bodies were
            // picked.
            string sPath = this.nativeFolderBrowserSave.Path.TrimEnd('\\') + "\\";
            //导出工件
            if (this.toggleWorkpiece.Value)
            {
                // The folder path gets its trailing backslash back if it came without one, and
                // the file name is joined to it.
                string workpath = sPath + "工件模型-1.igs";
                ExportIGSModle(workpath, this.m_tagWorkpieceModle, this.m_bExportAllasWps);
            }
            // 导出毛坯
            if (this.toggleBlack.Value)
            {
                string blackPath = sPath + "毛坯模型-2.igs";
                ExportIGSModle(blackPath, this.m_tagBlackModle, this.m_bExportAllasBlk);
            }
            // 导出夹具
            if (this.toggleFixture.Value)
            {
                string fixturePath = sPath + "夹具模型-3.igs";
                ExportIGSModle(fixturePath, this.m_tagFixtureModle, this.m_bExportAllasFxr);
            }
        }

        public void ExportIGSModle(string savePath, TaggedObject[] theTagObjs, bool bExportAll)
        {
            // The IGES creator is destroyed on both exit paths: after Commit, and before the
            // warning for an empty pick.
            theSession = (Session)NXOpen.Session.GetSession();
            NXOpen.IgesCreator igesCreator1;
            igesCreator1 = theSession.DexManager.CreateIgesCreator();
            igesCreator1.ExportModelData = true;
            igesCreator1.ExportDrawings = true;
            igesCreator1.MapTabCylToBSurf = true;
            igesCreator1.BcurveTol = 0.0508;
            igesCreator1.IdenticalPointResolution = 0.001;
            igesCreator1.MaxThreeDMdlSpace = 10000.0;
            igesCreator1.ObjectTypes.Curves = true;
            igesCreator1.ObjectTypes.Surfaces = true;
            igesCreator1.ObjectTypes.Annotations = false;
            igesCreator1.ObjectTypes.Structures = true;
            igesCreator1.ObjectTypes.Solids = true;
            igesCreator1.OutputFile = savePath;
            // The settings file path is UGII_ROOT_DIR with its last five characters cut off, plus
            // iges\igesexport.def. For example, "C:\X\UGII\" (10 characters) becomes "C:\X\" and
            // then "C:\X\iges\igesexport.def". An unset variable gives null and throws at the
            // Length read, and a value shorter than five characters makes Substring throw.
            string pServerDir = System.Environment.GetEnvironmentVariable("UGII_ROOT_DIR");
            string defFilePath = pServerDir;
            int retLength = defFilePath.Length - 5;
            defFilePath = defFilePath.Substring(0, retLength);
            defFilePath = defFilePath + "iges\\igesexport.def";
            igesCreator1.SettingsFile = defFilePath;
            Part mainPart = theSession.Parts.Work;

            // With export-all, the part's own file is named as input and the scope ends as the
            // whole work part. The SelectedObjects assignment just before is overwritten by the
            // WorkPart one.
            if (bExportAll)
            {
                igesCreator1.ExportSelectionBlock.SelectionScope = NXOpen.ObjectSelector.Scope.SelectedObjects;
                string strPath = mainPart.FullPath;
                igesCreator1.InputFile = strPath;
                igesCreator1.ExportSelectionBlock.SelectionScope = NXOpen.ObjectSelector.Scope.WorkPart;
            }
            else if (theTagObjs != null)
            {
                igesCreator1.ExportSelectionBlock.SelectionScope = NXOpen.ObjectSelector.Scope.SelectedObjects;
                int objCount = theTagObjs.Count();
                NXOpen.Body[] theBodys = new NXOpen.Body[objCount];
                for (int i = 0; i < objCount; i++)
                {
                    // Each picked object is cast to Body, so the pick may contain only bodies; any
                    // other object throws InvalidCastException before anything is written. An
                    // empty but non-null array adds no bodies and the export still commits.
                    theBodys[i] = (Body)theTagObjs[i];
                }
                igesCreator1.ExportSelectionBlock.SelectionComp.Add(theBodys);
            }
            else
            {
                // A null pick with export-all off writes no file for this model. An information
                // message is shown and the caller goes on to the next model.
                igesCreator1.Destroy();
                NXOpen.UI tTheUI = NXOpen.UI.GetUI();
                NXOpen.NXMessageBox nXMessageBox1;
                nXMessageBox1 = tTheUI.NXMessageBox;
                nXMessageBox1.Show("Warning", NXOpen.NXMessageBox.DialogType.Information, "模型导出时存在拾取集为空");
                return;
            }

            // Output is referenced to the absolute coordinate system and includes layers 1 to 256.
            // Commit writes the file to savePath, and Destroy then releases the creator.
            igesCreator1.ReferenceType = NXOpen.IgesCreator.CsysrefEnum.AbsoluteCSYS;
            igesCreator1.MaxLineThickness = 2.0;
            igesCreator1.SysDefmaxThreeDMdlSpace = true;
            igesCreator1.SysDefidenticalPointResolution = true;
            igesCreator1.FileSaveFlag = false;
            igesCreator1.LayerMask = "1-256";
            igesCreator1.DrawingList = "";
            igesCreator1.ViewList = "Top,Front,Right,Back,Bottom,Left,Isometric,Trimetric,User Defined";
            igesCreator1.Commit();
            igesCreator1.Destroy();
        }

        #endregion

        #region 导出刀具组文件

        /// <summary>
        /// 输出刀具组文件
        /// </summary>
        public void OutputToolGroup()
        {
            // Collects the tool objects under the machine-tool view and reads their parameters
            // into AsmTool structs. For each tool it then builds four native structures, copies
            // them to unmanaged memory and adds the tool through CJDToolListDll. The file is saved
            // once, after the loop.
            List<CAMObject> toolPath = new List<CAMObject>();
            toolPath = FindAllToolObj();
            List<AsmTool> toolObjList = new List<AsmTool>();
            // GetAsmToolParameters appends to the list it is given and returns that list.
            // toolObjList therefore ends with one AsmTool per found tool in tree order, including
            // tools whose subtype no parameter reader handles.
            toolObjList = GetAsmToolParameters(toolPath, toolObjList);
            // ReSet runs once, before any AddNewMillTool call of this export.
            CJDToolListDll.ReSet();
            foreach (AsmTool NxTool in toolObjList)
            {
                JDNC_TOOLEX JDToolex = new JDNC_TOOLEX();
                // Each structure is passed through its INITIAL_ method before SetJDTool writes
                // into it. Fields that SetJDTool does not touch for a given subtype keep those
                // initial values, for example the geometry of subtypes whose case is empty.
                JDToolex.INITIAL_JDNC_TOOLEX();
                JDNC_HOLDER JDholder = new JDNC_HOLDER();
                JDholder.INITIAL_JDNC_HOLDER();
                JDNC_TOOLPROCPARAMEX JDProcParam = new JDNC_TOOLPROCPARAMEX();
                JDProcParam.INITIAL_JDNC_TOOLPROCPARAMEX();
                JDNC_EXTSHANK JDextshank = new JDNC_EXTSHANK();
                JDextshank.INITIAL_JDNC_EXTSHANK();

                SetJDTool(NxTool, ref JDToolex, ref JDholder, ref JDProcParam, ref JDextshank);


                // Each structure is copied into its own unmanaged block, sized by Marshal.SizeOf.
                // The fDeleteOld argument is false because every block is newly allocated and
                // holds no earlier structure.
                IntPtr ptrToolex = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(JDToolex));
                System.Runtime.InteropServices.Marshal.StructureToPtr(JDToolex, ptrToolex, false);
                IntPtr ptrToolProParEx = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(JDProcParam));
                System.Runtime.InteropServices.Marshal.StructureToPtr(JDProcParam, ptrToolProParEx, false);
                IntPtr ptrHolder = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(JDholder));
                System.Runtime.InteropServices.Marshal.StructureToPtr(JDholder, ptrHolder, false);
                IntPtr ptrShank = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(JDextshank));
                System.Runtime.InteropServices.Marshal.StructureToPtr(JDextshank, ptrShank, false);


                CJDToolListDll.AddNewMillTool(ptrToolex, ptrToolProParEx, ptrHolder);
                // The native library copies the structures, so the blocks are freed after the call.
                System.Runtime.InteropServices.Marshal.FreeHGlobal(ptrToolex);
                System.Runtime.InteropServices.Marshal.FreeHGlobal(ptrToolProParEx);
                System.Runtime.InteropServices.Marshal.FreeHGlobal(ptrHolder);
                System.Runtime.InteropServices.Marshal.FreeHGlobal(ptrShank);
            }


            // 取得输出文件名称
            Session theSession = Session.GetSession();
            // The part's file name without folder or extension is taken from between the last
            // backslash and the last dot; "D:\cam\part1.prt" gives "part1". A path with no dot
            // after its last backslash gives a negative length, and Substring throws.
            Part workPart = theSession.Parts.Work;
            string sPathofPart = workPart.FullPath;
            int positionOfPrevStr = sPathofPart.LastIndexOf('\\');
            int positionOfExtStr = sPathofPart.LastIndexOf('.');
            // 文件名称
            string strFileName = sPathofPart.Substring(positionOfPrevStr + 1, positionOfExtStr - (positionOfPrevStr + 1));
            string sFilePath = "";
            sFilePath = this.nativeFolderBrowserSave.Path.TrimEnd('\\') + "\\";
            // For example, folder "D:\out" or "D:\out\" and part "part1" give
            // "D:\out\ToolListofpart1.toolgroup".
            sFilePath += "ToolListof" + strFileName + ".toolgroup";
            CJDToolListDll.SaveToolGroupFile(sFilePath);
        }

        /// <summary>
        /// Fills the native structures from one AsmTool in a fixed order: IDs, then shape and
        /// lengths by NX subtype, then shank, then holder steps. The structures are passed by ref,
        /// so the caller's copies, which are marshalled afterwards, receive every write.
        /// </summary>
        public void SetJDTool(AsmTool theAsmtool, ref JDNC_TOOLEX JDToolex, ref JDNC_HOLDER JDholder, ref JDNC_TOOLPROCPARAMEX JDProcParam, ref JDNC_EXTSHANK JDextshank)
        {
            //ID
            JDToolex.m_sToolName = theAsmtool.AsmtToolParam.TlName;
            JDToolex.m_nOutID = theAsmtool.AsmtToolParam.TlNumber;
            JDProcParam.m_nToolLghCptID = theAsmtool.AsmtToolParam.TlAdjustRigNumber;
            JDProcParam.m_nToolRdsCptID = theAsmtool.AsmtToolParam.TlCutcomRigNumber;
            // Bits 1 and 2 of the status word are set for every tool. The shank code below adds
            // bit 4, and bit 8 is added when holder steps are copied.
            JDToolex.m_nToolStatus |= 1;
            JDToolex.m_nToolStatus |= 2;

            //刀具
            switch (theAsmtool.AsmtToolParam.NXSubTypes)
            {
                case Tool.Subtypes.SubtypesMill5:
                    //球角铣刀|锥度铣刀
                    if (theAsmtool.AsmtToolParam.TlLowRadius >= TOOL_DOUBLE_PARAM_PRECISION)
                    {
                        if (theAsmtool.AsmtToolParam.TlTaperAngle >= TOOL_DOUBLE_PARAM_PRECISION)
                        {
                            JDToolex.m_nToolType = 5;
                            JDToolex.m_dSideAng = 2 * theAsmtool.AsmtToolParam.TlTaperAngle; //锥形
                            JDToolex.m_dBtmDiam = theAsmtool.AsmtToolParam.TlDiameter;
                            JDToolex.m_dFluteLength = theAsmtool.AsmtToolParam.TlFluteLength;
                            JDToolex.m_dHeight = theAsmtool.AsmtToolParam.TlLength;
                        }
                        else
                        {
                            JDToolex.m_nToolType = 2;
                            JDToolex.m_dTopDiam = theAsmtool.AsmtToolParam.TlDiameter;  //刀具直径
                            JDToolex.m_dHeight = theAsmtool.AsmtToolParam.TlFluteLength;
                        }

                        // The corner radius is written after the inner choice, so types 5 and 2
                        // both carry it.
                        JDToolex.m_dCorRadi = theAsmtool.AsmtToolParam.TlLowRadius;

                    }
                    //锥度铣刀
                    else if (theAsmtool.AsmtToolParam.TlTaperAngle >= TOOL_DOUBLE_PARAM_PRECISION)
                    {
                        JDToolex.m_nToolType = 3;
                        JDToolex.m_dSideAng = 2 * theAsmtool.AsmtToolParam.TlTaperAngle;
                        JDToolex.m_dBtmDiam = theAsmtool.AsmtToolParam.TlDiameter;
                        JDToolex.m_dFluteLength = theAsmtool.AsmtToolParam.TlFluteLength;
                        JDToolex.m_dHeight = theAsmtool.AsmtToolParam.TlLength;

                    }
                    //平底刀
                    else
                    {
                        JDToolex.m_nToolType = 0;
                        JDToolex.m_dTopDiam = theAsmtool.AsmtToolParam.TlDiameter;
                        JDToolex.m_dHeight = theAsmtool.AsmtToolParam.TlFluteLength;
                    }

                    // For these mills, fix length is tool length plus shank length minus holder
                    // offset, and tool length is fix length plus the offset plus 10, so the offset
                    // cancels. For example, length 50, shank 20 and offset 30 give fix length 40
                    // and tool length 80. The shank code below may overwrite both values.
                    JDToolex.m_dLength = theAsmtool.AsmtToolParam.TlLength;
                    JDProcParam.m_dFixLength = theAsmtool.AsmtToolParam.TlLength + theAsmtool.AsmtToolParam.TlShankLength - theAsmtool.asmtHolderParam.dFixedOffset;
                    JDToolex.m_dToolLength = JDProcParam.m_dFixLength + theAsmtool.asmtHolderParam.dFixedOffset + 10;

                    break;
                case Tool.Subtypes.SubtypesMillChamfer:
                    //倒角刀
                    JDToolex.m_nToolType = 7;
                    JDToolex.m_dTopDiam = theAsmtool.AsmtToolParam.TlDiameter;
                    JDToolex.m_dSideAng = 2 * theAsmtool.AsmtToolParam.TlTaperAngle;
                    double dtaperAngleInRadian1 = Math.PI * theAsmtool.AsmtToolParam.TlTaperAngle / 180;   // 弧度制
                    double dTanValue1 = Math.Tan(dtaperAngleInRadian1);
                    double dBottomDia = JDToolex.m_dTopDiam - 2 * theAsmtool.AsmtToolParam.TlChamferLength * dTanValue1;
                    JDToolex.m_dBtmDiam = dBottomDia;
                    JDToolex.m_dHeight = theAsmtool.AsmtToolParam.TlChamferLength;
                    JDToolex.m_dShoulderLen = theAsmtool.AsmtToolParam.TlLength;
                    JDToolex.m_dLength = JDToolex.m_dShoulderLen;
                    JDProcParam.m_dFixLength = theAsmtool.AsmtToolParam.TlLength + theAsmtool.AsmtToolParam.TlShankLength - theAsmtool.asmtHolderParam.dFixedOffset;
                    JDToolex.m_dToolLength = JDProcParam.m_dFixLength + theAsmtool.asmtHolderParam.dFixedOffset + 10;
                    break;
                case Tool.Subtypes.SubtypesMillBall:
                    //锥度铣刀 接圆角距离格式
                    if (theAsmtool.AsmtToolParam.TlTaperAngle >= TOOL_DOUBLE_PARAM_PRECISION)
                    {
                        // A tapered ball mill becomes type 4 with a corner radius of half the
                        // diameter, so diameter 8 gives radius 4. An untapered one becomes type 1,
                        // with the flute length as its height.
                        JDToolex.m_nToolType = 4;
                        JDToolex.m_dSideAng = 2 * theAsmtool.AsmtToolParam.TlTaperAngle; //锥形
                        JDToolex.m_dCorRadi = theAsmtool.AsmtToolParam.TlDiameter / 2;
                        JDToolex.m_dFluteLength = theAsmtool.AsmtToolParam.TlFluteLength;
                        JDToolex.m_dHeight = theAsmtool.AsmtToolParam.TlLength;
                    }
                    //球头刀
                    else
                    {
                        JDToolex.m_nToolType = 1;
                        JDToolex.m_dTopDiam = theAsmtool.AsmtToolParam.TlDiameter;
                        JDToolex.m_dHeight = theAsmtool.AsmtToolParam.TlFluteLength;
                    }

                    JDToolex.m_dLength = theAsmtool.AsmtToolParam.TlLength;
                    JDProcParam.m_dFixLength = theAsmtool.AsmtToolParam.TlLength + theAsmtool.AsmtToolParam.TlShankLength - theAsmtool.asmtHolderParam.dFixedOffset;
                    JDToolex.m_dToolLength = JDProcParam.m_dFixLength + theAsmtool.asmtHolderParam.dFixedOffset + 10;

                    break;
                case Tool.Subtypes.SubtypesMillSpherical:
                    //糖罐铣刀
                    JDToolex.m_nToolType = 15;
                    JDToolex.m_dTopDiam = theAsmtool.AsmtToolParam.TlDiameter;  //1
                    JDToolex.m_dHeight = theAsmtool.AsmtToolParam.TlCandyFluentLength; //刀齿长度？
                    JDToolex.m_dLength = theAsmtool.AsmtToolParam.TlLength; //总长
                    JDProcParam.m_dFixLength = theAsmtool.AsmtToolParam.TlLength + theAsmtool.AsmtToolParam.TlShankLength - theAsmtool.asmtHolderParam.dFixedOffset;    //刀具拉长距离
                    JDToolex.m_dToolLength = JDProcParam.m_dFixLength + theAsmtool.asmtHolderParam.dFixedOffset + 10;  //刀具总长
                    break;
                case Tool.Subtypes.SubtypesDrillStandard:
                case Tool.Subtypes.SubtypesDrillCountersink:
                case Tool.Subtypes.SubtypesDrillSpotDrill:
                    //中心钻
                    JDToolex.m_nToolType = 6;
                    JDToolex.m_dTopDiam = theAsmtool.AsmtToolParam.TlDiameter;  //1
                    JDToolex.m_dSideAng = theAsmtool.AsmtToolParam.TlPointAngle;
                    JDToolex.m_dHeight = theAsmtool.AsmtToolParam.TlFluteLength;    //刀齿长度？

                    // When the flute length is effectively zero, the height is derived from the
                    // point: half the diameter divided by the tangent of half the point angle. For
                    // example, diameter 10 and a 90 degree point give 5 / tan 45 = 5. A point
                    // angle of 0 makes the tangent 0 and the height infinite.
                    if (JDToolex.m_dHeight < TOOL_DOUBLE_PARAM_PRECISION)
                    {
                        //刀尖有问题的情况下，计算刀具切削刃的高度
                        double dAngleInRadian = Math.PI * JDToolex.m_dSideAng / 2 / 180;
                        double dTanValue = Math.Tan(dAngleInRadian);

                        double dCutHeight = JDToolex.m_dTopDiam / 2 / dTanValue;
                        JDToolex.m_dHeight = dCutHeight;
                    }
                    JDToolex.m_dLength = theAsmtool.AsmtToolParam.TlLength; //总长
                    JDProcParam.m_dFixLength = theAsmtool.AsmtToolParam.TlLength + theAsmtool.AsmtToolParam.TlShankLength - theAsmtool.asmtHolderParam.dFixedOffset;    //刀具拉长距离
                    JDToolex.m_dToolLength = JDProcParam.m_dFixLength + theAsmtool.asmtHolderParam.dFixedOffset + 10;  //刀具总长

                    break;
                case Tool.Subtypes.SubtypesDrillTap:
                    //丝锥
                    JDToolex.m_nToolType = 33;
                    JDToolex.m_dTopDiam = theAsmtool.AsmtToolParam.TlDiameter;  //1
                    JDToolex.m_dPitch = theAsmtool.AsmtToolParam.TlPitchHeight;

                    //根据节距高度和总长推测折合出刀齿数
                    double dTeethNum = theAsmtool.AsmtToolParam.TlFluteLength / JDToolex.m_dPitch;
                    JDToolex.m_nTeeth = (int)dTeethNum;

                    // m_nPitchRate is not assigned in this method, so the height uses whatever
                    // value INITIAL_JDNC_TOOLEX left in it.
                    JDToolex.m_dHeight = JDToolex.m_dPitch * JDToolex.m_nPitchRate;        //刀齿长度？
                    JDToolex.m_dLength = theAsmtool.AsmtToolParam.TlLength; //总长
                    JDProcParam.m_dFixLength = theAsmtool.AsmtToolParam.TlLength + theAsmtool.AsmtToolParam.TlShankLength - theAsmtool.asmtHolderParam.dFixedOffset;    //刀具拉长距离
                    JDToolex.m_dToolLength = JDProcParam.m_dFixLength + theAsmtool.asmtHolderParam.dFixedOffset + 10;  //刀具总长
                    break;
                // These subtypes, and any subtype reaching default, leave shape and lengths at
                // their initial values. Only the IDs and status bits above and the shank and
                // holder data below are written for them.
                case Tool.Subtypes.SubtypesMill7:
                    break;
                case Tool.Subtypes.SubtypesMill10:
                    break;
                case Tool.Subtypes.SubtypesDrillCenterBell:
                    break;
                case Tool.Subtypes.SubtypesDrillSpotFace:
                    break;
                case Tool.Subtypes.SubtypesDrillBore:
                    break;
                case Tool.Subtypes.SubtypesDrillReam:
                    break;
                case Tool.Subtypes.SubtypesDrillCounterbore:
                    break;
                default:
                    break;
            }

            //刀柄
            if (theAsmtool.AsmtToolParam.useToolShank)
            {
                // Bits 4 and 1 are set in both branches, so every tool that reaches this point
                // carries bit 4. With a tapered shank, the four shank dimensions come straight
                // from the tool data.
                JDToolex.m_nToolStatus |= 4;
                JDToolex.m_nToolStatus |= 1;
                JDToolex.m_dShankBtmDiam = theAsmtool.AsmtToolParam.TlShankBotmDiameter;     //柄底部直径
                JDToolex.m_dShankConeLen = theAsmtool.AsmtToolParam.TlShankTaperLength;
                JDToolex.m_dShankHeight = theAsmtool.AsmtToolParam.TlShankLength;   //高度
                JDToolex.m_dShankTopDiam = theAsmtool.AsmtToolParam.TlShankDiameter; //上直径
            }
            else
            {
                // Without a tapered shank, the shank height is zero and the top diameter copies
                // the bottom. Fix and tool lengths are recomputed without shank length, replacing
                // the switch's values even for subtypes whose case set none. For example, length
                // 50 and offset 0 give fix length 50 and tool length 60.
                JDToolex.m_nToolStatus |= 4;
                JDToolex.m_nToolStatus |= 1;
                JDToolex.m_dShankHeight = 0.0;
                JDToolex.m_dShankBtmDiam = theAsmtool.AsmtToolParam.TlShankBotmDiameter;     //柄底部直径
                JDToolex.m_dShankTopDiam = JDToolex.m_dShankBtmDiam;
                JDProcParam.m_dFixLength = theAsmtool.AsmtToolParam.TlLength - theAsmtool.asmtHolderParam.dFixedOffset;    //刀具拉长距离
                JDToolex.m_dToolLength = JDProcParam.m_dFixLength + theAsmtool.asmtHolderParam.dFixedOffset + 10;  //刀具总长
            }

            //刀柄节点
            JDholder.m_nLevelNum = theAsmtool.asmtHolderParam.stepParamlist.Count;
            // More than 10 holder steps shows a message and returns before any step is copied. The
            // caller still marshals and adds the tool, with the level count set but no step data
            // and no bit 8. Zero steps leaves the holder at its initial values.
            if (JDholder.m_nLevelNum > 10)
            {
                UI tTheUI = UI.GetUI();
                NXMessageBox nXMessageBox1 = tTheUI.NXMessageBox;
                nXMessageBox1.Show("Error", NXMessageBox.DialogType.Information, "刀柄级数超出预定数量");
                return;
            }
            else if (JDholder.m_nLevelNum > 0)
            {
                JDToolex.m_nToolStatus |= 8;
                // Steps are copied in list order, which is the holder's section index order from
                // the parameter readers. Each step fills the diameter and height arrays at the
                // same index.
                int i = 0;
                foreach (ToolHolderStepParam item in theAsmtool.asmtHolderParam.stepParamlist)
                {
                    JDholder.m_dBtmDiam[i] = item.dBottomDiam;
                    JDholder.m_dTopDiam[i] = item.dTopDiam;
                    JDholder.m_dHeight[i] = item.dHeight;
                    i++;
                }
            }
        }

        /// <summary>
        /// 获取nx内的刀具参数
        /// </summary>
        /// <param name="camToolObjList"></param>
        /// <param name="asmToolParamList"></param>
        /// <returns></returns>
        public List<AsmTool> GetAsmToolParameters(List<CAMObject> camToolObjList, List<AsmTool> asmToolParamList)
        {
            // Builds one AsmTool per CAM object in list order and appends it to asmToolParamList,
            // which is also returned. Each object is cast to Tool, so a non-tool entry throws
            // InvalidCastException.
            Session theSession = Session.GetSession();
            Part workPart = theSession.Parts.Work;
            foreach (CAMObject toolObj in camToolObjList)
            {
                Tool nxTool = (Tool)toolObj;
                Tool.Types types;
                Tool.Subtypes subTypes;
                nxTool.GetTypeAndSubtype(out types, out subTypes);
                // A type other than drill or mill only triggers a message. The tool is still
                // converted and added, with parameters left at their defaults unless its subtype
                // matches a case below.
                if (!(types == Tool.Types.TypesDrill || types == Tool.Types.TypesMill))
                {
                    UI tTheUI = UI.GetUI();
                    NXMessageBox nXMessageBox1 = tTheUI.NXMessageBox;
                    nXMessageBox1.Show("Error", NXMessageBox.DialogType.Information, "不支持的刀具类型！");
                }
                AsmTool theAsmTool = new AsmTool();
                // The holder step list starts empty so that SetJDTool can read its Count for
                // subtypes that no parameter reader fills.
                theAsmTool.asmtHolderParam.stepParamlist = new List<ToolHolderStepParam>();
                theAsmTool.AsmtToolParam.NXType = types;
                theAsmTool.AsmtToolParam.NXSubTypes = subTypes;
                theAsmTool.AsmtToolParam.TlName = toolObj.Name;
                theAsmTool.AsmtToolParam.TlType = types.ToString();
                theAsmTool.AsmtToolParam.TlSubType = subTypes.ToString();

                // Each reader gets a new NX builder for the tool, and the builder is destroyed
                // right after reading. DrillCore, the four listed drill subtypes and unlisted
                // subtypes get no reader, so those tools keep only name, type and subtype.
                switch (subTypes)
                {
                    case Tool.Subtypes.SubtypesMill5:
                    case Tool.Subtypes.SubtypesMill7:
                    case Tool.Subtypes.SubtypesMill10:
                    case Tool.Subtypes.SubtypesMillBall:
                    case Tool.Subtypes.SubtypesMillChamfer:
                    case Tool.Subtypes.SubtypesMillSpherical:
                        MillToolBuilder nxMillTool = workPart.CAMSetup.CAMGroupCollection.CreateMillToolBuilder(toolObj);
                        GetMillToolParam(nxMillTool, ref theAsmTool);
                        nxMillTool.Destroy();
                        break;
                    case Tool.Subtypes.SubtypesDrillBore:         //镗刀
                        DrillBoreToolBuilder nxBoreTool = workPart.CAMSetup.CAMGroupCollection.CreateDrillBoreToolBuilder(toolObj);
                        GetBoreToolParam(nxBoreTool, ref theAsmTool);
                        nxBoreTool.Destroy();
                        break;
                    case Tool.Subtypes.SubtypesDrillCore:        //麻花钻
                        DrillCoreToolBuilder nxDrillCoreTool = workPart.CAMSetup.CAMGroupCollection.CreateDrillCoreToolBuilder(toolObj);
                        nxDrillCoreTool.Destroy();
                        break;
                    case Tool.Subtypes.SubtypesDrillTap:          //丝锥
                        DrillTapToolBuilder nxTapTool = workPart.CAMSetup.CAMGroupCollection.CreateDrillTapToolBuilder(toolObj);
                        GetTapeToolParam(nxTapTool, ref theAsmTool);
                        nxTapTool.Destroy();
                        break;
                    case Tool.Subtypes.SubtypesDrillStandard:     //钻头
                    case Tool.Subtypes.SubtypesDrillCountersink:  //锪钻
                    case Tool.Subtypes.SubtypesDrillSpotDrill:    //中心钻
                        DrillStdToolBuilder nxDrillStdTool = workPart.CAMSetup.CAMGroupCollection.CreateDrillStdToolBuilder(toolObj);
                        GetDrillStdToolParam(nxDrillStdTool, ref theAsmTool);
                        nxDrillStdTool.Destroy();
                        break;
                    case Tool.Subtypes.SubtypesDrillCenterBell:
                    case Tool.Subtypes.SubtypesDrillSpotFace:
                    case Tool.Subtypes.SubtypesDrillReam:
                    case Tool.Subtypes.SubtypesDrillCounterbore:
                        break;
                    default:
                        break;
                }
                asmToolParamList.Add(theAsmTool);
            }

            return asmToolParamList;
        }

        /// <summary>
        /// 获取铣刀类型数据
        /// </summary>
        /// <param name="millToolBuilder"></param>
        /// <param name="asmTool"></param>
        public void GetMillToolParam(MillToolBuilder millToolBuilder, ref AsmTool asmTool)
        {
            //刀具
            asmTool.AsmtToolParam.TlLibraryNum = millToolBuilder.TlLibref;
            // Each value is read through the builder's inheritable int or double sub-builders.
            // This reader stores the length and cutter compensation registers separately, while
            // the drill and tap readers copy the adjust register into both.
            InheritableIntBuilder intB = millToolBuilder.TlNumberBuilder;
            asmTool.AsmtToolParam.TlNumber = intB.Value;
            intB = (InheritableIntBuilder)millToolBuilder.TlAdjRegBuilder;//刀长
            asmTool.AsmtToolParam.TlAdjustRigNumber = intB.Value;
            intB = (InheritableIntBuilder)millToolBuilder.TlCutcomRegBuilder;   //刀补号
            asmTool.AsmtToolParam.TlCutcomRigNumber = intB.Value;
            intB = (InheritableIntBuilder)millToolBuilder.TlNumFlutesBuilder;    //刀齿数
            asmTool.AsmtToolParam.TlFluteNumber = intB.Value;
            InheritableDoubleBuilder doubleB = (InheritableDoubleBuilder)millToolBuilder.TlDiameterBuilder; //直径
            asmTool.AsmtToolParam.TlDiameter = doubleB.Value;
            doubleB = millToolBuilder.TlCor1RadBuilder;     //R角
            asmTool.AsmtToolParam.TlLowRadius = doubleB.Value;
            doubleB = (InheritableDoubleBuilder)millToolBuilder.TlTaperAngBuilder; //锥角
            asmTool.AsmtToolParam.TlTaperAngle = doubleB.Value;
            doubleB = millToolBuilder.TlTipAngBuilder;      //刀尖角（糖罐铣刀）
            asmTool.AsmtToolParam.TlTipAngle = doubleB.Value;
            doubleB = (InheritableDoubleBuilder)millToolBuilder.TlHeightBuilder;   //长度
            asmTool.AsmtToolParam.TlLength = doubleB.Value;
            doubleB = (InheritableDoubleBuilder)millToolBuilder.TlFluteLnBuilder;  //刀齿长度
            asmTool.AsmtToolParam.TlFluteLength = doubleB.Value;
            doubleB = millToolBuilder.ChamferLengthBuilder;   //倒角铣刀 长度
            asmTool.AsmtToolParam.TlChamferLength = doubleB.Value;
            //糖罐铣刀参数
            doubleB = (InheritableDoubleBuilder)millToolBuilder.TlShankDiaBuilder;     //柄直径（糖罐铣刀的颈处直径）
            asmTool.AsmtToolParam.TlCandyNeckDiameter = doubleB.Value;
            // The spherical-mill flute length is one leg of a right triangle whose hypotenuse is
            // the tool diameter and whose other leg is the neck diameter. For example, diameter 10
            // and neck 6 give sqrt(100 - 36) = 8. It is computed for every mill read here, and a
            // neck wider than the diameter gives NaN from Math.Sqrt.
            double candyFluentHeight = Math.Sqrt(asmTool.AsmtToolParam.TlDiameter * asmTool.AsmtToolParam.TlDiameter - asmTool.AsmtToolParam.TlCandyNeckDiameter * asmTool.AsmtToolParam.TlCandyNeckDiameter);
            asmTool.AsmtToolParam.TlCandyFluentLength = candyFluentHeight;

            //刀柄上直径，底直径，长度，锥部长度
            asmTool.AsmtToolParam.useToolShank = millToolBuilder.UseTaperedShank;
            doubleB = (InheritableDoubleBuilder)millToolBuilder.TaperedShankDiameterBuilder;     //柄直径 
            asmTool.AsmtToolParam.TlShankDiameter = doubleB.Value;
            if (asmTool.AsmtToolParam.useToolShank)
            {
                doubleB = (InheritableDoubleBuilder)millToolBuilder.TaperedShankLengthBuilder;     //柄长度 
                asmTool.AsmtToolParam.TlShankLength = doubleB.Value;
                doubleB = (InheritableDoubleBuilder)millToolBuilder.TaperedShankTaperLengthBuilder;     //柄锥长度
                asmTool.AsmtToolParam.TlShankTaperLength = doubleB.Value;
            }
            else
            {
                asmTool.AsmtToolParam.TlShankLength = 0.0;
                asmTool.AsmtToolParam.TlShankTaperLength = 0.0;
            }

            double shankBtmDiameter;
            //根据倒角长度和角度再反推底直径
            if (asmTool.AsmtToolParam.TlTaperAngle >= TOOL_DOUBLE_PARAM_PRECISION)
            {
                double dAngleInRadian = Math.PI * asmTool.AsmtToolParam.TlTaperAngle / 180;
                double dTanInRadian = Math.Tan(dAngleInRadian);
                double dCosInRadian = Math.Cos(dAngleInRadian);
                double dSinInRadian = Math.Sin(dAngleInRadian);

                //计算刀杆锥度部分长度
                if (asmTool.AsmtToolParam.NXSubTypes == Tool.Subtypes.SubtypesMillBall) //锥度铣刀 接圆角距离格式
                {
                    // For the ball subtype the diameter term is left out, so only the length,
                    // radius and angle terms make up the result.
                    shankBtmDiameter = 2 * (asmTool.AsmtToolParam.TlLength - asmTool.AsmtToolParam.TlLowRadius * (1 - dSinInRadian)) * dTanInRadian + 2 * asmTool.AsmtToolParam.TlLowRadius * dCosInRadian;
                    // Scaling by 10000, applying Math.Floor and scaling back truncates at the
                    // fourth decimal, so 12.34567 becomes 12.3456, not 12.3457.
                    shankBtmDiameter = Math.Floor(shankBtmDiameter * 10000) / 10000;
                }
                else
                {
                    shankBtmDiameter = asmTool.AsmtToolParam.TlDiameter + 2 * (asmTool.AsmtToolParam.TlLength - asmTool.AsmtToolParam.TlLowRadius * (1 - dSinInRadian)) * dTanInRadian + 2 * asmTool.AsmtToolParam.TlLowRadius * dCosInRadian;
                    shankBtmDiameter = Math.Floor(shankBtmDiameter * 10000) / 10000;
                }
                asmTool.AsmtToolParam.TlShankBotmDiameter = shankBtmDiameter;
            }
            else
            {
                asmTool.AsmtToolParam.TlShankBotmDiameter = asmTool.AsmtToolParam.TlDiameter;
            }

            //刀柄
            List<ToolHolderStepParam> stepParamlist = new List<ToolHolderStepParam>();
            asmTool.asmtHolderParam.HdLibraryNum = millToolBuilder.HolderLibraryReference;
            HolderSectionBuilder nxHolder = millToolBuilder.HolderSectionBuilder;
            InheritableDoubleBuilder offset = nxHolder.TlHolderOffsetBuilder;
            // Of the four readers, only this mill reader reads the holder offset. Drill, bore and
            // tap tools keep 0 from the new AsmTool, so their fix length in SetJDTool adds no
            // offset.
            asmTool.asmtHolderParam.dFixedOffset = offset.Value;

            int nSetNum = nxHolder.NumberOfSections;
            for (int i = 0; i < nSetNum; i++)
            {
                // Each holder section is read by index into a new step holding its index,
                // diameters, height, taper angle and corner radius. The finished list replaces the
                // empty one set in GetAsmToolParameters.
                NXObject stepSet = nxHolder.GetSection(i);
                ToolHolderStepParam stepTool = new ToolHolderStepParam();
                stepTool.nStepIndex = i;

                nxHolder.GetAllParameters(stepSet, out stepTool.dBottomDiam, out stepTool.dHeight, out stepTool.dTaperAngle, out stepTool.dTopDiam, out stepTool.dCornerRadius);
                stepParamlist.Add(stepTool);
            }

            asmTool.asmtHolderParam.stepParamlist = stepParamlist;
        }

        /// <summary>
        /// 获取钻头刀具类型数据
        /// </summary>
        /// <param name="drillStdToolBuilder"></param>
        /// <param name="asmTool"></param>
        public void GetDrillStdToolParam(DrillStdToolBuilder drillStdToolBuilder, ref AsmTool asmTool)
        {
            //刀具
            asmTool.AsmtToolParam.TlLibraryNum = drillStdToolBuilder.TlLibref;
            InheritableIntBuilder intB = drillStdToolBuilder.TlNumberBuilder;
            asmTool.AsmtToolParam.TlNumber = intB.Value;
            intB = (InheritableIntBuilder)drillStdToolBuilder.TlAdjRegBuilder;
            // The adjust register value is copied into both register fields, so a drill with
            // adjust register 3 reports 3 for length and for cutter compensation.
            asmTool.AsmtToolParam.TlAdjustRigNumber = intB.Value;
            asmTool.AsmtToolParam.TlCutcomRigNumber = intB.Value;
            intB = (InheritableIntBuilder)drillStdToolBuilder.TlNumFlutesBuilder;
            asmTool.AsmtToolParam.TlFluteNumber = intB.Value;
            InheritableDoubleBuilder doubleB = (InheritableDoubleBuilder)drillStdToolBuilder.TlDiameterBuilder; //直径
            asmTool.AsmtToolParam.TlDiameter = doubleB.Value;
            doubleB = drillStdToolBuilder.TlTipDiameterBuilder;     // 中心孔锥底直径
            asmTool.AsmtToolParam.TlCounterBtmDiameter = doubleB.Value;
            doubleB = drillStdToolBuilder.TlPointAngBuilder;        //刀尖角
            asmTool.AsmtToolParam.TlPointAngle = doubleB.Value;
            doubleB = (InheritableDoubleBuilder)drillStdToolBuilder.TlHeightBuilder;   //长度
            asmTool.AsmtToolParam.TlLength = doubleB.Value;
            doubleB = drillStdToolBuilder.TlCor1RadBuilder;     //R角
            asmTool.AsmtToolParam.TlCornerRadius = doubleB.Value;
            doubleB = (InheritableDoubleBuilder)drillStdToolBuilder.TlFluteLnBuilder;  //刀齿长度
            asmTool.AsmtToolParam.TlFluteLength = doubleB.Value;

            // All three shank values are read regardless of UseTaperedShank. SetJDTool decides
            // from useToolShank whether they are used.
            asmTool.AsmtToolParam.useToolShank = drillStdToolBuilder.UseTaperedShank;
            doubleB = (InheritableDoubleBuilder)drillStdToolBuilder.TaperedShankDiameterBuilder;     //柄直径 
            asmTool.AsmtToolParam.TlShankDiameter = doubleB.Value;
            doubleB = (InheritableDoubleBuilder)drillStdToolBuilder.TaperedShankLengthBuilder;     //柄长度 
            asmTool.AsmtToolParam.TlShankLength = doubleB.Value;
            doubleB = (InheritableDoubleBuilder)drillStdToolBuilder.TaperedShankTaperLengthBuilder;     //柄锥长度
            asmTool.AsmtToolParam.TlShankTaperLength = doubleB.Value;

            // Drill tools take the tool diameter as the shank bottom diameter, with no taper
            // calculation.
            asmTool.AsmtToolParam.TlShankBotmDiameter = asmTool.AsmtToolParam.TlDiameter;
            List<ToolHolderStepParam> stepParamlist = new List<ToolHolderStepParam>();
            asmTool.asmtHolderParam.HdLibraryNum = drillStdToolBuilder.HolderLibraryReference;
            HolderSectionBuilder nxHolder = drillStdToolBuilder.HolderSectionBuilder;
            int nSetNum = nxHolder.NumberOfSections;
            for (int i = 0; i < nSetNum; i++)
            {
                NXObject stepSet = nxHolder.GetSection(i);
                ToolHolderStepParam stepTool = new ToolHolderStepParam();
                stepTool.nStepIndex = i;
                nxHolder.GetAllParameters(stepSet, out stepTool.dBottomDiam, out stepTool.dHeight,
                    out stepTool.dTaperAngle, out stepTool.dTopDiam, out stepTool.dCornerRadius);
                stepParamlist.Add(stepTool);
            }
            asmTool.asmtHolderParam.stepParamlist = stepParamlist;
        }

        /// <summary>
        /// 获取镗刀类型数据
        /// </summary>
        /// <param name="boringToolBuilder"></param>
        /// <param name="asmTool"></param>
        public void GetBoreToolParam(DrillBoreToolBuilder boringToolBuilder, ref AsmTool asmTool)
        {
            //刀具
            asmTool.AsmtToolParam.TlLibraryNum = boringToolBuilder.TlLibref;
            InheritableIntBuilder intB = boringToolBuilder.TlNumberBuilder;
            asmTool.AsmtToolParam.TlNumber = intB.Value;
            intB = (InheritableIntBuilder)boringToolBuilder.TlAdjRegBuilder;
            // Only the number, adjust register, diameter, length, corner radius and shank values
            // are read from the bore builder. The other fields keep the zero defaults of the new
            // AsmTool.
            asmTool.AsmtToolParam.TlAdjustRigNumber = intB.Value;

            InheritableDoubleBuilder doubleB = (InheritableDoubleBuilder)boringToolBuilder.TlDiameterBuilder; //直径
            asmTool.AsmtToolParam.TlDiameter = doubleB.Value;

            doubleB = (InheritableDoubleBuilder)boringToolBuilder.TlHeightBuilder;   //长度
            asmTool.AsmtToolParam.TlLength = doubleB.Value;
            doubleB = boringToolBuilder.TlCor1RadBuilder;     //R角
            asmTool.AsmtToolParam.TlCornerRadius = doubleB.Value;
            asmTool.AsmtToolParam.useToolShank = boringToolBuilder.UseTaperedShank;
            doubleB = (InheritableDoubleBuilder)boringToolBuilder.TaperedShankDiameterBuilder;     //柄直径 
            asmTool.AsmtToolParam.TlShankDiameter = doubleB.Value;
            doubleB = (InheritableDoubleBuilder)boringToolBuilder.TaperedShankLengthBuilder;     //柄长度 
            asmTool.AsmtToolParam.TlShankLength = doubleB.Value;
            doubleB = (InheritableDoubleBuilder)boringToolBuilder.TaperedShankTaperLengthBuilder;     //柄锥长度
            asmTool.AsmtToolParam.TlShankTaperLength = doubleB.Value;

            //根据镗刀长度和角度再反推底直径
            if (asmTool.AsmtToolParam.TlTaperAngle >= 0.00001)
            {
                double dAngleInRadian = Math.PI * asmTool.AsmtToolParam.TlTaperAngle / 180;
                // The bottom diameter grows by twice the length times the tangent of the angle.
                // For example, diameter 20, length 40 and 2 degrees give about 20 + 2.794 =
                // 22.794.
                asmTool.AsmtToolParam.TlShankBotmDiameter = asmTool.AsmtToolParam.TlDiameter + 2 * asmTool.AsmtToolParam.TlLength * Math.Tan(dAngleInRadian);
            }
            else
            {
                asmTool.AsmtToolParam.TlShankBotmDiameter = asmTool.AsmtToolParam.TlDiameter;
            }

            //刀柄
            List<ToolHolderStepParam> stepParamlist = new List<ToolHolderStepParam>();
            asmTool.asmtHolderParam.HdLibraryNum = boringToolBuilder.HolderLibraryReference;
            HolderSectionBuilder nxHolder = boringToolBuilder.HolderSectionBuilder;
            int nSetNum = nxHolder.NumberOfSections;
            for (int i = 0; i < nSetNum; i++)
            {
                NXObject stepSet = nxHolder.GetSection(i);
                ToolHolderStepParam stepTool = new ToolHolderStepParam();
                stepTool.nStepIndex = i;
                nxHolder.GetAllParameters(stepSet, out stepTool.dBottomDiam, out stepTool.dHeight,
                    out stepTool.dTaperAngle, out stepTool.dTopDiam, out stepTool.dCornerRadius);

                stepParamlist.Add(stepTool);
            }

            asmTool.asmtHolderParam.stepParamlist = stepParamlist;
        }

        /// <summary>
        /// 获取丝锥类型工具数据
        /// </summary>
        /// <param name="tapeToolBuilder"></param>
        /// <param name="asmTool"></param>
        public void GetTapeToolParam(DrillTapToolBuilder tapeToolBuilder, ref AsmTool asmTool)
        {
            //刀具
            asmTool.AsmtToolParam.TlLibraryNum = tapeToolBuilder.TlLibref;
            InheritableIntBuilder intB = tapeToolBuilder.TlNumberBuilder;
            asmTool.AsmtToolParam.TlNumber = intB.Value;
            intB = (InheritableIntBuilder)tapeToolBuilder.TlAdjRegBuilder;
            asmTool.AsmtToolParam.TlAdjustRigNumber = intB.Value;
            // As in the drill reader, the adjust register value is copied into both register
            // fields.
            asmTool.AsmtToolParam.TlCutcomRigNumber = intB.Value;
            intB = (InheritableIntBuilder)tapeToolBuilder.TlNumFlutesBuilder;
            asmTool.AsmtToolParam.TlFluteNumber = intB.Value;

            InheritableDoubleBuilder doubleB = (InheritableDoubleBuilder)tapeToolBuilder.TlDiameterBuilder; //直径
            asmTool.AsmtToolParam.TlDiameter = doubleB.Value;
            doubleB = (InheritableDoubleBuilder)tapeToolBuilder.TlTaperAngBuilder; //锥角
            asmTool.AsmtToolParam.TlTaperAngle = doubleB.Value;
            doubleB = (InheritableDoubleBuilder)tapeToolBuilder.TlHeightBuilder;   //长度
            asmTool.AsmtToolParam.TlLength = doubleB.Value;
            doubleB = (InheritableDoubleBuilder)tapeToolBuilder.TlFluteLnBuilder;  //刀齿长度
            asmTool.AsmtToolParam.TlFluteLength = doubleB.Value;
            doubleB = tapeToolBuilder.TlPitchBuilder;  //螺距
            // The pitch read here becomes m_dPitch in SetJDTool, where it divides the flute length
            // to give the tooth count.
            asmTool.AsmtToolParam.TlPitchHeight = doubleB.Value;
            doubleB = tapeToolBuilder.TlTipDiameterBuilder;  // 刀尖直径
            asmTool.AsmtToolParam.TlTipDiameter = doubleB.Value;
            doubleB = (InheritableDoubleBuilder)tapeToolBuilder.TlShankDiaBuilder;  // 颈部直径
            asmTool.AsmtToolParam.TlNeckDiameter = doubleB.Value;

            asmTool.AsmtToolParam.useToolShank = tapeToolBuilder.UseTaperedShank;
            doubleB = (InheritableDoubleBuilder)tapeToolBuilder.TaperedShankDiameterBuilder;     //柄直径 
            asmTool.AsmtToolParam.TlShankDiameter = doubleB.Value;
            doubleB = (InheritableDoubleBuilder)tapeToolBuilder.TaperedShankLengthBuilder;     //柄长度 
            asmTool.AsmtToolParam.TlShankLength = doubleB.Value;
            doubleB = (InheritableDoubleBuilder)tapeToolBuilder.TaperedShankTaperLengthBuilder;     //柄锥长度
            asmTool.AsmtToolParam.TlShankTaperLength = doubleB.Value;

            // The tap's shank bottom diameter is its neck diameter, not the tool diameter used by
            // drills and untapered mills.
            asmTool.AsmtToolParam.TlShankBotmDiameter = asmTool.AsmtToolParam.TlNeckDiameter;

            List<ToolHolderStepParam> stepParamlist = new List<ToolHolderStepParam>();
            asmTool.asmtHolderParam.HdLibraryNum = tapeToolBuilder.HolderLibraryReference;
            HolderSectionBuilder nxHolder = tapeToolBuilder.HolderSectionBuilder;
            int nSetNum = nxHolder.NumberOfSections;
            for (int i = 0; i < nSetNum; i++)
            {
                NXObject stepSet = nxHolder.GetSection(i);
                ToolHolderStepParam stepTool = new ToolHolderStepParam();
                stepTool.nStepIndex = i;
                nxHolder.GetAllParameters(stepSet, out stepTool.dBottomDiam, out stepTool.dHeight,
                    out stepTool.dTaperAngle, out stepTool.dTopDiam, out stepTool.dCornerRadius);
                stepParamlist.Add(stepTool);
            }

            asmTool.asmtHolderParam.stepParamlist = stepParamlist;
        }

        public static List<CAMObject> FindAllToolObj()
        {
            // Starts at the root of the work part's machine-tool view and collects tools
            // depth-first into one list. It reads the static session, so it relies on the
            // constructor having run.
            Part mainPart = theSession.Parts.Work;
            List<CAMObject> camToolObjList = new List<CAMObject>();
            CAMSetup camSetup = mainPart.CAMSetup;

            NCGroup NCGroupParent = camSetup.GetRoot(CAMSetup.View.MachineTool);

            return GetToolObjFromTree(NCGroupParent, camToolObjList);
        }

        private static List<CAMObject> GetToolObjFromTree(NCGroup ncGroup, List<CAMObject> listPath)
        {
            // Tools inside child groups, such as pockets or carriers, are collected from them in
            // tree order.
            CAMObject[] proGroupArry = ncGroup.GetMembers();
            foreach (CAMObject proObj in proGroupArry)
            {
                // A member counts as a tool only when its runtime type name is exactly
                // NXOpen.CAM.Tool. Members that are neither tools nor groups are skipped, and the
                // same list is passed down so every level appends to it.
                if (proObj.GetType().FullName == "NXOpen.CAM.Tool")
                    listPath.Add(proObj);
                else if (proObj is NCGroup)
                    GetToolObjFromTree((NCGroup)proObj, listPath);
            }

            return listPath;
        }

        #endregion

        #region 导出NC文件

        /// <summary>
        /// 输出NC文件
        /// </summary>
        public void OutputNcFileWithPost()
        {
            try
            {
                // Decides what to post, registers the post, then postprocesses into a .NC file
                // named after the part. Each early return or caught exception ends only the NC
                // export; the IGES and tool-group outputs already written are unaffected.
                Session theSession = Session.GetSession();
                UFSession ufsession = UFSession.GetUFSession();
                Part workPart = theSession.Parts.Work;
                string sPathofPart = workPart.FullPath;
                int positionOfPrevStr = sPathofPart.LastIndexOf('\\');
                int positionOfExtStr = sPathofPart.LastIndexOf('.');
                // 文件名称
                string strFileName = sPathofPart.Substring(positionOfPrevStr + 1, positionOfExtStr - (positionOfPrevStr + 1));

                // The NC file is named after the part in the chosen folder. For example, "D:\out"
                // or "D:\out\" and "part1" give "D:\out\part1.NC".
                string sOutputPathDefault = nativeFolderBrowserSave.Path.TrimEnd('\\') + "\\" + strFileName + ".NC";

                CAMObject[] Objects = new CAMObject[1];

                NCGroup NCGroup1 = null;
                // When the enumeration's selected text equals the fixed text compared here, the
                // root group of the program-order view is posted. Any other choice posts the node
                // selected in the navigator.
                if (ePathGroup.ValueAsString == "导出全部路径")
                {
                    NCGroup1 = (NCGroup)workPart.CAMSetup.GetRoot(CAMSetup.View.ProgramOrder);

                    Objects[0] = NCGroup1;

                }
                else
                {
                    Tag[] selTags = null;
                    int selCount;
                    // 在程序树窗口
                    UFUiOnt pUiOnt = ufsession.UiOnt;
                    // Exactly one selected node is accepted; none, or more than one, shows a
                    // message and returns. For a single node, its name and type decide the lookup:
                    // a group is found by name in the group collection, an operation in the
                    // operation collection, and other types are refused.
                    pUiOnt.AskSelectedNodes(out selCount, out selTags);
                    if (selCount <= 0)
                    {
                        MessageBox.Show("没有选中的路径或路径组");
                        return;
                    }
                    else if (selCount == 1)
                    {
                        UFObj pUfObj = ufsession.Obj;
                        string strSelName;
                        int type;
                        int subType;
                        pUfObj.AskName(selTags[0], out strSelName);
                        pUfObj.AskTypeAndSubtype(selTags[0], out type, out subType);
                        if (type == 121)
                        {   //121（NCGroup）：为了防止选中几何组时计算造成系统宕机	
                            NCGroup1 = workPart.CAMSetup.CAMGroupCollection.FindObject(strSelName);
                            Objects[0] = NCGroup1;
                        }
                        else if (type == 100) //100（路径）
                        {
                            Objects[0] = (CAMObject)workPart.CAMSetup.CAMOperationCollection.FindObject(strSelName);
                        }
                        else
                        {
                            MessageBox.Show("程序树中选择了未知类型的对象，仅支持在程序视图下选择单条路径或路径组");
                            return;
                        }
                    }
                    else
                    {
                        MessageBox.Show("只有选择单条路径或单个路径组才能输出");
                        return;
                    }
                }

                // ConfigPostFile registers the browsed post in the template before postprocessing.
                // The post name passed on is that file's name without folder or extension, so
                // "D:\posts\m3.pui" gives "m3".
                string sOutputPath = nativePostFileBrowser.Path;
                ConfigPostFile(sOutputPath);

                string strOutputFile = sOutputPath;
                int startPos = strOutputFile.LastIndexOf('\\');
                int endPos = strOutputFile.LastIndexOf('.');
                startPos = startPos + 1;
                strOutputFile = strOutputFile.Substring(startPos, endPos - startPos);
                workPart.CAMSetup.PostprocessWithSetting(Objects,
                    strOutputFile,
                    sOutputPathDefault,
                    CAMSetup.OutputUnits.PostDefined,     // 输出单位
                    CAMSetup.PostprocessSettingsOutputWarning.Yes,    // 输出警告
                    CAMSetup.PostprocessSettingsReviewTool.Yes);     // 检查刀具
            }
            catch (Exception ex)
            {
                theUI.NXMessageBox.Show("Block Styler", NXMessageBox.DialogType.Error, ex.ToString());
            }
        }

        public void ConfigPostFile(string strPathOfPui)
        {
            // Makes sure template_post.dat under the install root lists the given post, appending
            // an entry when no line names it. The root is UGII_ROOT_DIR minus its last five
            // characters, as for the IGES settings file.
            string pServerDir = System.Environment.GetEnvironmentVariable("UGII_ROOT_DIR");
            string strPathofTemplate = pServerDir;
            int retLength = strPathofTemplate.Length - 5;
            strPathofTemplate = strPathofTemplate.Substring(0, retLength);
            strPathofTemplate = strPathofTemplate + @"MACH\resource\postprocessor\template_post.dat";

            int positionOfPrevStr = strPathOfPui.LastIndexOf('\\');
            int positionOfExtStr = strPathOfPui.LastIndexOf('.');

            // From "D:\posts\m3.pui", the post name is "m3" and the folder, with its trailing
            // backslash, is "D:\posts\".
            string strNewPostFileName = strPathOfPui.Substring(positionOfPrevStr + 1, positionOfExtStr - (positionOfPrevStr + 1));
            string strPathOfPuiDir;
            strPathOfPuiDir = strPathOfPui.Substring(0, positionOfPrevStr + 1);

            //检查模板文件是否包含相应内容文件
            StreamReader sr = new StreamReader(strPathofTemplate, System.Text.Encoding.Default);
            string inputString;
            bool bFinded = false;
            while ((inputString = sr.ReadLine()) != null)
            {
                // A line registers the post when its first field, the name, equals the post name,
                // so "m3" inside "m3x" does not count as present.
                if (inputString.Split(',')[0].Trim() == strNewPostFileName)
                {
                    bFinded = true;
                    break;
                }
            }
            sr.Close();

            //没有找的相应文件则自动追加
            if (!bFinded)
            {
                StreamWriter sw = new StreamWriter(strPathofTemplate, true, System.Text.Encoding.Default);
                string strInput;
                // The appended entry holds the name, the .tcl path and the .def path, both built
                // from the post's folder and name, for example
                // "m3,D:\posts\m3.tcl,D:\posts\m3.def". A line break is placed before it, and
                // WriteLine adds another after it.
                strInput = "\r\n" + strNewPostFileName +"," + strPathOfPuiDir +strNewPostFileName + ".tcl" + "," + strPathOfPuiDir + strNewPostFileName + ".def";
                sw.WriteLine(strInput);
                sw.Close();
            }
        }
        #endregion

        #region 工具函数
        /// <summary>
        /// Centers a string in a field of nSize characters, putting the extra space on the left
        /// when the padding is odd. For example, "12" with size 5 gets 2 spaces before and 1 after,
        /// giving "  12 ". Longer strings come back unchanged, and a string of exactly nSize gets
        /// no padding.
        /// </summary>
        public string FixSizeString(string str, int nSize = 5)
        {
            int nInitialSize = str.Length;
            if (nInitialSize > nSize)
            {
                return str;
            }
            double nAddHeadSize = Math.Ceiling((nSize - nInitialSize)/2.0);
            double nAddTailSize = Math.Floor((nSize - nInitialSize)/2.0);
            for (int i = 0; i < nAddHeadSize; i++)
            {
                str = " " + str;
            }
            for (int i = 0; i < nAddTailSize; i++)
                str = str + " ";

            return str;
        }
        #endregion

        #region 结构数据
        /// <summary>
        /// Pairs the tool data and the holder data of one NX tool. As a struct it is copied on
        /// assignment, which is why the parameter readers take it by ref.
        /// </summary>
        public struct AsmTool
        {
            public ToolParam AsmtToolParam;
            public ToolHolderParam asmtHolderParam;
        }

        private enum Subtypes
        {
            SubtypesUndefined = 0,
            SubtypesMill5 = 1,
            SubtypesMill7 = 2,
            SubtypesMill10 = 3,
            SubtypesMillBall = 4,
            SubtypesDrillStandard = 5,
            SubtypesDrillCenterBell = 6,
            SubtypesDrillCountersink = 7,
            SubtypesDrillSpotFace = 8,
            SubtypesDrillSpotDrill = 9,
            SubtypesDrillBore = 10,
            SubtypesDrillReam = 11,
            SubtypesDrillCounterbore = 12,
            SubtypesDrillTap = 13,
            SubtypesDrillBurnishing = 14,
            SubtypesDrillThreadMill = 15,
            SubtypesDrillBackSpotFace = 16,
            SubtypesDrillStep = 17,
            SubtypesTurnStandard = 18,
            SubtypesTurnButton = 19,
            SubtypesTurnBoringBar = 20,
            SubtypesGrooveStandard = 21,
            SubtypesGrooveRing = 22,
            SubtypesGrooveFullNoseRadius = 23,
            SubtypesGrooveUserDefined = 24,
            SubtypesThreadStandard = 25,
            SubtypesThreadButress = 26,
            SubtypesThreadAcme = 27,
            SubtypesThreadTrapezoidal = 28,
            SubtypesGeneric = 29,
            SubtypesProbe = 30,
            SubtypesMillChamfer = 31,
            SubtypesMillSpherical = 32,
            SubtypesDrillCore = 33,
            SubtypesLaser = 34
        }

        /// <summary>
        /// dFixedOffset is set only by the mill reader, and stepParamlist holds one entry per
        /// holder section, in index order.
        /// </summary>
        public struct ToolHolderParam
        {
            public string HdType;
            public string HdLibraryNum;     //刀柄库号
            public double dFixedOffset;

            public List<ToolHolderStepParam> stepParamlist;
        }

        /// <summary>
        /// One holder section as returned by HolderSectionBuilder.GetAllParameters. SetJDTool
        /// copies its diameters and height into the native holder, but not its taper angle or
        /// corner radius.
        /// </summary>
        public struct ToolHolderStepParam
        {
            public int nStepIndex;

            public double dBottomDiam;
            public double dTopDiam;
            public double dHeight;
            public double dTaperAngle;
            public double dCornerRadius;
        }

        /// <summary>
        /// One flat record serves every tool kind. Each reader fills only the fields its builder
        /// provides, and the rest keep the zero or null defaults of a new struct.
        /// </summary>
        public struct ToolParam
        {
            public string TlName;   /* name of the tool */
            public Tool.Types NXType;  /* type of the tool*/
            public Tool.Subtypes NXSubTypes;
            public string TlType;   /* tool type string*/
            public string TlSubType;   /* tool subtype string*/
            public string TlLibraryNum;  /* library number of tool */
            public int TlNumber;  /* tool number*/
            public int TlAdjustRigNumber;  /* tool length offset register number*/
            public int TlCutcomRigNumber;  /* cutter compenstation register number*/
            public int TlFluteNumber;
            public double TlDiameter;  /* tool diameter*/
            public double TlLowRadius;  /* corner 1 radius*/
            public double TlTaperAngle;  /* taper angle*/
            public double TlTipAngle;  /* tip angle*/
            public double TlLength;  /* tool length*/
            public double TlFluteLength;  /* flute length*/

            //刀柄参数
            public bool useToolShank;
            public double TlShankDiameter;
            public double TlShankLength;
            public double TlShankTaperLength;
            public double TlShankBotmDiameter;

            //糖罐刀参数
            public double TlCandyFluentLength;
            public double TlCandyNeckDiameter;

            //倒角刀参数
            public double TlChamferLength;

            //中心钻参数
            public double TlPointAngle;
            public double TlCounterBtmDiameter;
            public double TlCornerRadius;

            //麻花钻刀参数
            public double TlPitchHeight;

            //丝锥刀参数
            public double TlTipDiameter;
            public double TlNeckDiameter;
        }

        private enum Types
        {
            TypesMill = 0,
            TypesDrill = 1,
            TypesTurn = 2,
            TypesGroove = 3,
            TypesThread = 4,
            TypesWedm = 5,
            TypesBarrel = 6,
            TypesTcutter = 7,
            TypesForm = 8,
            TypesDrillSpcGroove = 9,
            TypesSolid = 10,
            TypesMillForm = 11,
            TypesSoft = 12
        }
        #endregion  

    }
}
