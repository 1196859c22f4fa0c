/*
 * Loads one service-type record from table Gy_SecType into omodel and supplies the list query for
 * the base view. The constructor sets MvarItemKey, which both lookups use as the table name. It
 * also sets SQLName, which lists HItemID, number and name of rows with HStopflag=0, ordered by
 * HItemID. GetInfoByID and GetInfoByNumber each run a select and return false when no row matches;
 * otherwise they pass the DataSet to GetInfo, which copies the first row into a fresh model.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Model;
using SQLHelper;
using Pub_Class;
using DBUtility;

namespace DAL
{
    /// <summary>
    /// 服务类型设置
    /// </summary>
    public class ClsGy_SecType_View:ClsGy_Base_View
    {        
        public ClsGy_SecType_Model omodel = new ClsGy_SecType_Model(); 
        private ClsCN oCn = new ClsCN();
        public ClsGy_SecType_View()
        {
            this.MvarReportTitle = "服务类型设置";
            this.MvarItemKey = "Gy_SecType";
            this.SQLName = "Select HItemID,HNumber 服务类型代码,HName 服务类型 from Gy_SecType where HStopflag=0 Order by HItemID ";
        }

        /// <summary>
        /// Only tells the garbage collector to skip finalization of this object; nothing else is
        /// done here.
        /// </summary>
        public void Dispose()
        {
            System.GC.SuppressFinalize(this);
        }

        public override bool GetInfoByID(Int64 sItemID)  //实现基类方法：根据ID获取信息
        {
            try
            {
                // The ID is embedded inside quotes, so the database compares the quoted value
                // against HItemID.
                DataSet oDataSet = this.oCn.RunProcReturn("Select * from " + this.MvarItemKey + " Where HItemID='" + sItemID + "'", this.MvarItemKey, ref ClsPub.sExeReturnInfo);
                if (oDataSet.Tables[0].Rows.Count == 0)
                    return false;
                return this.GetInfo(oDataSet);
            }
            catch (Exception er)
            {
                throw er;
            }
        }

        public override bool GetInfoByNumber(string sNumber)  //实现基类方法：根据代码获取信息
        {
            try
            {
                // A null code is searched as an empty string, and single quotes are doubled, so
                // O'K is sent as 'O''K'.
                DataSet oDataSet = this.oCn.RunProcReturn("Select * from " + this.MvarItemKey + " Where HNumber='" + (sNumber == null ? "" : sNumber.Replace("'", "''")) + "'", this.MvarItemKey, ref ClsPub.sExeReturnInfo);
                if (oDataSet.Tables[0].Rows.Count == 0)
                    return false;
                return this.GetInfo(oDataSet);
            }
            catch (Exception er)
            {
                throw er;
            }
        }

        public override bool GetInfo(DataSet Ds)  //取得DataSet的模型
        {
            try
            {
                // A new model is created first, so no field from a previously loaded record
                // survives into this one. Only the first row is read, and an empty table would
                // throw at Rows[0], which is why both lookups check the row count before calling.
                this.omodel = new ClsGy_SecType_Model();

                this.omodel.HItemID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HItemID"]);
                this.omodel.HNumber = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HNumber"]);
                this.omodel.HName = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HName"]);
                this.omodel.HShortNumber = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HShortNumber"]);
                this.omodel.HParentID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HParentID"]);
                this.omodel.HLevel = ClsPub.isLong(Ds.Tables[0].Rows[0]["HLevel"]);
                this.omodel.HEndFlag = ClsPub.isBool(Ds.Tables[0].Rows[0]["HEndFlag"]);
                this.omodel.HStopflag = ClsPub.isBool(Ds.Tables[0].Rows[0]["HStopflag"]);
                this.omodel.HRemark = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HRemark"]);
                this.omodel.HHelpCode = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HHelpCode"]);
                return true;
            }
            catch (Exception er)
            {
                throw er;
            }
        }
    }
}
