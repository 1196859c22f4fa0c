/*
 * Saves supplier-category records in table Gy_SupType from the public oModel, which the caller
 * fills before calling AddNew or ModifyByID. Both writes run in one transaction on oCn. The row is
 * inserted or updated, and then the row whose HItemID equals HParentID gets HEndflag=0, so the
 * parent is marked non-leaf. Any exception rolls back and rethrows. HavParentCode checks for
 * another active row with a given code and keeps its ID in oModel.HItemID.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using Model;
using SQLHelper;
using Pub_Class;

namespace DAL
{
    /// <summary>
    /// 供应商分类设置
    /// </summary>
    public class ClsGy_SupType_Ctl:DBUtility.ClsGy_Base_Ctl
    {
        #region 变量        
        private ClsCN oCn = new ClsCN(); //数据库操作
        public ClsGy_SupType_Model oModel = new ClsGy_SupType_Model();
        /// <summary>
        /// Code before the edit; it must be set before ModifyByID, which passes it to
        /// h_p_Gy_UpdateNumber. Null becomes an empty code.
        /// </summary>
        public string HOldNumber; //旧代码
        #endregion

        public ClsGy_SupType_Ctl()
        {
            this.MvarItemKey = "Gy_SupType";
            this.MvarReportTitle = "供应商分类设置";
            this.oModel = new ClsGy_SupType_Model();
        }

        //转义SQL字符串中的单引号
        private static string SqlText(string sValue)
        {
            // Doubles each single quote so text fits inside a quoted SQL literal (Lee's becomes
            // Lee''s); null gives an empty string.
            return sValue == null ? "" : sValue.Replace("'", "''");
        }

        #region 设置默认值 相关操作会调用的方法        
        public override bool AddNew()  //实现基类方法:保存
        {
            try
            {
                this.oCn.BeginTran();
                // HParentID and HLevel are written unquoted as numbers; HEndFlag and HStopflag
                // become 1 or 0.
                this.oCn.RunProc("Insert into " + this.MvarItemKey + "  (HNumber,HName,HHelpCode,HShortNumber,HParentID,HLevel,HEndFlag,HStopflag,HRemark)  Values('" + 
                                SqlText(this.oModel.HNumber) + "','" + SqlText(this.oModel.HName) + "','" + SqlText(this.oModel.HHelpCode) + "','" +
                                SqlText(this.oModel.HShortNumber) + "'," + this.oModel.HParentID.ToString() + "," + this.oModel.HLevel.ToString() + "," + 
                                Convert.ToString((this.oModel.HEndFlag==true?1:0)) + "," + Convert.ToString((this.oModel.HStopflag==true?1:0)) + 
                                ",'" + SqlText(this.oModel.HRemark) + "')", 
                                ref ClsPub.sExeReturnInfo);
                // With HParentID 3, row 3 gets HEndflag 0 in the same transaction as the insert.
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
                this.oCn.RunProc("Update " + this.MvarItemKey + " set  HNumber='" + SqlText(this.oModel.HNumber) + "',HName='" + SqlText(this.oModel.HName) + 
                                "',HShortNumber='" + SqlText(this.oModel.HShortNumber) + "',HHelpCode='" + SqlText(this.oModel.HHelpCode) + "',HLevel=" + this.oModel.HLevel.ToString() + 
                                ",HParentID=" + this.oModel.HParentID.ToString() + ",HEndflag=" + Convert.ToString(this.oModel.HEndFlag==true?1:0) + ",HStopflag=" + Convert.ToString(this.oModel.HStopflag==true?1:0) + 
                                ",HRemark= '" + SqlText(this.oModel.HRemark) + "' Where HItemID=" + sItemID, ref ClsPub.sExeReturnInfo);
                // Runs after the row update; both codes get a trailing dot, so a change from 10 to
                // 11 sends '11.' and '10.'.
                this.oCn.RunProc("exec h_p_Gy_UpdateNumber '" + this.MvarItemKey + "','" + SqlText(this.oModel.HNumber) + ".','" + SqlText(this.HOldNumber) + ".'",ref ClsPub.sExeReturnInfo);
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
                // Skips the record itself (sItemID) and stopped rows, so only another active row
                // with that code matches.
                DataSet oDataSet = this.oCn.RunProcReturn("Select * from " + this.MvarItemKey + " Where HStopflag=0 and HNumber='" + SqlText(sCode) + "' and HItemID<>" + sItemID, this.MvarItemKey, ref ClsPub.sExeReturnInfo);
                if (oDataSet.Tables[0].Rows.Count == 0)
                    return false;
                // Replaces oModel.HItemID with the matched row's ID; ModifyByID takes its row from
                // its parameter, so that method does not read this value.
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
