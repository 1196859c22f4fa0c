/*
 * Persists one 检具档案 record in Gy_CheckToolsFileMain on top of the shared bill base. Callers fill
 * omodel, and then AddBill inserts it under a new HInterID, ModifyBill rewrites it by key,
 * ShowBill loads a row back into omodel, and CheckBill stamps the checker and check date. Every
 * statement is built by string concatenation: text values pass through SqlText and numbers are
 * written raw. AddBill and ModifyBill open a transaction on the inherited oCn and commit on
 * success. On any exception they roll back, copy the message into sReturn and rethrow, so they
 * either return true or throw.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Pub_Class;
using DBUtility;
using Model;


namespace DAL
{
  public class ClsGy_CheckToolsFileMain : ClsXt_BaseBill
   {
       /// <summary>
       /// Single model instance shared by all methods. ShowBill overwrites it, and AddBill and
       /// ModifyBill read from it, so it must be filled before either write is called.
       /// </summary>
       public Model.ClsGy_CheckToolsFileMain omodel = new Model.ClsGy_CheckToolsFileMain();
       public List<Model.ClsGy_CheckToolsFileSub> DetailColl = new List<Model.ClsGy_CheckToolsFileSub>(); 

       #region
       /// <summary>
       /// MvarItemKey names the main table, and CheckBill reuses it as the table to update.
       /// BillType 4101 is passed to ClsPub.CreateBillID in AddBill, and both it and HBillSubType
       /// are written into the new row's type columns.
       /// </summary>
       public ClsGy_CheckToolsFileMain()
        {
            MvarItemKeySub = "Gy_CheckToolsFileSub";
            MvarItemKeySub2 = "";
            MvarItemKeySub3 = "";
            MvarItemKeySub4 = "";
            MvarItemKey = "Gy_CheckToolsFileMain";
            MvarReportTitle = "检具档案";
            BillType = "4101";
            HBillSubType = "4101";
        }

       ~ClsGy_CheckToolsFileMain() 
       {
           DetailColl = null;
       }

       /// <summary>
       /// Doubles each single quote so the value fits inside a quoted SQL literal; for example ab'c
       /// becomes ab''c. A null becomes an empty string, so a null text field is stored as '' in
       /// the statement.
       /// </summary>
       private static string SqlText(object value)
       {
           return value == null ? "" : value.ToString().Replace("'", "''");
       }

       #endregion
       #region
       
       /// <summary>
       /// Rewrites the editable columns of the row whose HInterID equals lngBillKey, using values
       /// from omodel. HUpDater comes from ClsPub.CurUserName and HUpDateDate from the server's
       /// getdate(). HMaker and HMakeDate are not in the SET list, so they keep their inserted
       /// values.
       /// </summary>
       public override bool ModifyBill(long lngBillKey, ref String sReturn)
        {
            try
            {
                  oCn.BeginTran();

               // Text and date fields are quoted and escaped. ID, quantity, rate and life fields
               // are appended unquoted through ToString, so they land in the SQL as bare numbers.
               oCn.RunProc("UpDate Gy_CheckToolsFileMain set " +

             "  HBillNo='" + SqlText(omodel.HBillNo) + "',HDate='" + SqlText(omodel.HDate) + "',HYear='" + omodel.HYear.ToString() + "',HPeriod='" + omodel.HPeriod.ToString()
             + "',HBillStatus='" + omodel.HBillStatus + "',HRemark='" + SqlText(omodel.HRemark)  
              + "',HUpDater='" + ClsPub.CurUserName + "',HUpDateDate=getdate()"
              +",HCheckToolsNumber='" + SqlText(omodel.HCheckToolsNumber)
           + "',HCheckToolsNo='" + SqlText(omodel.HCheckToolsNo)
           + "',HName='"+ SqlText(omodel.HName)
           + "',HModel='" + SqlText(omodel.HModel)
           + "',HModel2='" + SqlText(omodel.HModel2)
           + "',HBarCode='"+ SqlText(omodel.HBarCode)
           + "',HSubjoin='" + SqlText(omodel.HSubjoin)
           + "',HSubjoin2='" + SqlText(omodel.HSubjoin2)
           + "',HSubjoin3='" + SqlText(omodel.HSubjoin3)
           + "',HPICNo='" + SqlText(omodel.HPICNo) 
           + "',HMaterID=" + omodel.HMaterID.ToString()
           + ",HMaterNumber='" + SqlText(omodel.HMaterNumber) 
           + "',HCheckToolsType=" + omodel.HCheckToolsType.ToString()
           + ",HUnitID=" + omodel.HUnitID.ToString()
           + ",HSecUnitID=" + omodel.HSecUnitID.ToString()
           + ",HSecUnitRate=" + omodel.HSecUnitRate.ToString()
           + ",HInComDate='" + SqlText(omodel.HInComDate) 
           + "',HOutComDate='" + SqlText(omodel.HOutComDate)
           + "',HOutComNo='" + SqlText(omodel.HOutComNo)
           + "',HDeptID=" + omodel.HDeptID.ToString()
           + ",HBatchNo='" + SqlText(omodel.HBatchNo)
           + "',HSupID=" + omodel.HSupID.ToString()
           + ",HSupNumber='" + SqlText(omodel.HSupNumber)
           + "',HPrintQty=" + omodel.HPrintQty.ToString()
           + ",HCheckToolsStatus='" + SqlText(omodel.HCheckToolsStatus)
           + "',HWhID=" + omodel.HWhID.ToString()
           + ",HVersion='" + SqlText(omodel.HVersion)
           + "',HSPGroupID=" + omodel.HSPGroupID.ToString()
           + ",HSPID=" + omodel.HSPID.ToString()
           + ",HDesignLife=" + omodel.HDesignLife.ToString()
           + ",HUseLife=" + omodel.HUseLife.ToString()
           + ",HLeaveLife=" + omodel.HLeaveLife.ToString()
           + ",HProdQty=" + omodel.HProdQty.ToString()
           + ",HProdWeight=" + omodel.HProdWeight.ToString() 
              + " where HInterID=" + lngBillKey);

         
                // Runs after the update and before the commit.
                DeleteRelation(ref sReturn, lngBillKey);

                // The success text is set before Commit. If Commit throws, the catch replaces it
                // with the error message.
                sReturn = "修改单据成功！";
                oCn.Commit();
                return true;
            }
            catch (Exception er)
            {
                // On failure the message goes to sReturn, the transaction is rolled back and the
                // exception is rethrown, so this method never returns false.
                sReturn = er.Message;
                oCn.RollBack();
                throw er;
            }
        }

        /// <summary>
        /// Inserts omodel as a new row. The insert lists fewer columns than ModifyBill sets:
        /// HPrintQty, HUseLife, HLeaveLife, HProdQty and HProdWeight are not written here.
        /// </summary>
        public override bool AddBill(ref String sReturn)
        {
            try
            {
                // The new key is obtained before the transaction opens and is stored in
                // omodel.HInterID, so after the call the model carries the key it was inserted
                // under.
                omodel.HInterID = ClsPub.CreateBillID(BillType, ref ClsPub.sExeReturnInfo);
                oCn.BeginTran();
               // HMaker is the current user and HMakeDate is the server's getdate(). HBillType and
               // HBillSubType come from the values set in the constructor.
               oCn.RunProc("Insert Into Gy_CheckToolsFileMain " +
                     "(HBillType,HBillSubType,HInterID,HBillNo,HBillStatus,HDate,HMaker,HMakeDate,HYear,HPeriod,HRemark," +
                     "HCheckToolsNumber,HCheckToolsNo,HName,HModel,HModel2," +
                     "HBarCode,HSubjoin,HSubjoin2,HSubjoin3,HPICNo," + 
                     "HMaterID,HMaterNumber,HCheckToolsType,HUnitID,HSecUnitID," +
                     "HSecUnitRate,HInComDate,HOutComDate,HOutComNo,HDeptID," +
                     "HBatchNo,HSupID,HSupNumber,HCheckToolsStatus,HWhID," +
                     "HVersion,HSPGroupID,HSPID,HDesignLife)" +
                     "  values('" + BillType + "','" + HBillSubType + "'," + omodel.HInterID
                     + ",'" + SqlText(omodel.HBillNo) + "'," + omodel.HBillStatus + ",'" + SqlText(omodel.HDate) + "','" + ClsPub.CurUserName + "',getdate()," + omodel.HYear + "," + omodel.HPeriod
                     + ",'" + SqlText(omodel.HRemark)
                     + "','" + SqlText(omodel.HCheckToolsNumber)
                     + "','" + SqlText(omodel.HCheckToolsNo)
                     + "','" + SqlText(omodel.HName)
                     + "','" + SqlText(omodel.HModel)
                     + "','" + SqlText(omodel.HModel2)
                     + "','" + SqlText(omodel.HBarCode)
                     + "','" + SqlText(omodel.HSubjoin)
                     + "','" + SqlText(omodel.HSubjoin2)
                     + "','" + SqlText(omodel.HSubjoin3)
                     + "','" + SqlText(omodel.HPICNo)
                     + "'," + omodel.HMaterID.ToString()
                     + ",'" + SqlText(omodel.HMaterNumber)
                     + "'," + omodel.HCheckToolsType.ToString()
                     + "," + omodel.HUnitID.ToString()
                     + "," + omodel.HSecUnitID.ToString()
                     + "," + omodel.HSecUnitRate.ToString()
                     + ",'" + SqlText(omodel.HInComDate.ToString())
                     + "','" + SqlText(omodel.HOutComDate.ToString())

                     + "','" + SqlText(omodel.HOutComNo) 
                     + "'," + omodel.HDeptID.ToString()
                     + ",'" + SqlText(omodel.HBatchNo) 
                     + "'," + omodel.HSupID.ToString()
                     + ",'" + SqlText(omodel.HSupNumber)
                     + "','" + SqlText(omodel.HCheckToolsStatus)
                     + "'," + omodel.HWhID.ToString()
                     + ",'" + SqlText(omodel.HVersion)
                     + "'," + omodel.HSPGroupID.ToString()
                     + "," + omodel.HSPID.ToString()
                     + "," + omodel.HDesignLife.ToString()
                     + ") ");


                sReturn = "新增单据成功！";
                oCn.Commit();
                return true;
            }
            catch (Exception er)
            {
                // Same failure handling as ModifyBill: the message goes to sReturn, then rollback,
                // then rethrow.
                sReturn = er.Message;
                oCn.RollBack();
                throw er;
            }
        }

        /// <summary>
        /// Loads the row keyed by lngBillKey into omodel. An empty result returns false with 单据未找到
        /// in sReturn and leaves omodel unchanged; otherwise only the first row is read.
        /// </summary>
        public override bool ShowBill(long lngBillKey, ref String sReturn)
        {
            try
            {
                DataSet ds;
                ds = oCn.RunProcReturn("Select * from Gy_CheckToolsFileMain Where HInterID=" + lngBillKey
               , "Gy_CheckToolsFileMain");
                if (ds.Tables[0].Rows.Count == 0)
                {
                    sReturn = "单据未找到！";
                    return false;
                }

                // Typed fields go through the ClsPub converters, while the audit names and dates
                // (maker, updater, checker, closer, deleter) are kept as trimmed strings. Every
                // named column must exist in the result, because reading a missing column from a
                // DataRow throws and the catch rethrows.
                omodel.HInterID = ClsPub.isLong(ds.Tables[0].Rows[0]["HInterID"]);
                omodel.HBillNo = ds.Tables[0].Rows[0]["HBillNo"].ToString().Trim();
                omodel.HDate = ClsPub.isDate(ds.Tables[0].Rows[0]["HDate"]);
                omodel.HYear = ClsPub.isLong(ds.Tables[0].Rows[0]["HYear"]);
                omodel.HPeriod = ClsPub.isLong(ds.Tables[0].Rows[0]["HPeriod"]);
                // These flow fields are read here but are not written by AddBill or ModifyBill.
                omodel.HCheckItemNowID = ClsPub.isLong(ds.Tables[0].Rows[0]["HCheckItemNowID"]);
                omodel.HCheckItemNextID = ClsPub.isLong(ds.Tables[0].Rows[0]["HCheckItemNextID"]);
                omodel.HCheckFlowID = ClsPub.isLong(ds.Tables[0].Rows[0]["HCheckFlowID"]);
                omodel.HRemark = ds.Tables[0].Rows[0]["HRemark"].ToString().Trim();
                omodel.HBillStatus = ClsPub.isInt(ds.Tables[0].Rows[0]["HBillStatus"]);
                omodel.HBillType = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HBillType"]);
                omodel.HBillSubType = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HBillSubType"]);
                omodel.HMaker = ds.Tables[0].Rows[0]["HMaker"].ToString().Trim();
                omodel.HMakeDate = ds.Tables[0].Rows[0]["HMakeDate"].ToString().Trim();
           
                omodel.HUpDateDate = ds.Tables[0].Rows[0]["HUpDateDate"].ToString().Trim();
                omodel.HUpDater = ds.Tables[0].Rows[0]["HUpDater"].ToString().Trim();
                omodel.HBackDate = ds.Tables[0].Rows[0]["HBackDate"].ToString().Trim();
                omodel.HBacker = ds.Tables[0].Rows[0]["HBacker"].ToString().Trim();
                omodel.HCheckDate = ds.Tables[0].Rows[0]["HCheckDate"].ToString().Trim();
                omodel.HChecker = ds.Tables[0].Rows[0]["HChecker"].ToString().Trim();
                omodel.HCloseDate = ds.Tables[0].Rows[0]["HCloseDate"].ToString().Trim();
                omodel.HCloseMan = ds.Tables[0].Rows[0]["HCloseMan"].ToString().Trim();

                omodel.HDeleteDate = ds.Tables[0].Rows[0]["HDeleteDate"].ToString().Trim();
                omodel.HDeleteMan = ds.Tables[0].Rows[0]["HDeleteMan"].ToString().Trim();

                omodel.HCheckToolsNumber = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HCheckToolsNumber"]);
                omodel.HCheckToolsNo = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HCheckToolsNo"]);
                omodel.HName = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HName"]); 
                omodel.HModel = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HModel"]); 
                omodel.HModel2 = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HModel2"]); 
                omodel.HBarCode = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HBarCode"]); 
                omodel.HSubjoin = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HSubjoin"]); 
                omodel.HSubjoin2 = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HSubjoin2"]); 
                omodel.HSubjoin3 = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HSubjoin3"]); 
                omodel.HPICNo = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HPICNo"]);
                omodel.HMaterID = ClsPub.isLong(ds.Tables[0].Rows[0]["HMaterID"]); 
                omodel.HMaterNumber = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HMaterNumber"]); 
                omodel.HCheckToolsType = ClsPub.isLong(ds.Tables[0].Rows[0]["HCheckToolsType"]);
                omodel.HUnitID = ClsPub.isLong(ds.Tables[0].Rows[0]["HUnitID"]); 
                omodel.HSecUnitID = ClsPub.isLong(ds.Tables[0].Rows[0]["HSecUnitID"]);
                omodel.HSecUnitRate = ClsPub.isSingle(ds.Tables[0].Rows[0]["HSecUnitRate"]);
                omodel.HInComDate = ClsPub.isDate(ds.Tables[0].Rows[0]["HInComDate"]);
                omodel.HOutComDate = ClsPub.isDate(ds.Tables[0].Rows[0]["HOutComDate"]);
                omodel.HOutComNo = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HOutComNo"]);
                omodel.HDeptID = ClsPub.isLong(ds.Tables[0].Rows[0]["HDeptID"]);
                omodel.HBatchNo = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HBatchNo"]); 
                omodel.HSupID = ClsPub.isLong(ds.Tables[0].Rows[0]["HSupID"]);
                omodel.HSupNumber = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HSupNumber"]); 
                omodel.HCheckToolsStatus = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HCheckToolsStatus"]); 
                omodel.HWhID = ClsPub.isLong(ds.Tables[0].Rows[0]["HWhID"]);
                omodel.HVersion = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HVersion"]); 
                omodel.HSPGroupID = ClsPub.isLong(ds.Tables[0].Rows[0]["HSPGroupID"]);
                omodel.HSPID = ClsPub.isLong(ds.Tables[0].Rows[0]["HSPID"]);
                omodel.HDesignLife = ClsPub.isSingle(ds.Tables[0].Rows[0]["HDesignLife"]);
                omodel.HPrintQty = ClsPub.isLong(ds.Tables[0].Rows[0]["HPrintQty"]);
                omodel.HUseLife = ClsPub.isSingle(ds.Tables[0].Rows[0]["HUseLife"]);
                omodel.HLeaveLife = ClsPub.isSingle(ds.Tables[0].Rows[0]["HLeaveLife"]);
                omodel.HProdQty = ClsPub.isDoule(ds.Tables[0].Rows[0]["HProdQty"]);
                omodel.HProdWeight = ClsPub.isDoule(ds.Tables[0].Rows[0]["HProdWeight"]);

                sReturn = "显示单据成功！";

                return true;
            }
            catch (Exception er)
            {
                // No transaction is opened here, so the catch only records the message and
                // rethrows.
                sReturn = er.Message;
                throw er;
            }
        }

        /// <summary>
        /// Marks the row as checked by writing the current user and ClsPub.GetServerDate(-1) into
        /// HChecker and HCheckDate. It opens no transaction of its own and clears sReturn on
        /// success.
        /// </summary>
        public bool CheckBill(long lngBillKey, ref String sReturn)
        {
            try
            {
                String sChecker = ClsPub.CurUserName;
                String sChkDate = ClsPub.GetServerDate(-1);
                // MvarItemKey was set to Gy_CheckToolsFileMain in the constructor, so this targets
                // the same table as the other methods.
                oCn.RunProc(" Update " + MvarItemKey + " set HChecker='" + sChecker + "',HCheckDate='" + sChkDate + "' Where HInterID=" + lngBillKey);
                sReturn = "";
                return true;
            }
            catch (Exception er)
            {
                sReturn = er.Message;
                throw er;
            }
        }
        #endregion chaxun
    }
}
