/*
 * Loads, checks and saves stock-transfer bills (report title 调拨单) kept in Kf_ICStockBillMain and
 * Kf_ICStockBillSub, plus their barcode rows in Kf_ICStockBillSub_WMS. ShowBill fills omodel and
 * DetailColl from the main and detail tables, and ShowBill_Scheme fills DetailSubColl from the WMS
 * table. To save, a caller fills omodel and then calls one of the AddBill_PDA methods. Each of
 * these derives the year and period from omodel.HDate, opens a transaction on the inherited oCn,
 * and runs a detail-insert procedure before inserting the main row. It then runs the relation and
 * middle-table procedures, an optional stock update and check, and a barcode quantity control, and
 * finally commits. CheckStockQty, CheckKF and Sub_DelBarCode are standalone single-query helpers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Model;
using DAL;
using Pub_Class;
namespace DAL
{
   /// <summary>
   /// One instance holds one bill at a time in omodel and the two lists, and each Show method
   /// clears its own list before refilling it. Database access goes through oCn, which comes from
   /// the DBUtility.ClsXt_BaseBill base class.
   /// </summary>
   public class ClsKf_MoveStockBill : DBUtility.ClsXt_BaseBill
    {
       /// <summary>
       /// Bill header: ShowBill fills it and the AddBill methods read it. The AddBill methods
       /// replace HYear and HPeriod with values derived from HDate before inserting.
       /// </summary>
       public Model.ClsKf_MoveStockBillMain omodel = new ClsKf_MoveStockBillMain();

       /// <summary>
       /// Detail rows filled by ShowBill. The AddBill methods here do not read this list; their
       /// detail rows are written by stored procedures that receive only HInterID and HBillNo.
       /// </summary>
       public List<ClsKf_MoveStockBillSub> DetailColl = new List<ClsKf_MoveStockBillSub>(); //结构数据集

       /// <summary>
       /// Barcode-level rows filled by ShowBill_Scheme, limited to rows whose HBillType equals this
       /// instance's BillType.
       /// </summary>
       public List<ClsKf_MoveStockBillScheme> DetailSubColl = new List<ClsKf_MoveStockBillScheme>(); //结构数据集

       /// <summary>
       /// Sets the base-class table keys and bill type codes that the queries and inserts below
       /// rely on.
       /// </summary>
       public ClsKf_MoveStockBill()
       {

           // The main and detail keys name the same tables that ShowBill queries; the remaining
           // three sub keys stay empty.
           MvarItemKeySub = "Kf_ICStockBillSub";

           MvarItemKeySub2 = "";

           MvarItemKeySub3 = "";

           MvarItemKeySub4 = "";

           MvarItemKey = "Kf_ICStockBillMain";

           MvarReportTitle = "调拨单";
          
           // BillType and HBillSubType are written verbatim into every main row that the AddBill
           // methods insert. BillType also filters ShowBill_Scheme's WMS query, so changing it
           // changes which barcode rows are read back.
           BillType = "1207";

           HBillSubType = "1207";

       }


       /// <summary>
       /// Only the DetailColl reference is released here; omodel and DetailSubColl are left as they
       /// are.
       /// </summary>
       ~ClsKf_MoveStockBill()
       {

           DetailColl = null; //结构数据集
       }

       //SQL 字符串转义
       private static string SqlText(string sValue)
       {
           // Doubles every single quote so that the value can sit inside a '...' SQL literal; for
           // example, it's becomes it''s. A null value becomes an empty string, so it produces ''.
           return sValue == null ? "" : sValue.Replace("'", "''");
       }

        //读取保存数据
        /// <summary>
        /// 读取保存数据
        /// </summary>      
        /// <param name="sReturn"></param>
        /// <returns></returns>
       public override bool ShowBill(long lngBillKey, ref string sReturn)
       {
           try
           {
               DataSet odstemp;

               // The bill key is concatenated as a number, so no quoting is needed. Only the first
               // returned row is read into omodel.
               odstemp = oCn.RunProcReturn("Select * from Kf_ICStockBillMain Where HInterID=" + lngBillKey, "Kf_ICStockBillMain");
               // If no header row exists, the method returns false with a message before anything
               // is assigned, so omodel and DetailColl keep their previous contents.
               if (odstemp.Tables[0].Rows.Count == 0)
               {
                   sReturn = "单据未找到！";
                   return false;
               }
               // Numeric, date and flag columns go through ClsPub converters. Text and stamp
               // columns such as HCheckDate or HMakeDate are kept as trimmed strings in whatever
               // text form the database returns.
               omodel.HYear=ClsPub.isLong(odstemp.Tables[0].Rows[0]["HYear"]);
               omodel.HPeriod=ClsPub.isLong(odstemp.Tables[0].Rows[0]["HPeriod"]);
               omodel.HBillType=ClsPub.isStrNull(odstemp.Tables[0].Rows[0]["HBillType"]);
               omodel.HBillSubType=ClsPub.isStrNull(odstemp.Tables[0].Rows[0]["HBillSubType"]);
               omodel.HInterID = ClsPub.isLong(odstemp.Tables[0].Rows[0]["HInterID"]);
               omodel.HDate = ClsPub.isDate(odstemp.Tables[0].Rows[0]["HDate"]);
               // A NULL column becomes an empty string here, because DBNull.ToString() returns an
               // empty string.
               omodel.HBillNo = odstemp.Tables[0].Rows[0]["HBillNo"].ToString().Trim();
               omodel.HBillStatus = ClsPub.isInt(odstemp.Tables[0].Rows[0]["HBillStatus"]);
               omodel.HCheckItemNowID=ClsPub.isLong(odstemp.Tables[0].Rows[0]["HCheckItemNowID"]);
               omodel.HCheckItemNextID = ClsPub.isLong(odstemp.Tables[0].Rows[0]["HCheckItemNextID"]);
               omodel.HCheckFlowID = ClsPub.isLong(odstemp.Tables[0].Rows[0]["HCheckFlowID"]);
               omodel.HRemark = odstemp.Tables[0].Rows[0]["HRemark"].ToString().Trim();
               omodel.HBackDate = odstemp.Tables[0].Rows[0]["HBackDate"].ToString().Trim();
               omodel.HBacker = odstemp.Tables[0].Rows[0]["HBacker"].ToString().Trim();
               omodel.HCheckDate = odstemp.Tables[0].Rows[0]["HCheckDate"].ToString().Trim();
               omodel.HChecker = odstemp.Tables[0].Rows[0]["HChecker"].ToString().Trim();
               omodel.HMaker = odstemp.Tables[0].Rows[0]["HMaker"].ToString().Trim();
               omodel.HMakeDate = odstemp.Tables[0].Rows[0]["HMakeDate"].ToString().Trim();
               omodel.HUpDateDate = odstemp.Tables[0].Rows[0]["HUpDateDate"].ToString().Trim();
               omodel.HUpDater = odstemp.Tables[0].Rows[0]["HUpDater"].ToString().Trim();
               omodel.HCloseDate = odstemp.Tables[0].Rows[0]["HCloseDate"].ToString().Trim();
               omodel.HCloseMan = odstemp.Tables[0].Rows[0]["HCloseMan"].ToString().Trim();
               omodel.HCloseType = ClsPub.isBool(odstemp.Tables[0].Rows[0]["HCloseType"]);
               omodel.HDeleteDate = odstemp.Tables[0].Rows[0]["HDeleteDate"].ToString().Trim();
               omodel.HDeleteMan = odstemp.Tables[0].Rows[0]["HDeleteMan"].ToString().Trim();

               // The warehouse pair HWHID and HSCWHID is stored on the header and again on each
               // detail row below.
               omodel.HSupID=ClsPub.isLong(odstemp.Tables[0].Rows[0]["HSupID"]);
               omodel.HWHID=ClsPub.isLong(odstemp.Tables[0].Rows[0]["HWHID"]);
               omodel.HSCWHID=ClsPub.isLong(odstemp.Tables[0].Rows[0]["HSCWHID"]);
               omodel.HEmpID=ClsPub.isLong(odstemp.Tables[0].Rows[0]["HEmpID"]);
               omodel.HManagerID=ClsPub.isLong(odstemp.Tables[0].Rows[0]["HManagerID"]);
               omodel.HSecManagerID=ClsPub.isLong(odstemp.Tables[0].Rows[0]["HSecManagerID"]);
               omodel.HKeeperID=ClsPub.isLong(odstemp.Tables[0].Rows[0]["HKeeperID"]);
               omodel.HDeptID=ClsPub.isLong(odstemp.Tables[0].Rows[0]["HDeptID"]);
               omodel.HExplanation=ClsPub.isStrNull(odstemp.Tables[0].Rows[0]["HExplanation"]);
               omodel.HInnerBillNo=ClsPub.isStrNull(odstemp.Tables[0].Rows[0]["HInnerBillNo"]);
               omodel.HAddress=ClsPub.isStrNull(odstemp.Tables[0].Rows[0]["HAddress"]);
               omodel.HLinkMan=ClsPub.isStrNull(odstemp.Tables[0].Rows[0]["HLinkMan"]);
               omodel.HLinkPhone=ClsPub.isStrNull(odstemp.Tables[0].Rows[0]["HLinkPhone"]);
               omodel.HConveyCompID=ClsPub.isLong(odstemp.Tables[0].Rows[0]["HConveyCompID"]);
               omodel.HConveyTypeID=ClsPub.isLong(odstemp.Tables[0].Rows[0]["HConveyTypeID"]);
               omodel.HConveyMoney=ClsPub.isDoule(odstemp.Tables[0].Rows[0]["HConveyMoney"]);
               omodel.HRedBlueFlag=ClsPub.isBool(odstemp.Tables[0].Rows[0]["HRedBlueFlag"]);
               DataSet odstemp2;

               // Detail rows use the same HInterID key. DetailColl is cleared only after the
               // header has been found.
               odstemp2 = oCn.RunProcReturn("Select * from Kf_ICStockBillSub Where HInterID=" + lngBillKey, "Kf_ICStockBillSub");
               DetailColl.Clear();
               // One ClsKf_MoveStockBillSub is built per row, in the order the query returns them.
               // The query has no ORDER BY, so HEntryID order is not guaranteed.
               for (int i = 0; i <= odstemp2.Tables[0].Rows.Count - 1; i++)
               {
                   ClsKf_MoveStockBillSub oTemp = new ClsKf_MoveStockBillSub();
                   oTemp.HInterID = ClsPub.isLong(odstemp2.Tables[0].Rows[i]["HInterID"]);
                   oTemp.HEntryID = ClsPub.isLong(odstemp2.Tables[0].Rows[i]["HEntryID"]);
                   oTemp.HSourceInterID = ClsPub.isLong(odstemp2.Tables[0].Rows[i]["HSourceInterID"]);
                   oTemp.HSourceEntryID = ClsPub.isLong(odstemp2.Tables[0].Rows[i]["HSourceEntryID"]);
                   oTemp.HSourceBillType = odstemp2.Tables[0].Rows[i]["HSourceBillType"].ToString().Trim();
                   oTemp.HSourceBillNo = odstemp2.Tables[0].Rows[i]["HSourceBillNo"].ToString().Trim();
                   oTemp.HRelationQty = ClsPub.isDoule(odstemp2.Tables[0].Rows[i]["HRelationQty"]);
                   oTemp.HRelationMoney = ClsPub.isDoule(odstemp2.Tables[0].Rows[i]["HRelationMoney"]);
                   oTemp.HCloseMan = ClsPub.isStrNull(odstemp2.Tables[0].Rows[i]["HCloseMan"]);
                   oTemp.HCloseType = ClsPub.isBool(odstemp2.Tables[0].Rows[i]["HCloseType"]);
                   oTemp.HEntryCloseDate = ClsPub.isDate(odstemp2.Tables[0].Rows[i]["HEntryCloseDate"]);
                   oTemp.HRemark = odstemp2.Tables[0].Rows[i]["HRemark"].ToString().Trim();
                   oTemp.HMaterID = ClsPub.isLong(odstemp2.Tables[0].Rows[i]["HMaterID"]);
                   oTemp.HPropertyID = ClsPub.isLong(odstemp2.Tables[0].Rows[i]["HPropertyID"]);
                   oTemp.HSecUnitID = ClsPub.isLong(odstemp2.Tables[0].Rows[i]["HSecUnitID"]);
                   // The secondary unit rate is converted with isSingle, while the quantities and
                   // money values use isDoule.
                   oTemp.HSecUnitRate = ClsPub.isSingle(odstemp2.Tables[0].Rows[i]["HSecUnitRate"]);
                   oTemp.HUnitID = ClsPub.isLong(odstemp2.Tables[0].Rows[i]["HUnitID"]);
                   oTemp.HQtyMust = ClsPub.isDoule(odstemp2.Tables[0].Rows[i]["HQtyMust"]);
                   oTemp.HQty = ClsPub.isDoule(odstemp2.Tables[0].Rows[i]["HQty"]);
                   oTemp.HPrice = ClsPub.isDoule(odstemp2.Tables[0].Rows[i]["HPrice"]);
                   oTemp.HMoney = ClsPub.isDoule(odstemp2.Tables[0].Rows[i]["HMoney"]);
                   oTemp.HWHID = ClsPub.isLong(odstemp2.Tables[0].Rows[i]["HWHID"]);
                   oTemp.HSCWHID = ClsPub.isLong(odstemp2.Tables[0].Rows[i]["HSCWHID"]);
                   oTemp.HSPID = ClsPub.isLong(odstemp2.Tables[0].Rows[i]["HSPID"]);
                   oTemp.HSCSPID = ClsPub.isLong(odstemp2.Tables[0].Rows[i]["HSCSPID"]);
                   oTemp.HPOOrderInterID = ClsPub.isLong(odstemp2.Tables[0].Rows[i]["HPOOrderInterID"]);
                   oTemp.HPOOrderEntryID = ClsPub.isLong(odstemp2.Tables[0].Rows[i]["HPOOrderEntryID"]);
                   oTemp.HPOOrderBillNo = ClsPub.isStrNull(odstemp2.Tables[0].Rows[i]["HPOOrderBillNo"]);
                   oTemp.HSeOrderInterID = ClsPub.isLong(odstemp2.Tables[0].Rows[i]["HSeOrderInterID"]);
                   oTemp.HSeOrderEntryID = ClsPub.isLong(odstemp2.Tables[0].Rows[i]["HSeOrderEntryID"]);
                   oTemp.HSeOrderBillNo = ClsPub.isStrNull(odstemp2.Tables[0].Rows[i]["HSeOrderBillNo"]);
                   oTemp.HBatchNo = ClsPub.isStrNull(odstemp2.Tables[0].Rows[i]["HBatchNo"]);
                   DetailColl.Add(oTemp);
               }
               // Success is reported only after both the header and the detail rows have been
               // loaded; a bill with no detail rows still succeeds, with DetailColl left empty.
               sReturn = "显示单据成功！";
               return true;
           }
           catch (Exception ex)
           {
               // sReturn is a ref argument, so the caller's variable keeps this message even
               // though the exception is rethrown on the next line.
               sReturn = ex.Message;
               throw ex;
           }

       }

       /// <summary>
       /// Unlike ShowBill, this method does not check for an empty result: if no row matches, it
       /// returns true with DetailSubColl empty.
       /// </summary>
       public bool ShowBill_Scheme(long lngBillKey, ref string sReturn)
       {
           try
           {
               DataSet odsTemp;
               // The filter is both HInterID and HBillType = BillType. The with (nolock) hint
               // reads without waiting on locks, so rows from a save that has not yet committed
               // can appear in the result.
               odsTemp = oCn.RunProcReturn("Select * from Kf_ICStockBillSub_WMS   with (nolock) Where HInterID=" + lngBillKey + " and HBillType='" + this.BillType + "'", "Kf_ICStockBillSub_WMS");
               DetailSubColl.Clear();
               for (int i = 0; i <= odsTemp.Tables[0].Rows.Count - 1; i++)
               {
                   ClsKf_MoveStockBillScheme oTemp = new ClsKf_MoveStockBillScheme();
                   // Each cell is first turned into text and then converted, so a NULL cell
                   // reaches the converter as an empty string.
                   oTemp.HInterID = ClsPub.isLong(odsTemp.Tables[0].Rows[i]["HInterID"].ToString());
                   oTemp.HEntryID = ClsPub.isLong(odsTemp.Tables[0].Rows[i]["HEntryID"].ToString());
                   oTemp.HItemID = ClsPub.isLong(odsTemp.Tables[0].Rows[i]["HItemID"].ToString());
                   oTemp.HBillType = odsTemp.Tables[0].Rows[i]["HBillType"].ToString();
                   oTemp.HMaterID = ClsPub.isLong(odsTemp.Tables[0].Rows[i]["HMaterID"].ToString());
                   oTemp.HProcID = ClsPub.isLong(odsTemp.Tables[0].Rows[i]["HProcID"].ToString());
                   oTemp.HWhID = ClsPub.isLong(odsTemp.Tables[0].Rows[i]["HWhID"].ToString());
                   oTemp.HSCWhID = ClsPub.isLong(odsTemp.Tables[0].Rows[i]["HSCWhID"].ToString());
                   oTemp.HGroupID = ClsPub.isLong(odsTemp.Tables[0].Rows[i]["HGroupID"].ToString());
                   oTemp.HQty = ClsPub.isDoule(odsTemp.Tables[0].Rows[i]["HQty"].ToString());
                   oTemp.HBarCode = odsTemp.Tables[0].Rows[i]["HBarCode"].ToString();
                   oTemp.HAddr = odsTemp.Tables[0].Rows[i]["HAddr"].ToString();
                   oTemp.HMaker = odsTemp.Tables[0].Rows[i]["HMaker"].ToString();
                   oTemp.HMakeDate = ClsPub.isDate(odsTemp.Tables[0].Rows[i]["HMakeDate"].ToString());
                   oTemp.HSourceInterID = ClsPub.isLong(odsTemp.Tables[0].Rows[i]["HSourceInterID"].ToString());
                   oTemp.HSourceEntryID = ClsPub.isLong(odsTemp.Tables[0].Rows[i]["HSourceEntryID"].ToString());
                   oTemp.HSourceBillType = odsTemp.Tables[0].Rows[i]["HSourceBillType"].ToString();
                   oTemp.HSourceBillNo = odsTemp.Tables[0].Rows[i]["HSourceBillNo"].ToString();
                   oTemp.HSourceItemID = ClsPub.isLong(odsTemp.Tables[0].Rows[i]["HSourceItemID"].ToString());
                   DetailSubColl.Add(oTemp);
               }
               // The same success text as ShowBill is returned whether zero or many barcode rows
               // were loaded.
               sReturn = "显示单据成功！";
               return true;
           }
           catch (Exception ex)
           {
               // The message is copied to sReturn before the exception is rethrown to the caller.
               sReturn = ex.Message;
               throw ex;
           }

       }
        /// <summary>
        /// 检库存
        /// </summary>
        /// <param name="HMaterID"></param>
        /// <param name="HWhID"></param>
        /// <param name="sBatchNo"></param>
        /// <returns></returns>
       public bool CheckStockQty(long HMaterID, long HWhID, string sBatchNo)
       {
           try
           {
               //查询所需数据
               DataSet odsTemp;
               // Reads the 即时库存 column of the inventory view for one material, warehouse and
               // batch. The batch is quoted through SqlText, so a null batch is matched as an
               // empty batch string.
               odsTemp = oCn.RunProcReturn("Select 即时库存 from h_v_KF_ICInventoryList Where HMaterID=" + HMaterID + " and HWHID=" + HWhID + " and 批次='" + SqlText(sBatchNo) + "'", "h_v_KF_ICInventoryList");

               // The result is false when no row matches and also when the stock is zero or
               // negative; only the first row's first column is tested. For example, 5 gives true,
               // while 0 and -2 give false.
               if (odsTemp.Tables[0].Rows.Count == 0)
               {
                   return false;
               }
               else
               {
                   if (ClsPub.isDoule(odsTemp.Tables[0].Rows[0][0]) > 0)
                   {
                       return true;
                   }
                   else
                   {
                       return false;
                   }

               }
           }
           catch (Exception ex)
           {
               // Errors are not turned into false; they propagate to the caller.
               throw ex;
           }

       }

        /// <summary>
        /// PDA 端保存
        /// </summary>
        /// <param name="sReturn"></param>
        /// <returns></returns>
        public bool AddBill_PDA(ref string sReturn)
        {
           
            try
            {
                // Both flags are compared with "Y" later. Any other value, including an empty one,
                // turns off the auto check or the barcode control.
                string sAutoCheck = "";
                string sWMSControl = "";
                //注意系统参数要在事务开始前
                Pub_Class.ClsXt_SystemParameter omodelSystemParameter = new Pub_Class.ClsXt_SystemParameter();
                // Parameters are read before BeginTran, as the note above requires. The loader
                // reports its message through the static ClsPub.sExeReturnInfo field, which is
                // then copied into sReturn.
                if (!omodelSystemParameter.ShowBill(ref Pub_Class.ClsPub.sExeReturnInfo))
                {
                    sReturn = "获取系统参数失败！原因:" + Pub_Class.ClsPub.sExeReturnInfo;
                    oCn.RollBack();
                    return false;
                }
                else
                {
                    // Kf_MoveStockBill_AutoCheck decides whether the check step runs.
                    // WMS_ERPStockCtl decides whether the barcode quantity control runs at the
                    // end.
                    sAutoCheck = omodelSystemParameter.omodel.Kf_MoveStockBill_AutoCheck;
                    sWMSControl = omodelSystemParameter.omodel.WMS_ERPStockCtl;
                }
                //根据日期获取年月
                string sRes = "";
                int intYear = 0;
                int intPeriod = 0;
                // The accounting year and period come from omodel.HDate and are checked before the
                // transaction opens. An unset date (DateTime.MinValue) therefore returns false.
                if (!DBUtility.Xt_BaseBillFun.Fun_AllowYearPeriod(omodel.HDate, ref intYear, ref intPeriod, ref sRes))
                {
                    sReturn = sRes;
                    return false;
                }
                // The caller's HYear and HPeriod are overwritten here. omodel.HDate is used only
                // to derive them: the main-row insert stores the server's current date, formatted
                // as yyyy-mm-dd by convert style 120 into varchar(10), in both HDate and
                // HMakeDate.
                omodel.HYear = intYear;
                omodel.HPeriod = intPeriod;

                // Everything from here to Commit runs in one transaction on oCn, and every failure
                // path after this point rolls back before returning or rethrowing. The order is:
                // the detail-insert procedure, the main-row insert, the PPBom relation procedure,
                // the middle-table insert (which also gets HBillNo and HBillerID), and then the
                // related-data update, all keyed by HInterID.
                oCn.BeginTran();

                //新增单据单据序时分录
                oCn.RunProc("EXEC h_p_Kf_MoveStockBillSub_Insert "
                      + "" + omodel.HInterID.ToString() + ",'" + SqlText(omodel.HBillNo) + "'");

                //新增单据单据序时主表
                oCn.RunProc("Insert Into Kf_ICStockBillMain   "
                       + " (HBillType,HBillSubType,HInterID,HBillNo,HDate,HMainSourceBillType,HYear,HPeriod,HRemark,HMaker,HMakeDate,"
                       + " HSupID,HWHID,HSCWHID,HEmpID,HManagerID,HSecManagerID,HKeeperID,HDeptID,HExplanation,HInnerBillNo,HRedBlueFlag" + " ) "
                       + " values('" + BillType + "','" + HBillSubType + "'," + omodel.HInterID.ToString() + ",'" + SqlText(omodel.HBillNo) + "',"
                       + " convert(varchar(10),getdate(),120),"
                       + "'" + SqlText(omodel.HMainSourceBillType) + "', " + omodel.HYear.ToString() + "," + omodel.HPeriod.ToString() + ","
                       + "'" + SqlText(omodel.HRemark) + "',"
                       + "'" + SqlText(omodel.HMaker) + "',"
                       + "convert(varchar(10),getdate(),120), "
                       + "" + omodel.HSupID.ToString() + "," + omodel.HWHID.ToString() + "," + omodel.HSCWHID.ToString() + ","
                       + "" + omodel.HEmpID.ToString() + "," + omodel.HManagerID.ToString() + "," + omodel.HSecManagerID.ToString() + ", "
                       + "" + omodel.HKeeperID.ToString() + "," + omodel.HDeptID.ToString() + ",'" + SqlText(omodel.HExplanation) + "',"
                       + "'" + SqlText(omodel.HInnerBillNo) + "'," + Pub_Class.ClsPub.BoolToString(omodel.HRedBlueFlag) + ") ");

                //更新配套
                oCn.RunProc("exec h_p_Sc_UpDateMoveStockPPBomRelation_Add " + omodel.HInterID);

                //写入中间表
                oCn.RunProc("exec h_p_IFK3_ToERP_MoveStockBill_Insert "
                     + "" + omodel.HInterID.ToString() + ",'" + SqlText(omodel.HBillNo) + "'," + omodel.HBillerID.ToString() + "");

                //更新相关数据
                oCn.RunProc("exec h_p_IFK3_ToERP_MoveStockBill_UpdateBillRelateData " + omodel.HInterID.ToString());

            
                //进行审核
                DataSet odstemp;
                //检查是否更新库存
                odstemp = oCn.RunProcReturn("exec h_p_IFK3_SaveUpdateStock ", "h_p_IFK3_SaveUpdateStock");
                // The stock-control procedure must return at least two result sets, and the flag
                // is read from the first cell of the second one (Tables[1]). A null DataSet or an
                // empty second table rolls back and reports an error.
                if (odstemp == null || odstemp.Tables[1].Rows.Count == 0)
                {
                    sReturn = "判断库存更新控制状态，未知错误！";
                    oCn.RollBack();
                    return false;
                }
                // With flag 1, the stock and request-stock procedures run first and the check
                // follows if auto check is on. With any other flag, stock is updated only when
                // auto check is on, and then after the check; with auto check off, no stock update
                // runs at all.
                if (ClsPub.isLong(odstemp.Tables[1].Rows[0][0]) == 1)
                {
                    //更新库存
                    oCn.RunProc("exec h_p_IFK3_ToERP_MoveStockBill_UpdateStock " + omodel.HInterID.ToString());
                    //调拨申请单更新库存
                    oCn.RunProc("exec h_p_IFK3_ToERP_MoveStockBill_UpdateOrderStock " + omodel.HInterID.ToString());

                    if (sAutoCheck == "Y")
                    {
                        // The check step sets HChecker to the maker, HCheckDate to today's
                        // yyyy-mm-dd text and HBillStatus to 2, and then passes the bill and
                        // HBillerID to the check procedure.
                        oCn.RunProc("Update Kf_ICStockBillMain Set HChecker='" + SqlText(omodel.HMaker) + "',HCheckDate=convert(varchar(10),getdate(),120),HBillStatus=2 where HInterID= " + omodel.HInterID.ToString());
                        //审核完成后处理中间表内的数据
                        oCn.RunProc("exec h_p_IFK3_ToERP_MoveStockBill_Check " + omodel.HInterID.ToString() + "," + omodel.HBillerID.ToString() + "");
                    }
                }
                else
                {
                    if (sAutoCheck == "Y")
                    {
                        // This is the same check step as above, but in this branch the two stock
                        // procedures run after it instead of before.
                        oCn.RunProc("Update Kf_ICStockBillMain Set HChecker='" + SqlText(omodel.HMaker) + "',HCheckDate=convert(varchar(10),getdate(),120),HBillStatus=2 where HInterID= " + omodel.HInterID.ToString());
                        //审核完成后处理中间表内的数据
                        oCn.RunProc("exec h_p_IFK3_ToERP_MoveStockBill_Check " + omodel.HInterID.ToString() + "," + omodel.HBillerID.ToString() + "");
                        oCn.RunProc("exec h_p_IFK3_ToERP_MoveStockBill_UpdateStock " + omodel.HInterID.ToString());
                        //调拨申请单更新库存
                        oCn.RunProc("exec h_p_IFK3_ToERP_MoveStockBill_UpdateOrderStock " + omodel.HInterID.ToString());
                    }
                }

                // The barcode quantity check runs last, after any stock update above, so it sees
                // the bill's final effect. If the first cell is anything other than 1, the second
                // cell is returned as the message and the whole save is rolled back.
                if (sWMSControl == "Y")
                {
                    // The procedure is expected to return at least one row with at least two
                    // columns, because both cells are read without a row-count check.
                    odstemp = oCn.RunProcReturn("EXEC h_p_KF_ICInventoryBarCodeQtyCtrl  " + omodel.HInterID.ToString(), "h_p_KF_ICInventoryBarCodeQtyCtrl");
                    if (ClsPub.isLong(odstemp.Tables[0].Rows[0][0]) == 1)
                    {
                    }
                    else
                    {
                        sReturn = ClsPub.isStrNull(odstemp.Tables[0].Rows[0][1]);
                        oCn.RollBack();
                        return false;
                    }
                }

                // sReturn is set before Commit; if Commit throws, the catch block replaces it with
                // the exception message.
                sReturn = "新增单据成功！";
                oCn.Commit();
                return true;

            }
            catch (Exception ex)
            {
                // On any exception the transaction is rolled back and the exception is rethrown
                // after sReturn is set, so callers must catch exceptions as well as test the
                // return value.
                sReturn = ex.Message;
                oCn.RollBack();
                throw ex;
            }
        }


        /// <summary>
        /// PDA端保存 成品出库单调拨
        /// </summary>
        /// <param name="sReturn"></param>
        /// <returns></returns>
        public bool AddBill_PDA_SeOutStock(ref string sReturn)
        {

            // Follows the same steps as AddBill_PDA. The differences are the _SeOutStock variants
            // of the detail, middle-table and related-data procedures, and
            // h_p_Xs_UpDateSeOutStockRelation_Add in place of the PPBom relation procedure. The
            // stock update, check and barcode control steps call the same procedures as
            // AddBill_PDA.
            try
            {
                string sAutoCheck = "";
                string sWMSControl = "";
                //注意系统参数要在事务开始前
                Pub_Class.ClsXt_SystemParameter omodelSystemParameter = new Pub_Class.ClsXt_SystemParameter();
                if (!omodelSystemParameter.ShowBill(ref Pub_Class.ClsPub.sExeReturnInfo))
                {
                    sReturn = "获取系统参数失败！原因:" + Pub_Class.ClsPub.sExeReturnInfo;
                    oCn.RollBack();
                    return false;
                }
                else
                {
                    // The same two parameter flags are used, with the same meaning as in
                    // AddBill_PDA.
                    sAutoCheck = omodelSystemParameter.omodel.Kf_MoveStockBill_AutoCheck;
                    sWMSControl = omodelSystemParameter.omodel.WMS_ERPStockCtl;
                }
                //根据日期获取年月
                string sRes = "";
                int intYear = 0;
                int intPeriod = 0;
                // The period check runs before the transaction opens, so a rejected date returns
                // false without any database write.
                if (!DBUtility.Xt_BaseBillFun.Fun_AllowYearPeriod(omodel.HDate, ref intYear, ref intPeriod, ref sRes))
                {
                    sReturn = sRes;
                    return false;
                }
                omodel.HYear = intYear;
                omodel.HPeriod = intPeriod;

                // As in AddBill_PDA, the detail procedure runs before the main row is inserted,
                // and everything up to Commit shares this transaction.
                oCn.BeginTran();

                //新增单据单据序时分录
                oCn.RunProc("EXEC h_p_Kf_MoveStockBillSub_Insert_SeOutStock "
                      + "" + omodel.HInterID.ToString() + ",'" + SqlText(omodel.HBillNo) + "'");

                //新增单据单据序时主表
                oCn.RunProc("Insert Into Kf_ICStockBillMain   "
                       + " (HBillType,HBillSubType,HInterID,HBillNo,HDate,HMainSourceBillType,HYear,HPeriod,HRemark,HMaker,HMakeDate,"
                       + " HSupID,HWHID,HSCWHID,HEmpID,HManagerID,HSecManagerID,HKeeperID,HDeptID,HExplanation,HInnerBillNo,HRedBlueFlag" + " ) "
                       + " values('" + BillType + "','" + HBillSubType + "'," + omodel.HInterID.ToString() + ",'" + SqlText(omodel.HBillNo) + "',"
                       + " convert(varchar(10),getdate(),120),"
                       + "'" + SqlText(omodel.HMainSourceBillType) + "', " + omodel.HYear.ToString() + "," + omodel.HPeriod.ToString() + ","
                       + "'" + SqlText(omodel.HRemark) + "',"
                       + "'" + SqlText(omodel.HMaker) + "',"
                       + "convert(varchar(10),getdate(),120), "
                       + "" + omodel.HSupID.ToString() + "," + omodel.HWHID.ToString() + "," + omodel.HSCWHID.ToString() + ","
                       + "" + omodel.HEmpID.ToString() + "," + omodel.HManagerID.ToString() + "," + omodel.HSecManagerID.ToString() + ", "
                       + "" + omodel.HKeeperID.ToString() + "," + omodel.HDeptID.ToString() + ",'" + SqlText(omodel.HExplanation) + "',"
                       + "'" + SqlText(omodel.HInnerBillNo) + "'," + Pub_Class.ClsPub.BoolToString(omodel.HRedBlueFlag) + ") ");

                //更新关联
                oCn.RunProc("exec h_p_Xs_UpDateSeOutStockRelation_Add " + omodel.HInterID.ToString());

                //写入中间表
                oCn.RunProc("exec h_p_IFK3_ToERP_MoveStockBill_Insert_SeOutStock "
                     + "" + omodel.HInterID.ToString() + ",'" + SqlText(omodel.HBillNo) + "'," + omodel.HBillerID.ToString() + "");

                //更新相关数据
                oCn.RunProc("exec h_p_IFK3_ToERP_MoveStockBill_UpdateBillRelateData_SeOutStock " + omodel.HInterID.ToString());

                //进行审核
                DataSet odstemp;
                //检查是否更新库存
                odstemp = oCn.RunProcReturn("exec h_p_IFK3_SaveUpdateStock ", "h_p_IFK3_SaveUpdateStock");
                // The same two-result-set contract applies: the flag is read from Tables[1], and a
                // missing or empty second table rolls back.
                if (odstemp == null || odstemp.Tables[1].Rows.Count == 0)
                {
                    sReturn = "判断库存更新控制状态，未知错误！";
                    oCn.RollBack();
                    return false;
                }
                // Flag 1 updates stock before any check; otherwise stock is updated only
                // alongside, and after, an auto check.
                if (ClsPub.isLong(odstemp.Tables[1].Rows[0][0]) == 1)
                {
                    //更新库存
                    oCn.RunProc("exec h_p_IFK3_ToERP_MoveStockBill_UpdateStock " + omodel.HInterID.ToString());
                    //调拨申请单更新库存
                    oCn.RunProc("exec h_p_IFK3_ToERP_MoveStockBill_UpdateOrderStock " + omodel.HInterID.ToString());

                    // The check stamps the maker as checker and sets HBillStatus to 2.
                    if (sAutoCheck == "Y")
                    {
                        oCn.RunProc("Update Kf_ICStockBillMain Set HChecker='" + SqlText(omodel.HMaker) + "',HCheckDate=convert(varchar(10),getdate(),120),HBillStatus=2 where HInterID= " + omodel.HInterID.ToString());
                        //审核完成后处理中间表内的数据
                        oCn.RunProc("exec h_p_IFK3_ToERP_MoveStockBill_Check " + omodel.HInterID.ToString() + "," + omodel.HBillerID.ToString() + "");
                    }
                }
                else
                {
                    // With auto check off in this branch, the bill is saved with neither a check
                    // nor a stock update.
                    if (sAutoCheck == "Y")
                    {
                        oCn.RunProc("Update Kf_ICStockBillMain Set HChecker='" + SqlText(omodel.HMaker) + "',HCheckDate=convert(varchar(10),getdate(),120),HBillStatus=2 where HInterID= " + omodel.HInterID.ToString());
                        //审核完成后处理中间表内的数据
                        oCn.RunProc("exec h_p_IFK3_ToERP_MoveStockBill_Check " + omodel.HInterID.ToString() + "," + omodel.HBillerID.ToString() + "");
                        oCn.RunProc("exec h_p_IFK3_ToERP_MoveStockBill_UpdateStock " + omodel.HInterID.ToString());
                        //调拨申请单更新库存
                        oCn.RunProc("exec h_p_IFK3_ToERP_MoveStockBill_UpdateOrderStock " + omodel.HInterID.ToString());
                    }
                }

                // Any result other than 1 rolls back the whole save, with the procedure's second
                // cell as the message.
                if (sWMSControl == "Y")
                {
                    odstemp = oCn.RunProcReturn("EXEC h_p_KF_ICInventoryBarCodeQtyCtrl  " + omodel.HInterID.ToString(), "h_p_KF_ICInventoryBarCodeQtyCtrl");
                    if (ClsPub.isLong(odstemp.Tables[0].Rows[0][0]) == 1)
                    {
                    }
                    else
                    {
                        sReturn = ClsPub.isStrNull(odstemp.Tables[0].Rows[0][1]);
                        oCn.RollBack();
                        return false;
                    }
                }

                // The message is set before Commit and is overwritten by the catch block if Commit
                // fails.
                sReturn = "新增单据成功！";
                oCn.Commit();
                return true;

            }
            catch (Exception ex)
            {
                // The transaction is rolled back and the exception is rethrown, as in AddBill_PDA.
                sReturn = ex.Message;
                oCn.RollBack();
                throw ex;
            }
        }

        /// <summary>
        /// 销售出库单调拨申请单
        /// </summary>
        /// <param name="sReturn"></param>
        /// <returns></returns>
        public bool AddBill_PDA_MoveStockRequest(ref string sReturn)
        {

            // Reads no system parameters: the check step and the barcode control always run, and
            // no middle-table, check or stock-update procedure is called.
            try
            {
                //根据日期获取年月
                string sRes = "";
                int intYear = 0;
                int intPeriod = 0;
                // Year and period are derived from HDate before the transaction opens; a rejected
                // date returns false without any write.
                if (!DBUtility.Xt_BaseBillFun.Fun_AllowYearPeriod(omodel.HDate, ref intYear, ref intPeriod, ref sRes))
                {
                    sReturn = sRes;
                    return false;
                }
                omodel.HYear = intYear;
                omodel.HPeriod = intPeriod;

                // The existing main row with this HInterID is deleted first, so saving the same
                // key again replaces the header instead of duplicating it. This method does not
                // delete anything from Kf_ICStockBillSub directly.
                oCn.BeginTran();
                oCn.RunProc("Delete From Kf_ICStockBillMain  where HInterID=" + omodel.HInterID.ToString());
                //新增单据单据序时分录
                oCn.RunProc("EXEC h_p_Kf_MoveStockBillSub_Insert_MoveStockRequest "
                      + "" + omodel.HInterID.ToString() + ",'" + SqlText(omodel.HBillNo) + "'");

                //新增单据单据序时主表
                oCn.RunProc("Insert Into Kf_ICStockBillMain   "
                       + " (HBillType,HBillSubType,HInterID,HBillNo,HDate,HMainSourceBillType,HYear,HPeriod,HRemark,HMaker,HMakeDate,"
                       + " HSupID,HWHID,HSCWHID,HEmpID,HManagerID,HSecManagerID,HKeeperID,HDeptID,HExplanation,HInnerBillNo,HRedBlueFlag" + " ) "
                       + " values('" + BillType + "','" + HBillSubType + "'," + omodel.HInterID.ToString() + ",'" + SqlText(omodel.HBillNo) + "',"
                       + " convert(varchar(10),getdate(),120),"
                       + "'" + SqlText(omodel.HMainSourceBillType) + "', " + omodel.HYear.ToString() + "," + omodel.HPeriod.ToString() + ","
                       + "'" + SqlText(omodel.HRemark) + "',"
                       + "'" + SqlText(omodel.HMaker) + "',"
                       + "convert(varchar(10),getdate(),120), "
                       + "" + omodel.HSupID.ToString() + "," + omodel.HWHID.ToString() + "," + omodel.HSCWHID.ToString() + ","
                       + "" + omodel.HEmpID.ToString() + "," + omodel.HManagerID.ToString() + "," + omodel.HSecManagerID.ToString() + ", "
                       + "" + omodel.HKeeperID.ToString() + "," + omodel.HDeptID.ToString() + ",'" + SqlText(omodel.HExplanation) + "',"
                       + "'" + SqlText(omodel.HInnerBillNo) + "'," + Pub_Class.ClsPub.BoolToString(omodel.HRedBlueFlag) + ") ");


                //更新相关数据
                oCn.RunProc("exec h_p_Kf_UpDateMoveStockRequestRelation_Add " + omodel.HInterID.ToString());
                // The check stamp, with the maker as checker and HBillStatus set to 2, is
                // unconditional here.
                oCn.RunProc("Update Kf_ICStockBillMain Set HChecker='" + SqlText(omodel.HMaker) + "',HCheckDate=convert(varchar(10),getdate(),120),HBillStatus=2 where HInterID= " + omodel.HInterID.ToString());
                DataSet odstemp;
                // Barcode control runs regardless of WMS_ERPStockCtl. A first cell of 1 lets the
                // commit proceed, while any other value rolls back with the second cell as the
                // message.
                odstemp = oCn.RunProcReturn("EXEC h_p_KF_ICInventoryBarCodeQtyCtrl  " + omodel.HInterID.ToString(), "h_p_KF_ICInventoryBarCodeQtyCtrl");
                if (ClsPub.isLong(odstemp.Tables[0].Rows[0][0]) == 1)
                {
                }
                else
                {
                    sReturn = ClsPub.isStrNull(odstemp.Tables[0].Rows[0][1]);
                    oCn.RollBack();
                    return false;
                }

                // The success text is set just before Commit; a failing Commit leaves the
                // exception message in sReturn.
                sReturn = "新增单据成功！";
                oCn.Commit();
                return true;

            }
            catch (Exception ex)
            {
                // Rolls back and rethrows, so the deleted header is restored along with everything
                // else.
                sReturn = ex.Message;
                oCn.RollBack();
                throw ex;
            }

        }


        /// <summary>
        /// 检查单据是否可以更新
        /// </summary>
        /// <param name="lngBillKey"></param>
        /// <param name="iType"></param>
        /// <param name="sReturn"></param>
        /// <returns></returns>
        public bool CheckKF(long lngBillKey, int iType, ref string sReturn)
        {
            // Asks h_p_Kf_ICStockBill_CheckKF whether the bill may be updated, passing the bill
            // key and iType unquoted as numbers.
            try
            {
                DataSet odstemp = new DataSet();

                odstemp = oCn.RunProcReturn("exec  h_p_Kf_ICStockBill_CheckKF  " + lngBillKey + "," + iType, "gy_czygl");
                // If there is no DataSet or no row, the method returns false and leaves sReturn
                // unchanged.
                if (odstemp == null || odstemp.Tables[0].Rows.Count == 0)
                {
                    return false;
                }
                // A first cell of "N" means not allowed, so the method returns false with the
                // second cell as the message. Any other value, including an empty one, means
                // allowed, and the second cell is still copied into sReturn. For example,
                // ("Y","ok") gives true with "ok", and ("N","locked") gives false with "locked".
                if (ClsPub.isStrNull(odstemp.Tables[0].Rows[0][0]) == "N")
                {
                    sReturn = ClsPub.isStrNull(odstemp.Tables[0].Rows[0][1]);
                    return false;
                }
                sReturn = ClsPub.isStrNull(odstemp.Tables[0].Rows[0][1]);
                return true;

            }
            catch (Exception ex)
            {
                // The message goes into sReturn, and the exception still propagates to the caller.
                sReturn = ex.Message;
                throw ex;
            }
        }

          /// <summary>
        /// 删除条码
        /// </summary>
        /// <param name="lngBillKey"></param>
        /// <param name="sReturn"></param>
        /// <returns></returns>
        public bool Sub_DelBarCode(long lngBillKey, ref string sReturn)
        {
            try
            {
                // The argument is compared with HItemID, not HInterID, so this removes every
                // barcode row with that item key. No transaction is opened here, and deleting zero
                // rows still returns true.
                oCn.RunProc("Delete from Kf_ICStockBillSub_WMS where HitemID= " + lngBillKey + "");
                return true;
            }
            catch (Exception ex)
            {
                // Unlike the other methods, errors are not rethrown: the message goes into sReturn
                // and the method returns false.
                sReturn = ex.Message;
                return false;            
            }
        } 

    }
}
