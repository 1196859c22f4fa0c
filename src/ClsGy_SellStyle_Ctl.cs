/*
 * Saves sales-method records in table Gy_SellStyle from the public oModel, which the caller fills
 * before calling AddNew or ModifyByID. Each write runs on oCn inside one transaction. The row is
 * inserted or updated, and then the row whose HItemID equals the model's HParentID gets
 * HEndflag=0, so the parent stops being marked as a leaf. Any failure rolls the whole transaction
 * back and rethrows. HavParentCode looks up another active row by code and leaves that row's ID in
 * oModel.HItemID.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Model;
using Pub_Class;
using SQLHelper;

namespace DAL
{
    /// <summary>
    /// 销售方式设置
    /// </summary>
    public class ClsGy_SellStyle_Ctl:DBUtility.ClsGy_Base_Ctl
    {
        #region 变量        
        private ClsCN oCn = new ClsCN(); //数据库操作
        public ClsGy_SellStyle_Model oModel = new ClsGy_SellStyle_Model();
        /// <summary>
        /// Code before the edit. ModifyByID passes it to h_p_Gy_UpdateNumber, so it must be set
        /// before that call; a null value is sent as an empty code.
        /// </summary>
        public string HOldNumber; //旧代码
        #endregion

        public ClsGy_SellStyle_Ctl()
        {
            this.MvarItemKey = "Gy_SellStyle";
            this.MvarReportTitle = "销售方式设置";
            this.oModel = new ClsGy_SellStyle_Model();
        }

        //转义SQL字符串中的单引号
        private static string SqlText(string sValue)
        {
            // Doubles each single quote so text can sit inside a quoted SQL literal (Tom's becomes
            // Tom''s); null yields an empty string.
            return sValue == null ? "" : sValue.Replace("'", "''");
        }

        #region 设置默认值 相关操作会调用的方法        
        public override bool AddNew()  //实现基类方法:保存
        {
            try
            {
                this.oCn.BeginTran();
                // Booleans are written as 1 or 0, and HParentID and HLevel go in unquoted as
                // numbers.
                this.oCn.RunProc("Insert into " + this.MvarItemKey + "  (HNumber,HName,HHelpCode,HShortNumber,HParentID,HLevel,HEndFlag,HStopflag,HRemark)  Values('" + 
                                SqlText(this.oModel.HNumber) + "','" + SqlText(this.oModel.HName) + "','" + SqlText(this.oModel.HHelpCode) + "','" + SqlText(this.oModel.HShortNumber) + "'," + 
                                this.oModel.HParentID.ToString() + "," + this.oModel.HLevel.ToString() + "," + Convert.ToString((this.oModel.HEndFlag == true ? 1 : 0)) + "," + Convert.ToString((this.oModel.HStopflag == true ? 1 : 0)) + 
                                                        ",'" + SqlText(this.oModel.HRemark) + "')", 
                                                        ref ClsPub.sExeReturnInfo);
                // With HParentID 5, row 5 gets HEndflag 0 in the same transaction as the insert,
                // so both changes commit or roll back together.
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
                // Runs after the row update with the new code and HOldNumber, each with a dot
                // appended, so a change from 01 to 02 sends '02.' and '01.'.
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
                // Excludes sItemID so a record never matches itself, and considers only rows with
                // HStopflag=0.
                DataSet oDataSet = this.oCn.RunProcReturn("Select * from " + this.MvarItemKey + " Where HStopflag=0 and HNumber='" + SqlText(sCode) + "' and HItemID<>" + sItemID, this.MvarItemKey, ref ClsPub.sExeReturnInfo);
                if (oDataSet.Tables[0].Rows.Count == 0)
                    return false;
                // Overwrites oModel.HItemID with the matched row's ID. ModifyByID takes its target
                // row from its parameter, so that method does not read this value.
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
