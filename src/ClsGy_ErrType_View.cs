/*
 * Loads one error-type record from the Gy_ErrType table into omodel, either by internal ID or by
 * number, and supplies the title, table key and list query that the inherited view base uses.
 * GetInfoByID and GetInfoByNumber each run a SELECT through oCn and return false when no row
 * matches. Otherwise they hand the DataSet to GetInfo, which copies the first row's columns into a
 * new model. Callers read the result from omodel after a true return.
 */
using System;
using Model;
using Pub_Class;
using DBUtility;
using SQLHelper;
using System.Data;

namespace DAL
{
    public class ClsGy_ErrType_View : ClsGy_Base_View
    {
        /// <summary>
        /// 自定义需要字段
        /// </summary>
        public Model.ClsGy_ErrType_Model omodel = new ClsGy_ErrType_Model();
        /// <summary>
        /// Connection helper shared by both lookup methods for the lifetime of the view.
        /// </summary>
        private ClsCN oCn = new ClsCN();

        /// <summary>
        /// 初始化
        /// </summary>
        public ClsGy_ErrType_View()
        {
            this.MvarReportTitle = "异常类型设置";
            this.MvarItemKey = "Gy_ErrType";
            // List query for the base view: only rows with HStopflag=0 are shown, ordered by
            // HItemID, with code and name aliased to display captions while HItemID keeps its own
            // name.
            this.SQLName = "Select HItemID,HNumber 异常类型代码,HName 异常类型 from Gy_ErrType where HStopflag=0 Order by HItemID ";
        }

        /// <summary>
        /// Dispose方法，取消终结
        /// </summary>
        public void Dispose()
        {
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 根据HItemID获取数据
        /// </summary>
        /// <param name="sItemID"></param>
        /// <returns></returns>
        public override bool GetInfoByID(Int64 sItemID)
        {
            try
            {
                DataSet DS = oCn.RunProcReturn("Select * from " + this.MvarItemKey + " Where HItemID='" + sItemID + "'", this.MvarItemKey,ref ClsPub.sExeReturnInfo);
                // An empty result returns false before GetInfo, which would otherwise fail on
                // Rows[0]; omodel then keeps whatever it held before.
                if (DS.Tables[0].Rows.Count == 0) return false;
                return GetInfo(DS);
            }
            catch (Exception Err)
            {
                throw Err;
            }
        }

        /// <summary>
        /// 根据HNumber获取数据
        /// </summary>
        /// <param name="sNumber"></param>
        /// <returns></returns>
        public override bool GetInfoByNumber(string sNumber)
        {
            try
            {
                // Doubling single quotes keeps the number inside its SQL literal, so a value such
                // as A'1 is sent as 'A''1'.
                string sSafeNumber = sNumber == null ? null : sNumber.Replace("'", "''");
                DataSet DS = oCn.RunProcReturn("Select * from " + this.MvarItemKey + " Where HNumber='" + sSafeNumber + "'", this.MvarItemKey, ref ClsPub.sExeReturnInfo);
                if (DS.Tables[0].Rows.Count == 0) return false;
                return GetInfo(DS);
            }
            catch (Exception Err)
            {
                throw Err;
            }
        }

        /// <summary>
        /// 获取内容
        /// </summary>
        /// <param name="DS"></param>
        /// <returns></returns>
        public override bool GetInfo(DataSet DS)
        {
            try
            {
                // A fresh model is assigned before any column is read, so if a later conversion
                // throws, omodel holds only the fields copied so far.
                this.omodel = new ClsGy_ErrType_Model();
                this.omodel.HItemID = Convert.ToInt64(DS.Tables[0].Rows[0]["HItemID"]);
                this.omodel.HNumber = DS.Tables[0].Rows[0]["HNumber"].ToString().Trim();
                this.omodel.HName = DS.Tables[0].Rows[0]["HName"].ToString().Trim();
                this.omodel.HHelpCode = DS.Tables[0].Rows[0]["HHelpCode"].ToString().Trim();
                this.omodel.HShortNumber = DS.Tables[0].Rows[0]["HShortNumber"].ToString().Trim();
                // Convert.ToInt64 and the bool casts throw on a DBNull column, whereas the
                // ToString calls turn DBNull into an empty string.
                this.omodel.HParentID = Convert.ToInt64(DS.Tables[0].Rows[0]["HParentID"]);
                this.omodel.HLevel = Convert.ToInt64(DS.Tables[0].Rows[0]["HLevel"]);
                this.omodel.HEndFlag = (bool)DS.Tables[0].Rows[0]["HEndFlag"];
                this.omodel.HStopflag = (bool)DS.Tables[0].Rows[0]["HStopflag"];
                this.omodel.HRemark = DS.Tables[0].Rows[0]["HRemark"].ToString().Trim(); 
                this.omodel.HBarCode = DS.Tables[0].Rows[0]["HBarCode"].ToString().Trim();

                return true;
            }
            catch (Exception Err)
            {
                throw Err;
            }
        }
    }
}
