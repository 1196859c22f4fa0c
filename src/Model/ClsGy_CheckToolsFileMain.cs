/*
 * Check-tool file record: bill-style header fields (number, type, status, check flow, audit names
 * and dates) together with the tool's identity, material, unit, supplier and location, and its
 * life and production figures.
 */
using System;

namespace Model
{
    /// <summary>
    /// 检具档案
    /// </summary>
    public class ClsGy_CheckToolsFileMain
    {
        public long HInterID, HYear, HPeriod, HCheckItemNowID, HCheckItemNextID, HCheckFlowID;
        public string HBillNo, HBillType, HBillSubType, HRemark;
        public DateTime HDate;
        public int HBillStatus;
        /// <summary>
        /// Audit dates here are strings, unlike HDate, HInComDate and HOutComDate, which are
        /// DateTime values.
        /// </summary>
        public string HMaker, HMakeDate, HUpDater, HUpDateDate, HBacker, HBackDate, HChecker, HCheckDate, HCloseMan, HCloseDate, HDeleteMan, HDeleteDate;
        public string HCheckToolsNumber, HCheckToolsNo, HName, HModel, HModel2, HBarCode, HSubjoin, HSubjoin2, HSubjoin3, HPICNo, HMaterNumber;
        public long HMaterID, HCheckToolsType, HUnitID, HSecUnitID, HDeptID, HSupID, HPrintQty, HWhID, HSPGroupID, HSPID;
        public float HSecUnitRate, HDesignLife, HUseLife, HLeaveLife;
        public double HProdQty, HProdWeight;
        public DateTime HInComDate, HOutComDate;
        public string HOutComNo, HBatchNo, HSupNumber, HCheckToolsStatus, HVersion;
    }
}
