/*
 * Reads and checks rows of the KF_PonderationBillMain_Temp barcode table, and the views and stored
 * procedures around it, mostly for one bill given by HInterID and HBillType. Each method builds
 * SQL text by concatenation, escapes string values with SqlText, runs it through the shared oCn
 * helper, and returns the DataSet, or null when its first table has no rows. The quantity checks
 * compare the stock figures from two inventory procedures with a requested quantity and hand back
 * the allowed quantity through a ref argument. GetInfoByID and GetInfoByNumber pass their result
 * to GetInfo, which fills omodel, so read omodel only after one of them returns true. Every
 * exception is rethrown to the caller.
 */
using System;
using System.Data;
using SQLHelper;
using Pub_Class;
using Model;
using System.Windows.Forms;

namespace DAL
{
    /// <summary>
    /// Overrides GetInfoByID, GetInfoByNumber and GetInfo of DBUtility.ClsGy_Base_View, and the
    /// constructor sets the table key those overrides query.
    /// </summary>
    public class ClsKF_PonderationBillMain_Temp_View : DBUtility.ClsGy_Base_View
    {
        /// <summary>
        /// Holds the row last loaded by GetInfo, and GetInfo replaces it on every call, so until
        /// then it is an empty default instance.
        /// </summary>
        public ClsKF_PonderationBillMain_Temp omodel = new ClsKF_PonderationBillMain_Temp();
        /// <summary>
        /// One connection helper shared by every method except CheckICInventory_FIFO_Tmp, which
        /// creates and closes its own.
        /// </summary>
        ClsCN oCn = new ClsCN();

        public ClsKF_PonderationBillMain_Temp_View()
		{
			MvarReportTitle = "出入库条码临时表";
			// GetInfoByID and GetInfoByNumber use MvarItemKey as the table name in their SQL, so
			// it must stay the real table name.
			MvarItemKey="KF_PonderationBillMain_Temp";
            // An ordered list of HItemID keys from the temp table.
            SQLName = "Select HItemID from KF_PonderationBillMain_Temp Order by HItemID ";
		}
       /// <summary>
       /// 释放内存
       /// </summary>
        public void Dispose()
        {
            // Only suppresses finalization, and oCn is left as it is.
            GC.SuppressFinalize(this);
        }

        // 转义SQL字符串常量中的单引号
        private static string SqlText(string sValue)
        {
            // Doubles each single quote so the value stays inside a '...' literal, for example
            // O'Brien becomes O''Brien; null stays null, and concatenating null adds no text, so a
            // null bill type is sent as ''.
            return sValue == null ? null : sValue.Replace("'", "''");
        }

        #region 自定义
        //GetInfoByID_View    根据HInterID得到相关参数
        public DataSet GetInfoByID_View(long HInterID, string sBillType, string sWhere)
        {
           
            try
            {
                // sWhere is appended as raw SQL after a space, so it must be empty or begin with a
                // connector such as "and HMaterID=5".
                DataSet DsRelst = oCn.RunProcReturn("Select * from h_v_KF_PonderationBillMain_Temp Where HInterID=" + HInterID.ToString() + " and HBillType='" + SqlText(sBillType) + "' " + sWhere, "h_v_KF_PonderationBillMain_Temp", ref ClsPub.sExeReturnInfo);
                // Callers test for null rather than for an empty table, because zero rows is
                // turned into null here.
                if (DsRelst.Tables[0].Rows.Count == 0) { return null; }
                return DsRelst;
            }
            catch (Exception Err)
            {
                // The exception goes straight back to the caller, and nothing is logged or reset.
                throw Err;
            }
        }

        //GetInfoByID_PROD    根据HInterID,HBillType得到相关参数
        public DataSet GetInfoByID_PROD(long HInterID, string sBillType, string sWhere)
        {

            try
            {
                // Unlike the view queries, sWhere is escaped here and passed as a quoted procedure
                // argument, so "and HMaterID=5" arrives as the string 'and HMaterID=5' and the
                // procedure decides how to use it.
                DataSet DsRelst = oCn.RunProcReturn("exec h_p_KF_PonderationBillMain_TempList " + HInterID.ToString()
                    + ",'" + SqlText(sBillType) + "','" + SqlText(sWhere) + "'", "h_p_KF_PonderationBillMain_TempList", ref ClsPub.sExeReturnInfo);

                if (DsRelst.Tables[0].Rows.Count == 0)
                    return null;
                else
                    return DsRelst;
            }
            catch (Exception Err)
            {
                throw Err;
            }
        }
        //GetInfoByIDDetails_View    根据BillType得到相关参数
        public DataSet GetInfoByIDDetails_View(long HInterID, string sBillType, string sWhere)
        {
            // 出库显示限制置前20行
            try
            {
                // HQty<>0 drops zeroed rows, and top 20 with order by HMakeDate desc keeps only
                // the 20 most recently made rows.
                DataSet DsRelst = oCn.RunProcReturn("Select top 20 * from h_v_KF_PonderationBillMainDetails_Temp Where HQty<>0 And HInterID=" + HInterID.ToString() + " and HBillType='" + SqlText(sBillType) + "' " + sWhere + " order by HMakeDate desc ", "h_v_KF_PonderationBillMain_Temp", ref ClsPub.sExeReturnInfo);
                if (DsRelst.Tables[0].Rows.Count == 0) { return null; }
                return DsRelst;
            }
            catch (Exception Err)
            {
                throw Err;
            }
        }
        //CheckQtyByBarCode   判断数量
        public bool CheckQtyByBarCode(long InterID, string sBillType, string sBarCode,ref long HWHID,ref long HSPID, double sQty, ref double sRelQty)
        {
            try
            {
                // The procedure gets the caller's current HWHID and HSPID and returns a row with
                // HKFQty, HWhID and HSPID, or no row when nothing is found.
                DataSet DsRelst = oCn.RunProcReturn("exec h_p_KF_ICInventory_WMS_GetWHAndSP " + InterID + ",'" + SqlText(sBillType) + "','" + SqlText(sBarCode) + "'," + HWHID.ToString()+","+HSPID.ToString(), "h_p_KF_ICInventory_WMS_GetWHAndSP", ref ClsPub.sExeReturnInfo);

                if (DsRelst.Tables[0].Rows.Count == 0)
                {
                    // With no stock row the check fails with an allowed quantity of 0, and the ref
                    // IDs keep the caller's values.
                    sRelQty = 0;
                    return false;
                }
                double dDsQty = 0, dDsRelstIFQty = 0;
                // dDsQty is the first stock figure, read from the HKFQty column of the first row
                // only.
                dDsQty = ClsPub.isDoule(DsRelst.Tables[0].Rows[0]["HKFQty"]);

                //库仓库库存跟着传过来的仓库变动，是系统推荐的仓库
                HWHID = ClsPub.isLong(DsRelst.Tables[0].Rows[0]["HWhID"]);
                // Both ref IDs now hold the warehouse and place the procedure returned, and the
                // caller keeps them even when the method later returns false.
                HSPID = ClsPub.isLong(DsRelst.Tables[0].Rows[0]["HSPID"]);
                // The second procedure runs with the IDs just returned, not the ones passed in, so
                // the order of these two calls matters.
                DataSet DsRelstIF = oCn.RunProcReturn("exec h_p_IF_ICInventory_WMS_GetWHAndSP " + InterID + ",'" + SqlText(sBillType) + "','" + SqlText(sBarCode) + "'," + HWHID.ToString() + "," + HSPID.ToString(), "h_p_IF_ICInventory_WMS_GetWHAndSP", ref ClsPub.sExeReturnInfo);

                //解决变化条码的时候，如果库存不足不提示的问题
                if (DsRelstIF.Tables[0].Rows.Count == 0)
                {
                    sRelQty = 0;
                    return false;
                }
                dDsRelstIFQty = ClsPub.isDoule(DsRelstIF.Tables[0].Rows[0]["HKFQty"]);

                // sQty must fit both figures to pass. For sQty 1000: 800 and 1200 gives false with
                // 800; 1200 and 900 gives false with 900; 500 and 700 takes this first branch and
                // gives 700; 1000 and 1000 gives true with 1000.
                if (sQty > dDsQty && sQty > dDsRelstIFQty)
                {
                    sRelQty = dDsRelstIFQty;
                    return false;
                }
                else if (sQty > dDsQty && sQty <= dDsRelstIFQty)
                {
                    sRelQty = dDsQty;
                    return false;
                }
                    //条形码的数量为：1000，但是仓库的数量为800，超过不了提示
                else if (sQty <= dDsQty && sQty > dDsRelstIFQty)
                {
                    sRelQty = dDsRelstIFQty;
                    return false;
                }
                else
                {
                    // Only when both figures cover the request is sRelQty set to the requested
                    // quantity itself.
                    sRelQty = sQty;
                    return true;
                }
            }
            catch (Exception Err)
            {
                // sRelQty is zeroed before the rethrow, so a caller that catches the exception
                // does not keep a stale allowed quantity.
                sRelQty = 0;
                throw Err;
            }
        }
        //GetBarCodeByID_View  获得当前单据下的条码
        public DataSet GetBarCodeByID_View(long HInterID, string sBillType, long HMaterID, long  HAuxPropID, string HMTONo, long HWhID, long HSPID, long  HSCWhID, long HSCSPID, string HBatchNo,long HSourceInterID,long HSourceEntryID,string sWhere)
        {
            try
            {
                //主要是对于只有外箱和内箱的条码，生成内箱的时候，需要把相同的（批号、工单）的放在一起生成一个内箱，而内箱和外箱都有HBarCode, HBarCode1
                //而HBarCode1 主要是为了返工的时候，恢复原来的条码排列，因此合并内、外箱的时候要排除
                DataSet DsRelst = oCn.RunProcReturn("Select HMTONo,HBatchNo,HBarCode,HWHID,HStockPlaceID,HSCWHID,HOutStockPlaceID,sum(HQty) HQty from KF_PonderationBillMain_Temp Where HQty<>0 and HInterID=" + HInterID.ToString() + " and HBillType='" + SqlText(sBillType) + "' and HMaterID=" + HMaterID + " and HAuxPropID=" + HAuxPropID + " and HMTONo='" + SqlText(HMTONo) + "' and (HBatchNo='" + SqlText(HBatchNo) + "' or '" + SqlText(HBatchNo) + "' ='') and HSourceInterID=" + HSourceInterID + " and HSourceEntryID=" + HSourceEntryID + sWhere + " Group by HBatchNo,HMTONo,HBarCode,HWHID,HStockPlaceID,HSCWHID,HOutStockPlaceID", "KF_PonderationBillMain_Temp", ref ClsPub.sExeReturnInfo);

                // No matching nonzero row returns null instead of an empty set.
                if (DsRelst.Tables[0].Rows.Count == 0) { return null; }
                return DsRelst;
            }
            catch (Exception Err)
            {
                throw Err;
            }
        }

        //CheckQtyByBarCodeBill   判断数量
        public bool CheckQtyByBarCodeBill(long InterID, string sBillType, string sBatchNo, string sBarCode, ref double sRelQty)
        {
            // sRelQty is both input and output: its current value goes to the procedure as the
            // quantity to check.
            try
            {
                //出库组箱时，处理实际扫入的批号与单据批次号不一致的问题

                DataSet DsRelst = oCn.RunProcReturn("exec h_p_Kf_CheckBarCodeQty " + InterID + ",'" + SqlText(sBillType) + "','" + SqlText(sBatchNo) + "','" + SqlText(sBarCode) + "'," + sRelQty.ToString(), "h_p_Kf_CheckBarCodeQty", ref ClsPub.sExeReturnInfo);
                    

                // Here no rows means the check passed; the method returns true and leaves sRelQty
                // as it was.
                if (DsRelst.Tables[0].Rows.Count == 0)
                {
                    return true;
                }
                // Any returned row means a mismatch, and sRelQty is replaced by that row's
                // HQtyMust.
                sRelQty = ClsPub.isDoule(DsRelst.Tables[0].Rows[0]["HQtyMust"]);
                return false;
            }
            catch (Exception Err)
            {
                // sRelQty is zeroed before the rethrow, so a caller that catches the exception
                // does not keep the quantity it sent.
                sRelQty = 0;
                throw Err;
            }
        }


        //CheckQtyByBarCode   判断数量
        public bool CheckQtyByBarCode(string sBarCode,long HWHID,long HSPID, long HAuxPropID, string sBatchNo,string HMTONo, double sQty, ref double sRelQty)
        {
            try
            {
                // Both inventory procedures run before either result is tested, and unlike the
                // first overload the warehouse and place IDs are inputs only and are not changed.
                DataSet DsRelst = oCn.RunProcReturn("exec h_p_KF_ICInventory_WMS '" + SqlText(sBarCode) + "'," + HWHID.ToString() + "," + HSPID.ToString() + "," + HAuxPropID.ToString() + ",'" + SqlText(sBatchNo) + "','" + SqlText(HMTONo) + "'", "h_p_KF_ICInventory_WMS", ref ClsPub.sExeReturnInfo);
                DataSet DsRelstIF = oCn.RunProcReturn("exec h_p_IF_ICInventory '" + SqlText(sBarCode) + "'," + HWHID.ToString() + "," + HSPID.ToString(), "h_p_IF_ICInventory", ref ClsPub.sExeReturnInfo);

                // A missing row from either procedure fails the check with 0, and neither quantity
                // is compared.
                if (DsRelst.Tables[0].Rows.Count == 0 || DsRelstIF.Tables[0].Rows.Count == 0)
                {
                    sRelQty = 0;
                    return false;
                }
                double dDsQty = 0, dDsRelstIFQty = 0;
                dDsQty = ClsPub.isDoule(DsRelst.Tables[0].Rows[0]["HQty"]);
                dDsRelstIFQty = ClsPub.isDoule(DsRelstIF.Tables[0].Rows[0]["HQty"]);
                // Same decision as the first overload, but on the HQty column of each result; for
                // example sQty 50 with 60 and 40 returns false with 40.
                if (sQty > dDsQty && sQty > dDsRelstIFQty)
                {
                    sRelQty = dDsRelstIFQty;
                    return false;
                }
                else if (sQty > dDsQty && sQty <= dDsRelstIFQty)
                {
                    sRelQty = dDsQty;
                    return false;
                }
                else if (sQty <= dDsQty && sQty > dDsRelstIFQty)
                {
                    sRelQty = dDsRelstIFQty;
                    return false;
                }
                else
                {
                    // Passes only when both HQty figures are at least sQty.
                    sRelQty = sQty;
                    return true;
                }
            }
            catch (Exception Err)
            {
                sRelQty = 0;
                throw Err;
            }
        }

        //CheakBarCodeAndCP   判断一批条码号是否属于一个料品
        public bool CheakBarCodeAndCP(long HCusID, string sCPStr, string sBarCode, ref string sReturn)
        {
            try
            {
                // sCPStr and sBarCode are escaped and sent with the customer ID; the procedure's
                // answer comes back in columns HBack and HBackRemark.
                DataSet DsRelst = oCn.RunProcReturn("exec h_p_CheakBarCodeAndCP " + HCusID.ToString() + ",'" + SqlText(sCPStr) + "','" + SqlText(sBarCode) + "'", "h_p_CheakBarCodeAndCP", ref ClsPub.sExeReturnInfo);
                // A null or empty result counts as a failed check and sets a fixed failure
                // message.
                if (DsRelst == null || DsRelst.Tables[0].Rows.Count == 0) { sReturn = "验证失败！"; return false; }
                double dBack = ClsPub.isDoule(DsRelst.Tables[0].Rows[0]["HBack"]);
                string sBackRemark = ClsPub.isStrNull(DsRelst.Tables[0].Rows[0]["HBackRemark"]);
                // HBack of 0 means the barcodes passed; any other value fails and sReturn becomes
                // the procedure's HBackRemark text.
                if (dBack == 0) { sReturn = "验证通过！"; return true; }
                sReturn = sBackRemark;
                return false;
            }
            catch (Exception Err)
            {
                // sReturn takes the exception message before the rethrow, so a caller that catches
                // it can still show the text.
                sReturn = Err.Message;
                throw Err;
            }
        }

        /// <summary>
        /// Returns true when the procedure returns any row for the bill and barcode, and the row's
        /// content is never read.
        /// </summary>
        public bool CheckQtyByBarCode_WHAndSP(long HInterID, string sBarCode)
        {
            try
            {
                DataSet DsRelst = oCn.RunProcReturn("exec h_p_KF_ICInventory_WMS_GetWHAndSPAndBC " + HInterID + ",'" + SqlText(sBarCode) + "'", "h_p_KF_ICInventory_WMS_GetWHAndSPAndBC", ref ClsPub.sExeReturnInfo);


                if (DsRelst.Tables[0].Rows.Count == 0)
                {
                    return false;
                }

                return true;
            }
            catch (Exception Err)
            {
                throw Err;
            }
        }


        //GetInfoByID 根据 ID 得到 相关数据
        public override bool GetInfoByID(long sItemID)
        {
            try
            {
                // The ID is written inside quotes, so the database compares HItemID with the text
                // of the number, for example '42'.
                DataSet Ds = oCn.RunProcReturn("Select * from " + MvarItemKey + " Where HItemID='" + sItemID + "'", MvarItemKey, ref ClsPub.sExeReturnInfo);
                if (Ds.Tables[0].Rows.Count == 0) return false;
                // GetInfo reads only the first row, so one row is expected per HItemID.
                return GetInfo(Ds);
            }
            catch (Exception Err)
            {
                throw Err;
            }
        }

        //GetInfoByID_View_Check    根据HInterID得到相关参数
        public DataSet GetInfoByID_View_Check(long HInterID, string sBillType, string sWhere)
        {
           
            try
            {
                // Same filter and sWhere rule as GetInfoByID_View, but on the warehouse and place
                // view.
                DataSet DsRelst = oCn.RunProcReturn("Select * from h_v_KF_PonderationBillMain_Temp_Wh_SP Where HInterID=" + HInterID.ToString() + " and HBillType='" + SqlText(sBillType) + "' " + sWhere, "h_v_KF_PonderationBillMain_Temp_Wh_SP", ref ClsPub.sExeReturnInfo);
                if (DsRelst.Tables[0].Rows.Count == 0) { return null; }
                return DsRelst;
            }
            catch (Exception Err)
            {
                throw Err;
            }
        }
        public DataSet GetInfoByID_View_CheckStcok(long HInterID, string sBillType, string sWhere)
        {

            try
            {
                // The procedure gets only HInterID and the escaped bill type.
                DataSet DsRelst = oCn.RunProcReturn("exec h_p_KF_PonderationBillMain_Temp_CheckStock " + HInterID.ToString() + ",'" + SqlText(sBillType) + "'", "h_p_KF_PonderationBillMain_Temp_CheckStock", ref ClsPub.sExeReturnInfo);
                if (DsRelst.Tables[0].Rows.Count == 0) { return null; }
                return DsRelst;
            }
            catch (Exception Err)
            {
                throw Err;
            }
        }

        //GetInfoByID_View_FIFO    根据HInterID得到相关参数
        public DataSet GetInfoByID_View_FIFO(long HInterID, string sBillType, string sWhere)
        {
           
            try
            {
                // Same filter pattern on the FIFO temp view, and null is returned when no row
                // matches.
                DataSet DsRelst = oCn.RunProcReturn("select * from  h_v_Kf_ICInventory_FIFO_Tmp Where HInterID=" + HInterID.ToString() + " and HBillType='" + SqlText(sBillType) + "' " + sWhere, "h_v_Kf_ICInventory_FIFO_Tmp", ref ClsPub.sExeReturnInfo);
                if (DsRelst.Tables[0].Rows.Count == 0) { return null; }
                return DsRelst;
            }
            catch (Exception Err)
            {
                throw Err;
            }
        }

        //GetInfoByID_View_FIFO    根据HInterID得到相关参数
        public DataSet GetInfoByID_View_FIFO(long HInterID, string sBillType,long HMaterID, string sWhere)
        {
           
            try
            {
                //按料品返回总账表数据
                DataSet DsRelst = oCn.RunProcReturn("select * from  h_v_Kf_ICInventory_FIFO_Tmp_New Where HInterID=" + HInterID.ToString() + " and HBillType='" + SqlText(sBillType) + "'  and HMaterID=" + HMaterID.ToString() + sWhere, "h_v_Kf_ICInventory_FIFO_Tmp_New", ref ClsPub.sExeReturnInfo);
                if (DsRelst.Tables[0].Rows.Count == 0) { return null; }
                return DsRelst;
            }
            catch (Exception Err)
            {
                throw Err;
            }
        }

        //GetBarCodeByID_View  获得当前单据下的条码
        public DataSet GetBarCodeByID_View(long HInterID, string sBillType, long HMaterID, string sWhere)
        {
            try
            {
                //主要是对于只有外箱和内箱的条码，生成内箱的时候，需要把相同的（批号、工单）的放在一起生成一个内箱，而内箱和外箱都有HBarCode, HBarCode1
                //而HBarCode1 主要是为了返工的时候，恢复原来的条码排列，因此合并内、外箱的时候要排除
                DataSet DsRelst = oCn.RunProcReturn("Select * from KF_PonderationBillMain_Temp Where HQty<>0 and HInterID=" + HInterID.ToString() + " and HBillType='" + SqlText(sBillType) + "' and HMaterID=" + HMaterID + sWhere, "KF_PonderationBillMain_Temp", ref ClsPub.sExeReturnInfo);

                if (DsRelst.Tables[0].Rows.Count == 0) { return null; }
                return DsRelst;
            }
            catch (Exception Err)
            {
                throw Err;
            }
        }

        //GetInfoByNumber    根据BarCode得到相关参数
        public override bool GetInfoByNumber(string sNumber)
        {
            try
            {
                // Matches on HBarCode; if several rows share a barcode, GetInfo takes whichever
                // row comes first.
                DataSet Ds = oCn.RunProcReturn("Select * from " + MvarItemKey + " Where HBarCode='" + SqlText(sNumber) + "'", MvarItemKey, ref ClsPub.sExeReturnInfo);
                if (Ds.Tables[0].Rows.Count == 0) return false;
                return GetInfo(Ds);
            }
            catch (Exception Err)
            {
                throw Err;
            }
        }

        //GetInfo    传入一个DataSet并转换到Class
        public override bool GetInfo(DataSet Ds)
        {
            try
            {
                // A fresh model is made each time, so a reference to the old omodel held elsewhere
                // keeps its old values.
                omodel = new ClsKF_PonderationBillMain_Temp();
                // Every column read below must exist in the first table, because indexing a
                // DataRow by a missing column name throws, and the catch rethrows it.
                omodel.HItemID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HItemID"]);
                omodel.HInterID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HInterID"]);
                omodel.HBarCode = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HBarCode"]);
                omodel.HMaterID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HMaterID"]);
                omodel.HProcID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HProcID"]);
                omodel.HWhID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HWhID"]);
                omodel.HSCWHID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HSCWHID"]);
                omodel.HStockPlaceID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HStockPlaceID"]);
                omodel.HOutStockPlaceID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HOutStockPlaceID"]);
                omodel.HGroupID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HGroupID"]);
                omodel.HQty = ClsPub.isDoule(Ds.Tables[0].Rows[0]["HQty"]);
                omodel.HPieceQty = ClsPub.isDoule(Ds.Tables[0].Rows[0]["HPieceQty"]);
                omodel.HAddr = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HAddr"]);
                omodel.HSourceBillType = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HSourceBillType"]);
                omodel.HSourceInterID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HSourceInterID"]);
                omodel.HSourceEntryID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HSourceEntryID"]);
                // Returns true once all sixteen fields are copied from row 0, and other rows are
                // ignored.
                return true;
            }
            catch (Exception Err)
            {
                throw Err;
            }
        }

        public DataSet GetCusAndBarCodeByID_View(long HInterID, string sWhere)
        {
            try
            {
                // Filters only by HInterID, and sWhere follows that number with no space, so it
                // must begin with a space.
                DataSet DsRelst = oCn.RunProcReturn("Select * from h_v_K3_GetCusAndBarCodeList Where HInterID=" + HInterID.ToString() + sWhere, "h_v_K3_GetCusAndBarCodeList", ref ClsPub.sExeReturnInfo);
                if (DsRelst.Tables[0].Rows.Count == 0) { return null; }
                return DsRelst;
            }
            catch (Exception Err)
            {
                throw Err;
            }
        }


        // 出入库 新加
        public DataSet GetInfoByID_View_Sub(long HInterID, string sBillType, string sWhere)
        {
           
            try
            {
                // Only HInterID and the escaped bill type reach the procedure.
                DataSet DsRelst = oCn.RunProcReturn("exec h_p_KF_PonderationBillMain_Temp_Sub " + HInterID.ToString() + " ,'" + SqlText(sBillType) + "' ", "h_p_KF_PonderationBillMain_Temp_Sub", ref ClsPub.sExeReturnInfo);

                if (DsRelst.Tables[0].Rows.Count == 0) { return null; }
                return DsRelst;
            }
            catch (Exception Err)
            {
                throw Err;
            }
        }

        public DataSet GetInfoByID_View_Sub_FIFO(long HInterID, string sBillType, string sWhere)
        {
           
            try
            {
                // Same arguments as GetInfoByID_View_Sub, sent to the FIFO procedure.
                DataSet DsRelst = oCn.RunProcReturn("exec h_p_KF_PonderationBillMain_Temp_FIFO " + HInterID.ToString() + " ,'" + SqlText(sBillType) + "' ", "h_p_KF_PonderationBillMain_Temp_FIFO", ref ClsPub.sExeReturnInfo);
                if (DsRelst.Tables[0].Rows.Count == 0) { return null; }
                return DsRelst;
            }
            catch (Exception Err)
            {
                throw Err;
            }
        }

        public DataSet GetInfoByID_View_Sub_FIFO_Bill(string sBillNo, string sBillType, string sWhere)
        {

            try
            {
                // Looks up by bill number instead of HInterID, and both values are escaped and
                // quoted.
                DataSet DsRelst = oCn.RunProcReturn("exec h_p_KF_PonderationBillMain_Temp_FIFO_Bill '" + SqlText(sBillNo)
                    + "' ,'" + SqlText(sBillType) + "' ", "h_p_KF_PonderationBillMain_Temp_FIFO_Bill", ref ClsPub.sExeReturnInfo);
                if (DsRelst.Tables[0].Rows.Count == 0)
                    return null;
                return DsRelst;
            }
            catch (Exception Err)
            {
                throw Err;
            }
        }

        public DataSet GetInfoByID_View_Sum(long HInterID, string sBillType, string sWhere)
        {
           
            try
            {
                // Reads the summed view with the same HInterID, bill type and sWhere rule as
                // GetInfoByID_View.
                DataSet DsRelst = oCn.RunProcReturn("Select * from h_v_KF_PonderationBillMain_Temp_Sum Where HInterID=" + HInterID.ToString() + " and HBillType='" + SqlText(sBillType) + "' " + sWhere, "h_v_KF_PonderationBillMain_Temp_Sum", ref ClsPub.sExeReturnInfo);

                if (DsRelst.Tables[0].Rows.Count == 0) { return null; }
                return DsRelst;
            }
            catch (Exception Err)
            {
                throw Err;
            }
        }

        /// <summary>
        /// Overload without HInterID: it filters the offline view only by bill type, plus sWhere
        /// appended after a space.
        /// </summary>
        public DataSet GetInfoByID_View(string sBillType, string sWhere)
        {

            try
            {
                DataSet DsRelst = oCn.RunProcReturn("Select * from h_v_KF_PonderationBillMain_Temp_OffLine Where  HBillType='" + SqlText(sBillType) + "' " + sWhere, "h_v_KF_PonderationBillMain_Temp_OffLine", ref ClsPub.sExeReturnInfo);
                if (DsRelst.Tables[0].Rows.Count == 0) { return null; }
                return DsRelst;
            }
            catch (Exception Err)
            {
                throw Err;
            }
        }
        //根据条件取出basequery表的数据
        public DataSet GetKf_PonderationBillMain_TempList(string sBillType, string sWhere)
        {
            try
            {
                // sWhere goes in as an escaped string argument, like GetInfoByID_PROD, not as SQL
                // text.
                DataSet DsRelst = oCn.RunProcReturn("exec  h_p_KF_GetPonderationBillMain_TempList '" + SqlText(sBillType) + "','" + SqlText(sWhere) + "'", "h_p_KF_GetPonderationBillMain_TempList", ref ClsPub.sExeReturnInfo);
                if (DsRelst.Tables[0].Rows.Count == 0) { return null; }
                return DsRelst;
            }
            catch (Exception Err)
            {
                throw Err;
            }
        }
        //出库串换箱
        public DataSet GetKf_PonderationBillMain_TempList_ChangeBox(string sBillType, string sWhere)
        {
            try
            {
                // Same call shape as GetKf_PonderationBillMain_TempList, sent to the change-box
                // procedure.
                DataSet DsRelst = oCn.RunProcReturn("exec  h_p_KF_GetPonderationBillMain_TempList_ChangeBox '" + SqlText(sBillType) + "','" + SqlText(sWhere) + "'", "h_p_KF_GetPonderationBillMain_TempList_ChangeBox", ref ClsPub.sExeReturnInfo);
                if (DsRelst.Tables[0].Rows.Count == 0) { return null; }
                return DsRelst;
            }
            catch (Exception Err)
            {
                throw Err;
            }
        }

        //按货号输入料品代码 出现 料品代码 条码列表
        public DataSet GetMaterByBarCode_View(string sWhere)
        {
            try
            {
                // The only argument is sWhere, escaped and quoted, and its meaning is left to the
                // procedure.
                DataSet DsRelst = oCn.RunProcReturn(" exec h_p_KF_ICInventory_BarCodeMater_Main '" + SqlText(sWhere) + "'", "h_p_KF_ICInventory_BarCodeMater_Main", ref ClsPub.sExeReturnInfo);
                if (DsRelst.Tables[0].Rows.Count == 0) { return null; }
                return DsRelst;
            }
            catch (Exception Err)
            {
                throw Err;
            }
        }
        //按货号输入料品代码 出现 仓库 仓位 批次 数量列表
        public DataSet GetICInventoryByBarCode_View(string sWhere)
        {
            try
            {
                // Same single escaped argument, sent to the procedure for the matching detail
                // list.
                DataSet DsRelst = oCn.RunProcReturn(" exec h_p_KF_ICInventory_BarCodeMater_Sub '" + SqlText(sWhere) + "'", "h_p_KF_ICInventory_BarCodeMater_Sub", ref ClsPub.sExeReturnInfo);
                if (DsRelst.Tables[0].Rows.Count == 0) { return null; }
                return DsRelst;
            }
            catch (Exception Err)
            {
                throw Err;
            }
        }
        //按货号输入料品代码 出现 料品代码 条码列表
        public DataSet GetMaterByBarCodeSP_View(string sWhere)
        {
            try
            {
                // Same single-argument pattern, sent to the storage place procedure.
                DataSet DsRelst = oCn.RunProcReturn(" exec h_p_KF_ICInventory_BarCodeSP_Sub '" + SqlText(sWhere) + "'", "h_p_KF_ICInventory_BarCodeSP_Sub", ref ClsPub.sExeReturnInfo);
                if (DsRelst.Tables[0].Rows.Count == 0) { return null; }
                return DsRelst;
            }
            catch (Exception Err)
            {
                throw Err;
            }
        }

        public DataSet GetICInventoryByBarCodeSP_View(string sWhere)
        {
            try
            {
                // Same single-argument pattern, sent to the storage place main-list procedure.
                DataSet DsRelst = oCn.RunProcReturn(" exec h_p_KF_ICInventory_BarCodeSP_Main '" + SqlText(sWhere) + "'", "h_p_KF_ICInventory_BarCodeSP_Main", ref ClsPub.sExeReturnInfo);
                if (DsRelst.Tables[0].Rows.Count == 0) { return null; }
                return DsRelst;
            }
            catch (Exception Err)
            {
                throw Err;
            }
        }

        public DataSet Get_ICInventoryByBarCodeList(string sBarCode, long sHWHID, long sHSPID, string sWhere)
        {
            try
            {
                // Sends the escaped barcode with the warehouse and place IDs, and the numbers are
                // written without quotes.
                DataSet DsRelst = oCn.RunProcReturn("exec h_p_KF_ICInventoryByBarCodeList " + "'" + SqlText(sBarCode) + "'," + sHWHID + "," + sHSPID, "h_p_KF_ICInventoryByBarCodeList", ref ClsPub.sExeReturnInfo);
                if (DsRelst.Tables[0].Rows.Count == 0) { return null; }
                return DsRelst;
            }
            catch (Exception Err)
            {
                throw Err;
            }
        }

        public DataSet Get_ICInventoryByMaterID(long sHMaterID, long sHWhID, string sWhere)
        {
            try
            {
                // Unlike most methods, a null DataSet is also checked here before the row count
                // and is returned as null.
                DataSet DsRelst = oCn.RunProcReturn("exec h_p_KF_ICInventoryByMaterID " + sHMaterID + "," + sHWhID, "h_p_KF_ICInventoryByMaterID", ref ClsPub.sExeReturnInfo);
                if (DsRelst == null || DsRelst.Tables[0].Rows.Count == 0) { return null; }
                return DsRelst;
            }
            catch (Exception Err)
            {
                throw Err;
            }
        }

        // 检查库位是否超库位容量
        public bool CheckICInventory_FIFO_Tmp(long InterID, string sBillType, ref string sReturn)
        {
            // Uses its own connection, separate from oCn, and closes then disposes it on each
            // return path and in the catch.
            ClsCN CnDAL = new ClsCN();
            try
            {
                DataSet DsRelst = CnDAL.RunProcReturn("exec h_p_Kf_ICInventory_FIFO_Tmp_Check " + InterID + ",'" + SqlText(sBillType) + "'", "h_p_Kf_ICInventory_FIFO_Tmp_Check", ref ClsPub.sExeReturnInfo);
                // A null or empty result is treated as a failure, with a fixed message.
                if (DsRelst == null || DsRelst.Tables[0].Rows.Count == 0) { CnDAL.CnClose(); CnDAL.CnDispose(); sReturn = "null未知错误"; return false; }
                // The first column equal to 1 flags a problem, and the second column holds its
                // message; any other value counts as passing.
                if (ClsPub.isDoule(DsRelst.Tables[0].Rows[0][0]) == 1) { CnDAL.CnClose(); CnDAL.CnDispose(); sReturn = ClsPub.isStrNull(DsRelst.Tables[0].Rows[0][1]); return false; }
                CnDAL.CnClose(); CnDAL.CnDispose();
                sReturn = "正常！";
                return true;
            }
            catch (Exception Err)
            {
                CnDAL.CnClose(); CnDAL.CnDispose();
                sReturn = Err.Message;
                throw Err;
            }
        }
        #region 获取VDA
        public bool CheckQtyByVDAPack(long InterID, string sBillType, string sVDAPack, ref string sReturn)
        {
            try
            {
                // Sums HQty over the pallet's rows for each distinct HVDAQty. For example, three
                // rows of 40 with HVDAQty 120 give one row, 120 against 120.
                DataSet DsRelst = oCn.RunProcReturn("select sum(HQty) HQty,HVDAQty from  KF_PonderationBillMain_Temp " +
                    " where HInterID=" + InterID.ToString() + " and HBillType='" + SqlText(sBillType) + "' and HVDAPack='" + SqlText(sVDAPack) + "' group by HVDAQty",
                     "KF_PonderationBillMain_Temp", ref ClsPub.sExeReturnInfo);
                // A pack with no rows returns false and leaves sReturn untouched.
                if (DsRelst.Tables[0].Rows.Count == 0)
                {
                    return false;
                }
                double HQty = 0, HVDAQty = 0;
                // Only the first grouped row is read, so only its HVDAQty is compared.
                HQty = ClsPub.isDoule(DsRelst.Tables[0].Rows[0]["HQty"]);
                HVDAQty = ClsPub.isDoule(DsRelst.Tables[0].Rows[0]["HVDAQty"]);
                // The pack passes only when the summed quantity equals HVDAQty exactly; for
                // example 110 against 120 fails.
                if (HQty != HVDAQty)
                {
                    sReturn = "本托数量与 VDA数量不一致！";
                    return false;
                }
                sReturn = "正常";
                return true;
            }
            catch (Exception Err)
            {
                throw Err;
            }
        }
        #endregion


        #endregion
    }
}
