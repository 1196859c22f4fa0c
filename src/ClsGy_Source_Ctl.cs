/*
 * Saves production-resource records in table Gy_Source from the public oModel, which the caller
 * fills before AddNew or ModifyByID. Besides code, name and hierarchy fields, each record carries
 * type, relation, centre, department, process, group and time-related values. Every write runs on
 * oCn in one transaction: the row is inserted or updated, and then the parent row named by
 * HParentID gets HEndflag=0. Any exception rolls everything back and rethrows. HavParentCode finds
 * another active row with a given code and stores its ID in oModel.HItemID.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using DBUtility;
using Model;
using SQLHelper;
using Pub_Class;

namespace DAL
{
    /// <summary>
    /// 生产资源设置
    /// </summary>
    public class ClsGy_Source_Ctl:DBUtility.ClsGy_Base_Ctl
    {
        #region 变量        
        private ClsCN oCn = new ClsCN(); //数据库操作
        public ClsGy_Source_Model oModel = new ClsGy_Source_Model();
        /// <summary>
        /// Code before the edit; it must be set before ModifyByID, which hands it to
        /// h_p_Gy_UpdateNumber. Null is sent as an empty code.
        /// </summary>
        public string HOldNumber; //旧代码
        #endregion

        public ClsGy_Source_Ctl()
        {
            this.MvarItemKey = "Gy_Source";
            this.MvarReportTitle = "生产资源设置";
            this.oModel = new ClsGy_Source_Model();
        }

        //转义SQL字符串中的单引号
        private static string SqlText(string sValue)
        {
            // Doubles single quotes for use inside quoted SQL literals (A'B becomes A''B); null
            // becomes an empty string.
            return sValue == null ? "" : sValue.Replace("'", "''");
        }

        #region 设置默认值 相关操作会调用的方法        
        public override bool AddNew()  //实现基类方法:保存
        {
            try
            {
                this.oCn.BeginTran();
                // Only the text fields (number, name, help code, short number, HType, remark) are
                // quoted and passed through SqlText. Every other model value is concatenated
                // unquoted, including the IDs, HOverTimes, HWorkTimes, HMaxWorkTimes, HMinAdd,
                // HClassCount and the group IDs, so each one must render as a SQL number. The
                // value order must follow the column list exactly; for example, HType is sixth in
                // both.
                this.oCn.RunProc("Insert into " + this.MvarItemKey + "  (HNumber,HName,HHelpCode,HShortNumber,HParentID,HType,HRelationID,HCenterID,HEquipFileID_K3,HDeptID,HLevel,HEndFlag,HStopflag,HRemark,HProcID,HOverTimes ,HWorkTimes,HMaxWorkTimes,HMinAdd,HClassCount,HGroupID,HGroupK3ID) Values('" + 
                    SqlText(this.oModel.HNumber) + "','" + SqlText(this.oModel.HName) + "','" + SqlText(this.oModel.HHelpCode) + "','" +
                    SqlText(this.oModel.HShortNumber) + "'," + this.oModel.HParentID.ToString() + ",'" + SqlText(this.oModel.HType) + "'," + 
                    this.oModel.HRelationID + "," + this.oModel.HCenterID + "," + this.oModel.HEquipFileID_K3 + "," + this.oModel.HDeptID + "," + 
                    this.oModel.HLevel.ToString() + "," + Convert.ToString((this.oModel.HEndFlag == true ? 1 : 0)) + "," + Convert.ToString((this.oModel.HStopflag == true ? 1 : 0)) + 
                    ",'" + SqlText(this.oModel.HRemark) + "'," + this.oModel.HProcID + "," + this.oModel.HOverTimes + "," + this.oModel.HWorkTimes + "," + this.oModel.HMaxWorkTimes + "," + this.oModel.HMinAdd + "," + this.oModel.HClassCount + "," + this.oModel.HGroupID.ToString() + ","
                    + this.oModel.HGroupK3ID.ToString() + ")",
                                                        ref ClsPub.sExeReturnInfo);
                // With HParentID 7, row 7 gets HEndflag 0 inside the same transaction, so a failed
                // insert leaves the parent unchanged.
                this.oCn.RunProc("Update " + this.MvarItemKey + " set HEndflag=0 where HItemID=" + this.oModel.HParentID, ref ClsPub.sExeReturnInfo); //修改上级代码的末级标志为非末级
                this.oCn.Commit();
                return true;
            }
            catch (Exception er)
            {
                this.oCn.RollBack();
                throw er;
            }
        }

        public override bool ModifyByID(Int64 sItemID)  //实现基类方法：修改
        {
            try
            {
                this.oCn.BeginTran();
                // Sets the same 22 columns that AddNew inserts, in a different order. The target
                // row comes from sItemID, not from oModel.HItemID. Booleans are written as 1 or 0.
                this.oCn.RunProc("Update " + this.MvarItemKey + " set  HNumber='" + SqlText(this.oModel.HNumber) + "',HName='" + SqlText(this.oModel.HName) +
                                "',HShortNumber='" + SqlText(this.oModel.HShortNumber) + "',HHelpCode='" + SqlText(this.oModel.HHelpCode) + "',HLevel=" + this.oModel.HLevel.ToString() +
                                ",HParentID=" + this.oModel.HParentID.ToString() + ",HProcID=" + this.oModel.HProcID.ToString() + ",HEquipFileID_K3=" + this.oModel.HEquipFileID_K3.ToString() + ",HRelationID=" + this.oModel.HRelationID.ToString() + ",HCenterID=" + this.oModel.HCenterID.ToString() + ",HType='" +
                                SqlText(this.oModel.HType) + "',HOverTimes=" + this.oModel.HOverTimes + ",HWorkTimes=" + this.oModel.HWorkTimes + ",HMaxWorkTimes=" + this.oModel.HMaxWorkTimes + ",HMinAdd=" + this.oModel.HMinAdd + ",HClassCount=" + this.oModel.HClassCount.ToString() + ",HGroupID=" + this.oModel.HGroupID.ToString() + ",HGroupK3ID=" + this.oModel.HGroupK3ID.ToString() +
                                ",HDeptID=" + this.oModel.HDeptID.ToString() + ",HEndflag=" + Convert.ToString(this.oModel.HEndFlag == true ? 1 : 0) +
                                ",HStopflag=" + Convert.ToString(this.oModel.HStopflag == true ? 1 : 0) +
                                ",HRemark= '" + SqlText(this.oModel.HRemark) + "' Where HItemID=" + sItemID, ref ClsPub.sExeReturnInfo);
                // Called after the row update; the new code and HOldNumber each get a dot
                // appended, so a change from A1 to A2 sends 'A2.' and 'A1.'.
                this.oCn.RunProc("exec h_p_Gy_UpdateNumber '" + this.MvarItemKey + "','" + SqlText(this.oModel.HNumber) + ".','" + SqlText(this.HOldNumber) + ".'", ref ClsPub.sExeReturnInfo);
                // Re-marks the current parent as non-leaf; if the edit moved the record to a new
                // parent, only the new parent is touched here.
                this.oCn.RunProc("Update " + this.MvarItemKey + " set HEndflag=0 where HItemID=" + this.oModel.HParentID, ref ClsPub.sExeReturnInfo); //修改上级代码的末级标志为非末级
                this.oCn.Commit();
                return true;
            }
            catch (Exception er)
            {
                this.oCn.RollBack();
                throw er;
            }
        }

        public override bool HavParentCode(string sCode, Int64 sItemID)  //实现基类方法，是否有父级代码
        {
            try
            {
                // Excludes the record being edited and any stopped rows, so only a different
                // active row with code sCode counts.
                DataSet oDataSet = this.oCn.RunProcReturn("Select * from " + this.MvarItemKey + " Where HStopflag=0 and HNumber='" + SqlText(sCode) + "' and HItemID<>" + sItemID, this.MvarItemKey, ref ClsPub.sExeReturnInfo);
                if (oDataSet.Tables[0].Rows.Count == 0)
                    return false;
                // Side effect: the found row's ID replaces oModel.HItemID, so callers that rely on
                // that field should read it after this call.
                this.oModel.HItemID = Convert.ToInt64(oDataSet.Tables[0].Rows[0]["HItemID"]);
                return true;
            }
            catch (Exception er)
            {
                throw er;
            }
        }
        #endregion

    }
}
