/*
 * Packages NC data from the NX work part through a Block Styler dialog. On OK it writes up to
 * three IGES models (workpiece, stock, fixture) into a chosen folder, optionally builds a tool
 * library file through a native tool-list library, and optionally post-processes tool paths into
 * an NC file. The update callback opens a selection dialog for each model role and stores the pick
 * and the "export all" flag in public fields, which the OK callback reads later. Tool data flows
 * from the machine-tool view tree, through NX tool builders chosen by subtype, into AsmTool
 * structures, and from there into native structures marshalled to unmanaged memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Management;
using System.Windows.Forms;
using NXOpen;
using NXOpen.BlockStyler;
using NXOpen.CAM;
using NXOpen.Utilities;
using NXOpen.UF;

namespace BrareTix
{
    //------------------------------------------------------------------------------
    // Represents Block Styler application class
    //------------------------------------------------------------------------------
    public class PackageCAMData
    {
        // class members
        private const double TOOL_DOUBLE_PARAM_PRECISION = 0.0001;              //刀具长度精度
        /// <summary>
        /// Static so that the static FindAllToolObj can read it. The constructor assigns it and the
        /// IGES export refreshes it, so FindAllToolObj finds it null if no instance has been
        /// constructed yet.
        /// </summary>
        private static Session theSession = null;                               //NX 会话对象
        private static UI theUI = null;                                         //NX UI对象
        /// <summary>
        /// Name of the Block Styler layout that CreateDialog loads; every block ID looked up in
        /// initialize_cb must exist in that layout.
        /// </summary>
        private string theDlxFileName;                                          //使用窗体模板对话框
        private BlockDialog theDialog;                                          //NX程序块样式对话框对象
        private NXOpen.BlockStyler.Group group0;                                // Block类型: Group -> 输出文件路径
        /// <summary>
        /// Its display text decides in OutputNcFileWithPost whether the whole program-order root is
        /// posted or only the node selected in the operation navigator.
        /// </summary>
        private NXOpen.BlockStyler.Enumeration ePathGroup;                      // Block类型: 枚举
        private NXOpen.BlockStyler.Group group1;                                // Block类型: Group -> 模型组选项
        /// <summary>
        /// Each model toggle decides in ExportIGSModle whether that role's IGES file is written;
        /// the paired button below it only collects the pick for that role.
        /// </summary>
        private NXOpen.BlockStyler.Toggle toggleWorkpiece;                      // Block类型: Toggle
        private NXOpen.BlockStyler.Button btSelectWorkpiece;                    // Block类型: Button
        private NXOpen.BlockStyler.Toggle toggleFixture;                        // Block类型: Toggle
        private NXOpen.BlockStyler.Button btFixture;                            // Block类型: Button
        private NXOpen.BlockStyler.Toggle toggleBlack;                          // Block类型: Toggle
        private NXOpen.BlockStyler.Button btBlack;                              // Block类型: Button
        /// <summary>
        /// Read only in ok_cb, where it gates OutputToolGroup.
        /// </summary>
        private NXOpen.BlockStyler.Toggle toggleToolList;                       // Block类型: Toggle
        /// <summary>
        /// Read only in ok_cb, where it gates OutputNcFileWithPost.
        /// </summary>
        private NXOpen.BlockStyler.Toggle toggleNC;                             // Block类型: Toggle
        private NXOpen.BlockStyler.Group group2;                                // Block类型: Group -> post文件
        /// <summary>
        /// Its Path names the post file. ConfigPostFile and OutputNcFileWithPost both take the post
        /// name from the text between the last backslash and the last dot of this path.
        /// </summary>
        private NXOpen.BlockStyler.FileSelection nativePostFileBrowser;         // Block类型: FileSelection
        private NXOpen.BlockStyler.Group group3;                                // Block类型: Group -> 选择文件夹路径
        /// <summary>
        /// Target folder for every output: the three IGES files, the tool library file and the NC
        /// file are all written here.
        /// </summary>
        private NXOpen.BlockStyler.FolderSelection nativeFolderBrowserSave;     // Block类型: FolderSelection
        /// <summary>
        /// Set only by update_cb after the selection dialog ends with OK, and null until then.
        /// ExportIGSModle treats null as an empty pick unless the matching export-all flag is set.
        /// </summary>
        public TaggedObject[] m_tagWorkpieceModle = null;                       //工件拾取集
        public TaggedObject[] m_tagBlackModle = null;                           //毛坯拾取集
        public TaggedObject[] m_tagFixtureModle = null;                         //夹具拾取集
        /// <summary>
        /// Each export-all flag comes from the same selection dialog as its pick. When it is true,
        /// ExportIGSModle exports the whole work part for that role and ignores the pick.
        /// </summary>
        public bool m_bExportAllasWps = false;
        public bool m_bExportAllasBlk = false;
        public bool m_bExportAllasFxr = false;

        /// <summary>
        /// Creates the dialog and registers the five callbacks but does not show it, so Show must
        /// follow. Unlike the callbacks, which report errors in a message box, a failure here is
        /// rethrown to the caller.
        /// </summary>
        public PackageCAMData()
        {
            try
            {
                theSession = Session.GetSession();
                theUI = UI.GetUI();
                theDlxFileName = "PackageCAMData.dlx";
                theDialog = theUI.CreateDialog(theDlxFileName);
                // Registration of callback functions
                theDialog.AddApplyHandler(new BlockDialog.Apply(apply_cb));
                // The handlers are bound to this instance, so the fields that initialize_cb fills
                // are the same ones that update_cb and ok_cb read later.
                theDialog.AddOkHandler(new BlockDialog.Ok(ok_cb));
                theDialog.AddUpdateHandler(new BlockDialog.Update(update_cb));
                theDialog.AddInitializeHandler(new BlockDialog.Initialize(initialize_cb));
                theDialog.AddDialogShownHandler(new BlockDialog.DialogShown(dialogShown_cb));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Public static entry with an empty body; calling it has no effect on the dialog or the
        /// session.
        /// </summary>
        public static void UnloadLibrary(string arg)
        {
        }

        // Show the dialog
        public NXOpen.UIStyler.DialogResponse Show()
        {
            try
            {
                // The response from theDialog.Show is discarded. An exception is shown in an NX
                // message box instead of propagating.
                theDialog.Show();
            }
            catch (Exception ex)
            {
                theUI.NXMessageBox.Show("Block Styler", NXMessageBox.DialogType.Error, ex.ToString());
            }
            // Returns the enum value 0 whatever the user pressed, so a caller cannot learn the
            // dialog's outcome from this method.
            return 0;
        }

        /// <summary>
        /// Releases the dialog once and nulls the field, so a second call does nothing. Show must
        /// not be called afterwards because it would use the null field.
        /// </summary>
        public void Dispose()
        {
            if (theDialog != null)
            {
                theDialog.Dispose();
                theDialog = null;
            }
        }

        // Block类型回调函数--------------------------------------------------------------
        public void initialize_cb()
        {
            try
            {
                // Resolves each block by its layout ID before update_cb or ok_cb compares or reads
                // it. A block whose kind does not match its cast throws here; the error is shown
                // and the fields after the failing line are left unassigned.
                group0 = (NXOpen.BlockStyler.Group)theDialog.TopBlock.FindBlock("group0");
                ePathGroup = (NXOpen.BlockStyler.Enumeration)theDialog.TopBlock.FindBlock("ePathGroup");
                group1 = (NXOpen.BlockStyler.Group)theDialog.TopBlock.FindBlock("group1");
                
                // 获取Toggles and Options
                toggleWorkpiece = (NXOpen.BlockStyler.Toggle)theDialog.TopBlock.FindBlock("toggleWorkpiece");
                btSelectWorkpiece = (NXOpen.BlockStyler.Button)theDialog.TopBlock.FindBlock("btSelectWorkpiece");
                toggleFixture = (NXOpen.BlockStyler.Toggle)theDialog.TopBlock.FindBlock("toggleFixture");
                btFixture = (NXOpen.BlockStyler.Button)theDialog.TopBlock.FindBlock("btFixture");
                toggleBlack = (NXOpen.BlockStyler.Toggle)theDialog.TopBlock.FindBlock("toggleBlack");
                btBlack = (NXOpen.BlockStyler.Button)theDialog.TopBlock.FindBlock("btBlack");
                toggleToolList = (NXOpen.BlockStyler.Toggle)theDialog.TopBlock.FindBlock("toggleToolList");
                toggleNC = (NXOpen.BlockStyler.Toggle)theDialog.TopBlock.FindBlock("toggleNC");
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
        /// Empty; nothing needs to happen when the dialog first appears.
        /// </summary>
        public void dialogShown_cb()
        {
        }
        //Block类型回调函数--------------------------------------------------------------

        //Actions----------------------------------------
        public int apply_cb()
        {
            // Does no work and returns 0. ok_cb calls it first and keeps that code unless a later
            // step throws.
            int errorCode = 0;
  
            return errorCode;
        }

        /// <summary>
        /// Called by the dialog when a block changes. Only the three model buttons do work, each by
        /// opening a ModleSelectionDlg with its role name as the prompt. The toggle, enumeration
        /// and browser branches are empty because their values are read directly when OK is
        /// pressed. The method returns 0 in every case, and exceptions are shown rather than passed
        /// back to NX.
        /// </summary>
        public int update_cb(NXOpen.BlockStyler.UIBlock block)
        {
            try
            {
                if (block == ePathGroup || block == toggleWorkpiece)
                {

                }
                else if (block == btSelectWorkpiece)
                {
                    string strPrompt = "工件";
                    // Each press opens a new selection dialog, so a pick is never merged with the
                    // previous one; an OK replaces it whole.
                    ModleSelectionDlg dlg = new ModleSelectionDlg(strPrompt);
                    // Only OK in the selection dialog replaces the earlier pick and "export all"
                    // flag for this role; they are read later only when OK is pressed.
                    if (dlg.Show() != NXOpen.UIStyler.DialogResponse.Ok)
                    {
                        return 0;
                    }
                    m_tagWorkpieceModle = dlg.m_tagObj;
                    m_bExportAllasWps = dlg.m_bExportAllParts;
                }
                else if (block == toggleFixture)
                {

                }
                else if (block == btFixture)
                {
                    string strPrompt = "夹具";
                    ModleSelectionDlg dlg = new ModleSelectionDlg(strPrompt);
                    // Same pattern as the workpiece button, but for the fixture role and its own
                    // pick and flag.
                    if (dlg.Show() != NXOpen.UIStyler.DialogResponse.Ok)
                    {
                        return 0;
                    }
                    m_tagFixtureModle = dlg.m_tagObj;
                    m_bExportAllasFxr = dlg.m_bExportAllParts;
                }
                else if (block == toggleBlack)
                {

                }
                else if (block == btBlack)
                {
                    string strPrompt = "毛坯";
                    ModleSelectionDlg dlg = new ModleSelectionDlg(strPrompt);
                    // Same pattern again, for the stock role; this pick feeds the file with the -2
                    // suffix.
                    if (dlg.Show() != NXOpen.UIStyler.DialogResponse.Ok)
                    {
                        return 0;
                    }
                    m_tagBlackModle = dlg.m_tagObj;
                    m_bExportAllasBlk = dlg.m_bExportAllParts;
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
                theUI.NXMessageBox.Show("Block Styler", NXMessageBox.DialogType.Error, ex.ToString());
            }
            return 0;
        }

        /// <summary>
        /// Runs the outputs in a fixed order: IGES models, then the tool library, then the NC file.
        /// An exception from the IGES export or the tool library skips the remaining steps and sets
        /// the result to 1. OutputNcFileWithPost catches its own exceptions, so a failed post
        /// leaves the result at 0.
        /// </summary>
        public int ok_cb()
        {
            int errorCode = 0;
            try
            {
                // apply_cb returns 0, so errorCode is 0 at this point.
                errorCode = apply_cb();

                this.ExportIGSModle();

                //1.生成刀具库文件
                if (toggleToolList.Value)
                {
                    this.OutputToolGroup();
                }

                //2.进行后置输出
                if (toggleNC.Value)
                {
                    this.OutputNcFileWithPost();
                }
            }
            catch (Exception ex)
            {
                errorCode = 1;
                theUI.NXMessageBox.Show("Block Styler", NXMessageBox.DialogType.Error, ex.ToString());
            }

            return errorCode;
        }
        //Actions----------------------------------------

        public NXOpen.BlockStyler.PropertyList GetBlockProperties(string blockID)
        {
            // Returns null when the lookup throws, after showing the error, so a caller must check
            // for null.
            NXOpen.BlockStyler.PropertyList passProp1 = null;
            try
            {
                passProp1 = theDialog.GetBlockProperties(blockID);
            }
            catch (Exception ex)
            {
                theUI.NXMessageBox.Show("Block Styler", NXMessageBox.DialogType.Error, ex.ToString());
            }
            return passProp1;
        }

        //------------------------功能逻辑函数----------------
        public void ExportIGSModle()
        {
            string strTargetDir = nativeFolderBrowserSave.Path.TrimEnd('\\') + "\\";
            #region 导出IGS模型
            // The three toggles are checked independently, so zero to three files are written.
            // Each file comes from its own call of the overload below, and each call uses its own
            // exporter.
            if (toggleWorkpiece.Value)
            {
                // The folder path gets its trailing backslash back if it came without one; the
                // suffixes -1, -2 and -3 keep the workpiece, stock and fixture files apart.
                string savePath = string.Format("{0}工件模型-1.igs", strTargetDir);
                // Passes the stored pick and flag as they are; a role whose button was never
                // confirmed passes null and false.
                ExportIGSModle(savePath, m_tagWorkpieceModle,m_bExportAllasWps);
            }
            if (toggleBlack.Value)
            {
                string savePath = string.Format("{0}毛坯模型-2.igs", strTargetDir);
                ExportIGSModle(savePath, m_tagBlackModle,m_bExportAllasBlk);
            }
            if (toggleFixture.Value)
            {
                string savePath = string.Format("{0}夹具模型-3.igs", strTargetDir);
                ExportIGSModle(savePath, m_tagFixtureModle,m_bExportAllasFxr);
            }
            #endregion
        }

        /// <summary>
        /// Builds an IgesCreator, sets fixed options, takes as input either the whole work part or
        /// the given bodies, then commits and destroys it. With no export-all flag and a null pick,
        /// the exporter is destroyed without a commit and only an information message appears; the
        /// caller goes on with the next role.
        /// </summary>
        public void ExportIGSModle(string savePath, TaggedObject[] theTagObjs, bool bExportAll)
        {
            // Refreshes the static session field before it is used.
            theSession = Session.GetSession();
            IgesCreator exporter1 = theSession.DexManager.CreateIgesCreator();

            exporter1.ExportModelData = true;
            exporter1.ExportDrawings = true;
            exporter1.MapTabCylToBSurf = true;
            exporter1.BcurveTol = 0.0508;
            exporter1.IdenticalPointResolution = 0.001;
            exporter1.MaxThreeDMdlSpace = 10000;
            exporter1.ObjectTypes.Curves = true;
            exporter1.ObjectTypes.Surfaces = true;
            exporter1.ObjectTypes.Annotations = false;
            exporter1.ObjectTypes.Structures = true;
            exporter1.ObjectTypes.Solids = true;

            exporter1.OutputFile = savePath;

            // Finds the IGES settings file relative to the NX install by dropping the last five
            // characters of UGII_ROOT_DIR's value and appending the relative path; a value of 20
            // characters keeps its first 15. If the variable is unset, StringBuilder(null) starts
            // empty and Remove with start -5 throws ArgumentOutOfRangeException.
            string strInstallPath = Environment.GetEnvironmentVariable("UGII_ROOT_DIR");
            StringBuilder sb = new StringBuilder(strInstallPath);
            sb = sb.Remove(sb.Length - 5, 5);
            sb.Append("iges\\igesexport.def");
            exporter1.SettingsFile = sb.ToString();

            Part workingPart = theSession.Parts.Work;
            // The export-all flag is tested before the pick. A set flag therefore wins even when
            // bodies were picked, and a null pick is accepted in that case.
            if (bExportAll)
            {
                // With "export all" the whole part file is used as input, with the scope EntirePart;
                // a pick is exported with the scope SelectedObjects.
                exporter1.ExportSelectionBlock.SelectionScope = ObjectSelector.Scope.EntirePart;
                exporter1.InputFile = workingPart.FullPath;
            }
            else if (theTagObjs != null)
            {
                exporter1.ExportSelectionBlock.SelectionScope = ObjectSelector.Scope.SelectedObjects;
                // Each picked object is cast to Body, so a pick holding anything other than a body
                // throws InvalidCastException, which reaches ok_cb's catch and skips the remaining
                // outputs. An empty but non-null pick gets through here and commits with no
                // selected objects.
                int count = theTagObjs.Count();
                Body[] allBodiesList = new Body[count];
                for (int i = 0; i < count; i++)
                {
                    allBodiesList[i] = (Body)theTagObjs[i];
                }
                // The whole array is added in one call after the loop has converted every element.
                exporter1.ExportSelectionBlock.SelectionComp.Add(allBodiesList);
            }
            else
            {
                // Destroy comes before the message because this path returns without committing.
                exporter1.Destroy();

                UI theUi = UI.GetUI();
                NXMessageBox nxMsgBox = theUi.NXMessageBox;
                nxMsgBox.Show("Warning", NXMessageBox.DialogType.Information, "模型导出时存在拾取集为空");
                return;
            }

            exporter1.ReferenceType = IgesCreator.CsysrefEnum.Absolute;
            exporter1.MaxLineThickness = 2;
            exporter1.SysDefmaxThreeDMdlSpace = true;
            exporter1.SysDefidenticalPointResolution = true;
            exporter1.FileSaveFlag = false;

            // Covers layers 1 through 256, which is the full NX layer range, so layer visibility
            // does not filter the export.
            exporter1.LayerMask = "1-256";
            exporter1.DrawingList = "";
            exporter1.ViewList = "Top,Front,Right,Back,Bottom,Left,Isometric,Trimetric,User Defined";
            // Commit writes the file named by OutputFile; Destroy then frees the builder.
            exporter1.Commit();
            exporter1.Destroy();
        }

        /// <summary>
        /// Collects every tool under the machine-tool view and converts each one into an AsmTool.
        /// It then maps each tool onto native structures and passes them to the native tool list
        /// one by one. ReSet is called once before the loop and SaveToolGroupFile once after it, so
        /// the saved file holds the tools added in this run.
        /// </summary>
        public void OutputToolGroup()
        {
            List<CAMObject> matchedToolObjList = new List<CAMObject>();
            matchedToolObjList = FindAllToolObj();

            //提取适用于装配的刀库信息
            List<AsmTool> asmToolParamList = new List<AsmTool>();
            // GetAsmToolParameters appends to the list passed in and returns that same list, so
            // this assignment keeps the same instance.
            asmToolParamList = GetAsmToolParameters(matchedToolObjList, asmToolParamList);

            //输出刀具库文件
            CJDToolListDll.ReSet();
            foreach (AsmTool asmTool in asmToolParamList)
            {
                // Each native structure is set to its initial state by its INITIAL_ method before
                // SetJDTool fills only the fields that apply to the tool's subtype. Any field
                // SetJDTool skips keeps that initial value.
                JDNC_TOOLEX JDToolex = new JDNC_TOOLEX();
                JDToolex.INITIAL_JDNC_TOOLEX();
                JDNC_HOLDER JDholder = new JDNC_HOLDER();
                JDholder.INITIAL_JDNC_HOLDER();
                JDNC_TOOLPROCPARAMEX JDProcParam = new JDNC_TOOLPROCPARAMEX();
                JDProcParam.INITIAL_JDNC_TOOLPROCPARAMEX();
                JDNC_EXTSHANK JDextshank = new JDNC_EXTSHANK();
                JDextshank.INITIAL_JDNC_EXTSHANK();
                //1.获取JDTool参数
                SetJDTool(asmTool, ref JDToolex, ref JDholder, ref JDProcParam, ref JDextshank);

                //2.往刀具库中添加刀具
                IntPtr pJDNCToolType = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(JDToolex));
                System.Runtime.InteropServices.Marshal.StructureToPtr(JDToolex, pJDNCToolType, false);

                IntPtr pJDToolLengthType = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(JDProcParam));
                System.Runtime.InteropServices.Marshal.StructureToPtr(JDProcParam, pJDToolLengthType, false);

                IntPtr pJDNCHolderType = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(JDholder));
                System.Runtime.InteropServices.Marshal.StructureToPtr(JDholder, pJDNCHolderType, false);
                IntPtr pJDExtensionToolType = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(JDextshank));
                System.Runtime.InteropServices.Marshal.StructureToPtr(JDextshank, pJDExtensionToolType, false);

                // Only the tool, process-parameter and holder blocks are passed; each call adds
                // one tool.
                CJDToolListDll.AddNewMillTool(pJDNCToolType, pJDToolLengthType, pJDNCHolderType);
                // The native library copies the structures, so the blocks are freed after the call.
                System.Runtime.InteropServices.Marshal.FreeHGlobal(pJDNCToolType);
                System.Runtime.InteropServices.Marshal.FreeHGlobal(pJDToolLengthType);
                System.Runtime.InteropServices.Marshal.FreeHGlobal(pJDNCHolderType);
                System.Runtime.InteropServices.Marshal.FreeHGlobal(pJDExtensionToolType);
            }

            //3.进行刀具库文件的生成
            Session theSession = Session.GetSession();
            // The library file takes its base name from the work part's path, using the text
            // between the last backslash and the last dot, so "...\part1.prt" gives "part1".
            Part workPart = theSession.Parts.Work;
            string strPhyPath = workPart.FullPath;
            int startChar = strPhyPath.LastIndexOf('\\');
            int endChar = strPhyPath.LastIndexOf('.');
            // A file name without a dot gives endChar -1 or a value below startChar, so the length
            // is negative and Substring throws; ok_cb then catches and shows the error.
            string strFileName = strPhyPath.Substring(startChar + 1, endChar - startChar - 1);
            string strOutFilaname = "";
            // One separator is kept after the folder: "D:\out\" and "D:\out" both become
            // "D:\out\".
            strOutFilaname = nativeFolderBrowserSave.Path.TrimEnd('\\') + "\\";
            // The tool library is named "ToolListof" plus the part's base name plus ".toolgroup"
            // and is written into the chosen folder, with or without its trailing backslash.
            strOutFilaname = strOutFilaname + "ToolListof" + strFileName + ".toolgroup";
            // Runs once per OK, after every tool has been added in the loop above.
            CJDToolListDll.SaveToolGroupFile(strOutFilaname);
        }

        /// <summary>
        /// Maps one AsmTool onto the native tool, process-parameter and holder structures passed by
        /// ref. The tool type and geometry depend on the NX subtype and, for some mills, on whether
        /// the taper angle and lower radius reach TOOL_DOUBLE_PARAM_PRECISION. After that, the
        /// shank block sets status bits and shank sizes, and the holder block copies up to ten
        /// holder steps.
        /// </summary>
        public void SetJDTool(AsmTool theAsmtool, ref JDNC_TOOLEX JDToolex, ref JDNC_HOLDER JDholder, ref JDNC_TOOLPROCPARAMEX JDProcParam, ref JDNC_EXTSHANK JDextshank)
        {
            //分别对UTC的JDToolex和JDNC_HOLDER进行赋值
            JDToolex.m_sToolName = theAsmtool.AsmtToolParam.TlName;
            // Tool number and both register numbers come straight from the values the Get...Param
            // readers took from the builders.
            JDToolex.m_nOutID = theAsmtool.AsmtToolParam.TlNumber;
            JDProcParam.m_nToolLghCptID = theAsmtool.AsmtToolParam.TlAdjustRigNumber;
            JDProcParam.m_nToolRdsCptID = theAsmtool.AsmtToolParam.TlCutcomRigNumber;

            //暂时将刀具补偿都设置为外刀补
            JDToolex.m_nToolStatus |= 0x0001; //  8 垛铣 0 车铣
            JDToolex.m_nToolStatus |= 0x00002; // 4 外刀补 ，  最后一个参数是 用于铣刀，是否使用2D刀补
            switch (theAsmtool.AsmtToolParam.NXSubTypes)
            {
                case Tool.Subtypes.SubtypesMill5:
                    // Values at or above 0.0001 count as present, so a taper of 0.00005 is treated
                    // as none. Two tests give four shapes: radius and taper give type 5, radius
                    // only gives 2, taper only gives 3, and neither gives 0.
                    if (theAsmtool.AsmtToolParam.TlLowRadius >= TOOL_DOUBLE_PARAM_PRECISION)
                    {
                        if (theAsmtool.AsmtToolParam.TlTaperAngle >= TOOL_DOUBLE_PARAM_PRECISION)
                        {
                            JDToolex.m_nToolType = 5; //loolType ==JDNCData.LOOLTYPE_CYLINDA_CORNER_RADIUS_ANGEL 5 带R角倒锥型铣刀
                            // The side angle is twice the NX taper angle, so a taper of 3 degrees
                            // per side is sent as 6.
                            JDToolex.m_dSideAng = 2 * theAsmtool.AsmtToolParam.TlTaperAngle;//注意角度的转换
                            JDToolex.m_dBtmDiam = theAsmtool.AsmtToolParam.TlDiameter;
                            JDToolex.m_dFluteLength = theAsmtool.AsmtToolParam.TlFluteLength;
                            JDToolex.m_dHeight = theAsmtool.AsmtToolParam.TlLength;
                        }
                        else
                        {
                            // Untapered shapes fill the top diameter and take their height from
                            // the flute length; tapered ones fill the bottom diameter and flute
                            // length and take their height from the full length.
                            JDToolex.m_nToolType = 2; //loolType == JDNCData.LOOLTYPE_CYLINDA_CORNER_RADIUS 2 带R角铣刀
                            JDToolex.m_dTopDiam = theAsmtool.AsmtToolParam.TlDiameter;
                            JDToolex.m_dHeight = theAsmtool.AsmtToolParam.TlFluteLength;
                        }
                        // Set for both radius shapes, after the inner branch has chosen the type.
                        JDToolex.m_dCorRadi = theAsmtool.AsmtToolParam.TlLowRadius;
                    }
                    else if (theAsmtool.AsmtToolParam.TlTaperAngle >= TOOL_DOUBLE_PARAM_PRECISION)
                    {
                        JDToolex.m_nToolType = 3;//loolType == JDNCData.LOOLTYPE_CYLINDA_CORNER_ANGEL 3 倒锥型铣刀
                        JDToolex.m_dSideAng = 2 * theAsmtool.AsmtToolParam.TlTaperAngle;//注意角度的转换
                        JDToolex.m_dBtmDiam = theAsmtool.AsmtToolParam.TlDiameter;
                        JDToolex.m_dFluteLength = theAsmtool.AsmtToolParam.TlFluteLength;
                        JDToolex.m_dHeight = theAsmtool.AsmtToolParam.TlLength;
                    }
                    else
                    {
                        JDToolex.m_nToolType = 0; //loolType == JDNCData.LOOLTYPE_CYLINDA 0 光铣刀
                        JDToolex.m_dTopDiam = theAsmtool.AsmtToolParam.TlDiameter;
                        JDToolex.m_dHeight = theAsmtool.AsmtToolParam.TlFluteLength;
                    }
                    // Worked values for the two length formulas: length 50, shank length 20 and
                    // holder offset 5 give a fix length of 65 and a tool length of 65 + 5 + 10 =
                    // 80. Each case that fills geometry repeats these formulas, and the no-shank
                    // branch further down overwrites both results.
                    JDToolex.m_dLength = theAsmtool.AsmtToolParam.TlLength;
                    //线长 = 刀具长度 + 柄长 - 刀柄下沉量
                    JDProcParam.m_dFixLength = theAsmtool.AsmtToolParam.TlLength + theAsmtool.AsmtToolParam.TlShankLength
                        - theAsmtool.asmtHolderParam.dFixedOffset;   //工艺屏利用的线长
                                                                     //斜颈长 = 刀柄夹持能力 + 刀柄下沉量 + 10
                    JDToolex.m_dToolLength = JDProcParam.m_dFixLength + theAsmtool.asmtHolderParam.dFixedOffset + 10;
                    break;
                case Tool.Subtypes.SubtypesMillChamfer:
                    // Uses the top diameter, and narrows the bottom diameter by the chamfer below.
                    JDToolex.m_nToolType = 7;
                    JDToolex.m_dTopDiam = theAsmtool.AsmtToolParam.TlDiameter;
                    JDToolex.m_dSideAng = 2 * theAsmtool.AsmtToolParam.TlTaperAngle;
                    // Degrees are turned into radians before Math.Tan. With top diameter 10, taper
                    // 45 degrees and chamfer length 2, tan is 1 and the bottom diameter is 10 −
                    // 2·2·1 = 6; the side angle is 90.
                    double dTemp = (Math.PI * theAsmtool.AsmtToolParam.TlTaperAngle) / 180;
                    double dTempTan = Math.Tan(dTemp);
                    double dBottomDiam = JDToolex.m_dTopDiam - 2 * theAsmtool.AsmtToolParam.TlChamferLength * dTempTan;
                    JDToolex.m_dBtmDiam = dBottomDiam;
                    JDToolex.m_dHeight = theAsmtool.AsmtToolParam.TlChamferLength;
                    // The shoulder length and the length both take the full tool length.
                    JDToolex.m_dShoulderLen = theAsmtool.AsmtToolParam.TlLength;
                    JDToolex.m_dLength = JDToolex.m_dShoulderLen;

                    //线长 = 刀具长度 + 柄长 - 刀柄下沉量
                    JDProcParam.m_dFixLength = theAsmtool.AsmtToolParam.TlLength + theAsmtool.AsmtToolParam.TlShankLength
                        - theAsmtool.asmtHolderParam.dFixedOffset;   //工艺屏利用的线长
                                                                     //斜颈长 = 刀柄夹持能力 + 刀柄下沉量 + 10
                    JDToolex.m_dToolLength = JDProcParam.m_dFixLength + theAsmtool.asmtHolderParam.dFixedOffset + 10;
                    break;
                case Tool.Subtypes.SubtypesMillBall:
                    // With a taper, the corner radius is half the diameter and the height is the
                    // full length. Without one, the top diameter is set and the height is the
                    // flute length.
                    if (theAsmtool.AsmtToolParam.TlTaperAngle >= TOOL_DOUBLE_PARAM_PRECISION)
                    {
                        JDToolex.m_nToolType = 4;   //loolType == JDNCData.LOOLTYPE_BALL_CONE 4 倒锥球头铣刀
                        JDToolex.m_dSideAng = 2 * theAsmtool.AsmtToolParam.TlTaperAngle;//注意角度的转换
                        JDToolex.m_dCorRadi = theAsmtool.AsmtToolParam.TlDiameter / 2;
                        JDToolex.m_dFluteLength = theAsmtool.AsmtToolParam.TlFluteLength;
                        JDToolex.m_dHeight = theAsmtool.AsmtToolParam.TlLength;
                    }
                    else
                    {
                        JDToolex.m_nToolType = 1; //loolType == JDNCData.LOOLTYPE_BALL 1 球头铣刀
                        JDToolex.m_dTopDiam = theAsmtool.AsmtToolParam.TlDiameter;
                        JDToolex.m_dHeight = theAsmtool.AsmtToolParam.TlFluteLength;
                    }
                    JDToolex.m_dLength = theAsmtool.AsmtToolParam.TlLength;
                    //线长 = 刀具长度 + 柄长 - 刀柄下沉量
                    JDProcParam.m_dFixLength = theAsmtool.AsmtToolParam.TlLength + theAsmtool.AsmtToolParam.TlShankLength
                        - theAsmtool.asmtHolderParam.dFixedOffset;   //工艺屏利用的线长
                                                                     //斜颈长 = 刀柄夹持能力 + 刀柄下沉量 + 10
                    JDToolex.m_dToolLength = JDProcParam.m_dFixLength + theAsmtool.asmtHolderParam.dFixedOffset + 10;
                    break;
                case Tool.Subtypes.SubtypesMillSpherical:
                    // Height is the cutting length that GetMillToolParam derived from the diameter
                    // and neck diameter; for example, 10 and 6 give 8.
                    JDToolex.m_nToolType = 15;
                    JDToolex.m_dTopDiam = theAsmtool.AsmtToolParam.TlDiameter;
                    JDToolex.m_dHeight = theAsmtool.AsmtToolParam.TlCandyFluentLength;
                    JDToolex.m_dLength = theAsmtool.AsmtToolParam.TlLength;
                    //线长 = 刀具长度 + 柄长 - 刀柄下沉量
                    JDProcParam.m_dFixLength = theAsmtool.AsmtToolParam.TlLength + theAsmtool.AsmtToolParam.TlShankLength
                        - theAsmtool.asmtHolderParam.dFixedOffset;   //工艺屏利用的线长
                                                                     //斜颈长 = 刀柄夹持能力 + 刀柄下沉量 + 10
                    JDToolex.m_dToolLength = JDProcParam.m_dFixLength + theAsmtool.asmtHolderParam.dFixedOffset + 10;
                    break;
                case Tool.Subtypes.SubtypesDrillStandard:
                case Tool.Subtypes.SubtypesDrillCountersink:
                case Tool.Subtypes.SubtypesDrillSpotDrill:
                    // The three drill subtypes share one mapping. Unlike the mill cases, the side
                    // angle holds the point angle as it is, without doubling.
                    JDToolex.m_nToolType = 6;   //loolType == JDNCData.LOOLTYPE_DRITT 6  锥柄钻头
                    JDToolex.m_dTopDiam = theAsmtool.AsmtToolParam.TlDiameter;
                    JDToolex.m_dSideAng = theAsmtool.AsmtToolParam.TlPointAngle;
                    JDToolex.m_dHeight = theAsmtool.AsmtToolParam.TlFluteLength;

                    // When the flute length is below the precision, the height falls back to the
                    // height of the point cone. A point angle of 118 degrees and diameter 10 give
                    // a half angle of 59 degrees, tan ≈ 1.664, and a height of 5 / 1.664 ≈ 3.0. A
                    // point angle of 0 makes tan 0 and the height infinite.
                    if (JDToolex.m_dHeight < TOOL_DOUBLE_PARAM_PRECISION)
                    {
                        double dangRad;
                        double dtanTemp;
                        double jGHeiBuChang;

                        dangRad = Math.PI * JDToolex.m_dSideAng / 2 / 180;
                        dtanTemp = Math.Tan(dangRad);
                        jGHeiBuChang = (JDToolex.m_dTopDiam / 2) / dtanTemp;
                        JDToolex.m_dHeight = jGHeiBuChang;
                    }

                    JDToolex.m_dLength = theAsmtool.AsmtToolParam.TlLength;
                    //线长 = 刀具长度 + 柄长 - 刀柄下沉量
                    JDProcParam.m_dFixLength = theAsmtool.AsmtToolParam.TlLength + theAsmtool.AsmtToolParam.TlShankLength
                        - theAsmtool.asmtHolderParam.dFixedOffset;   //工艺屏利用的线长
                                                                     //斜颈长 = 刀柄夹持能力 + 刀柄下沉量 + 10
                    JDToolex.m_dToolLength = JDProcParam.m_dFixLength + theAsmtool.asmtHolderParam.dFixedOffset + 10;
                    break;
                case Tool.Subtypes.SubtypesDrillTap:
                    JDToolex.m_nToolType = 33;

                    JDToolex.m_dTopDiam = theAsmtool.AsmtToolParam.TlDiameter;

                    JDToolex.m_dPitch = theAsmtool.AsmtToolParam.TlPitchHeight;
                    Double numTeeth;
                    // Teeth are the flute length divided by the pitch, truncated by the int cast:
                    // flute length 20 and pitch 1.5 give 13.33, so 13.
                    numTeeth = theAsmtool.AsmtToolParam.TlFluteLength / JDToolex.m_dPitch;
                    JDToolex.m_nTeeth = (int)numTeeth;
                    // m_nPitchRate is not assigned in this method, so the height uses whatever
                    // value the structure already holds.
                    JDToolex.m_dHeight = JDToolex.m_dPitch * JDToolex.m_nPitchRate;
                    JDToolex.m_dLength = theAsmtool.AsmtToolParam.TlLength;
                    //线长 = 刀具长度 + 柄长 - 刀柄下沉量
                    JDProcParam.m_dFixLength = theAsmtool.AsmtToolParam.TlLength + theAsmtool.AsmtToolParam.TlShankLength
                        - theAsmtool.asmtHolderParam.dFixedOffset;   //工艺屏利用的线长
                                                                     //斜颈长 = 刀柄夹持能力 + 刀柄下沉量 + 10
                    JDToolex.m_dToolLength = JDProcParam.m_dFixLength + theAsmtool.asmtHolderParam.dFixedOffset + 10;

                    break;
                // These subtypes, and any subtype not listed, leave the tool type and geometry at
                // their initial values. The shank and holder steps below still run for them.
                case Tool.Subtypes.SubtypesMill7:
                    break;
                case Tool.Subtypes.SubtypesMill10:
                    break;
                case Tool.Subtypes.SubtypesDrillCenterBell:
                    break;
                case Tool.Subtypes.SubtypesDrillSpotFace:
                    break;
                case Tool.Subtypes.SubtypesDrillBore:
                    //loolType == JDNCData.LOOLTYPE_BORING 19 镗刀 为离散点选镗刀
                    break;
                case Tool.Subtypes.SubtypesDrillReam:
                    break;
                case Tool.Subtypes.SubtypesDrillCounterbore:
                    break;
            }

            //JDNC_TOOLEX中的参数获取  ------------刀柄相关
            //设置刀柄大头

            if (theAsmtool.AsmtToolParam.useToolShank)
            {
                // Both branches set the same status bits and differ only in the shank sizes. With
                // a tapered shank, the four shank values come from the builder. Without one, the
                // shank height is 0 and the shank is a cylinder of the shank bottom diameter.
                JDToolex.m_nToolStatus |= 0x0004; // 1 带颈铣刀  0 光铣刀
                JDToolex.m_nToolStatus |= 0x0001; // 1 带颈铣刀  0 光铣刀
                JDToolex.m_dShankBtmDiam = theAsmtool.AsmtToolParam.TlShankBotmDiameter;
                JDToolex.m_dShankConeLen = theAsmtool.AsmtToolParam.TlShankTaperLength;
                JDToolex.m_dShankHeight = theAsmtool.AsmtToolParam.TlShankLength;
                JDToolex.m_dShankTopDiam = theAsmtool.AsmtToolParam.TlShankDiameter;
            }
            else
            {
                JDToolex.m_nToolStatus |= 0x0004; // 1 带颈铣刀  0 光铣刀
                JDToolex.m_nToolStatus |= 0x0001; // 1 带颈铣刀  0 光铣刀
                JDToolex.m_dShankHeight = 0;
                JDToolex.m_dShankBtmDiam = theAsmtool.AsmtToolParam.TlShankBotmDiameter; //刀柄大头直径
                JDToolex.m_dShankTopDiam = JDToolex.m_dShankBtmDiam;
                // Replaces the fix length and tool length set in the switch, including for
                // subtypes whose case set nothing. Length 50 and offset 5 give a fix length of 45
                // and a tool length of 60, since the shank term is dropped.
                JDProcParam.m_dFixLength = theAsmtool.AsmtToolParam.TlLength  - theAsmtool.asmtHolderParam.dFixedOffset;   //工艺屏利用的线长
                                                                                                                                  //斜颈长 = 刀柄夹持能力 + 刀柄下沉量 + 10
                JDToolex.m_dToolLength = JDProcParam.m_dFixLength + theAsmtool.asmtHolderParam.dFixedOffset + 10;
            }

            //JDNC_HOLDER中的参数的获取

            JDholder.m_nLevelNum = theAsmtool.asmtHolderParam.stepParamlist.Count;
            // More than ten holder steps stop the method after a message. The holder arrays then
            // stay at their initial values and the 0x0008 bit stays clear, but OutputToolGroup
            // still adds the tool.
            if (JDholder.m_nLevelNum > 10)
            {
                UI theUi = UI.GetUI();
                NXMessageBox nxMsgBox = theUi.NXMessageBox;
                nxMsgBox.Show("Error", NXMessageBox.DialogType.Information, "刀柄级数超出预定数量");
                return;
            }
            // Steps are copied in list order starting at index 0. With zero steps, the holder
            // stays empty and the 0x0008 bit stays clear.
            if (JDholder.m_nLevelNum > 0)
            {
                JDToolex.m_nToolStatus |= 0x0008; // 带刀柄 8
                int i = 0;
                foreach (ToolHolderStepParam holderstep in theAsmtool.asmtHolderParam.stepParamlist)
                {
                    JDholder.m_dBtmDiam[i] = holderstep.dBottomDiam;
                    JDholder.m_dTopDiam[i] = holderstep.dTopDiam;
                    JDholder.m_dHeight[i] = holderstep.dHeight;
                    i++;
                }
            }
        }

        /// <summary>
        /// Reads type and subtype for each CAM tool and fills an AsmTool through the builder that
        /// matches the subtype. It destroys the builder, then appends the result to the list,
        /// keeping the input order. Subtypes with no case, and drill core, which reads nothing,
        /// leave all geometry fields at their zero defaults.
        /// </summary>
        public List<AsmTool> GetAsmToolParameters(List<CAMObject> camToolObjList, List<AsmTool> asmToolParamList)
        {
            Session theSession = Session.GetSession();
            Part workPart = theSession.Parts.Work;
            foreach (CAMObject obj in camToolObjList)
            {
                Tool camTool = (Tool)obj;
                // These starting values are overwritten through ref by GetTypeAndSubtype.
                Tool.Types typeRes = Tool.Types.TypesMill;
                Tool.Subtypes subTypeRes = Tool.Subtypes.SubtypesMill5;
                camTool.GetTypeAndSubtype(ref typeRes, ref subTypeRes);
                // An unsupported type only triggers a message; the tool is still added to the list
                // without parameters and with an empty holder list.
                if (typeRes != Tool.Types.TypesMill && typeRes != Tool.Types.TypesDrill)
                {
                    UI theUi = UI.GetUI();
                    NXMessageBox nxMsgBox = theUi.NXMessageBox;
                    nxMsgBox.Show("Error", NXMessageBox.DialogType.Information, "不支持的刀具类型！");
                }
                AsmTool asmTool = new AsmTool();
                // Starting with an empty list means the holder step count in SetJDTool is 0,
                // rather than a failure on null, for tools whose reader never sets the list.
                asmTool.asmtHolderParam.stepParamlist = new List<ToolHolderStepParam>();
                asmTool.AsmtToolParam.NXType = typeRes;
                asmTool.AsmtToolParam.NXSubTypes = subTypeRes;
                // The object's name becomes the native tool name in SetJDTool.
                asmTool.AsmtToolParam.TlName = ((NXObject)obj).Name;
                asmTool.AsmtToolParam.TlType = typeRes.ToString();
                asmTool.AsmtToolParam.TlSubType = subTypeRes.ToString();
                switch (subTypeRes)
                {
                    case Tool.Subtypes.SubtypesMill5:
                    case Tool.Subtypes.SubtypesMill7:
                    case Tool.Subtypes.SubtypesMill10:
                    case Tool.Subtypes.SubtypesMillBall:
                    case Tool.Subtypes.SubtypesMillChamfer: //铣圆柱销
                    case Tool.Subtypes.SubtypesMillSpherical:
                        // The six mill subtypes share one builder and one reader, so Mill7 and
                        // Mill10 are read even though SetJDTool maps nothing for them.
                        MillToolBuilder millToolBuilder = workPart.CAMSetup.CAMGroupCollection.CreateMillToolBuilder(obj);
                        GetMillToolParam(millToolBuilder, ref asmTool);
                        millToolBuilder.Destroy();
                        break;
                    case Tool.Subtypes.SubtypesDrillBore:
                        DrillBoreToolBuilder boreToolBuilder = workPart.CAMSetup.CAMGroupCollection.CreateDrillBoreToolBuilder(obj);
                        GetBoreToolParam(boreToolBuilder, ref asmTool);
                        boreToolBuilder.Destroy();
                        break;
                    case Tool.Subtypes.SubtypesDrillCore:
                        // The builder is created and destroyed without reading anything, so a core
                        // drill keeps default values.
                        DrillCoreToolBuilder tapeCoreToolBuilder = workPart.CAMSetup.CAMGroupCollection.CreateDrillCoreToolBuilder(obj);
                        tapeCoreToolBuilder.Destroy();
                        break;
                    case Tool.Subtypes.SubtypesDrillTap:
                        DrillTapToolBuilder tapToolBuilder = workPart.CAMSetup.CAMGroupCollection.CreateDrillTapToolBuilder(obj);
                        GetTapeToolParam(tapToolBuilder, ref asmTool);
                        tapToolBuilder.Destroy();
                        break;
                    case Tool.Subtypes.SubtypesDrillCountersink: //锪窝钻/平底钻
                    case Tool.Subtypes.SubtypesDrillSpotDrill:   //中心钻
                    case Tool.Subtypes.SubtypesDrillStandard:
                        DrillStdToolBuilder drillToolBuilder = workPart.CAMSetup.CAMGroupCollection.CreateDrillStdToolBuilder(obj);
                        GetDrillStdToolParam(drillToolBuilder, ref asmTool);
                        drillToolBuilder.Destroy();
                        break;
                }
                asmToolParamList.Add(asmTool);
            }
            return asmToolParamList;
        }
        
        /// <summary>
        /// Copies mill values from the builder's inheritable sub-builders, derives the spherical
        /// cutting length and the shank bottom diameter, and rebuilds the holder step list from the
        /// holder sections. It is the only reader that sets dFixedOffset, which SetJDTool subtracts
        /// from the lengths.
        /// </summary>
        public void GetMillToolParam(MillToolBuilder millToolBuilder, ref AsmTool asmTool)
        {
            asmTool.AsmtToolParam.TlLibraryNum = millToolBuilder.TlLibref;

            InheritableIntBuilder intBuilder = millToolBuilder.TlNumberBuilder;
            asmTool.AsmtToolParam.TlNumber = intBuilder.Value;

            intBuilder = millToolBuilder.TlAdjRegBuilder;
            asmTool.AsmtToolParam.TlAdjustRigNumber = intBuilder.Value;

            intBuilder = millToolBuilder.TlCutcomRegBuilder;
            asmTool.AsmtToolParam.TlCutcomRigNumber = intBuilder.Value;

            intBuilder = millToolBuilder.TlNumFlutesBuilder;
            asmTool.AsmtToolParam.TlFluteNumber = intBuilder.Value;

            InheritableDoubleBuilder doubleBuilder = millToolBuilder.TlDiameterBuilder;
            asmTool.AsmtToolParam.TlDiameter = doubleBuilder.Value;

            doubleBuilder = millToolBuilder.TlCor1RadBuilder;
            asmTool.AsmtToolParam.TlLowRadius = doubleBuilder.Value;

            doubleBuilder = millToolBuilder.TlTaperAngBuilder;
            asmTool.AsmtToolParam.TlTaperAngle = doubleBuilder.Value;

            doubleBuilder = millToolBuilder.TlTipAngBuilder;
            asmTool.AsmtToolParam.TlTipAngle = doubleBuilder.Value;

            doubleBuilder = millToolBuilder.TlHeightBuilder;
            asmTool.AsmtToolParam.TlLength = doubleBuilder.Value;

            doubleBuilder = millToolBuilder.TlFluteLnBuilder;
            asmTool.AsmtToolParam.TlFluteLength = doubleBuilder.Value;

            doubleBuilder = millToolBuilder.ChamferLengthBuilder;
            asmTool.AsmtToolParam.TlChamferLength = doubleBuilder.Value;

            doubleBuilder = millToolBuilder.TlShankDiaBuilder;
            asmTool.AsmtToolParam.TlCandyNeckDiameter = doubleBuilder.Value;
            // Cutting length of a spherical mill is sqrt(D² − neck²), so diameter 10 and neck 6
            // give sqrt(100 − 36) = 8. A neck wider than the diameter makes Math.Sqrt return NaN.
            // The value is computed for every mill subtype but used only by the spherical case.
            double fluentLen = Math.Sqrt(asmTool.AsmtToolParam.TlDiameter * asmTool.AsmtToolParam.TlDiameter
                - asmTool.AsmtToolParam.TlCandyNeckDiameter * asmTool.AsmtToolParam.TlCandyNeckDiameter);  //计算圆球铣刀的切削长度
            asmTool.AsmtToolParam.TlCandyFluentLength = fluentLen;

            // The shank diameter is always read. Length and taper length are read only when the
            // tapered shank is on; otherwise they are zeroed, so the fix length in SetJDTool loses
            // its shank term.
            asmTool.AsmtToolParam.useToolShank = millToolBuilder.UseTaperedShank;
            doubleBuilder = millToolBuilder.TaperedShankDiameterBuilder;
            asmTool.AsmtToolParam.TlShankDiameter = doubleBuilder.Value;
            if (asmTool.AsmtToolParam.useToolShank)
            {
                doubleBuilder = millToolBuilder.TaperedShankLengthBuilder;
                asmTool.AsmtToolParam.TlShankLength = doubleBuilder.Value;
                doubleBuilder = millToolBuilder.TaperedShankTaperLengthBuilder;
                asmTool.AsmtToolParam.TlShankTaperLength = doubleBuilder.Value;
            }
            else
            {
                asmTool.AsmtToolParam.TlShankLength = 0.0;
                asmTool.AsmtToolParam.TlShankTaperLength = 0.0;
            }

            //计算刀具及结合底端部的大径
            double dTaperAngInRadian, dTanTemp, dCosTemp, dSinTemp;
            double dShankBtmDia;
            // With a taper, the diameter where the shank joins adds the taper's spread over the
            // straight length: diameter 10, length 20, radius 0 and 5 degrees give 10 + 2·20·tan
            // 5° ≈ 13.49955. Ball mills leave out the diameter term. Without a taper, the value
            // equals the diameter.
            if (asmTool.AsmtToolParam.TlTaperAngle >= TOOL_DOUBLE_PARAM_PRECISION)
            {
                dTaperAngInRadian = Math.PI * asmTool.AsmtToolParam.TlTaperAngle / 180;
                dTanTemp = Math.Tan(dTaperAngInRadian);
                dCosTemp = Math.Cos(dTaperAngInRadian);
                dSinTemp = Math.Sin(dTaperAngInRadian);
                if (asmTool.AsmtToolParam.NXSubTypes == Tool.Subtypes.SubtypesMillBall)
                {
                    dShankBtmDia = 2 * (asmTool.AsmtToolParam.TlLength - asmTool.AsmtToolParam.TlLowRadius * (1 - dSinTemp)) * dTanTemp + 2 * asmTool.AsmtToolParam.TlLowRadius * dCosTemp;
                    // Scaling by 10000 before Math.Floor truncates to four decimals, so 13.49955
                    // becomes 13.4995.
                    dShankBtmDia = (Math.Floor(dShankBtmDia * 10000)) / 10000;
                }
                else
                {
                    dShankBtmDia = asmTool.AsmtToolParam.TlDiameter + 2 * (asmTool.AsmtToolParam.TlLength - asmTool.AsmtToolParam.TlLowRadius * (1 - dSinTemp)) * dTanTemp + 2 * asmTool.AsmtToolParam.TlLowRadius * dCosTemp;
                    dShankBtmDia = (Math.Floor(dShankBtmDia * 10000)) / 10000;
                }
                asmTool.AsmtToolParam.TlShankBotmDiameter = dShankBtmDia;
            }
            else
            {
                asmTool.AsmtToolParam.TlShankBotmDiameter = asmTool.AsmtToolParam.TlDiameter;
            }
            //刀柄级数

            List<ToolHolderStepParam> lshHolderStepList = new List<ToolHolderStepParam>();
            asmTool.asmtHolderParam.HdLibraryNum = millToolBuilder.HolderLibraryReference;
            // The holder section builder is reached through a cast to MillingToolBuilder, which
            // throws if the builder is not one.
            HolderSectionBuilder holderBuilder = ((MillingToolBuilder)millToolBuilder).HolderSectionBuilder;
            InheritableDoubleBuilder douBuilder = holderBuilder.TlHolderOffsetBuilder;
            asmTool.asmtHolderParam.dFixedOffset = douBuilder.Value;
            // One ToolHolderStepParam per section, in section order. GetAllParameters writes the
            // bottom diameter, height, taper angle, top diameter and corner radius into the
            // struct's fields through ref before the copy is added to the list.
            int iSectionOn = holderBuilder.NumberOfSections;
            for (int i = 0; i < iSectionOn; i++)
            {
                NXObject obj = holderBuilder.GetSection(i);
                ToolHolderStepParam holderStep;
                holderStep = new ToolHolderStepParam();
                holderStep.nStepIndex = i;
                holderBuilder.GetAllParameters(obj, ref holderStep.dBottomDiam, ref holderStep.dHeight, ref holderStep.dTaperAngle, ref holderStep.dTopDiam, ref holderStep.dCornerRadius);
                lshHolderStepList.Add(holderStep);
            }
            asmTool.asmtHolderParam.stepParamlist = lshHolderStepList;
        }

        /// <summary>
        /// Follows the mill reader's pattern but derives nothing. Shank values are read whether or
        /// not the tapered shank is on, and the shank bottom diameter equals the diameter. No
        /// holder offset is read, so dFixedOffset stays 0 for drills.
        /// </summary>
        public void GetDrillStdToolParam(DrillStdToolBuilder drillStdToolBuilder, ref AsmTool asmTool)
        {
            asmTool.AsmtToolParam.TlLibraryNum = drillStdToolBuilder.TlLibref;
            InheritableIntBuilder intBuilder = drillStdToolBuilder.TlNumberBuilder;
            asmTool.AsmtToolParam.TlNumber = intBuilder.Value;
            intBuilder = drillStdToolBuilder.TlAdjRegBuilder;
            asmTool.AsmtToolParam.TlAdjustRigNumber = intBuilder.Value;
            // The cutter compensation register takes the same value as the adjust register.
            asmTool.AsmtToolParam.TlCutcomRigNumber = intBuilder.Value;
            intBuilder = drillStdToolBuilder.TlNumFlutesBuilder;
            asmTool.AsmtToolParam.TlFluteNumber = intBuilder.Value;
            InheritableDoubleBuilder doubleBuilder = drillStdToolBuilder.TlDiameterBuilder;
            asmTool.AsmtToolParam.TlDiameter = doubleBuilder.Value;
            doubleBuilder = drillStdToolBuilder.TlTipDiameterBuilder;
            asmTool.AsmtToolParam.TlCounterBtmDiameter = doubleBuilder.Value;
            doubleBuilder = drillStdToolBuilder.TlPointAngBuilder;
            asmTool.AsmtToolParam.TlPointAngle = doubleBuilder.Value;
            doubleBuilder = drillStdToolBuilder.TlHeightBuilder;
            asmTool.AsmtToolParam.TlLength = doubleBuilder.Value;
            doubleBuilder = drillStdToolBuilder.TlCor1RadBuilder;
            asmTool.AsmtToolParam.TlCornerRadius = doubleBuilder.Value;
            doubleBuilder = drillStdToolBuilder.TlFluteLnBuilder;
            asmTool.AsmtToolParam.TlFluteLength = doubleBuilder.Value;

            asmTool.AsmtToolParam.useToolShank = drillStdToolBuilder.UseTaperedShank;
            doubleBuilder = drillStdToolBuilder.TaperedShankDiameterBuilder;
            asmTool.AsmtToolParam.TlShankDiameter = doubleBuilder.Value;
            doubleBuilder = drillStdToolBuilder.TaperedShankLengthBuilder;
            asmTool.AsmtToolParam.TlShankLength = doubleBuilder.Value;
            doubleBuilder = drillStdToolBuilder.TaperedShankTaperLengthBuilder;
            asmTool.AsmtToolParam.TlShankTaperLength = doubleBuilder.Value;

            asmTool.AsmtToolParam.TlShankBotmDiameter = asmTool.AsmtToolParam.TlDiameter;

            //刀柄级数
            List<ToolHolderStepParam> lshHolderStepList = new List<ToolHolderStepParam>();
            asmTool.asmtHolderParam.HdLibraryNum = drillStdToolBuilder.HolderLibraryReference;
            HolderSectionBuilder holderBuilder = drillStdToolBuilder.HolderSectionBuilder;
            int iSectionOn = holderBuilder.NumberOfSections;
            for (int i = 0; i < iSectionOn; i++)
            {
                NXObject obj = holderBuilder.GetSection(i);
                ToolHolderStepParam holderStep;
                holderStep = new ToolHolderStepParam();
                holderStep.nStepIndex = i;
                holderBuilder.GetAllParameters(obj, ref holderStep.dBottomDiam, ref holderStep.dHeight, ref holderStep.dTaperAngle, ref holderStep.dTopDiam, ref holderStep.dCornerRadius);
                lshHolderStepList.Add(holderStep);
            }
            asmTool.asmtHolderParam.stepParamlist = lshHolderStepList;
        }

        /// <summary>
        /// Reads bore tool values and holder sections. No flute count, compensation register or
        /// holder offset is read, so those stay at their defaults.
        /// </summary>
        public void GetBoreToolParam(DrillBoreToolBuilder boringToolBuilder, ref AsmTool asmTool)
        {
            asmTool.AsmtToolParam.TlLibraryNum = boringToolBuilder.TlLibref;
            InheritableIntBuilder intBuilder = boringToolBuilder.TlNumberBuilder;
            asmTool.AsmtToolParam.TlNumber = intBuilder.Value;
            intBuilder = boringToolBuilder.TlAdjRegBuilder;
            asmTool.AsmtToolParam.TlAdjustRigNumber = intBuilder.Value;

            InheritableDoubleBuilder doubleBuilder = boringToolBuilder.TlDiameterBuilder;
            asmTool.AsmtToolParam.TlDiameter = doubleBuilder.Value;
            doubleBuilder = boringToolBuilder.TlHeightBuilder;
            asmTool.AsmtToolParam.TlLength = doubleBuilder.Value;

            doubleBuilder = boringToolBuilder.TlCor1RadBuilder;
            asmTool.AsmtToolParam.TlCornerRadius = doubleBuilder.Value;

            asmTool.AsmtToolParam.useToolShank = boringToolBuilder.UseTaperedShank;
            doubleBuilder = boringToolBuilder.TaperedShankDiameterBuilder;
            asmTool.AsmtToolParam.TlShankDiameter = doubleBuilder.Value;
            doubleBuilder = boringToolBuilder.TaperedShankLengthBuilder;
            asmTool.AsmtToolParam.TlShankLength = doubleBuilder.Value;
            doubleBuilder = boringToolBuilder.TaperedShankTaperLengthBuilder;
            asmTool.AsmtToolParam.TlShankTaperLength = doubleBuilder.Value;

            //计算底端部的大径
            double dTaperAngInRadian;
            // This taper test uses 0.00001 rather than TOOL_DOUBLE_PARAM_PRECISION. With a taper,
            // the bottom diameter grows over the length: diameter 20, length 40 and 2 degrees give
            // 20 + 2·40·tan 2° ≈ 22.79.
            if (asmTool.AsmtToolParam.TlTaperAngle >= 0.00001)
            {
                dTaperAngInRadian = Math.PI * asmTool.AsmtToolParam.TlTaperAngle / 180;
                asmTool.AsmtToolParam.TlShankBotmDiameter = asmTool.AsmtToolParam.TlDiameter + 2 * asmTool.AsmtToolParam.TlLength * Math.Tan(dTaperAngInRadian);
            }
            else
            {
                asmTool.AsmtToolParam.TlShankBotmDiameter = asmTool.AsmtToolParam.TlDiameter;
            }


            //刀柄级数
            List<ToolHolderStepParam> lshHolderStepList = new List<ToolHolderStepParam>();
            asmTool.asmtHolderParam.HdLibraryNum = boringToolBuilder.HolderLibraryReference;
            HolderSectionBuilder holderBuilder = boringToolBuilder.HolderSectionBuilder;
            int iSectionOn = holderBuilder.NumberOfSections;
            for (int i = 0; i < iSectionOn; i++)
            {
                NXObject obj = holderBuilder.GetSection(i);
                ToolHolderStepParam holderStep;
                holderStep = new ToolHolderStepParam();
                holderStep.nStepIndex = i;
                holderBuilder.GetAllParameters(obj, ref holderStep.dBottomDiam, ref holderStep.dHeight, ref holderStep.dTaperAngle, ref holderStep.dTopDiam, ref holderStep.dCornerRadius);
                lshHolderStepList.Add(holderStep);
            }
            asmTool.asmtHolderParam.stepParamlist = lshHolderStepList;
        }

        /// <summary>
        /// Reads tap values and holder sections. The pitch read here drives the tooth count in
        /// SetJDTool, and no holder offset is read.
        /// </summary>
        public void GetTapeToolParam(DrillTapToolBuilder tapeToolBuilder, ref AsmTool asmTool)
        {
            asmTool.AsmtToolParam.TlLibraryNum = tapeToolBuilder.TlLibref;
            InheritableIntBuilder intBuilder = tapeToolBuilder.TlNumberBuilder;
            asmTool.AsmtToolParam.TlNumber = intBuilder.Value;
            intBuilder = tapeToolBuilder.TlAdjRegBuilder;
            asmTool.AsmtToolParam.TlAdjustRigNumber = intBuilder.Value;
            // The cutter compensation register takes the adjust register's value, as in the drill
            // reader.
            asmTool.AsmtToolParam.TlCutcomRigNumber = intBuilder.Value;
            intBuilder = tapeToolBuilder.TlNumFlutesBuilder;
            asmTool.AsmtToolParam.TlFluteNumber = intBuilder.Value;

            InheritableDoubleBuilder doubleBuilder = tapeToolBuilder.TlDiameterBuilder;
            asmTool.AsmtToolParam.TlDiameter = doubleBuilder.Value;
            doubleBuilder = tapeToolBuilder.TlTaperAngBuilder;
            asmTool.AsmtToolParam.TlTaperAngle = doubleBuilder.Value;
            doubleBuilder = tapeToolBuilder.TlHeightBuilder;
            asmTool.AsmtToolParam.TlLength = doubleBuilder.Value;
            doubleBuilder = tapeToolBuilder.TlFluteLnBuilder;
            asmTool.AsmtToolParam.TlFluteLength = doubleBuilder.Value;
            doubleBuilder = tapeToolBuilder.TlPitchBuilder;
            asmTool.AsmtToolParam.TlPitchHeight = doubleBuilder.Value;
            doubleBuilder = tapeToolBuilder.TlTipDiameterBuilder;
            asmTool.AsmtToolParam.TlTipDiameter = doubleBuilder.Value;
            doubleBuilder = tapeToolBuilder.TlShankDiaBuilder;
            asmTool.AsmtToolParam.TlNeckDiameter = doubleBuilder.Value;
            asmTool.AsmtToolParam.useToolShank = tapeToolBuilder.UseTaperedShank;
            doubleBuilder = tapeToolBuilder.TaperedShankDiameterBuilder;
            asmTool.AsmtToolParam.TlShankDiameter = doubleBuilder.Value;
            doubleBuilder = tapeToolBuilder.TaperedShankLengthBuilder;
            asmTool.AsmtToolParam.TlShankLength = doubleBuilder.Value;
            doubleBuilder = tapeToolBuilder.TaperedShankTaperLengthBuilder;
            asmTool.AsmtToolParam.TlShankTaperLength = doubleBuilder.Value;

            // The shank bottom diameter is the neck diameter read from the shank-diameter builder,
            // not the tool diameter.
            asmTool.AsmtToolParam.TlShankBotmDiameter = asmTool.AsmtToolParam.TlNeckDiameter; //刀柄大头直径

            //刀柄级数
            List<ToolHolderStepParam> lshHolderStepList = new List<ToolHolderStepParam>();
            asmTool.asmtHolderParam.HdLibraryNum = tapeToolBuilder.HolderLibraryReference;
            HolderSectionBuilder holderBuilder = tapeToolBuilder.HolderSectionBuilder;
            int iSectionOn = holderBuilder.NumberOfSections;
            for (int i = 0; i < iSectionOn; i++)
            {
                NXObject obj = holderBuilder.GetSection(i);
                ToolHolderStepParam holderStep;
                holderStep = new ToolHolderStepParam();
                holderStep.nStepIndex = i;
                holderBuilder.GetAllParameters(obj, ref holderStep.dBottomDiam, ref holderStep.dHeight, ref holderStep.dTaperAngle, ref holderStep.dTopDiam, ref holderStep.dCornerRadius);
                lshHolderStepList.Add(holderStep);
            }
            asmTool.asmtHolderParam.stepParamlist = lshHolderStepList;
        }

        /// <summary>
        /// Walks the machine-tool view from its root and returns every tool found, in tree order.
        /// It uses the static session set by the constructor, so an instance must be created first.
        /// </summary>
        public static List<CAMObject> FindAllToolObj()
        {
            Part workPart = theSession.Parts.Work;
            List<CAMObject> objPathList = new List<CAMObject>();
            CAMSetup camSetup = workPart.CAMSetup;
            NCGroup ncMachineTool = camSetup.GetRoot(CAMSetup.View.MachineTool);
            return GetToolObjFromTree(ncMachineTool, objPathList);
        }

        /// <summary>
        /// Depth-first recursion that appends into the caller's list and returns that same list; an
        /// empty group adds nothing.
        /// </summary>
        private static List<CAMObject> GetToolObjFromTree(NCGroup ncGroup, List<CAMObject> listPath)
        {
            CAMObject[] arrCamObj = ncGroup.GetMembers();
            foreach (CAMObject obj in arrCamObj)
            {
                // Matches on the exact runtime type name, so subclasses of Tool are not collected.
                // Tools nested under sub-groups, such as pockets or carriers, are collected from
                // them in tree order.
                if (obj.GetType().FullName == "NXOpen.CAM.Tool")
                {
                    listPath.Add(obj);
                }
                else if (obj is NCGroup)
                {
                    GetToolObjFromTree((NCGroup)obj, listPath);
                }
            }
            return listPath;
        }

        /// <summary>
        /// Chooses what to post from the enumeration: either the whole program-order root or the
        /// single group or operation selected in the operation navigator. It then registers the
        /// post in NX's template file and writes "&lt;part name&gt;.NC" in metric units. Selection
        /// problems end with a WinForms message and no output. Other exceptions are shown in an NX
        /// message box and are not passed on to ok_cb.
        /// </summary>
        public void OutputNcFileWithPost()
        {
            try
            {
                Session theSession = Session.GetSession();
                Part workPart = theSession.Parts.Work;

                string strPhyPath = workPart.FullPath;
                int startChar = strPhyPath.LastIndexOf('\\');
                int endChar = strPhyPath.LastIndexOf('.');
                // Same base-name extraction as in OutputToolGroup; a part file name with no dot
                // throws here and the catch below shows it.
                string strFileName = strPhyPath.Substring(startChar + 1, endChar - startChar - 1);

                // The folder path gets its trailing backslash back if it came without one.
                string strNcFilePath = nativeFolderBrowserSave.Path.TrimEnd('\\') + "\\" + strFileName + ".NC";
                // A one-element array, because PostprocessWithSetting receives the program root,
                // one group or one operation.
                CAMObject[] objArray = new CAMObject[1];
                NCGroup ncGroups = null;
                // Compares with the option's display text, so the text in the layout must match
                // this literal exactly for the whole tree to be posted.
                if (ePathGroup.ValueAsString == "导出全部路径")
                {
                    ncGroups = workPart.CAMSetup.GetRoot(CAMSetup.View.ProgramOrder);
                    objArray[0] = ncGroups;
                }
                else
                {
                    UFSession ufs = UFSession.GetUFSession();
                    int selectCnt;
                    Tag[] theSelections;
                    UFUiOnt optionTree = ufs.UiOnt;
                    // Asks the operation navigator for its selected nodes. Exactly one node is
                    // required, and the three failure paths each return without posting.
                    optionTree.AskSelectedNodes(out selectCnt, out theSelections);
                    if (selectCnt > 0)
                    {
                        if (selectCnt == 1)
                        {
                            UFObj objFun = ufs.Obj;
                            string name;
                            int type;
                            int subType;
                            objFun.AskName(theSelections[0], out name);
                            objFun.AskTypeAndSubtype(theSelections[0], out type, out subType);
                            // The type code picks the collection, and the node's name is then
                            // looked up in it with FindObject. The codes are used as the comments
                            // beside them describe.
                            if (type == 121)        //程序组
                            {
                                ncGroups = workPart.CAMSetup.CAMGroupCollection.FindObject(name);
                                objArray[0] = ncGroups;
                            }
                            else if (type == 100)   //工序
                            {
                                objArray[0] = workPart.CAMSetup.CAMOperationCollection.FindObject(name);
                            }
                            else
                            {
                                System.Windows.Forms.MessageBox.Show("程序树中选择了未知类型的对象，仅支持在程序视图下选择单条路径或路径组");
                                return;
                            }
                        }
                        else
                        {
                            System.Windows.Forms.MessageBox.Show("只有选择单条路径或单个路径组才能输出");
                            return;
                        }
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("没有选中的路径或路径组");
                        return;
                    }
                }
                // ConfigPostFile runs before posting so that the post name taken below is already
                // listed in the template file. An empty post path has no backslash or dot, which
                // makes Substring throw inside ConfigPostFile.
                string strVersionFile = nativePostFileBrowser.Path;
                ConfigPostFile(strVersionFile);
                int startchar = strVersionFile.LastIndexOf('\\');
                int endchar = strVersionFile.LastIndexOf('.');
                string strVersionName = strVersionFile.Substring(startchar + 1, endchar - startchar - 1);
                // The post is passed by name, not by path, so it must match the entry
                // ConfigPostFile checks or adds.
                workPart.CAMSetup.PostprocessWithSetting(objArray, strVersionName, strNcFilePath, CAMSetup.OutputUnits.Metric, CAMSetup.PostprocessSettingsOutputWarning.Yes, CAMSetup.PostprocessSettingsReviewTool.Yes);
            }
            catch (Exception ex)
            {
                theUI.NXMessageBox.Show("Block Styler", NXMessageBox.DialogType.Error, ex.ToString());
            }
        }

        /// <summary>
        /// Makes sure the post is listed in NX's template_post.dat, whose path is built from the
        /// install root in the same way as the IGES settings file. If no line has the post name as
        /// its first comma field, it appends "name,folder\name.tcl,folder\name.def", expecting the
        /// .tcl and .def files beside the chosen file. For "D:\posts\mill3.pui" the added line is
        /// "mill3,D:\posts\mill3.tcl,D:\posts\mill3.def".
        /// </summary>
        public void ConfigPostFile(string strPathOfPui)
        {
            string strGofileFile = System.Environment.GetEnvironmentVariable("UGII_ROOT_DIR");
            StringBuilder sb = new StringBuilder(strGofileFile);
            sb = sb.Remove(sb.Length - 5, 5);
            sb.Append("MACH\\resource\\postprocessor\\template_post.dat");

            int startchar = strPathOfPui.LastIndexOf('\\');
            int endChar = strPathOfPui.LastIndexOf('.');
            string strVersionName = strPathOfPui.Substring(startchar + 1, endChar - startchar - 1);
            string strPathOfFolder = strPathOfPui.Substring(0, startchar + 1);

            string strLine;
            // Reading and appending both use Encoding.Default, so non-ASCII paths are stored in
            // that encoding.
            StreamReader sr = new StreamReader(sb.ToString(), Encoding.Default);
            bool bExist = false;
            while ((strLine = sr.ReadLine()) != null)
            {
                // A line registers the post when its first field, the name, equals the post name,
                // so "mill" inside "mill_5axis" does not count as registered.
                if (strLine.Split(',')[0].Trim() == strVersionName)
                {
                    bExist = true;
                    break;
                }
            }
            // The reader is closed before the writer opens the same file.
            sr.Close();
            if (!bExist)
            {
                // Opens in append mode. The leading line break starts the entry on its own line
                // even when the file's last line has no break, and leaves a blank line when it
                // does.
                StreamWriter sw = new StreamWriter(sb.ToString(), true, Encoding.Default);
                strLine = "\r\n" + strVersionName + "," + strPathOfFolder + strVersionName + ".tcl," + strPathOfFolder + strVersionName + ".def";
                sw.WriteLine(strLine);
                sw.Close();
            }
        }

        #region 结构体
        /// <summary>
        /// Value type, so copies are independent, which is why the readers take it by ref. The
        /// holder step list inside it is a reference and is shared between copies.
        /// </summary>
        public struct AsmTool
        {
            public ToolParam AsmtToolParam;
            public ToolHolderParam asmtHolderParam;
        }
        /// <summary>
        /// Holds every field that any reader fills; each Get...Param method sets only its own
        /// subset, and the rest stay at zero, false or null.
        /// </summary>
        public struct ToolParam
        {
            public string TlName;
            public Tool.Types NXType;
            public Tool.Subtypes NXSubTypes;
            public string TlType;
            public string TlSubType;
            public string TlLibraryNum;
            public int TlNumber;
            public int TlAdjustRigNumber;
            public int TlCutcomRigNumber;
            public int TlFluteNumber;
            public double TlDiameter;
            public double TlLowRadius;
            public double TlTaperAngle;
            public double TlTipAngle;       //刀尖角
            public double TlLength;
            public double TlFluteLength;
            public bool useToolShank;       //刀杆开关
            public double TlShankDiameter;
            public double TlShankLength;
            public double TlShankTaperLength;
            public double TlShankBotmDiameter;
            public double TlCandyFluentLength;
            public double TlCandyNeckDiameter;
            public double TlChamferLength;
            public double TlPointAngle;
            public double TlCounterBtmDiameter;
            public double TlCornerRadius;
            public double TlPitchHeight;
            public double TlTipDiameter;
            public double TlNeckDiameter;
        }
        /// <summary>
        /// dFixedOffset is subtracted in SetJDTool's length formulas; only GetMillToolParam sets it
        /// from NX.
        /// </summary>
        public struct ToolHolderParam
        {
            public string HdType;
            public string HdLibraryNum;
            public double dFixedOffset;
            public List<ToolHolderStepParam> stepParamlist;
        }
        /// <summary>
        /// Filled through ref by GetAllParameters for each holder section. nStepIndex records the
        /// section index and is not copied into the native holder.
        /// </summary>
        public struct ToolHolderStepParam
        {
            public int nStepIndex;     //刀柄步骤索引
            public double dBottomDiam;  //大径
            public double dTopDiam;     //小径
            public double dHeight;      //高度
            public double dTaperAngle;  //大端角度
            public double dCornerRadius;//圆角半径
        }
        #endregion
    }
}
