/*
 * Working replacement for the native tool library JDToolDefine.dll, built by gcc as
 * libJDToolDefine.so beside the add-in (Mono loads it for JDToolDefine.dll). It keeps the tools
 * added since ReSet, in order, and SaveToolGroupFile writes them as plain text: one section a
 * tool, then its holder levels. The structs are laid out as in CJDToolListDll.cs.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct
{
    char m_sToolName[60];
    int m_nToolID;
    int m_nToolStatus;
    int m_nToolType;
    double m_dHolderDiam;
    double m_dTopDiam;
    double m_dBtmDiam;
    double m_dSideAng;
    double m_dCorRadi;
    double m_dLength;
    double m_dHeight;
    int m_nTeeth;
    double m_dPitch;
    double m_dSlotDiam;
    double m_dConeLen;
    double m_dShankTopDiam;
    double m_dShankBtmDiam;
    double m_dShankConeLen;
    double m_dShankHeight;
    double m_dBlindRadius;
    int m_nPitchRate;
    int m_nProbeHeadType;
    int m_nProbeShape;
    int m_nOutIDType;
    int m_nOutID;
    int m_nProbePosType;
    int m_nProbeHeadIndex;
    int m_nSelfProbeHeadIndex;
    double m_dDiamOffset;
    double m_dProbePos;
    double m_dCorRadi2;
    double m_dRadiusH;
    double m_dToolLength;
    double m_dShoulderLen;
    int m_nGroupID;
    int m_nCuttingDir;
    int m_nRemain[18];
    double m_dFluteLength;
    double m_dRemain[24];
} JDNC_TOOLEX;

typedef struct
{
    int m_nIDToolMaterial;
    char m_cToolMaterial[60];
    char m_cToolBrand[60];
    int m_nToolLghCptID;
    int m_nToolRdsCptID;
    int m_nProcessFlag;
    int m_nMotionCharater[2];
    int m_nAxisServoParam[2];
    int m_nReslutionModeFlag;
    int m_nAxisReslutionMode[12];
    int m_nMaxSpindle;
    double m_dMaxFeedRate;
    double m_dMaxStepInc;
    double m_dMaxDepthInc;
    int m_nMillStage;
    char m_sMillStage[60];
    int m_nToolMeasureType;
    int m_nToolPosType;
    int m_nToolGroupType;
    int m_nToolTeem;
    int m_nToolTip;
    int m_nSpindleDwellType;
    int m_nSpindleDwellTime;
    int m_nIntervalTime;
    int m_nToolMeasureProcess;
    int m_nGroupTnSt;
    int m_nGroupTnEd;
    int m_nToolLifeType;
    int m_nToolMeasure_Result_BMill;
    int m_nToolMeasure_Result_AMill;
    int m_nToolMeasure_Corner_Points;
    int m_nToolbrokenDetectType;
    int m_nRemain[4];
    double m_dFixLength;
    double m_dIntervalTol;
    double m_dTool_Length_Tol;
    double m_dTool_Length_WearTol;
    double m_dTool_Radius_Tol;
    double m_dTool_Radius_WearTol;
    double m_dPreWarnLife;
    double m_dToolLifeMax;
    double m_dToolMeasure_Corner_Tol;
    double m_dToolMeasure_Corner_Angle_S;
    double m_dToolMeasure_Corner_Angle_E;
    double m_dToolDetect_Interval;
    double m_dToolMeasure_XOffset;
    double m_dToolMeasure_YOffset;
    double m_dToolMeasure_ZOffset;
    double m_dRemain[5];
} JDNC_TOOLPROCPARAMEX;

#define HOLDER_LEVELS 20

typedef struct
{
    char m_sHolderName[120];
    int m_nHolderID;
    int m_nAttribute;
    int m_nHolderSeries;
    int m_nHolderType;
    int m_nLevelNum;
    double m_dTopDiam[HOLDER_LEVELS];
    double m_dBtmDiam[HOLDER_LEVELS];
    double m_dHeight[HOLDER_LEVELS];
    int m_nRemain[HOLDER_LEVELS];
    double m_dRemain[HOLDER_LEVELS];
} JDNC_HOLDER;

typedef struct
{
    JDNC_TOOLEX tool;
    JDNC_TOOLPROCPARAMEX procParam;
    JDNC_HOLDER holder;
} JD_TOOL_ENTRY;

static JD_TOOL_ENTRY *s_pTools = NULL;
static int s_nToolNum = 0;

int ReSet(void)
{
    free(s_pTools);
    s_pTools = NULL;
    s_nToolNum = 0;
    return 1;
}

int AddNewMillTool(const void *pToolPara, const void *pToolProcParam, const void *pHolderDef)
{
    JD_TOOL_ENTRY *pTools = realloc(s_pTools, (s_nToolNum + 1) * sizeof(JD_TOOL_ENTRY));
    if (pTools == NULL)
    {
        return 0;
    }
    s_pTools = pTools;
    memcpy(&s_pTools[s_nToolNum].tool, pToolPara, sizeof(JDNC_TOOLEX));
    memcpy(&s_pTools[s_nToolNum].procParam, pToolProcParam, sizeof(JDNC_TOOLPROCPARAMEX));
    memcpy(&s_pTools[s_nToolNum].holder, pHolderDef, sizeof(JDNC_HOLDER));
    s_nToolNum++;
    return 1;
}

int SaveToolGroupFile(const char *pFilePath)
{
    char *pPath = strdup(pFilePath);
    for (char *p = pPath; *p != '\0'; p++)
    {
        if (*p == '\\')
        {
            *p = '/';
        }
    }
    FILE *fp = fopen(pPath, "w");
    free(pPath);
    if (fp == NULL)
    {
        return 0;
    }
    for (int i = 0; i < s_nToolNum; i++)
    {
        const JDNC_TOOLEX *t = &s_pTools[i].tool;
        const JDNC_TOOLPROCPARAMEX *pp = &s_pTools[i].procParam;
        const JDNC_HOLDER *h = &s_pTools[i].holder;
        fprintf(fp, "[Tool%d]\n", i + 1);
        fprintf(fp, "Name=%.60s\nNumber=%d\nType=%d\nStatus=%d\n", t->m_sToolName, t->m_nOutID, t->m_nToolType, t->m_nToolStatus);
        fprintf(fp, "TopDiam=%.4f\nBtmDiam=%.4f\nCorRadi=%.4f\nSideAng=%.4f\n", t->m_dTopDiam, t->m_dBtmDiam, t->m_dCorRadi, t->m_dSideAng);
        fprintf(fp, "Height=%.4f\nFluteLength=%.4f\nLength=%.4f\nShoulderLen=%.4f\nToolLength=%.4f\n",
                t->m_dHeight, t->m_dFluteLength, t->m_dLength, t->m_dShoulderLen, t->m_dToolLength);
        fprintf(fp, "Teeth=%d\nPitch=%.4f\n", t->m_nTeeth, t->m_dPitch);
        fprintf(fp, "ShankTopDiam=%.4f\nShankBtmDiam=%.4f\nShankConeLen=%.4f\nShankHeight=%.4f\n",
                t->m_dShankTopDiam, t->m_dShankBtmDiam, t->m_dShankConeLen, t->m_dShankHeight);
        fprintf(fp, "LengthCompensation=%d\nRadiusCompensation=%d\nFixLength=%.4f\n",
                pp->m_nToolLghCptID, pp->m_nToolRdsCptID, pp->m_dFixLength);
        int nLevelNum = h->m_nLevelNum < HOLDER_LEVELS ? h->m_nLevelNum : HOLDER_LEVELS;
        fprintf(fp, "HolderLevels=%d\n", nLevelNum);
        for (int j = 0; j < nLevelNum; j++)
        {
            fprintf(fp, "Level%d=%.4f,%.4f,%.4f\n", j + 1, h->m_dBtmDiam[j], h->m_dTopDiam[j], h->m_dHeight[j]);
        }
    }
    fclose(fp);
    return 1;
}
