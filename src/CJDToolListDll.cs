/*
 * Declares the entry points of the native JDToolDefine.dll and the fixed-layout structs that
 * describe a mill tool, its process parameters, its holder and an extension shank. A caller builds
 * one of these structs on a local variable and calls its INITIAL_ method to fill the defaults. It
 * then adjusts the fields it needs and copies the value into unmanaged memory for AddNewMillTool.
 * The three static calls take no handle or context, so whatever tool group they build is held
 * inside the native module between calls. The int each call returns goes back to the caller
 * unchanged.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace BrareTix
{
    //native tool library functions
    public class CJDToolListDll
    {
        /// <summary>
        /// All three imports use the cdecl convention and ANSI string marshaling, and their int
        /// results are passed through without interpretation.
        /// </summary>
        [DllImport("JDToolDefine.dll", EntryPoint = "ReSet", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int ReSet();

        /// <summary>
        /// All three arguments are raw pointers, so the marshaler does no layout checking. Each
        /// struct must already be copied into unmanaged memory, for example with
        /// Marshal.StructureToPtr, and kept alive until the call returns.
        /// </summary>
        [DllImport("JDToolDefine.dll", EntryPoint = "AddNewMillTool", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int AddNewMillTool(IntPtr pToolPara, IntPtr pToolProcParam, IntPtr pHolderDef);

        /// <summary>
        /// The path is marshaled as an ANSI, null-terminated copy, so characters outside the
        /// current ANSI code page may not survive the call.
        /// </summary>
        [DllImport("JDToolDefine.dll", EntryPoint = "SaveToolGroupFile", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SaveToolGroupFile(string pFilePath);
    }

    //mill tool
    public struct JDNC_TOOLPROCPARAMEX
    {
        public int m_nIDToolMaterial;      //tool material type
        /// <summary>
        /// ByValTStr embeds a fixed buffer of 0x3c (60) characters inside the struct. A longer
        /// string is truncated when the struct is marshaled, leaving room for the terminator.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 0x3c)]
        public string m_cToolMaterial;         //tool material type
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 0x3c)]
        public string m_cToolBrand;            //tool brand
        public int m_nToolLghCptID;        //Tool length compensation mode
        public int m_nToolRdsCptID;

        public int m_nProcessFlag;

        /// <summary>
        /// ByValArray inlines exactly SizeConst elements, here 2. INITIAL_JDNC_TOOLPROCPARAMEX
        /// allocates each of these arrays at its declared length.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 0x2)]
        public int[] m_nMotionCharater;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 0x2)]
        public int[] m_nAxisServoParam;

        public int m_nReslutionModeFlag;
        /// <summary>
        /// 0xc is 12 inline elements.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 0xc)]
        public int[] m_nAxisReslutionMode;

        public int m_nMaxSpindle;              //Max Spindle
        public double m_dMaxFeedRate;            //Max Feed Rate
        public double m_dMaxStepInc;             //Max Incremental StepOver or StepOver
        public double m_dMaxDepthInc;            //Max Incremental Depth or Depth 

        public int m_nMillStage;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 0x3c)]
        public string m_sMillStage;

        public int m_nToolMeasureType;
        public int m_nToolPosType;
        public int m_nToolGroupType;
        public int m_nToolTeem;
        public int m_nToolTip;

        public int m_nSpindleDwellType;
        public int m_nSpindleDwellTime;
        public int m_nIntervalTime;
        public int m_nToolMeasureProcess;

        public int m_nGroupTnSt;
        public int m_nGroupTnEd;
        public int m_nToolLifeType;
        public int m_nToolMeasure_Result_BMill;
        public int m_nToolMeasure_Result_AMill;
        public int m_nToolMeasure_Corner_Points;
        public int m_nToolbrokenDetectType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 0x4)]
        public int[] m_nRemain;

        public double m_dFixLength;                 //tool fix length
        public double m_dIntervalTol;               //interval tol
        public double m_dTool_Length_Tol;           //tool length tol
        public double m_dTool_Length_WearTol;        //tool length wear tol
        public double m_dTool_Radius_Tol;            //tool radius tol
        public double m_dTool_Radius_WearTol;        //tool radius wear tol
        public double m_dPreWarnLife;                //pre-warning life
        public double m_dToolLifeMax;                //max life
        public double m_dToolMeasure_Corner_Tol;
        public double m_dToolMeasure_Corner_Angle_S;
        public double m_dToolMeasure_Corner_Angle_E;
        public double m_dToolDetect_Interval;        //Tool interval detect delta;
        public double m_dToolMeasure_XOffset;        //tool measure x offset
        public double m_dToolMeasure_YOffset;        //tool measure y offset
        public double m_dToolMeasure_ZOffset;        //tool measure z offset
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 0x5)]
        public double[] m_dRemain;

        /// <summary>
        /// Assigns every field of the struct, so it can reset a reused value as well as start a new
        /// one. Because it mutates this, call it on a variable; a copy returned from a property or
        /// collection would be changed and then discarded.
        /// </summary>
        public void INITIAL_JDNC_TOOLPROCPARAMEX()
        {
            this.m_nIDToolMaterial = 0;
            this.m_cToolMaterial = "";
            this.m_cToolBrand = "";
            // Both compensation IDs start at 1, while most other integer fields start at 0.
            this.m_nToolLghCptID = 1;
            this.m_nToolRdsCptID = 1;
            this.m_nProcessFlag = 0;
            this.m_nMotionCharater = new int[2];
            this.m_nAxisServoParam = new int[2];
            this.m_nReslutionModeFlag = 0;
            this.m_nAxisReslutionMode = new int[12];
            // 0x2710 is 10000.
            this.m_nMaxSpindle = 0x2710;
            this.m_dMaxFeedRate = 1000.0;
            this.m_dMaxStepInc = 100.0;
            this.m_dMaxDepthInc = 100.0;
            this.m_nMillStage = 0;
            this.m_sMillStage = "";
            this.m_nToolMeasureType = 0;
            this.m_nToolPosType = 0;
            this.m_nToolGroupType = 0;
            // 0x65 is 101, and m_nToolTip below gets the same value.
            this.m_nToolTeem = 0x65;
            this.m_nToolTip = 0x65;
            this.m_nSpindleDwellType = 0;
            this.m_nSpindleDwellTime = 10;
            this.m_nIntervalTime = 1;
            this.m_nToolMeasureProcess = 0;
            this.m_nGroupTnSt = 0;
            this.m_nGroupTnEd = 0;
            this.m_nToolLifeType = 0;
            this.m_nToolMeasure_Result_BMill = 0;
            this.m_nToolMeasure_Result_AMill = 0;
            this.m_nToolMeasure_Corner_Points = 0;
            this.m_nToolbrokenDetectType = 0;
            this.m_nRemain = new int[4];
            this.m_dFixLength = 0.0;
            this.m_dIntervalTol = 0.0;
            this.m_dTool_Length_Tol = 0.0;
            this.m_dTool_Length_WearTol = 0.0;
            this.m_dTool_Radius_Tol = 0.0;
            this.m_dTool_Radius_WearTol = 0.0;
            this.m_dPreWarnLife = 0.0;
            this.m_dToolLifeMax = 0.0;
            this.m_dToolMeasure_Corner_Tol = 0.0;
            this.m_dToolMeasure_Corner_Angle_S = 0.0;
            this.m_dToolMeasure_Corner_Angle_E = 0.0;
            this.m_dToolDetect_Interval = 0.0;
            this.m_dToolMeasure_XOffset = 0.0;
            this.m_dToolMeasure_YOffset = 0.0;
            this.m_dToolMeasure_ZOffset = 0.0;
            this.m_dRemain = new double[5];
        }

    }

    //tool holder data
    public struct JDNC_HOLDER
    {
        /// <summary>
        /// 0x78 is 120 characters.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 0x78)]
        public string m_sHolderName;   //refrence to GetResource
        public int m_nHolderID;        //IDObject。
        public int m_nAttribute;
        public int m_nHolderSeries;
        public int m_nHolderType;
        public int m_nLevelNum;        //level number . 
        /// <summary>
        /// Every per-level array in this struct is inlined at 20 entries.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public double[] m_dTopDiam;     //topdiam of level
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public double[] m_dBtmDiam;     //bottomdiam of level.
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public double[] m_dHeight;     //height of level.
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public int[] m_nRemain;     //reserved
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public double[] m_dRemain;     //reserved

        public void INITIAL_JDNC_HOLDER()
        {
            this.m_sHolderName = "Holder";
            this.m_nHolderID = -1;
            this.m_nAttribute = 0;

            this.m_nHolderSeries = 9;
            this.m_nHolderType = 0;

            this.m_nLevelNum = 3;

            this.m_dTopDiam = new double[20];
            this.m_dBtmDiam = new double[20];
            this.m_dHeight = new double[20];
            // Only indices 0 to 9 are filled. Index 0 gives top and bottom diameters of 20.0, and
            // index 9 gives 20 + 9 * 10 = 110.0, each level 10.0 high. Indices 10 to 19 keep the
            // 0.0 they got from allocation.
            for (int nIndex = 0; nIndex < 10; nIndex++)
            {
                this.m_dTopDiam[nIndex] = 20.0 + (double)nIndex * 10;    //avoid to set data value is negative and is zero.
                this.m_dBtmDiam[nIndex] = 20.0 + (double)nIndex * 10;    //avoid to set data value is negative and is zero.
                this.m_dHeight[nIndex] = 10.0;
            }
        }
    }

    //tool cutter
    public struct JDNC_TOOLEX
    {
        /// <summary>
        /// 60 characters are inlined for the name.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 60)]
        public string m_sToolName;  //refrence to GetResource
        public int m_nToolID;        //IDObject。
        public int m_nToolStatus;
        public int m_nToolType;

        public double m_dHolderDiam;

        public double m_dTopDiam;    //Top Diameter

        public double m_dBtmDiam;

        public double m_dSideAng;    //Angle
        public double m_dCorRadi;    //Corner Radius

        //must not be 0.
        public double m_dLength;     //Total Length
        public double m_dHeight;     //Flute Length
        public int m_nTeeth;        //Number of Flute
        public double m_dPitch;

        public double m_dSlotDiam;
        public double m_dConeLen;    //Angle Length

        public double m_dShankTopDiam;   //Shank Diameter L1
        public double m_dShankBtmDiam;   //Shank Diameter L2

        public double m_dShankConeLen;

        public double m_dShankHeight;    //Shank Length L0
        public double m_dBlindRadius;
        public int m_nPitchRate;

        public int m_nProbeHeadType;
        public int m_nProbeShape;
        public int m_nOutIDType;
        public int m_nOutID;

        public int m_nProbePosType;
        public int m_nProbeHeadIndex;
        public int m_nSelfProbeHeadIndex;

        public double m_dDiamOffset;
        public double m_dProbePos;
        public double m_dCorRadi2;
        public double m_dRadiusH;

        public double m_dToolLength;

        public double m_dShoulderLen;
        public int m_nGroupID;

        public int m_nCuttingDir;
        /// <summary>
        /// 0x12 is 18 inline ints.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 0x12)]
        public int[] m_nRemain;          //reserved
        public double m_dFluteLength;
        /// <summary>
        /// 0x18 is 24 inline doubles.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 0x18)]
        public double[] m_dRemain;          //reserved

        //Assist Funcion：to initialize the data struct.
        public void INITIAL_JDNC_TOOLEX()
        {
            this.m_sToolName = "[球刀]JD-4.0";  //refrence to GetResource
            this.m_nToolID = -1;
            // The |= keeps any bits already in m_nToolStatus and adds the value 8. On a fresh
            // default struct the result is 8, but a reused value keeps its earlier bits.
            this.m_nToolStatus |= 8;      //get value from tag ToolStatus.
            this.m_nToolType = 1;
            this.m_dHolderDiam = 3.0;
            this.m_dTopDiam = 4.0;         //(Top)diameter of ball-end tool
            this.m_dBtmDiam = 0.0;
            this.m_dSideAng = 0.0;
            this.m_dCorRadi = 0.0;
            this.m_dLength = 28.0;         //must not be 0
            this.m_dHeight = 10.0;        //must not be 0 (<=Length)     
            this.m_nTeeth = 1;            //Number of flutes
            this.m_dPitch = 0.5;
            this.m_dSlotDiam = 6.0;
            this.m_dConeLen = 1.0;
            this.m_dShankTopDiam = 4.0;
            this.m_dShankBtmDiam = 4.0;
            this.m_dShankConeLen = 0.0;
            this.m_dShankHeight = 20.0;
            this.m_dBlindRadius = 0.0;
            this.m_nPitchRate = 1;
            this.m_nProbeHeadType = 1;
            this.m_nProbeShape = 0;
            this.m_nOutIDType = 0;
            // Copies m_nToolID, so it must come after that field is set; the out ID becomes -1.
            this.m_nOutID = this.m_nToolID;
            this.m_nProbePosType = 0;
            this.m_nProbeHeadIndex = 0;
            this.m_nSelfProbeHeadIndex = 351;          //must have a positive value                            
            this.m_dDiamOffset = 0.0;
            this.m_dProbePos = 0.0;
            this.m_dCorRadi2 = 0.0;
            this.m_dRadiusH = 12.5;
            this.m_dToolLength = 40.0;
            // Derived from m_dHeight set above: 10.0 + 1.0 = 11.0. If m_dHeight were assigned
            // after this line, the result would be 1.0.
            this.m_dShoulderLen = m_dHeight + 1.0;
            this.m_nGroupID = -1;
            this.m_nCuttingDir = 0;
            // Also taken from m_dHeight, giving 10.0.
            this.m_dFluteLength = m_dHeight;
        }
    }

    //JDNC_EXTSHANK
    public struct JDNC_EXTSHANK
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 0x78)]
        public string m_sName;  //refrence to GetResource
        public int m_nID;        //IDObject。
        public int m_nExtShankType;
        public int m_nFixSizeType;
        public double m_dOutLength;    //Length of Shank that is out
        public int m_nLevelNum;        //level number
        /// <summary>
        /// These level arrays have 15 entries, unlike the 20 used in JDNC_HOLDER.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 15)]
        public double[] m_dBtmDiam;     //bottomdiam of level
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 15)]
        public double[] m_dHeight;     //height of level
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public int[] m_nRemain;     //reserved
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public double[] m_dRemain;     //reserved

        /// <summary>
        /// Allocates all four arrays at their declared sizes. Every level starts with zero diameter
        /// and height, while m_nLevelNum is 1.
        /// </summary>
        public void INITIAL_JDNC_EXTSHANK()
        {
            this.m_sName = "JD_SHANK";     //refrence to GetResource
            this.m_nID = 0;
            this.m_nExtShankType = 1;     
            this.m_nFixSizeType = 0;
            this.m_dOutLength = 0.0;

            this.m_nLevelNum = 1;

            this.m_dBtmDiam = new double[15];
            this.m_dHeight = new double[15];

            this.m_nRemain = new int[20];
            this.m_dRemain = new double[20];
        }
    }

}
