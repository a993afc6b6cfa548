/*
 * Runs an NX Block Styler dialog that packages CAM data from the work part into one export folder:
 * IGES files for up to three body sets, a tool list file and a post-processed NC file. The
 * constructor loads the dialog and registers callbacks; initialize_cb binds the blocks and sets
 * defaults, and dialogShown_cb reads the MCS of each orient geometry group and creates a
 * timestamped output folder. update_cb keeps the body selections, export-all flags and chosen
 * coordinate systems in step with the controls. ok_cb then runs the exports in order, each writing
 * into the folder held by nativeFolderBrowserSave. Tool export walks the machine tool view, reads
 * each tool through its NX builder into AsmTool structs, maps them onto JDNC structures and passes
 * them to CJDToolListDll; NC output registers the chosen post in template_post.dat before posting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Windows.Forms;
using NXOpen;
using NXOpen.BlockStyler;
using NXOpen.CAM;
using NXOpen.UF;
using NXOpen.Utilities;
using NXOpen.UIStyler;


namespace BrareTix
{
    /// <summary>
    /// Holds the dialog blocks, the selections and coordinate systems chosen in them, and the tool
    /// data structures; one instance serves one dialog from construction until Dispose.
    /// </summary>
    public class PackageCAMDataV12
    {
        /// <summary>
        /// Threshold below which a length, radius or angle read from a tool counts as zero when a
        /// shape or formula is chosen; a lower radius of 0.00005, for example, takes the no-radius
        /// branch in SetJDTool.
        /// </summary>
        private const double TOOL_DOUBLE_PARAM_PRECISION = 0.0001;
        /// <summary>
        /// Static and shared by every instance; set in the constructor, and FindAllToolObj and
        /// GetCoordinate read it, so a dialog must be constructed before either runs.
        /// </summary>
        private static Session theSession = null;
        /// <summary>
        /// Static UI handle set in the constructor; the catch blocks use it to show errors, so they
        /// also rely on the constructor having run.
        /// </summary>
        private static UI theUI = null;
        public static readonly int EntityType_AllowBodies = 64;
        public static readonly int BodyRules_SingleBody = 1;
        public static readonly int BodyRules_FeatureBodies = 2;
        public static readonly int BodyRules_BodiesinGroup = 4;
        /// <summary>
        /// Definition file passed to CreateDialog; every block ID looked up in initialize_cb must
        /// exist in it.
        /// </summary>
        private string theDlxFileName;
        /// <summary>
        /// Owned by this instance and released in Dispose, after which the field is null.
        /// </summary>
        private NXOpen.BlockStyler.BlockDialog theDialog;
        private NXOpen.BlockStyler.Group group0;
        private NXOpen.BlockStyler.Group group51;// Block type: Group
        /// <summary>
        /// Chooses what OutputNcFileWithPost posts: the value 全部路径 posts the whole program order
        /// view, any other value posts the single node selected in the navigator.
        /// </summary>
        private NXOpen.BlockStyler.Enumeration ePathGroup;// Block type: Enumeration
        private NXOpen.BlockStyler.Toggle toggleWorkpiece;// Block type: Toggle
        private NXOpen.BlockStyler.Group groupWorkpiece;// Block type: Group
        /// <summary>
        /// Its value sets the workpiece export mode in update_cb: Selected object, the 清除对象 clear
        /// option, or any other value for exporting the whole work part.
        /// </summary>
        private NXOpen.BlockStyler.Enumeration enumWorkpieceSelect;// Block type: Enumeration
        private NXOpen.BlockStyler.BodyCollector bodySelectWorkpiece;// Block type: BodyCollector
        /// <summary>
        /// Lists the names held in m_coordinateSystemCollection; update_cb maps the chosen name
        /// back to m_coordinateSystemWorkpiece.
        /// </summary>
        private NXOpen.BlockStyler.Enumeration enumWorkpieceCoordinate;// Block type: Enumeration
        /// <summary>
        /// Turns the Black export on or off, and in update_cb also switches the workpiece body
        /// collector between required and optional.
        /// </summary>
        private NXOpen.BlockStyler.Toggle toggleBlack;// Block type: Toggle
        private NXOpen.BlockStyler.Group group4;// Block type: Group
        private NXOpen.BlockStyler.Enumeration enumBlackSelect;// Block type: Enumeration
        private NXOpen.BlockStyler.BodyCollector bodySelectBlack;// Block type: BodyCollector
        private NXOpen.BlockStyler.Enumeration enumBlackCoordinate;// Block type: Enumeration
        private NXOpen.BlockStyler.Toggle toggleFixture;
        private NXOpen.BlockStyler.Group group5;// Block type: Group
        private NXOpen.BlockStyler.Enumeration enumFixtureSelect;// Block type: Enumeration
        private NXOpen.BlockStyler.BodyCollector bodySelectFixture;// Block type: BodyCollector
        private NXOpen.BlockStyler.Enumeration enumFixtureCoordinate;// Block type: Enumeration
        /// <summary>
        /// Enables NC output in ok_cb and expands or collapses group51.
        /// </summary>
        private NXOpen.BlockStyler.Toggle toggleNC;
        /// <summary>
        /// Enables the tool list export in ok_cb; InitDefaultValue does not set it, so it starts as
        /// the .dlx definition sets it.
        /// </summary>
        private NXOpen.BlockStyler.Toggle toggleToolList;
        private NXOpen.BlockStyler.Group group2;// Block type: Group
        /// <summary>
        /// Path of the post file; its base name names the post in template_post.dat and in
        /// PostprocessWithSetting, and its folder locates the .tcl and .def files.
        /// </summary>
        private NXOpen.BlockStyler.FileSelection nativePostFileBrowser;// Block type: File Selection
        private NXOpen.BlockStyler.Group group3;// Block type: Group
        /// <summary>
        /// Output folder shared by all exports; dialogShown_cb fills it with a new timestamped
        /// folder and cancle_cb deletes that folder if it is still empty.
        /// </summary>
        private NXOpen.BlockStyler.FolderSelection nativeFolderBrowserSave;// Block type: Folder Selection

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
        /// <summary>
        /// One holder section as read through HolderSectionBuilder.GetAllParameters; nStepIndex is
        /// the section's position, starting at 0.
        /// </summary>
        public struct ToolHolderStepParam
        {
            public int nStepIndex;
            public double dBottomDiam;
            public double dTopDiam;
            public double dHeight;
            public double dTaperAngle;//圆锥角度
            public double dCornerRadius;
        }

        /// <summary>
        /// Holder data for one tool. dFixedOffset is read only by GetMillToolParam, so drill, bore
        /// and tap tools keep 0 there; stepParamlist holds the sections in builder order.
        /// </summary>
        public struct ToolHolderParam
        {
            public string HdType;
            public string HdLibraryNum;
            public double dFixedOffset;
            public List<ToolHolderStepParam> stepParamlist;
        }


        /// <summary>
        /// Flat tool description filled by the Get…Param method matching the subtype; fields a
        /// method does not read keep their default of 0, false or null.
        /// </summary>
        public struct ToolParam
        {
            public string TlName;//刀具名称
            public Tool.Types NXType;//Tool.Types:NXCAM刀具大类型
            public Tool.Subtypes NXSubTypes;//Tool.Subtypes:NXCAM刀具小类型
            public string TlType;//刀具大类型
            public string TlSubType;//刀具小类型
            public string TlLibraryNum;//库中刀具号
            public int TlNumber;//刀具号
            public int TlAdjustRigNumber;//刀长补偿
            public int TlCutcomRigNumber;//刀径补偿
            public int TlFluteNumber;
            public double TlDiameter;//刀具直径
            public double TlLowRadius;//下半径
            public double TlTaperAngle;//锥顶角
            public double TlTipAngle;//刀尖角度
            public double TlLength;//总刀长
            public double TlFluteLength;//刀刃长度  
            /// <summary>
            /// Taken from UseTaperedShank; SetJDTool uses it to choose between copying the tapered
            /// shank sizes and computing lengths without a shank.
            /// </summary>
            public bool useToolShank;//是否考虑刀杆
            public double TlShankDiameter;//刀杆上部分直径
            public double TlShankLength;//刀杆长度
            public double TlShankTaperLength;//刀杆长度中锥度长度部分
            public double TlShankBotmDiameter;//刀杆下端部直径，不在模型中定义，用于刀具结构
            public double TlCandyFluentLength;//糖葫芦刀具刀齿长度
            public double TlCandyNeckDiameter;//糖葫芦刀具刀杆直径
            public double TlChamferLength;//倒角刀具倒角长度
            public double TlPointAngle;
            public double TlCounterBtmDiameter;//沉孔刀具底部直径
            public double TlCornerRadius;//角圆半径
            public double TlPitchHeight;//螺纹刀具螺距
            public double TlTipDiameter;// 螺纹直径
            public double TlNeckDiameter;
        }

        /// <summary>
        /// Reference coordinate system for the workpiece IGES export; set to the first collected
        /// system in InitCoordinateSelect and replaced when enumWorkpieceCoordinate changes.
        /// </summary>
        public NXOpen.CoordinateSystem m_coordinateSystemWorkpiece;
        public NXOpen.CoordinateSystem m_coordinateSystemBlack;
        public NXOpen.CoordinateSystem m_coordinateSystemFixture;
        /// <summary>
        /// Bodies picked for the workpiece; null until the body collector reports a change, and an
        /// empty array after the clear option.
        /// </summary>
        public TaggedObject[] m_tagWorkpieceModle;
        public TaggedObject[] m_tagBlackModle;
        public TaggedObject[] m_tagFixtureModle;
        /// <summary>
        /// True when the workpiece is exported as the whole work part instead of the picked bodies;
        /// only update_cb sets it, so it stays false until the select list changes.
        /// </summary>
        public bool m_bExportAllasWps;
        public bool m_bExportAllasBlk;
        public bool m_bExportAllasFxr;
        /// <summary>
        /// Maps each orient geometry group's name to its MCS; created in initialize_cb, filled in
        /// dialogShown_cb, and its keys are the members of the three coordinate lists.
        /// </summary>
        public Dictionary<string, CoordinateSystem> m_coordinateSystemCollection;

        /// <summary>
        /// Pairs a tool's cutting parameters with its holder, as built by GetAsmToolParameters and
        /// consumed by SetJDTool.
        /// </summary>
        public struct AsmTool
        {
            public ToolParam AsmtToolParam;
            public ToolHolderParam asmtHolderParam;
        }
        //----------------------------------------------------------------------------
        //构造函数
        //----------------------------------------------------------------------------

        public PackageCAMDataV12()
        {
            try
            {
                // Both handles go into static fields shared by all instances, and the other
                // methods rely on them having been set here.
                theSession = Session.GetSession();
                theUI = UI.GetUI();
                this.theDlxFileName = "PackageCAMDataV1.2.dlx";
                // CreateDialog loads the .dlx definition; the handlers below are registered before
                // Show, and the dialog calls initialize_cb before dialogShown_cb.
                this.theDialog = theUI.CreateDialog(this.theDlxFileName);
                this.theDialog.AddApplyHandler(new BlockDialog.Apply(this.apply_cb));
                this.theDialog.AddOkHandler(new BlockDialog.Ok(this.ok_cb));
                this.theDialog.AddUpdateHandler(new BlockDialog.Update(this.update_cb));
                this.theDialog.AddInitializeHandler(new BlockDialog.Initialize(this.initialize_cb));
                this.theDialog.AddDialogShownHandler(new BlockDialog.DialogShown(this.dialogShown_cb));
                this.theDialog.AddCancelHandler(new BlockDialog.Cancel(this.cancle_cb));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        //------------------------------------------------------------------------------
        //This method specifies how a NXOpen application is unloaded
        //------------------------------------------------------------------------------

        public static void UnloadLibrary(string arg)
        {
        }
        //------------------------------------------------------------------------------
        //显示用户界面
        //------------------------------------------------------------------------------

        public NXOpen.UIStyler.DialogResponse Show()
        {

            try
            {
                // Errors raised while the dialog is shown are reported in a message box instead of
                // being thrown to the caller.
                this.theDialog.Show();
            }
            catch (Exception ex)
            {
                theUI.NXMessageBox.Show("Block Styler", NXMessageBox.DialogType.Error, ex.ToString());
            }

            // Returns 0 in every case, so the result does not tell OK from Cancel.
            return 0;
        }



        //------------------------------------------------------------------------------
        //析构函数
        //------------------------------------------------------------------------------
        public void Dispose()
        {
            // Setting the field to null makes a second Dispose call do nothing.
            if (this.theDialog != null)
            {
                this.theDialog.Dispose();
                this.theDialog = null;
            }
        }

        //------------------------------------------------------------------------------
        // Callback Name: initialize_cb
        //------------------------------------------------------------------------------
        public void initialize_cb()
        {
            try
            {
                // Each ID must match a block ID in the .dlx definition; the fields bound here are
                // used by every later callback.
                this.group0 = (NXOpen.BlockStyler.Group)this.theDialog.TopBlock.FindBlock("group0");
                this.ePathGroup = (NXOpen.BlockStyler.Enumeration)this.theDialog.TopBlock.FindBlock("ePathGroup");
                this.toggleWorkpiece = (NXOpen.BlockStyler.Toggle)this.theDialog.TopBlock.FindBlock("toggleWorkpiece");
                this.groupWorkpiece = (NXOpen.BlockStyler.Group)this.theDialog.TopBlock.FindBlock("groupWorkpiece");
                this.enumWorkpieceSelect = (NXOpen.BlockStyler.Enumeration)this.theDialog.TopBlock.FindBlock("enumWorkpieceSelect");
                this.bodySelectWorkpiece = (NXOpen.BlockStyler.BodyCollector)this.theDialog.TopBlock.FindBlock("bodySelectWorkpiece");
                this.enumWorkpieceCoordinate = (NXOpen.BlockStyler.Enumeration)this.theDialog.TopBlock.FindBlock("enumWorkpieceCoordinate");
                this.toggleBlack = (NXOpen.BlockStyler.Toggle)this.theDialog.TopBlock.FindBlock("toggleBlack");
                this.group4 = (NXOpen.BlockStyler.Group)this.theDialog.TopBlock.FindBlock("group4");
                this.enumBlackSelect = (NXOpen.BlockStyler.Enumeration)this.theDialog.TopBlock.FindBlock("enumBlackSelect");
                this.bodySelectBlack = (NXOpen.BlockStyler.BodyCollector)this.theDialog.TopBlock.FindBlock("bodySelectBlack");
                this.enumBlackCoordinate = (NXOpen.BlockStyler.Enumeration)this.theDialog.TopBlock.FindBlock("enumBlackCoordinate");
                this.toggleFixture = (NXOpen.BlockStyler.Toggle)this.theDialog.TopBlock.FindBlock("toggleFixture");
                this.group5 = (NXOpen.BlockStyler.Group)this.theDialog.TopBlock.FindBlock("group5");
                this.enumFixtureSelect = (NXOpen.BlockStyler.Enumeration)this.theDialog.TopBlock.FindBlock("enumFixtureSelect");
                this.bodySelectFixture = (NXOpen.BlockStyler.BodyCollector)this.theDialog.TopBlock.FindBlock("bodySelectFixture");
                this.enumFixtureCoordinate = (NXOpen.BlockStyler.Enumeration)this.theDialog.TopBlock.FindBlock("enumFixtureCoordinate");
                this.toggleNC = (NXOpen.BlockStyler.Toggle)this.theDialog.TopBlock.FindBlock("toggleNC");
                this.toggleToolList = (NXOpen.BlockStyler.Toggle)this.theDialog.TopBlock.FindBlock("toggleToolList");
                this.group2 = (NXOpen.BlockStyler.Group)this.theDialog.TopBlock.FindBlock("group2");
                this.nativePostFileBrowser = (NXOpen.BlockStyler.FileSelection)this.theDialog.TopBlock.FindBlock("nativePostFileBrowser");
                this.group3 = (NXOpen.BlockStyler.Group)this.theDialog.TopBlock.FindBlock("group3");
                this.nativeFolderBrowserSave = (NXOpen.BlockStyler.FolderSelection)this.theDialog.TopBlock.FindBlock("nativeFolderBrowserSave");
                this.group51 = (NXOpen.BlockStyler.Group)this.theDialog.TopBlock.FindBlock("group51");
                // The collection must exist before dialogShown_cb calls GetCoordinate, which adds
                // to it.
                this.m_coordinateSystemCollection = new Dictionary<string, CoordinateSystem>();
                // Runs last because it writes to the blocks bound above.
                InitDefaultValue();

            }
            catch (Exception ex)
            {
                theUI.NXMessageBox.Show("Block Styler", NXMessageBox.DialogType.Error, ex.ToString());
            }
        }
        //------------------------------------------------------------------------------
        //DialogShown回调
        //------------------------------------------------------------------------------
        public void dialogShown_cb()
        {
            try
            {
                // GetCoordinate must run before InitCoordinateSelect, which lists the collected
                // names; if GetCoordinate throws, for example on two groups with the same name,
                // the rest of this method, including creating the output folder, is skipped.
                GetCoordinate();
                InitCoordinateSelect();

                string strPath;
                Session theSession = Session.GetSession();
                Part workPrt = theSession.Parts.Work;


                strPath = workPrt.FullPath;

                // Example: C:\work\shaft.prt gives the folder C:\work, the name shaft and the
                // default export folder C:\work\ExporFile_shaft\<timestamp>\. A path with no
                // backslash, no dot, or a last dot before the last backslash makes a Substring
                // length negative, which throws into the catch below.
                int n, m;
                n = strPath.LastIndexOf('\\');
                string strExportPath = strPath.Substring(0, n);

                //基表'.'的下标
                m = strPath.LastIndexOf('.');
                string strWorkName = strPath.Substring(n + 1, m - n - 1);
                strExportPath = strExportPath + @"\ExporFile_" + strWorkName + @"\";

                // The stamp is month, day, hour, minute and second with Chinese unit characters
                // between them, and hh gives a 12-hour clock hour.
                string strData = System.DateTime.Now.ToString("MM月dd日hh时mm分ss秒");

                // The default folder ends in a backslash. A folder chosen later may not; the
                // outputs put the backslash back before their file names.
                strExportPath = strExportPath + strData + "\\";
                // CreateDirectory also creates the ExporFile_ parent when it does not exist yet.
                if (!System.IO.Directory.Exists(strExportPath))
                {
                    System.IO.Directory.CreateDirectory(strExportPath);
                }

                // Setting the block path makes this the folder every export and cancle_cb read,
                // unless the user picks another.
                nativeFolderBrowserSave.Path = strExportPath;

            }
            catch (Exception ex)
            {
                theUI.NXMessageBox.Show("Block Styler", NXMessageBox.DialogType.Error, ex.ToString());
            }
        }


        //------------------------------------------------------------------------------
        //Apply回调函数
        //------------------------------------------------------------------------------
        public int apply_cb()
        {
            // Does no work and always returns 0; ok_cb calls it first and takes its result as the
            // starting error code.
            int errorCode = 0;
            return errorCode;
        }

        //------------------------------------------------------------------------------
        //Cancle回调函数
        //------------------------------------------------------------------------------

        public int cancle_cb()
        {
            int errorCode = 0;
            try
            {
                // Only the folder currently in the block is considered; an empty path skips the
                // clean-up entirely.
                String strPath = nativeFolderBrowserSave.Path;
                if (strPath == "")
                {
                    return errorCode;
                }
                // The folder is deleted only when it holds no files and no subfolders, so written
                // output, or a picked folder with content, is kept; its ExporFile_ parent is never
                // removed here.
                int nFileNum = System.IO.Directory.GetFiles(strPath).Length + System.IO.Directory.GetDirectories(strPath).Length;
                if ((System.IO.Directory.Exists(strPath)) && (nFileNum == 0))
                {
                    System.IO.Directory.Delete(strPath);
                }


            }
            catch (Exception ex)
            {
                errorCode = 1;
                theUI.NXMessageBox.Show("Block Styler", NXMessageBox.DialogType.Error, ex.ToString());
            }

            return errorCode;
        }

        //------------------------------------------------------------------------------
        //Update回调函数
        //------------------------------------------------------------------------------
        public int update_cb(NXOpen.BlockStyler.UIBlock block)
        {
            try
            {
                // Dispatches on which block changed; ePathGroup needs no reaction because
                // OutputNcFileWithPost reads its value when it runs.
                if (block == this.ePathGroup)
                {
                }
                else if (block == this.toggleWorkpiece)
                {
                    // The group's expansion follows the toggle; this only shows or hides its
                    // controls and does not clear the selection.
                    if (toggleWorkpiece.Value == true)
                    {
                        this.groupWorkpiece.Expanded = true;
                    }
                    else
                    {
                        this.groupWorkpiece.Expanded = false;
                    }
                }
                else if (block == this.enumWorkpieceSelect)
                {
                    // Selected object shows the collector and exports only picked bodies; the
                    // clear option empties the collector and stored array and returns to Selected
                    // object; any other value hides the collector and exports the whole work part.
                    if (enumWorkpieceSelect.ValueAsString == "Selected object")
                    {
                        bodySelectWorkpiece.Show = true;
                        m_bExportAllasWps = false;
                    }
                    else if (enumWorkpieceSelect.ValueAsString == "清除对象")
                    {
                        m_tagWorkpieceModle = bodySelectWorkpiece.GetSelectedObjects();
                        // The read selection is replaced at once by an empty array, so
                        // ExportIGSModle later takes the selection branch with zero bodies instead
                        // of the empty-selection warning.
                        m_tagWorkpieceModle = new TaggedObject[0];
                        bodySelectWorkpiece.SetSelectedObjects(m_tagWorkpieceModle);
                        // Writing the value back returns the list to Selected object right after
                        // clearing, so the clear entry acts like a button.
                        enumWorkpieceSelect.ValueAsString = "Selected object";
                        m_bExportAllasWps = false;
                    }
                    else
                    {
                        bodySelectWorkpiece.Show = false;
                        m_bExportAllasWps = true;
                    }
                }
                else if (block == this.bodySelectWorkpiece)
                {
                    if (bodySelectWorkpiece == null)
                    {
                        m_tagWorkpieceModle = null;
                    }
                    else
                    {
                        // Stores the collector's current picks; this array is what ExportIGSModle
                        // exports while export-all is off.
                        m_tagWorkpieceModle = bodySelectWorkpiece.GetSelectedObjects();
                    }
                }
                else if (block == this.enumWorkpieceCoordinate)
                {
                    // The list shows keys of m_coordinateSystemCollection, so a name not found
                    // leaves the previous coordinate system in place after the message.
                    string strCoordinate = enumWorkpieceCoordinate.ValueAsString;
                    if (m_coordinateSystemCollection.ContainsKey(strCoordinate))
                    {
                        m_coordinateSystemWorkpiece = m_coordinateSystemCollection[strCoordinate];
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("坐标系设置错误！通过名称未找到对应的坐标系");
                    }
                }
                else if (block == this.toggleBlack)
                {
                    // Besides expanding group4, this sets the workpiece body collector, not the
                    // Black one, to Required when on and Optional when off.
                    if (toggleBlack.Value == true)
                    {
                        this.group4.Expanded = true;
                        bodySelectWorkpiece.StepStatusAsString = "Required";
                    }
                    else
                    {
                        this.group4.Expanded = false;
                        bodySelectWorkpiece.StepStatusAsString = "Optional";
                    }
                }
                else if (block == this.enumBlackSelect)
                {
                    // Same three modes as the workpiece list, driving bodySelectBlack and
                    // m_bExportAllasBlk.
                    if (enumBlackSelect.ValueAsString == "Selected object")
                    {
                        bodySelectBlack.Show = true;                        
                        m_bExportAllasBlk = false;
                    }
                    else if (enumBlackSelect.ValueAsString == "清除对象")
                    {
                        m_tagBlackModle = bodySelectBlack.GetSelectedObjects();
                        m_tagBlackModle = new TaggedObject[0];
                        bodySelectBlack.SetSelectedObjects(m_tagBlackModle);
                        enumBlackSelect.ValueAsString = "Selected object";
                        m_bExportAllasBlk = false;
                    }
                    else
                    {
                        bodySelectBlack.Show = false;
                        m_bExportAllasBlk = true;
                        
                    }
                }
                else if (block == this.bodySelectBlack)
                {
                    if (bodySelectBlack == null)
                    {
                        m_tagBlackModle = null;
                    }
                    else
                    {
                        m_tagBlackModle = bodySelectBlack.GetSelectedObjects();
                    }

                }
                else if (block == this.enumBlackCoordinate)
                {
                    // Same lookup as for the workpiece, storing into m_coordinateSystemBlack.
                    string strCoordinate = enumBlackCoordinate.ValueAsString;
                    if (m_coordinateSystemCollection.ContainsKey(strCoordinate))
                    {
                        m_coordinateSystemBlack = m_coordinateSystemCollection[strCoordinate];
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("坐标系设置错误！通过名称未找到对应的坐标系");
                    }
                }
                else if (block == this.toggleFixture)
                {
                    // Only expands or collapses group5; ExportIGSModle reads the toggle itself to
                    // decide whether fixture bodies are exported.
                    if (toggleFixture.Value == true)
                    {
                        this.group5.Expanded = true;

                    }
                    else
                    {
                        this.group5.Expanded = false;

                    }
                }
                else if (block == this.enumFixtureSelect)
                {
                    // Same three modes as the workpiece list, driving bodySelectFixture and
                    // m_bExportAllasFxr.
                    if (enumFixtureSelect.ValueAsString == "Selected object")
                    {
                        bodySelectFixture.Show = true;
                        m_bExportAllasFxr = false;
                    }
                    else if (enumFixtureSelect.ValueAsString == "清除对象")
                    {
                        m_tagFixtureModle = bodySelectFixture.GetSelectedObjects();
                        m_tagFixtureModle = new TaggedObject[0];
                        bodySelectFixture.SetSelectedObjects(m_tagFixtureModle);
                        enumFixtureSelect.ValueAsString = "Selected object";
                        m_bExportAllasFxr = false;                        
                    }
                    else
                    {
                        bodySelectFixture.Show = false;
                        m_bExportAllasFxr = true;
                    }
                }
                else if (block == this.bodySelectFixture)
                {
                    if (bodySelectFixture == null)
                    {
                        m_tagFixtureModle = null;
                    }
                    else
                    {
                        m_tagFixtureModle = bodySelectFixture.GetSelectedObjects();
                    }
                }
                else if (this.enumFixtureCoordinate == block)
                {
                    // Same lookup as for the workpiece, storing into m_coordinateSystemFixture.
                    string strCoordinate = enumFixtureCoordinate.ValueAsString;
                    if (m_coordinateSystemCollection.ContainsKey(strCoordinate))
                    {
                        m_coordinateSystemFixture = m_coordinateSystemCollection[strCoordinate];
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("坐标系设置错误！通过名称未找到对应的坐标系");
                    }
                }
                else if (this.toggleNC == block)
                {
                    // Collapsing group51 only hides its controls; ok_cb reads toggleNC itself to
                    // decide on NC output.
                    if (toggleNC.Value == true)
                    {
                        this.group51.Expanded = true;

                    }
                    else
                    {
                        this.group51.Expanded = false;

                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are shown and the callback still returns 0.
                theUI.NXMessageBox.Show("Block Styler", NXMessageBox.DialogType.Error, ex.ToString());
            }

            return 0;
        }

        //------------------------------------------------------------------------------
        //OK回调函数
        //------------------------------------------------------------------------------
        public int ok_cb()
        {
            int errorCode = 0;
            try
            {

                // Steps run in order: IGES models, then the tool list if toggled, then NC output
                // if toggled. An exception in the IGES or tool list step skips all later steps and
                // returns 1; OutputNcFileWithPost reports its own errors and does not raise them
                // here.
                errorCode = apply_cb();
                ExportIGSModle();
                
                if (toggleToolList.Value == true)
                {
                    OutputToolGroup();
                }
                if (toggleNC.Value == true)
                {
                    OutputNcFileWithPost();
                }
            }
            catch (Exception ex)
            {
                errorCode = 1;
                theUI.NXMessageBox.Show("Block Styler", NXMessageBox.DialogType.Error, ex.ToString());
            }

            return errorCode;
        }
        //---------------------Block UI Styler Callback Functions--------------------------

        //------------------------------------------------------------------------------
        //Callback Name: GetBlockProperties
        //This callback is executed just before the dialog launch. Thus any value set 
        //here will take precedence and dialog will be launched showing that value. 
        //------------------------------------------------------------------------------
        public PropertyList GetBlockProperties(string blockID)
        {
            // Returns null when the lookup throws, after showing the error.
            PropertyList propMod = null;

            try
            {
                propMod = this.theDialog.GetBlockProperties(blockID);

            }
            catch (Exception ex)
            {
                theUI.NXMessageBox.Show("Block Styler", NXMessageBox.DialogType.Error, ex.ToString());
            }
            return propMod;
        }


        //------------------------------------------------------------------------------
        // ExportIGSModle UI function
        //------------------------------------------------------------------------------

        public void ExportIGSModle()
        {
            // A chosen folder may come without its trailing backslash, so one is put back before
            // the file names below. The numbered suffixes 1 to 3 give each model its own file name.
            string path = nativeFolderBrowserSave.Path.TrimEnd('\\') + "\\";
            // Each of the three exports runs only when its toggle is on and uses its own
            // selection, export-all flag and coordinate system.
            if (toggleWorkpiece.Value == true)
            {
                string strWorkPath = path + "工件模型-1.igs";
                ExportIGSModle(strWorkPath, m_tagWorkpieceModle, m_bExportAllasWps, m_coordinateSystemWorkpiece);
            }
            if (toggleBlack.Value == true)
            {
                string strBlackPath = path + "毛坯模型-2.igs";
                ExportIGSModle(strBlackPath, m_tagBlackModle, m_bExportAllasBlk, m_coordinateSystemBlack);
            }

            if (toggleFixture.Value == true)
            {
                string strFixturePath = path + "夹具模型-3.igs";
                ExportIGSModle(strFixturePath, m_tagFixtureModle, m_bExportAllasFxr, m_coordinateSystemFixture);
            }

        }

        //------------------------------------------------------------------------------
        // ExportIGSModle UI function
        //------------------------------------------------------------------------------
        public void ExportIGSModle(string savePath, TaggedObject[] theTagObjs, bool bExportAll , CoordinateSystem coordinateSystem)
        {
            // Builds one IGES export per call: fixed options, a settings file under the install
            // root, the input scope chosen from bExportAll, then the reference coordinate system;
            // Commit writes savePath and Destroy releases the builder.
            theSession = NXOpen.Session.GetSession();
            NXOpen.IgesCreator theIgesCreator1 = theSession.DexManager.CreateIgesCreator();
            theIgesCreator1.ExportModelData = true;
            theIgesCreator1.ExportDrawings = true;
            theIgesCreator1.MapTabCylToBSurf = true;
            // Tolerances and model size are fixed here and not taken from the dialog.
            theIgesCreator1.BcurveTol = 0.0508d;
            theIgesCreator1.IdenticalPointResolution = 0.001d;
            theIgesCreator1.MaxThreeDMdlSpace = 10000d;
            theIgesCreator1.ObjectTypes.Curves = true;
            theIgesCreator1.ObjectTypes.Surfaces = true;
            theIgesCreator1.ObjectTypes.Annotations = false;
            theIgesCreator1.ObjectTypes.Structures = true;
            theIgesCreator1.ObjectTypes.Solids = true;
            theIgesCreator1.OutputFile = savePath;
            // The settings path drops the last five characters of UGII_ROOT_DIR and appends
            // iges\igesexport.def directly, so the shortened value must end in a backslash; an
            // unset variable gives null and the Length call throws.
            string strIgesDefFilePath = System.Environment.GetEnvironmentVariable("UGII_ROOT_DIR");
            string strTemp = strIgesDefFilePath;
            int dTemp = strTemp.Length - 5;
            strTemp = strTemp.Substring(0, dTemp);
            strTemp += @"iges\igesexport.def";
            theIgesCreator1.SettingsFile = strTemp;
            NXOpen.Part workPart = theSession.Parts.Work;
            // In export-all mode the whole work part is given as the input file and no bodies are
            // added; otherwise only the selected bodies are exported.
            if (bExportAll)
            {
                theIgesCreator1.ExportSelectionBlock.SelectionScope = ObjectSelector.Scope.EntireAssembly;
                String strWorkPath = workPart.FullPath;
                theIgesCreator1.InputFile = strWorkPath;

            }
            else
            {
                // Null means the collector never reported a selection, which gets the warning
                // below and no file.
                if (theTagObjs != null)
                {
                    theIgesCreator1.ExportSelectionBlock.SelectionScope = ObjectSelector.Scope.SelectedObjects;
                    
                    int count = theTagObjs.Count();
                    Body[] objects1 = new Body[count];
                    for (int i = 0; i < count; i++)
                    {
                        // Every picked object must be a Body; the cast throws otherwise, and that
                        // exception ends ok_cb's run.
                        objects1[i] = (NXOpen.Body)theTagObjs[i];
                    }
                    theIgesCreator1.ExportSelectionBlock.SelectionComp.Add(objects1);
                }
                else
                {
                    // The builder is destroyed here because Commit and the Destroy at the end are
                    // never reached on this path.
                    theIgesCreator1.Destroy();
                    UI theUI = UI.GetUI();
                    NXMessageBox mb = theUI.NXMessageBox;
                    mb.Show("Warning", NXMessageBox.DialogType.Information, "模型导出时存在拾取集为空");
                    return;
                }
            }
            theIgesCreator1.ReferenceType = IgesCreator.CsysrefEnum.Workcsys;
            theIgesCreator1.MaxLineThickness = 2.00d;
            theIgesCreator1.SysDefmaxThreeDMdlSpace = true;
            theIgesCreator1.SysDefidenticalPointResolution = true;
            theIgesCreator1.ReferenceType = IgesCreator.CsysrefEnum.Workcsys;
            // The coordinate system comes from the matching list; it is null when
            // InitCoordinateSelect found no systems.
            theIgesCreator1.Csys = coordinateSystem;
            theIgesCreator1.FileSaveFlag = false;
            // LayerMask covers layers 1 through 256, and ViewList names the views handed to the
            // exporter.
            theIgesCreator1.LayerMask = "1-256";
            theIgesCreator1.DrawingList = "";
            theIgesCreator1.ViewList = @"Top,Front,Right,Back,Bottom,Left,Isometric,Trimetric,User Defined";
            theIgesCreator1.Commit();
            theIgesCreator1.Destroy();
        }

        public void OutputToolGroup()
        {
            List<CAMObject> tagToolObjs = new List<CAMObject>();
            // Tools come from the machine tool view in tree order, and GetAsmToolParameters
            // appends one AsmTool per tool in that same order.
            tagToolObjs = FindAllToolObj();
            List<AsmTool> asmToolParamList = new List<AsmTool>();
            asmToolParamList = this.GetAsmToolParameters(tagToolObjs, asmToolParamList);

            // ReSet is called once before the loop, AddNewMillTool once per tool in list order,
            // and SaveToolGroupFile once after it.
            CJDToolListDll.ReSet();
            foreach (var theasmTool in asmToolParamList)
            {
                JDNC_TOOLEX JDToolex = new JDNC_TOOLEX();
                // Each struct is set up by its own INITIAL method before SetJDTool, so fields
                // SetJDTool does not write keep those initial values.
                JDToolex.INITIAL_JDNC_TOOLEX();
                JDNC_HOLDER JDholder = new JDNC_HOLDER();
                JDholder.INITIAL_JDNC_HOLDER();
                JDNC_TOOLPROCPARAMEX JDProcParam = new JDNC_TOOLPROCPARAMEX();
                JDProcParam.INITIAL_JDNC_TOOLPROCPARAMEX();
                JDNC_EXTSHANK JDextshank = new JDNC_EXTSHANK();
                JDextshank.INITIAL_JDNC_EXTSHANK();


                SetJDTool(theasmTool,ref JDToolex, ref JDholder, ref JDProcParam, ref JDextshank);

                // Each struct is copied into unmanaged memory with StructureToPtr and passed by
                // pointer.
                IntPtr ToolPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(JDToolex));
                System.Runtime.InteropServices.Marshal.StructureToPtr(JDToolex, ToolPtr, false);

                IntPtr ProcParamPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(JDProcParam));
                System.Runtime.InteropServices.Marshal.StructureToPtr(JDProcParam, ProcParamPtr, false);

                IntPtr HolderPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(JDholder));
                System.Runtime.InteropServices.Marshal.StructureToPtr(JDholder, HolderPtr, false);

                IntPtr ExtShankPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(JDextshank));
                System.Runtime.InteropServices.Marshal.StructureToPtr(JDextshank, ExtShankPtr, false);

                CJDToolListDll.AddNewMillTool(ToolPtr, ProcParamPtr, HolderPtr);
                // The native library copies the structures, so the blocks are freed after the call.
                System.Runtime.InteropServices.Marshal.FreeHGlobal(ToolPtr);
                System.Runtime.InteropServices.Marshal.FreeHGlobal(ProcParamPtr);
                System.Runtime.InteropServices.Marshal.FreeHGlobal(HolderPtr);
                System.Runtime.InteropServices.Marshal.FreeHGlobal(ExtShankPtr);

            }
            Session theSession = Session.GetSession();
            NXOpen.Part workPart = theSession.Parts.Work;
            string strFullPath = workPart.FullPath;
            int n, m;
            n = strFullPath.LastIndexOf('\\');
            m = strFullPath.LastIndexOf('.');
            // The tool group file is named from the work part's base name: shaft.prt gives
            // ToolListofshaft.toolgroup in the output folder.
            string strFilename = strFullPath.Substring(n + 1, m - n - 1);
            string strPath = "";
            strPath = nativeFolderBrowserSave.Path.TrimEnd('\\') + "\\";
            strPath = strPath + "ToolListof" + strFilename + ".toolgroup";
            CJDToolListDll.SaveToolGroupFile(strPath);
        }

        public void SetJDTool(AsmTool theAsmtool, ref JDNC_TOOLEX JDToolex, ref JDNC_HOLDER JDholder, ref JDNC_TOOLPROCPARAMEX JDProcParam, ref JDNC_EXTSHANK JDextshank)
        {
            // Copies one AsmTool into the structures: name and register numbers first, then a
            // shape chosen by subtype with its sizes and lengths, then shank values, then holder
            // sections.
            JDToolex.m_sToolName = theAsmtool.AsmtToolParam.TlName;
            JDToolex.m_nOutID = theAsmtool.AsmtToolParam.TlNumber;
            JDProcParam.m_nToolLghCptID = theAsmtool.AsmtToolParam.TlAdjustRigNumber;
            JDProcParam.m_nToolRdsCptID = theAsmtool.AsmtToolParam.TlCutcomRigNumber;
            // The values 1 and 2 (3) are ORed in for every tool; the shank step adds 4 and 1, and
            // the holder step adds 8 when sections are copied.
            JDToolex.m_nToolStatus |= 3;
            // Subtypes without code here, such as Mill7, Mill10, bore and ream, set no shape, so
            // their type and sizes keep their initial values.
            switch (theAsmtool.AsmtToolParam.NXSubTypes)
            {
                case Tool.Subtypes.Mill5:
                    // Mill5 picks one of four shapes from two threshold tests: lower radius and
                    // taper both set gives type 5, radius only gives 2, taper only gives 3,
                    // neither gives 0.
                    if (theAsmtool.AsmtToolParam.TlLowRadius >= TOOL_DOUBLE_PARAM_PRECISION)
                    {
                        if (theAsmtool.AsmtToolParam.TlTaperAngle >= TOOL_DOUBLE_PARAM_PRECISION)
                        {
                            JDToolex.m_nToolType = 5;
                            // The side angle is twice the taper angle read from NX; a taper of 3
                            // gives 6.
                            JDToolex.m_dSideAng = 2 * theAsmtool.AsmtToolParam.TlTaperAngle;
                            JDToolex.m_dBtmDiam = theAsmtool.AsmtToolParam.TlDiameter;
                            JDToolex.m_dFluteLength = theAsmtool.AsmtToolParam.TlFluteLength;
                            JDToolex.m_dHeight = theAsmtool.AsmtToolParam.TlLength;
                        }
                        else
                        {
                            JDToolex.m_nToolType = 2;
                            JDToolex.m_dTopDiam = theAsmtool.AsmtToolParam.TlDiameter;
                            JDToolex.m_dHeight = theAsmtool.AsmtToolParam.TlFluteLength;
                        }
                        // The corner radius is written for both radius shapes.
                        JDToolex.m_dCorRadi = theAsmtool.AsmtToolParam.TlLowRadius;
                    }
                    else if (theAsmtool.AsmtToolParam.TlTaperAngle >= TOOL_DOUBLE_PARAM_PRECISION)
                    {
                        {
                            JDToolex.m_nToolType = 3;
                            JDToolex.m_dSideAng = 2 * theAsmtool.AsmtToolParam.TlTaperAngle;
                            JDToolex.m_dBtmDiam = theAsmtool.AsmtToolParam.TlDiameter;
                            JDToolex.m_dFluteLength = theAsmtool.AsmtToolParam.TlFluteLength;
                            JDToolex.m_dHeight = theAsmtool.AsmtToolParam.TlLength;
                        }
                    }
                    else
                    {
                        JDToolex.m_nToolType = 0;
                        JDToolex.m_dTopDiam = theAsmtool.AsmtToolParam.TlDiameter;
                        JDToolex.m_dHeight = theAsmtool.AsmtToolParam.TlFluteLength;
                    }
                    JDToolex.m_dLength = theAsmtool.AsmtToolParam.TlLength;
                    // Fix length is tool length plus shank length minus the holder offset, and
                    // tool length adds the offset back plus 10: 75, 0 and 20 give 55 and 85. The
                    // shank step after the switch overwrites both when no tapered shank is used.
                    JDProcParam.m_dFixLength = theAsmtool.AsmtToolParam.TlLength +theAsmtool.AsmtToolParam.TlShankLength-theAsmtool.asmtHolderParam.dFixedOffset;
                    JDToolex.m_dToolLength = JDProcParam.m_dFixLength + theAsmtool.asmtHolderParam.dFixedOffset+10;
                    break;
                case Tool.Subtypes.MillChamfer:
                    {
                        JDToolex.m_nToolType = 7;
                        JDToolex.m_dTopDiam = theAsmtool.AsmtToolParam.TlDiameter;
                        JDToolex.m_dSideAng = 2 * theAsmtool.AsmtToolParam.TlTaperAngle;
                        // The bottom diameter narrows by the chamfer: top diameter minus twice
                        // chamfer length times the tangent of the taper; 10, 2 and 45 degrees give
                        // 10 − 4 = 6.
                        double dTemp1 = Math.PI * theAsmtool.AsmtToolParam.TlTaperAngle / 180.0;
                        double dTemp2 = System.Math.Tan(dTemp1);
                        double dTemp3 = JDToolex.m_dTopDiam - 2 * theAsmtool.AsmtToolParam.TlChamferLength * dTemp2;
                        JDToolex.m_dBtmDiam = dTemp3;
                        JDToolex.m_dHeight = theAsmtool.AsmtToolParam.TlChamferLength;
                        JDToolex.m_dShoulderLen = theAsmtool.AsmtToolParam.TlLength;
                        JDToolex.m_dLength = JDToolex.m_dShoulderLen;
                        JDProcParam.m_dFixLength = theAsmtool.AsmtToolParam.TlLength + theAsmtool.AsmtToolParam.TlShankLength-theAsmtool.asmtHolderParam.dFixedOffset;
                        JDToolex.m_dToolLength = JDProcParam.m_dFixLength + theAsmtool.asmtHolderParam.dFixedOffset+10;
                        break;
                    }
                case Tool.Subtypes.MillBall:
                    if (theAsmtool.AsmtToolParam.TlTaperAngle >= TOOL_DOUBLE_PARAM_PRECISION)
                    {
                        JDToolex.m_nToolType = 4;
                        JDToolex.m_dSideAng = 2 * theAsmtool.AsmtToolParam.TlTaperAngle;
                        // With a taper the ball tool records its corner radius as half the
                        // diameter: 8 gives 4.
                        JDToolex.m_dCorRadi = theAsmtool.AsmtToolParam.TlDiameter / 2.00;
                        JDToolex.m_dFluteLength = theAsmtool.AsmtToolParam.TlFluteLength;
                        JDToolex.m_dHeight = theAsmtool.AsmtToolParam.TlLength;
                    }
                    else
                    {
                        JDToolex.m_nToolType = 1;
                        JDToolex.m_dTopDiam = theAsmtool.AsmtToolParam.TlDiameter;
                        JDToolex.m_dHeight = theAsmtool.AsmtToolParam.TlFluteLength;
                    }
                    JDToolex.m_dLength = theAsmtool.AsmtToolParam.TlLength;
                    JDProcParam.m_dFixLength = theAsmtool.AsmtToolParam.TlLength + theAsmtool.AsmtToolParam.TlShankLength - theAsmtool.asmtHolderParam.dFixedOffset;
                    JDToolex.m_dToolLength = JDProcParam.m_dFixLength + theAsmtool.asmtHolderParam.dFixedOffset+10;
                    break;
                case Tool.Subtypes.MillSpherical:
                    JDToolex.m_nToolType = 15;
                    JDToolex.m_dTopDiam = theAsmtool.AsmtToolParam.TlDiameter;
                    // The height is TlCandyFluentLength computed in GetMillToolParam, not the
                    // flute length.
                    JDToolex.m_dHeight = theAsmtool.AsmtToolParam.TlCandyFluentLength;
                    JDToolex.m_dLength = theAsmtool.AsmtToolParam.TlLength;
                    JDProcParam.m_dFixLength = theAsmtool.AsmtToolParam.TlLength + theAsmtool.AsmtToolParam.TlShankLength - theAsmtool.asmtHolderParam.dFixedOffset;
                    JDToolex.m_dToolLength = JDProcParam.m_dFixLength + theAsmtool.asmtHolderParam.dFixedOffset+10;
                    break;
                case Tool.Subtypes.DrillStandard:
                case Tool.Subtypes.DrillCountersink:
                case Tool.Subtypes.DrillSpotDrill:
                    JDToolex.m_nToolType = 6;
                    JDToolex.m_dTopDiam = theAsmtool.AsmtToolParam.TlDiameter;
                    // The point angle is copied unchanged as the side angle.
                    JDToolex.m_dSideAng = theAsmtool.AsmtToolParam.TlPointAngle;
                    JDToolex.m_dHeight = theAsmtool.AsmtToolParam.TlFluteLength;
                    // With no flute length the height becomes the point cone height
                    // (D/2)/tan(point/2): D 10 and 118 degrees give 5/tan 59 ≈ 3.0.
                    if (JDToolex.m_dHeight < TOOL_DOUBLE_PARAM_PRECISION)
                    {
                        double dTemp = Math.PI * JDToolex.m_dSideAng / 2.00 / 180.00;
                        double dTemp1 = Math.Tan(dTemp);
                        double dTemp2 = (JDToolex.m_dTopDiam / 2.00) / dTemp1;
                        JDToolex.m_dHeight = dTemp2;
                    }

                    JDToolex.m_dLength = theAsmtool.AsmtToolParam.TlLength;
                    JDProcParam.m_dFixLength = theAsmtool.AsmtToolParam.TlLength + theAsmtool.AsmtToolParam.TlShankLength - theAsmtool.asmtHolderParam.dFixedOffset;
                    JDToolex.m_dToolLength = JDProcParam.m_dFixLength + theAsmtool.asmtHolderParam.dFixedOffset + 10;
                    break;
                case Tool.Subtypes.DrillTap:
                    {
                        JDToolex.m_nToolType = 33;
                        JDToolex.m_dTopDiam = theAsmtool.AsmtToolParam.TlDiameter;
                        JDToolex.m_dPitch = theAsmtool.AsmtToolParam.TlPitchHeight;
                        // The teeth count truncates flute length over pitch: 20 over 1.5 is 13.33,
                        // giving 13.
                        double dTemp = theAsmtool.AsmtToolParam.TlFluteLength / JDToolex.m_dPitch;
                        JDToolex.m_nTeeth = (int)dTemp;
                        // The height multiplies pitch by m_nPitchRate, which this method does not
                        // set, so it uses the value left by INITIAL_JDNC_TOOLEX.
                        JDToolex.m_dHeight = JDToolex.m_dPitch * JDToolex.m_nPitchRate;
                        JDToolex.m_dLength = theAsmtool.AsmtToolParam.TlLength;
                        JDProcParam.m_dFixLength = theAsmtool.AsmtToolParam.TlLength + theAsmtool.AsmtToolParam.TlShankLength-theAsmtool.asmtHolderParam.dFixedOffset;
                        JDToolex.m_dToolLength = JDProcParam.m_dFixLength + theAsmtool.asmtHolderParam.dFixedOffset + 10;
                        break;
                    }
                case Tool.Subtypes.Mill7:
                case Tool.Subtypes.Mill10:
                case Tool.Subtypes.DrillCenterBell:
                case Tool.Subtypes.DrillSpotFace:
                case Tool.Subtypes.DrillBore:
                case Tool.Subtypes.DrillReam:
                case Tool.Subtypes.DrillCounterbore:
                    break;
                default:
                    break;
            }
            // With a tapered shank its four sizes are copied and the lengths set in the switch
            // stand.
            if (theAsmtool.AsmtToolParam.useToolShank == true)
            {
                JDToolex.m_nToolStatus |= 4;
                JDToolex.m_nToolStatus |= 1;
                JDToolex.m_dShankBtmDiam = theAsmtool.AsmtToolParam.TlShankBotmDiameter;
                JDToolex.m_dShankConeLen = theAsmtool.AsmtToolParam.TlShankTaperLength;
                JDToolex.m_dShankHeight = theAsmtool.AsmtToolParam.TlShankLength;
                JDToolex.m_dShankTopDiam = theAsmtool.AsmtToolParam.TlShankDiameter;

            }
            else
            {
                // Without a shank, shank height is 0, both shank diameters equal the bottom
                // diameter, and lengths are recomputed without shank: 75 and offset 20 give 55 and
                // 85. This covers every subtype, including those the switch skipped.
                JDToolex.m_nToolStatus |= 4;
                JDToolex.m_nToolStatus |= 1;
                JDToolex.m_dShankHeight = 0;
                JDToolex.m_dShankBtmDiam = theAsmtool.AsmtToolParam.TlShankBotmDiameter;
                JDToolex.m_dShankTopDiam = JDToolex.m_dShankBtmDiam;
                JDProcParam.m_dFixLength = theAsmtool.AsmtToolParam.TlLength  - theAsmtool.asmtHolderParam.dFixedOffset;
                JDToolex.m_dToolLength = JDProcParam.m_dFixLength + theAsmtool.asmtHolderParam.dFixedOffset + 10;
            }

            // More than 10 sections shows a message, copies none and leaves value 8 unset; 1 to 10
            // sections are copied by index; 0 sections leave the holder as initialised.
            JDholder.m_nLevelNum = theAsmtool.asmtHolderParam.stepParamlist.Count;
            if (JDholder.m_nLevelNum > 10)
            {
                UI theUI = UI.GetUI();
                NXMessageBox mb = theUI.NXMessageBox;
                mb.Show("Error", NXMessageBox.DialogType.Information, "刀柄级数超出预定数量");
            }
            else if (JDholder.m_nLevelNum > 0)
            {

                JDToolex.m_nToolStatus |= 8;
                int nStepIndex = 0;
                foreach (ToolHolderStepParam theStepParam in theAsmtool.asmtHolderParam.stepParamlist)
                {
                    // Only bottom diameter, top diameter and height are copied; each section's
                    // taper angle and corner radius are not passed on.
                    JDholder.m_dBtmDiam[nStepIndex] = theStepParam.dBottomDiam;
                    JDholder.m_dTopDiam[nStepIndex] = theStepParam.dTopDiam;
                    JDholder.m_dHeight[nStepIndex] = theStepParam.dHeight;
                    nStepIndex++;
                }
            }

        }
        public List<AsmTool> GetAsmToolParameters(List<CAMObject> camToolObjList, List<AsmTool> asmToolParamList)
        {

            // Appends one AsmTool per tool to asmToolParamList in input order and returns that
            // same list.
            Session theSession = Session.GetSession();
            Part workpart = theSession.Parts.Work;

            foreach (CAMObject theCamObj in camToolObjList)
            {
                // The cast holds because FindAllToolObj only collects objects whose runtime type
                // is Tool.
                Tool theTool = (Tool)theCamObj;
                Tool.Types ToolType = new Tool.Types();
                Tool.Subtypes ToolSubTypes = new Tool.Subtypes();
                theTool.GetTypeAndSubtype(ref ToolType, ref ToolSubTypes);
                // Tools that are neither mill nor drill get a message but are still added, with
                // only name and type fields filled.
                if (ToolType != Tool.Types.Mill && ToolType != Tool.Types.Drill)
                {                    
                    UI theUI = UI.GetUI();
                    NXMessageBox mb = theUI.NXMessageBox;
                    mb.Show("Error", NXMessageBox.DialogType.Information, "不支持的刀具类型！");
                }

                AsmTool theasmTool = new AsmTool();
                // The step list is created up front so SetJDTool can read its Count even for
                // subtypes whose builder is never read.
                theasmTool.asmtHolderParam.stepParamlist = new List<ToolHolderStepParam>();
                theasmTool.AsmtToolParam.NXType = ToolType;
                // NXSubTypes is set before the switch because GetMillToolParam reads it to choose
                // the bottom-diameter formula.
                theasmTool.AsmtToolParam.NXSubTypes = ToolSubTypes;
                theasmTool.AsmtToolParam.TlName = theCamObj.Name;
                theasmTool.AsmtToolParam.TlType = ToolType.ToString();
                theasmTool.AsmtToolParam.TlSubType = ToolSubTypes.ToString();

                switch (ToolSubTypes)
                {
                    // Each reading case creates the matching builder from the tool, copies values
                    // through a Get…Param method, then destroys the builder.
                    case Tool.Subtypes.Mill5:
                    case Tool.Subtypes.Mill7:
                    case Tool.Subtypes.Mill10:
                    case Tool.Subtypes.MillBall:
                    case Tool.Subtypes.MillChamfer:
                    case Tool.Subtypes.MillSpherical:
                        {
                            MillToolBuilder millToolBuilder1 = workpart.CAMSetup.CAMGroupCollection.CreateMillToolBuilder(theCamObj);
                            GetMillToolParam(millToolBuilder1, ref theasmTool);
                            millToolBuilder1.Destroy();
                        }
                        break;
                    case Tool.Subtypes.DrillBore:
                        {
                            DrillBoreToolBuilder boringToolBuilder1 = workpart.CAMSetup.CAMGroupCollection.CreateDrillBoreToolBuilder(theCamObj);
                            GetBoreToolParam(boringToolBuilder1, ref theasmTool);
                            boringToolBuilder1.Destroy();
                        }
                        break;
                    case Tool.Subtypes.DrillCore:
                        // The core drill builder is created and destroyed without reading values,
                        // so these tools keep default parameters.
                        DrillCoreToolBuilder coreToolBuilder1 = workpart.CAMSetup.CAMGroupCollection.CreateDrillCoreToolBuilder(theCamObj);
                        coreToolBuilder1.Destroy();
                        break;
                    case Tool.Subtypes.DrillTap:
                        {
                            DrillTapToolBuilder tapeToolBuilder1 = workpart.CAMSetup.CAMGroupCollection.CreateDrillTapToolBuilder(theCamObj);
                            GetTapeToolParam(tapeToolBuilder1, ref theasmTool);
                            tapeToolBuilder1.Destroy();
                            break;
                        }
                    case Tool.Subtypes.DrillSpotDrill:
                    case Tool.Subtypes.DrillStandard:
                    case Tool.Subtypes.DrillCountersink:
                        {
                            DrillStdToolBuilder drillToolBuilder1 = workpart.CAMSetup.CAMGroupCollection.CreateDrillStdToolBuilder(theCamObj);
                            GetDrillStdToolParam(drillToolBuilder1, ref theasmTool);
                            drillToolBuilder1.Destroy();
                            break;
                        }
                    // These subtypes read nothing and are added with name and type only.
                    case Tool.Subtypes.DrillSpotFace:
                        break;
                    case Tool.Subtypes.DrillCenterBell:
                        break;
                    case Tool.Subtypes.DrillReam:
                        break;
                    case Tool.Subtypes.DrillCounterbore:
                        break;
                    case Tool.Subtypes.DrillBurnishing:
                        break;
                    case Tool.Subtypes.DrillBackSpotFace:
                        break;
                    case Tool.Subtypes.DrillStep:
                        break;
                    case Tool.Subtypes.TurnStandard:
                        break;
                    case Tool.Subtypes.TurnButton:
                        break;
                    case Tool.Subtypes.TurnBoringBar:
                        break;
                    case Tool.Subtypes.Generic:
                        break;
                    default:
                        break;
                }
                asmToolParamList.Add(theasmTool);
            }
            return asmToolParamList;
        }
        #region UI

        ///<summary>
        ///  铣刀参数
        /// </summary>
        public void GetMillToolParam(MillToolBuilder millToolBuilder, ref AsmTool asmTool)
        {
            // Reads numbers, sizes, shank and holder from the builder; TlLibref and the holder
            // reference are kept as library numbers.
            asmTool.AsmtToolParam.TlLibraryNum = millToolBuilder.TlLibref;
            NXOpen.CAM.InheritableIntBuilder pInterableIntBuilder = millToolBuilder.TlNumberBuilder;
            asmTool.AsmtToolParam.TlNumber = pInterableIntBuilder.Value;
            pInterableIntBuilder = millToolBuilder.TlAdjRegBuilder;
            asmTool.AsmtToolParam.TlAdjustRigNumber = pInterableIntBuilder.Value;
            pInterableIntBuilder = millToolBuilder.TlCutcomRegBuilder;
            asmTool.AsmtToolParam.TlCutcomRigNumber = pInterableIntBuilder.Value;
            pInterableIntBuilder = millToolBuilder.TlNumFlutesBuilder;
            asmTool.AsmtToolParam.TlFluteNumber = pInterableIntBuilder.Value;

            //刀具直径
            NXOpen.CAM.InheritableDoubleBuilder pInterableDoubleBuilder = millToolBuilder.TlDiameterBuilder;
            asmTool.AsmtToolParam.TlDiameter = pInterableDoubleBuilder.Value;
            pInterableDoubleBuilder = millToolBuilder.TlCor1RadBuilder;
            asmTool.AsmtToolParam.TlLowRadius = pInterableDoubleBuilder.Value;

            pInterableDoubleBuilder = millToolBuilder.TlTaperAngBuilder;
            asmTool.AsmtToolParam.TlTaperAngle = pInterableDoubleBuilder.Value;

            pInterableDoubleBuilder = millToolBuilder.TlTipAngBuilder;
            asmTool.AsmtToolParam.TlTipAngle = pInterableDoubleBuilder.Value;
            
            pInterableDoubleBuilder = millToolBuilder.TlHeightBuilder;
            asmTool.AsmtToolParam.TlLength = pInterableDoubleBuilder.Value;

            pInterableDoubleBuilder = millToolBuilder.TlFluteLnBuilder;
            asmTool.AsmtToolParam.TlFluteLength = pInterableDoubleBuilder.Value;

            pInterableDoubleBuilder = millToolBuilder.ChamferLengthBuilder;
            asmTool.AsmtToolParam.TlChamferLength = pInterableDoubleBuilder.Value;

            pInterableDoubleBuilder = millToolBuilder.TlShankDiaBuilder;
            asmTool.AsmtToolParam.TlCandyNeckDiameter = pInterableDoubleBuilder.Value;
            // The candy flute length is sqrt(D² − neck²): D 10 and neck 6 give 8; a neck larger
            // than D gives NaN.
            double dTemp = Math.Sqrt(asmTool.AsmtToolParam.TlDiameter * asmTool.AsmtToolParam.TlDiameter - asmTool.AsmtToolParam.TlCandyNeckDiameter * asmTool.AsmtToolParam.TlCandyNeckDiameter);
            asmTool.AsmtToolParam.TlCandyFluentLength = dTemp;

            asmTool.AsmtToolParam.useToolShank = millToolBuilder.UseTaperedShank;
            pInterableDoubleBuilder = millToolBuilder.TaperedShankDiameterBuilder;
            asmTool.AsmtToolParam.TlShankDiameter = pInterableDoubleBuilder.Value;
            // Shank lengths are read only with a tapered shank; otherwise both are 0, so SetJDTool
            // adds no shank length.
            if (asmTool.AsmtToolParam.useToolShank)
            {
                pInterableDoubleBuilder = millToolBuilder.TaperedShankLengthBuilder;
                asmTool.AsmtToolParam.TlShankLength = pInterableDoubleBuilder.Value;

                pInterableDoubleBuilder = millToolBuilder.TaperedShankTaperLengthBuilder;
                asmTool.AsmtToolParam.TlShankTaperLength = pInterableDoubleBuilder.Value;
            }
            else
            {
                asmTool.AsmtToolParam.TlShankLength = 0;
                asmTool.AsmtToolParam.TlShankTaperLength = 0;
            }
              // 计算刀具结构底部直径：带锥球头铣刀
            if (asmTool.AsmtToolParam.TlTaperAngle >= TOOL_DOUBLE_PARAM_PRECISION)
            {
                // With a taper the bottom diameter adds 2(L − R(1 − sin a))·tan a + 2R·cos a; ball
                // tools start from 0, other mills from D. A non-ball mill with D 10, L 50, R 0 and
                // 1 degree gives 10 + 100 × 0.017455 = 11.7455.
                double angle_mill = Math.PI * asmTool.AsmtToolParam.TlTaperAngle / 180.0;
                double tan_val_mill = Math.Tan(angle_mill);
                double cos_val_mill = Math.Cos(angle_mill);
                double sin_val_mill = Math.Sin(angle_mill);

                double bottom_dia = 0;
                if ( asmTool.AsmtToolParam.NXSubTypes== Tool.Subtypes.MillBall )
                {
                    bottom_dia = 2.0 * (asmTool.AsmtToolParam.TlLength - asmTool.AsmtToolParam.TlLowRadius * (1.0 - sin_val_mill)) * tan_val_mill
                                             + 2.0 * asmTool.AsmtToolParam.TlLowRadius * cos_val_mill;
                    // Flooring to four decimals truncates rather than rounds: 6.78919 becomes
                    // 6.7891.
                    bottom_dia = Math.Floor(bottom_dia * 10000)/10000;
                }
                else
                {
                    bottom_dia =  asmTool.AsmtToolParam.TlDiameter + 2.0 * (asmTool.AsmtToolParam.TlLength - asmTool.AsmtToolParam.TlLowRadius * (1.0 - sin_val_mill)) * tan_val_mill
                                             + 2.0 * asmTool.AsmtToolParam.TlLowRadius * cos_val_mill;
                    bottom_dia = Math.Floor(bottom_dia * 10000) / 10000;
                }
                asmTool.AsmtToolParam.TlShankBotmDiameter = bottom_dia;

            }
            else
            {
                // Without a taper the bottom diameter is the cutting diameter.
                asmTool.AsmtToolParam.TlShankBotmDiameter = asmTool.AsmtToolParam.TlDiameter;
            }

            List < ToolHolderStepParam > tlHDStepParamlist = new List<ToolHolderStepParam>();
            asmTool.asmtHolderParam.HdLibraryNum = millToolBuilder.HolderLibraryReference;
            HolderSectionBuilder holderToolBuilder = millToolBuilder.HolderSectionBuilder;
            //偏置量
            NXOpen.CAM.InheritableDoubleBuilder InheritableDoubleBuilder = holderToolBuilder.TlHolderOffsetBuilder;
            // The holder offset is read only for mill tools; SetJDTool subtracts it in the fix
            // length.
            asmTool.asmtHolderParam.dFixedOffset = InheritableDoubleBuilder.Value;

            // Sections are read in builder order from 0; GetAllParameters fills bottom diameter,
            // height, taper, top diameter and corner radius in that argument order.
            int iSecNum = holderToolBuilder.NumberOfSections;
            for (int i = 0; i < iSecNum; ++i)
            {

                NXObject holderSectionSelect = (NXObject)holderToolBuilder.GetSection(i);
                ToolHolderStepParam tlHDStepParam = new ToolHolderStepParam();
                tlHDStepParam.nStepIndex = i;
                holderToolBuilder.GetAllParameters(holderSectionSelect, ref tlHDStepParam.dBottomDiam,  ref tlHDStepParam.dHeight, ref tlHDStepParam.dTaperAngle, ref tlHDStepParam.dTopDiam, ref tlHDStepParam.dCornerRadius);
                tlHDStepParamlist.Add(tlHDStepParam);
            }
            asmTool.asmtHolderParam.stepParamlist = tlHDStepParamlist;
        }

        public void GetDrillStdToolParam(DrillStdToolBuilder drillStdToolBuilder, ref AsmTool asmTool)
        {
            asmTool.AsmtToolParam.TlLibraryNum = drillStdToolBuilder.TlLibref;
            InheritableIntBuilder pInterableIntBuilder = drillStdToolBuilder.TlNumberBuilder;
            asmTool.AsmtToolParam.TlNumber = pInterableIntBuilder.Value;
            pInterableIntBuilder = drillStdToolBuilder.TlAdjRegBuilder;
            asmTool.AsmtToolParam.TlAdjustRigNumber = pInterableIntBuilder.Value;
            // The compensation register takes the adjust register builder's value, so both numbers
            // are the same for drills.
            asmTool.AsmtToolParam.TlCutcomRigNumber = pInterableIntBuilder.Value;
            pInterableIntBuilder = drillStdToolBuilder.TlNumFlutesBuilder;
            asmTool.AsmtToolParam.TlFluteNumber = pInterableIntBuilder.Value;

            InheritableDoubleBuilder pInterableDoubleBuilder = drillStdToolBuilder.TlDiameterBuilder;
            asmTool.AsmtToolParam.TlDiameter = pInterableDoubleBuilder.Value;

            //尖端直径，对于沉孔钻刀，该值为底端直径
            pInterableDoubleBuilder = drillStdToolBuilder.TlTipDiameterBuilder;
            asmTool.AsmtToolParam.TlCounterBtmDiameter = pInterableDoubleBuilder.Value;


            pInterableDoubleBuilder = drillStdToolBuilder.TlPointAngBuilder;
            asmTool.AsmtToolParam.TlPointAngle = pInterableDoubleBuilder.Value;

            pInterableDoubleBuilder = drillStdToolBuilder.TlHeightBuilder;
            asmTool.AsmtToolParam.TlLength = pInterableDoubleBuilder.Value;


            pInterableDoubleBuilder = drillStdToolBuilder.TlCor1RadBuilder;
            asmTool.AsmtToolParam.TlCornerRadius = pInterableDoubleBuilder.Value;

            pInterableDoubleBuilder = drillStdToolBuilder.TlFluteLnBuilder;
            asmTool.AsmtToolParam.TlFluteLength = pInterableDoubleBuilder.Value;


            // Unlike the mill method, shank lengths are read whether or not a tapered shank is
            // used; SetJDTool drops them from the lengths when it is not.
            asmTool.AsmtToolParam.useToolShank = drillStdToolBuilder.UseTaperedShank;
            pInterableDoubleBuilder = drillStdToolBuilder.TaperedShankDiameterBuilder;
            asmTool.AsmtToolParam.TlShankDiameter = pInterableDoubleBuilder.Value;

            pInterableDoubleBuilder = drillStdToolBuilder.TaperedShankLengthBuilder;
            asmTool.AsmtToolParam.TlShankLength = pInterableDoubleBuilder.Value;

            pInterableDoubleBuilder = drillStdToolBuilder.TaperedShankTaperLengthBuilder;
            asmTool.AsmtToolParam.TlShankTaperLength = pInterableDoubleBuilder.Value;

            //钻刀结构刀杆底部直径是刀刃直径
            asmTool.AsmtToolParam.TlShankBotmDiameter =asmTool.AsmtToolParam.TlDiameter;

            // No holder offset is read here, so dFixedOffset stays 0 and SetJDTool subtracts
            // nothing from the fix length.
            List<ToolHolderStepParam> tlHDStepParamlist = new List<ToolHolderStepParam>();
            asmTool.asmtHolderParam.HdLibraryNum = drillStdToolBuilder.HolderLibraryReference;
            HolderSectionBuilder holderToolBuilder = drillStdToolBuilder.HolderSectionBuilder;

            int iSecNum = holderToolBuilder.NumberOfSections;
            for (int i = 0; i < iSecNum; ++i)
            {
                NXObject holderSectionSelect = (NXObject)holderToolBuilder.GetSection(i);
                ToolHolderStepParam tlHDStepParam = new ToolHolderStepParam();
                tlHDStepParam.nStepIndex = i;
                holderToolBuilder.GetAllParameters(holderSectionSelect, ref tlHDStepParam.dBottomDiam, ref tlHDStepParam.dHeight, ref tlHDStepParam.dTaperAngle, ref tlHDStepParam.dTopDiam, ref tlHDStepParam.dCornerRadius);
                tlHDStepParamlist.Add(tlHDStepParam);

            }
            asmTool.asmtHolderParam.stepParamlist = tlHDStepParamlist;
        }

        /// <summary>
        ///  镗刀加工刀具参数
        /// </summary>
        public void GetBoreToolParam(DrillBoreToolBuilder boringToolBuilder, ref AsmTool asmTool)
        {
            // Reads number, adjust register, diameter, length, corner radius and shank values;
            // compensation register and flute count are not read and stay 0.
            asmTool.AsmtToolParam.TlLibraryNum = boringToolBuilder.TlLibref;
            InheritableIntBuilder pInterableIntBuilder = boringToolBuilder.TlNumberBuilder;
            asmTool.AsmtToolParam.TlNumber = pInterableIntBuilder.Value;
            pInterableIntBuilder = boringToolBuilder.TlAdjRegBuilder;
            asmTool.AsmtToolParam.TlAdjustRigNumber = pInterableIntBuilder.Value;

            NXOpen.CAM.InheritableDoubleBuilder pInterableDoubleBuilder = boringToolBuilder.TlDiameterBuilder;
            asmTool.AsmtToolParam.TlDiameter = pInterableDoubleBuilder.Value;


            pInterableDoubleBuilder = boringToolBuilder.TlHeightBuilder;
            asmTool.AsmtToolParam.TlLength = pInterableDoubleBuilder.Value;

            pInterableDoubleBuilder = boringToolBuilder.TlCor1RadBuilder;
            asmTool.AsmtToolParam.TlCornerRadius = pInterableDoubleBuilder.Value;

            asmTool.AsmtToolParam.useToolShank = boringToolBuilder.UseTaperedShank;
            pInterableDoubleBuilder = boringToolBuilder.TaperedShankDiameterBuilder;
            asmTool.AsmtToolParam.TlShankDiameter = pInterableDoubleBuilder.Value;

            pInterableDoubleBuilder = boringToolBuilder.TaperedShankLengthBuilder;
            asmTool.AsmtToolParam.TlShankLength = pInterableDoubleBuilder.Value;
            pInterableDoubleBuilder = boringToolBuilder.TaperedShankTaperLengthBuilder;
            asmTool.AsmtToolParam.TlShankTaperLength = pInterableDoubleBuilder.Value;

            if (asmTool.AsmtToolParam.TlTaperAngle >= 0.00001)
            {
                double Ang = Math.PI * asmTool.AsmtToolParam.TlTaperAngle / 180.00;
                asmTool.AsmtToolParam.TlShankBotmDiameter = asmTool.AsmtToolParam.TlDiameter + 2 * asmTool.AsmtToolParam.TlLength * Math.Tan(Ang);
            }
            else
            {
                asmTool.AsmtToolParam.TlShankBotmDiameter = asmTool.AsmtToolParam.TlDiameter;
            }


            // As for drills, no holder offset is read, so dFixedOffset stays 0.
            List<ToolHolderStepParam> tlHDStepParamlist = new List<ToolHolderStepParam>();
            asmTool.asmtHolderParam.HdLibraryNum = boringToolBuilder.HolderLibraryReference;
            HolderSectionBuilder holderToolBuilder = boringToolBuilder.HolderSectionBuilder;
            int iSecNum = holderToolBuilder.NumberOfSections;
            for (int i = 0; i < iSecNum; ++i)
            {
                NXObject holderSectionSelect = (NXObject)holderToolBuilder.GetSection(i);
                ToolHolderStepParam tlHDStepParam = new ToolHolderStepParam();
                tlHDStepParam.nStepIndex = i;
                holderToolBuilder.GetAllParameters(holderSectionSelect, ref tlHDStepParam.dBottomDiam, ref tlHDStepParam.dHeight, ref tlHDStepParam.dTaperAngle, ref tlHDStepParam.dTopDiam, ref tlHDStepParam.dCornerRadius);
                tlHDStepParamlist.Add(tlHDStepParam);
            }
            asmTool.asmtHolderParam.stepParamlist = tlHDStepParamlist;
        }

        /// <summary>
        /// 攻丝刀具参数
        /// </summary>
        public void GetTapeToolParam(DrillTapToolBuilder tapeToolBuilder, ref AsmTool asmTool)
        {

            asmTool.AsmtToolParam.TlLibraryNum = tapeToolBuilder.TlLibref;
            InheritableIntBuilder pInterableIntBuilder = tapeToolBuilder.TlNumberBuilder;
            asmTool.AsmtToolParam.TlNumber = pInterableIntBuilder.Value;
            pInterableIntBuilder = tapeToolBuilder.TlAdjRegBuilder;
            asmTool.AsmtToolParam.TlAdjustRigNumber = pInterableIntBuilder.Value;
            // As for drills, the compensation register repeats the adjust register value.
            asmTool.AsmtToolParam.TlCutcomRigNumber = pInterableIntBuilder.Value;
            pInterableIntBuilder = tapeToolBuilder.TlNumFlutesBuilder;
            asmTool.AsmtToolParam.TlFluteNumber = pInterableIntBuilder.Value;
            //刀具直径
            NXOpen.CAM.InheritableDoubleBuilder pInterableDoubleBuilder = tapeToolBuilder.TlDiameterBuilder;
            asmTool.AsmtToolParam.TlDiameter = pInterableDoubleBuilder.Value;

            pInterableDoubleBuilder = tapeToolBuilder.TlTaperAngBuilder;
            asmTool.AsmtToolParam.TlTaperAngle = pInterableDoubleBuilder.Value;

            pInterableDoubleBuilder = tapeToolBuilder.TlHeightBuilder;
            asmTool.AsmtToolParam.TlLength = pInterableDoubleBuilder.Value;

            pInterableDoubleBuilder = tapeToolBuilder.TlFluteLnBuilder;
            asmTool.AsmtToolParam.TlFluteLength = pInterableDoubleBuilder.Value;

            pInterableDoubleBuilder = tapeToolBuilder.TlPitchBuilder;
            // The pitch drives the teeth count and height in SetJDTool's tap case.
            asmTool.AsmtToolParam.TlPitchHeight = pInterableDoubleBuilder.Value;

            pInterableDoubleBuilder = tapeToolBuilder.TlTipDiameterBuilder;
            asmTool.AsmtToolParam.TlTipDiameter = pInterableDoubleBuilder.Value;

            pInterableDoubleBuilder = tapeToolBuilder.TlShankDiaBuilder;
            asmTool.AsmtToolParam.TlNeckDiameter = pInterableDoubleBuilder.Value;

            asmTool.AsmtToolParam.useToolShank = tapeToolBuilder.UseTaperedShank;
            pInterableDoubleBuilder = tapeToolBuilder.TaperedShankDiameterBuilder;
            asmTool.AsmtToolParam.TlShankDiameter = pInterableDoubleBuilder.Value;

            pInterableDoubleBuilder = tapeToolBuilder.TaperedShankLengthBuilder;
            asmTool.AsmtToolParam.TlShankLength = pInterableDoubleBuilder.Value;

            pInterableDoubleBuilder = tapeToolBuilder.TaperedShankTaperLengthBuilder;
            asmTool.AsmtToolParam.TlShankTaperLength = pInterableDoubleBuilder.Value;


            // For taps the shank bottom diameter is the neck diameter read from TlShankDiaBuilder.
            asmTool.AsmtToolParam.TlShankBotmDiameter = asmTool.AsmtToolParam.TlNeckDiameter;
            List<ToolHolderStepParam> tlHDStepParamlist = new List<ToolHolderStepParam>();
            asmTool.asmtHolderParam.HdLibraryNum = tapeToolBuilder.HolderLibraryReference;
            HolderSectionBuilder holderToolBuilder = tapeToolBuilder.HolderSectionBuilder;
            int iSecNum = holderToolBuilder.NumberOfSections;
            for (int i = 0; i < iSecNum; ++i)
            {
                NXObject holderSectionSelect = (NXObject)holderToolBuilder.GetSection(i);

                ToolHolderStepParam tlHDStepParam = new ToolHolderStepParam();
                tlHDStepParam.nStepIndex = i;
                holderToolBuilder.GetAllParameters(holderSectionSelect, ref tlHDStepParam.dBottomDiam, ref tlHDStepParam.dHeight, ref tlHDStepParam.dTaperAngle, ref tlHDStepParam.dTopDiam, ref tlHDStepParam.dCornerRadius);
                tlHDStepParamlist.Add(tlHDStepParam);
            }
            asmTool.asmtHolderParam.stepParamlist = tlHDStepParamlist;
        }

        public static List<CAMObject> FindAllToolObj()
        {
            //获取当前显示部件
            Part workpart = theSession.Parts.Work;
            List<CAMObject> ToolList = new List<CAMObject>();
            CAMSetup mycamSetup = workpart.CAMSetup;

            // Starting from the machine tool view root, the recursive walk appends into the new
            // list and returns it.
            NCGroup Ncgroup = mycamSetup.GetRoot(CAMSetup.View.MachineTool);
            return GetToolObjFromTree(Ncgroup, ToolList);
        }

        private static List<CAMObject> GetToolObjFromTree(NCGroup ncGroup, List<CAMObject> listPath)
        {
            // Tools placed under another group below the root, such as a pocket or a carrier, are
            // collected from that group, in tree order.
            CAMObject[] pathList = ncGroup.GetMembers();

            foreach (CAMObject path in pathList)
            {
                // The test compares the exact runtime type name, so only objects whose class is
                // NXOpen.CAM.Tool itself are collected; other non-group members are skipped.
                if (path.GetType().FullName == "NXOpen.CAM.Tool")
                {
                    listPath.Add(path);
                }
                else if (path is NCGroup)
                {
                    GetToolObjFromTree((NCGroup)path, listPath);
                }
            }
            return listPath;
        }



        #endregion
        #region
        public void  OutputNcFileWithPost()
        {
            try
            {
                NXOpen.Session theSession = NXOpen.Session.GetSession();
                NXOpen.UF.UFSession theUFSession = NXOpen.UF.UFSession.GetUFSession();
                NXOpen.Part workPart = theSession.Parts.Work;
                String strWorkpath = workPart.FullPath;
                int n, m;
                n = strWorkpath.LastIndexOf('\\');
                m = strWorkpath.LastIndexOf('.');
                String strWorkName = strWorkpath.Substring(n + 1, m - n - 1);
                // The NC file goes into the output folder named after the work part: shaft.prt
                // gives shaft.NC.
                String strPathOfNC = nativeFolderBrowserSave.Path.TrimEnd('\\') + "\\" + strWorkName + ".NC";

                NXOpen.CAM.CAMObject[] objectCollector = new NXOpen.CAM.CAMObject[1];
                NXOpen.CAM.NCGroup wholeGroup = null;
                // 全部路径 posts the program order root, which holds every program group and
                // operation.
                if (this.ePathGroup.ValueAsString == "全部路径")
                {
                    wholeGroup = workPart.CAMSetup.GetRoot(NXOpen.CAM.CAMSetup.View.ProgramOrder);
                    objectCollector[0] = wholeGroup;
                }
                else//单个路径（组）
                {
                    Tag[] tagGroupList1 = null;
                    // Otherwise the selection in the operation navigator decides; none or more
                    // than one node shows a message and returns without posting.
                    theUFSession.UiOnt.AskSelectedNodes(out int nodenum, out tagGroupList1);
                    if (nodenum <= 0)
                    {
                        System.Windows.Forms.MessageBox.Show(@"没有选中的路径或路径组");
                        return;
                    }
                    else if (nodenum == 1)
                    {

                        theUFSession.Obj.AskName(tagGroupList1[0], out String PathName);
                        theUFSession.Obj.AskTypeAndSubtype(tagGroupList1[0], out int type, out int subtype);
                        // The single node is resolved by name: type 121, marked as a program
                        // group, is looked up among CAM groups, type 100 among operations, and any
                        // other type stops with a message.
                        if (type == 121)//程序组
                        {
                            wholeGroup = workPart.CAMSetup.CAMGroupCollection.FindObject(PathName);
                            objectCollector[0] = wholeGroup;
                        }
                        else if (type == 100)
                        {
                            objectCollector[0] = workPart.CAMSetup.CAMOperationCollection.FindObject(PathName);
                        }
                        else
                        {
                            System.Windows.Forms.MessageBox.Show(@"程序树中选择了未知类型的对象，仅支持在程序视图下选择单条路径或路径组");
                            return;
                        }
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show(@"只有选择单条路径或单个路径组才能输出");
                        return;
                    }
                }

                // The post is registered in template_post.dat first, then named by its base name:
                // C:\post\mill3.pui gives mill3.
                String strPath = nativePostFileBrowser.Path;
                ConfigPostFile(strPath);
                string strFilename;
                n = strPath.LastIndexOf('\\');
                m = strPath.LastIndexOf('.');
                strFilename = strPath.Substring(n + 1, m - n - 1);
                // Posts in metric units with output warnings and tool review on; errors here are
                // shown by the catch below and not passed to ok_cb.
                workPart.CAMSetup.PostprocessWithSetting(objectCollector, strFilename,
                                                        strPathOfNC,
                                                       NXOpen.CAM.CAMSetup.OutputUnits.Metric,
                                                       NXOpen.CAM.CAMSetup.PostprocessSettingsOutputWarning.On,
                                                       NXOpen.CAM.CAMSetup.PostprocessSettingsReviewTool.On
                                                       );
            }
            catch (Exception ex)
            {
                theUI.NXMessageBox.Show("Block Styler", NXMessageBox.DialogType.Error, ex.ToString());
            }
        }
        #endregion

        #region 添加post配置
        /// <summary>
        /// Registers the chosen post in template_post.dat under its base name, unless a line
        /// already registers that name.
        /// </summary>
        public void ConfigPostFile(string strPathOfPui)
        {
            // The template path uses the same five-character trim of UGII_ROOT_DIR as the IGES
            // settings file, so the same trailing backslash rule applies.
            String strPostPath = System.Environment.GetEnvironmentVariable("UGII_ROOT_DIR");
            string strTemp = strPostPath;
            int dTemp = strTemp.Length - 5;
            strTemp = strTemp.Substring(0, dTemp);
            strTemp += @"MACH\resource\postprocessor\template_post.dat";
            strPostPath = strTemp;


            // Splits the post path into base name and folder with trailing backslash:
            // C:\post\mill3.pui gives mill3 and C:\post\.
            int n = strPathOfPui.LastIndexOf('\\');
            int m = strPathOfPui.LastIndexOf('.');
            string strfilename = strPathOfPui.Substring(n + 1, m - n - 1);
            string strPuipath = strPathOfPui.Substring(0, n + 1);
            // Reading and appending both use the system default encoding.
            System.IO.StreamReader file = new System.IO.StreamReader(strPostPath, System.Text.Encoding.Default);
            string line;
            Boolean bFlag = false;
            while ((line = file.ReadLine()) != null)
            {
                // A line registers the post when its first field, the name, equals the post name.
                // A name that is only part of a longer entry or path does not count.
                if (line.Split(',')[0].Trim() == strfilename)
                {
                    bFlag = true;
                    break;
                }
            }
            file.Close();
            // The appended line is name, tcl path and def path separated by commas, such as
            // mill3,C:\post\mill3.tcl,C:\post\mill3.def; the leading CRLF starts it on a new line
            // even when the file lacks a final newline, leaving a blank line when it has one.
            if (bFlag == false)
            {
                String strFilepath = strPostPath;
                System.IO.StreamWriter sw = new System.IO.StreamWriter(strFilepath, true, System.Text.Encoding.Default);
                string text = "\r\n" + strfilename + ',' + strPuipath + strfilename + ".tcl," + strPuipath + strfilename + ".def";
                sw.WriteLine(text);
                sw.Close();
            }
        }
        #endregion

        #region 坐标系及坐标系导出相关函数

        public void GetCoordinate()
        {
            // Only direct members of the geometry view root are checked, and only those whose
            // runtime type is exactly OrientGeometry; nested orient groups are not collected.
            Part workpart = theSession.Parts.Work;
            NXOpen.CAM.NCGroup Ncgroup =  workpart.CAMSetup.GetRoot(CAMSetup.View.Geometry);
            CAMObject[] Members = Ncgroup.GetMembers();
            foreach (CAMObject theObj in Members)
            {
                String strType = theObj.GetType().FullName;
                if ("NXOpen.CAM.OrientGeometry" == strType)
                {
                    OrientGeometry theGeom = (NXOpen.CAM.OrientGeometry)theObj;
                    MillOrientGeomBuilder mcs2;
                    // A builder is created only to read the MCS and destroyed right after; the
                    // coordinate system object itself is kept.
                    mcs2 = workpart.CAMSetup.CAMGroupCollection.CreateMillOrientGeomBuilder(theGeom);
                    CoordinateSystem CSYS = mcs2.Mcs;
                    mcs2.Destroy();
                    String strName = theGeom.Name;
                    // Add throws on a repeated name, which stops dialogShown_cb before the lists
                    // and output folder are set.
                    m_coordinateSystemCollection.Add(strName, CSYS);
                }
            }
        }
        public bool InitCoordinateSelect()
        {
            // With no coordinate systems it shows a message and returns false, leaving the three
            // lists as loaded and the three coordinate fields null.
            int nCount = m_coordinateSystemCollection.Count();
            if (nCount <= 0)
            {
                System.Windows.Forms.MessageBox.Show("读取坐标系失败！");
                return false;
            }

            // Names are copied in the dictionary's enumeration order, and the same array fills all
            // three lists.
            string[] strEnumVec = new string[nCount];
            int i = 0;
            foreach (KeyValuePair<string,CoordinateSystem> item in m_coordinateSystemCollection)
            {
                strEnumVec[i] = item.Key;
                i++;
            }
            enumWorkpieceCoordinate.SetEnumMembers(strEnumVec);
            enumBlackCoordinate.SetEnumMembers(strEnumVec);
            enumFixtureCoordinate.SetEnumMembers(strEnumVec);

            // Each export starts with the first name's coordinate system, since First() follows
            // the same order as the loop; update_cb replaces it when a list changes.
            m_coordinateSystemWorkpiece = m_coordinateSystemCollection.First().Value;
            m_coordinateSystemBlack = m_coordinateSystemCollection.First().Value;
            m_coordinateSystemFixture = m_coordinateSystemCollection.First().Value;
            return true;
        }


        #endregion
        public   bool InitDefaultValue()
        {
            // Workpiece and NC start on, Black and fixture off, with each group's expansion
            // matching its toggle.
            toggleWorkpiece.Value = true;
            toggleFixture.Value = false;
            toggleBlack.Value = false;
            toggleNC.Value = true;

            groupWorkpiece.Expanded = true;
            group4.Expanded = false;
            group5.Expanded = false;
            group51.Expanded = true;

            
            // All three select lists start on Selected object, which matches the export-all flags'
            // default of false.
            enumWorkpieceSelect.ValueAsString = "Selected object";
            enumFixtureSelect.ValueAsString = "Selected object";
            enumBlackSelect.ValueAsString = "Selected object";
            // NC output defaults to posting all paths.
            ePathGroup.ValueAsString = "全部路径";

            return true;
        }
    }
}
