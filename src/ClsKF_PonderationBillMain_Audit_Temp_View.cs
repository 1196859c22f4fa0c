/*
 * Reads and checks the barcode audit temporary table and related inventory data by building SQL
 * text or stored-procedure calls and running them through ClsCN.RunProcReturn. Most methods return
 * the DataSet or null when the first table is empty. The quantity checks return a bool and write
 * the usable quantity back through a ref argument. Every call passes ClsPub.sExeReturnInfo by
 * reference, so that shared static field holds the execution info of the latest query from any
 * method. GetInfoByID and GetInfoByNumber must run before omodel is read, because only GetInfo
 * fills it.
 */
using System;
using DBUtility;
using Pub_Class;
using SQLHelper;
using System.Data;

namespace DAL
{
     /// <summary>
     /// Query and check layer over KF_PonderationBillMain_Audit_Temp; the table name and title come
     /// from the base-class fields set in the constructor.
     /// </summary>
     public class ClsKF_PonderationBillMain_Audit_Temp_View : ClsGy_Base_View 
     {
          /// <summary>
          /// Replaced by a new instance on every successful GetInfo call, so a reference taken
          /// earlier keeps the values of the earlier load.
          /// </summary>
          public Model.ClsKF_PonderationBillMain_Audit_Temp omodel = new Model.ClsKF_PonderationBillMain_Audit_Temp();

          /// <summary>
          /// Shared connection helper for every method except CheckICInventory_FIFO_Tmp, which
          /// opens and disposes its own.
          /// </summary>
          private ClsCN oCn = new ClsCN();

          public ClsKF_PonderationBillMain_Audit_Temp_View()
          {
               // Display title for the base view.
               MvarReportTitle = "出入库条码稽核临时表";
               // Used as the table name in the queries built by GetInfoByID and GetInfoByNumber,
               // so it must name an existing table whose columns match those read in GetInfo.
               MvarItemKey = "KF_PonderationBillMain_Audit_Temp";
               // Base-class listing query returning item IDs in ascending order.
               SQLName = "Select HItemID from KF_PonderationBillMain_Audit_Temp Order by HItemID ";
          }

          /// <summary>
          /// Only suppresses finalization; the shared oCn is left as it is.
          /// </summary>
          public void Dispose()
          {
               GC.SuppressFinalize(this);
          }

          /// <summary>
          /// Doubles every single quote so the value can sit inside a quoted SQL literal, e.g. A'B
          /// becomes A''B; null stays null, and string concatenation then turns it into an empty
          /// literal ''.
          /// </summary>
          private static string SqlStr(string sValue)
          {
               return sValue == null ? null : sValue.Replace("'", "''");
          }

          /// <summary>
          /// Asks h_p_Kf_CheckBarCodeQty whether the quantity in sRelQty is acceptable for this
          /// bill, batch and barcode. No rows means the check passed: it returns true and leaves
          /// sRelQty unchanged. A row means it failed: sRelQty is replaced with that row's HQtyMust
          /// and false is returned.
          /// </summary>
          public  bool CheckQtyByBarCodeBill(long InterID,string sBillType, string sBatchNo, string sBarCode, ref double sRelQty)
          {
               try
               {
                   // The incoming value of sRelQty is sent as the last argument, so callers must
                   // load it with the quantity to check before the call.
                   DataSet Ds = oCn.RunProcReturn("exec h_p_Kf_CheckBarCodeQty " + InterID.ToString() + ",'" + SqlStr(sBillType) + "','" + SqlStr(sBatchNo) + "','" + SqlStr(sBarCode) + "'," + sRelQty.ToString() + "", "h_p_Kf_CheckBarCodeQty", ref ClsPub.sExeReturnInfo);
                    if (Ds.Tables[0].Rows.Count == 0)
                    {
                        return true;
                    }

                    sRelQty = ClsPub.isDoule(Ds.Tables[0].Rows[0]["HQtyMust"]);

                    return false;
               }
               catch (Exception ex)
               {
                    // Zeroed before the rethrow so a caller that catches the exception never reads
                    // a stale quantity.
                    sRelQty = 0;
                    throw ex;
               }
          }

          /// <summary>
          /// Checks a requested quantity against two stock sources for one barcode, warehouse and
          /// stock place: the WMS procedure and the k3 procedure. It returns true only when sQty
          /// fits within both, and then sRelQty equals sQty. Otherwise it returns false and sRelQty
          /// holds the limiting stock figure chosen by the branches below.
          /// </summary>
          public bool CheckQtyByBarCode(string sBarCode, long HWHID, long HSPID, string sBatchNo, double sQty,ref double sRelQty)
          {
               try
               {
                   // Both queries must succeed before any comparison, so a failure in the second
                   // throws even if the first returned stock.
                   DataSet Ds = oCn.RunProcReturn("exec h_p_KF_ICInventory_WMS '" + SqlStr(sBarCode) + "'," + HWHID.ToString() + "," + HSPID.ToString() + ",0,'" + SqlStr(sBatchNo) + "'", "h_p_KF_ICInventory_WMS", ref ClsPub.sExeReturnInfo);
                   DataSet Ds2=oCn.RunProcReturn("exec h_p_k3_icinventory '" + SqlStr(sBarCode) + "'," + HWHID.ToString() + "," + HSPID.ToString() + "", "h_p_k3_icinventory", ref ClsPub.sExeReturnInfo);
                    // Missing stock in either source counts as no stock at all: quantity 0 and
                    // false.
                    if(Ds.Tables[0].Rows.Count==0 ||Ds2.Tables[0].Rows.Count==0)
                    {
                         sRelQty = 0;
                         return false;
                    }

                    double vKFRelQty=0;
                    
                    double vK3RelQty = 0;

                    vKFRelQty = ClsPub.isDoule(Ds.Tables[0].Rows[0]["HQty"]);
                    vK3RelQty = ClsPub.isDoule(Ds2.Tables[0].Rows[0]["HQty"]);

                    // Exceeds both sources: the k3 figure is reported. For example, sQty 10, KF 8
                    // and k3 6 gives sRelQty 6.
                    if (sQty> vKFRelQty && sQty > vK3RelQty)
                    {
                         sRelQty = vK3RelQty;
                         return false;
                    }
                    // Exceeds only the KF figure: e.g. sQty 10, KF 8, k3 12 gives sRelQty 8.
                    if (sQty> vKFRelQty && sQty <= vK3RelQty)
                    {
                         sRelQty = vKFRelQty;
                         return false;
                    }
                    // Exceeds only the k3 figure: e.g. sQty 10, KF 12, k3 6 gives sRelQty 6.
                    if (sQty <= vKFRelQty && sQty > vK3RelQty)
                    {
                         sRelQty = vK3RelQty;
                         return false;
                    }
                    // Fits both, e.g. sQty 5, KF 8, k3 6, so the requested quantity is confirmed
                    // unchanged.
                    sRelQty = sQty;
                    return true;

                  
               }
               catch (Exception ex)
               {
                    // Reset to 0 before rethrowing so the caller never acts on a partial result.
                    sRelQty = 0;
                    throw ex;
               }
          }

          /// <summary>
          /// Bill-aware variant that also resolves the warehouse and stock place. The first
          /// procedure takes the caller's HWHID and HSPID and returns the KF quantity together with
          /// the warehouse and place it settled on; these are written back through the ref
          /// arguments. The k3 procedure is then called with the resolved IDs, so the order of the
          /// two calls matters. The same four-way comparison as the other overload decides the
          /// result.
          /// </summary>
          public bool CheckQtyByBarCode(long InterID, string sBillType, string sBarCode, ref long HWHID, ref long HSPID, double sQty, ref double sRelQty)
          {
               try
               {
                   DataSet Ds = oCn.RunProcReturn("exec h_p_KF_ICInventory_WMS_GetWHAndSP_Audit " + InterID.ToString() + ",'" + SqlStr(sBillType) + "','" + SqlStr(sBarCode) + "'," + HWHID.ToString() + "," + HSPID.ToString() + "", "h_p_KF_ICInventory_WMS_GetWHAndSP_Audit", ref ClsPub.sExeReturnInfo);
                   
                    // With no KF row, the ref warehouse and place IDs keep the caller's values.
                    if(Ds.Tables[0].Rows.Count==0)
                    {
                         sRelQty = 0;
                         return false;
                    }

                    double vKFRelQty=0;
                    
                    double vK3RelQty = 0;

                    vKFRelQty = ClsPub.isDoule(Ds.Tables[0].Rows[0]["HKFQty"]);

                    // The IDs are overwritten here, before the k3 check; if that check then finds
                    // nothing, the caller still receives the resolved IDs along with false.
                    HWHID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HWhID"]);
                    HSPID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HSPID"]);
                    
                   DataSet Ds2=oCn.RunProcReturn("exec h_p_K3_ICInventory_WMS_GetWHAndSP_Audit " + InterID.ToString() + ",'" + SqlStr(sBillType) + "','" + SqlStr(sBarCode) + "'," + HWHID.ToString() + "," + HSPID.ToString() + "", "h_p_K3_ICInventory_WMS_GetWHAndSP_Audit", ref ClsPub.sExeReturnInfo);
                    if (Ds2.Tables[0].Rows.Count == 0)
                    {
                         sRelQty = 0;
                         return false;
                    }
                    
                    // Both result sets expose their quantity in a column named HKFQty.
                    vK3RelQty = ClsPub.isDoule(Ds2.Tables[0].Rows[0]["HKFQty"]);

                    // Same decision table as the other overload: when sQty exceeds both figures
                    // the k3 figure is reported. For example, sQty 10, KF 7 and k3 9 gives sRelQty
                    // 9.
                    if (sQty > vKFRelQty && sQty > vK3RelQty)
                    {
                         sRelQty = vK3RelQty;
                         return false;
                    }
                    if (sQty > vKFRelQty && sQty <= vK3RelQty)
                    {
                         sRelQty = vKFRelQty;
                         return false;
                    }
                    if (sQty <= vKFRelQty && sQty > vK3RelQty)
                    {
                         sRelQty = vK3RelQty;
                         return false;
                    }
                    sRelQty = sQty;
                    return true;

               }
               catch (Exception ex)
               {
                    sRelQty = 0;
                    throw ex;
               }
          }

          /// <summary>
          /// True when h_p_KF_CheckInfoByBarCode_Audit returns at least one row for this bill and
          /// barcode, otherwise false.
          /// </summary>
          public bool CheckInfoByBarCode_Audit(long HInterID, string sBarCode)
          {
               try
               {
                   DataSet Ds = oCn.RunProcReturn("exec h_p_KF_CheckInfoByBarCode_Audit "+HInterID.ToString()+",'"+SqlStr(sBarCode)+"'", "h_p_KF_CheckInfoByBarCode_Audit", ref ClsPub.sExeReturnInfo);
                    if (Ds.Tables[0].Rows.Count == 0)
                    {
                         return false;
                    }
                    return true;
               }
               catch (Exception ex)
               {
                   
                    throw ex;
               }
          }
          

          #region 公共资料
          /// <summary>
          /// 通过ItemID 返回公共信息
          /// </summary>
          public override bool GetInfoByID(long sItemID)
          {
               try
               {
                   // The numeric ID is compared as a quoted literal. No matching row gives false;
                   // otherwise GetInfo loads the first row into omodel.
                   DataSet Ds = oCn.RunProcReturn("Select * from " + MvarItemKey + " Where HItemID='" + sItemID + "'", MvarItemKey, ref ClsPub.sExeReturnInfo);

                    if (Ds.Tables[0].Rows.Count == 0)
                         return false;
                    return GetInfo(Ds);
               }
               catch (Exception ex)
               {
                    throw ex;
               }
          }
          #region 出入库稽核临时表视图
          /// <summary>
          /// 出入库稽核临时表
          /// </summary>
          public DataSet GetInfoByID_View_Check(long HInterID, string sBillType,string sWhere)
          {
               try
               {
                   // sWhere is appended as raw SQL after the bill-type condition, so it must be
                   // empty or a complete fragment such as " and HMaterID=5". Only sBillType is
                   // quote-escaped.
                   DataSet Ds = oCn.RunProcReturn("Select * from h_v_KF_PonderationBillMain_Audit_Temp_Wh_SP Where HInterID=" + HInterID.ToString() + " and HBillType='" + SqlStr(sBillType) + "' " + sWhere, "h_v_KF_PonderationBillMain_Audit_Temp_Wh_SP", ref ClsPub.sExeReturnInfo);

                    // An empty result comes back as null rather than an empty DataSet, so callers
                    // must test for null before touching Tables.
                    if (Ds.Tables[0].Rows.Count == 0)
                         return null;
                    return Ds;
               }
               catch (Exception ex)
               {
                    throw ex;
               }
          }

          public DataSet GetInfoByID_View_CheckStcok(long HInterID, string sBillType, string sWhere)
          {
               try
               {
                   // Delegates the stock check for the whole bill to a stored procedure, passing
                   // only the bill ID and bill type.
                   DataSet Ds = oCn.RunProcReturn("exec h_p_KF_PonderationBillMain_Audit_Temp_CheckStock "+ HInterID.ToString() +",'" + SqlStr(sBillType) +"'" , "h_p_KF_PonderationBillMain_Audit_Temp_CheckStock", ref ClsPub.sExeReturnInfo);

                    if (Ds.Tables[0].Rows.Count == 0)
                         return null;
                    return Ds;
               }
               catch (Exception ex)
               {
                    throw ex;
               }
          }

          /// <summary>
          /// 出入库稽核临时表
          /// </summary>
          public DataSet GetInfoByID_View_FIFO(long HInterID, string sBillType, string sWhere)
          {
               try
               {
                   // Same filter pattern as GetInfoByID_View_Check, against the FIFO temporary
                   // view.
                   DataSet Ds = oCn.RunProcReturn("select * from  h_v_Kf_ICInventory_FIFO_Tmp Where HInterID=" + HInterID.ToString() + " and HBillType='" + SqlStr(sBillType) + "' " + sWhere, "h_v_Kf_ICInventory_FIFO_Tmp", ref ClsPub.sExeReturnInfo);

                    if (Ds.Tables[0].Rows.Count == 0)
                         return null;
                    return Ds;
               }
               catch (Exception ex)
               {
                    throw ex;
               }
          }

          /// <summary>
          /// 出入库稽核临时表
          /// </summary>
          public DataSet GetInfoByID_View_FIFO(long HInterID, string sBillType, long HMaterID, string sWhere)
          {
               try
               {
                   // sWhere is concatenated directly after the material ID with no separator, so a
                   // non-empty fragment must begin with a space, e.g. " and HBatchNo='B1'".
                   DataSet Ds = oCn.RunProcReturn("select * from  h_v_Kf_ICInventory_FIFO_Tmp_New Where HInterID=" + HInterID.ToString() + " and HBillType='" + SqlStr(sBillType) + "'  and HMaterID=" + HMaterID.ToString() + sWhere, "h_v_Kf_ICInventory_FIFO_Tmp_New", ref ClsPub.sExeReturnInfo);

                    if (Ds.Tables[0].Rows.Count == 0)
                         return null;
                    return Ds;
               }
               catch (Exception ex)
               {
                    throw ex;
               }
          }

          /// <summary>
          /// 条码返回视图
          /// </summary>
          public DataSet GetBarCodeByID_View(long HInterID, string sBillType, long HMaterID, string sWhere)
          {
               try
               {
                   // Rows with zero quantity are always excluded. HMaterID is appended directly,
                   // so sWhere also needs its own leading space here.
                   DataSet Ds = oCn.RunProcReturn("Select * from KF_PonderationBillMain_Audit_Temp Where HQty<>0 and HInterID=" + HInterID.ToString() + " and HBillType='" + SqlStr(sBillType) + "' and HMaterID=" + HMaterID + sWhere, "KF_PonderationBillMain_Audit_Temp", ref ClsPub.sExeReturnInfo);

                    if (Ds.Tables[0].Rows.Count == 0)
                         return null;
                    return Ds;
               }
               catch (Exception ex)
               {
                    throw ex;
               }
          }
          #endregion
         


          /// <summary>
          /// 条码稽核临时表
          /// </summary>
          public DataSet GetBarCodeByID_View(long HInterID, string sBillType, long HMaterID,long HWhID,long HSPID,long HSCWhID,long HSCSPID,string HBatchNo,long HSourceInterID,long HSourceEntryID, string sWhere)
          {
               try
               {
                   // Sums HQty per batch, barcode, warehouses and stock places for one source
                   // entry. The batch test (HBatchNo='x' or 'x'='') turns itself off for an empty
                   // batch number: with "" the second half reads ''='' and matches every row. A
                   // null batch behaves the same way, because SqlStr returns null and it
                   // concatenates as empty.
                   DataSet Ds = oCn.RunProcReturn("Select HBatchNo,HBarCode,HWHID,HStockPlaceID,HSCWHID,HOutStockPlaceID,sum(HQty) HQty from KF_PonderationBillMain_Audit_Temp Where HQty<>0 and HInterID=" + HInterID.ToString() + " and HBillType='" + SqlStr(sBillType) + "' and HMaterID=" + HMaterID + " and (HBatchNo='" + SqlStr(HBatchNo) + "' or '" + SqlStr(HBatchNo) + "' ='')" + " and HSourceInterID=" + HSourceInterID + " and HSourceEntryID=" + HSourceEntryID + sWhere + " Group by HBatchNo,HBarCode,HWHID,HStockPlaceID,HSCWHID,HOutStockPlaceID", "KF_PonderationBillMain_Audit_Temp", ref ClsPub.sExeReturnInfo);

                    // Null again stands for "nothing found", including when every matching row has
                    // zero quantity.
                    if (Ds.Tables[0].Rows.Count == 0)
                         return null;
                    return Ds;
               }
               catch (Exception ex)
               {
                    throw ex;
               }
          }


          

          /// <summary>
          /// 加载公共信息
          /// </summary>
          public override bool GetInfoByNumber(string sNumber)
          {
               try
               {
                   // Looks the record up by barcode rather than ID; if several rows share the
                   // barcode, GetInfo keeps only the first.
                   DataSet Ds = oCn.RunProcReturn("Select * from " + MvarItemKey + " Where HBarCode='" + SqlStr(sNumber) + "'", MvarItemKey, ref ClsPub.sExeReturnInfo);

                    if (Ds.Tables[0].Rows.Count == 0)
                         return false;
                    return GetInfo(Ds);
               }
               catch (Exception ex)
               {
                    throw ex;
               }
          }

          /// <summary>
          /// 给对象赋值（即加载当前公共信息的具化信息 ）
          /// </summary>
          public override bool GetInfo(DataSet Ds)
          {
               try
               {
                    // A fresh model ensures no field from a previously loaded record survives when
                    // this row lacks a value.
                    omodel = new Model.ClsKF_PonderationBillMain_Audit_Temp();

                    // Only the first row is read. Every listed column must exist in the result, or
                    // the DataRow indexer throws, so the source table must keep all of these
                    // columns.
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
                    omodel.HAuditFlag = ClsPub.isBool(Ds.Tables[0].Rows[0]["HAuditFlag"]);
                    omodel.HSourceBillType = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HSourceBillType"]);
                    omodel.HSourceInterID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HSourceInterID"]);
                    omodel.HSourceEntryID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HSourceEntryID"]);
                    

                    return true;
               }
               catch (Exception ex)
               {
                    throw ex;
               }
          }
          #endregion

          /// <summary>
          /// 通过公共查询条件，返回视图对象集信息(销售出库单条码得到客户代码)
          /// </summary>
          public DataSet GetCusAndBarCodeByID_View(long HInterID,string sWhere)
          {
               try
               {
                   // sWhere is appended with no leading separator, so a non-empty fragment must
                   // begin with a space and a conjunction.
                   DataSet Ds = oCn.RunProcReturn("Select * from h_v_K3_GetCusAndBarCodeList Where HInterID=" + HInterID.ToString()  + sWhere, "h_v_K3_GetCusAndBarCodeList", ref ClsPub.sExeReturnInfo);

                    if (Ds.Tables[0].Rows.Count == 0)
                         return null;
                    return Ds;
               }
               catch (Exception ex)
               {
                    throw ex;
               }
          }

          #region 出入库稽核临时表视图
          /// <summary>
          /// 通过公共查询条件，返回视图对象集信息
          /// </summary>
          public DataSet GetInfoByID_View(long HInterID, string sBillType, string sWhere)
          {
               try
               {
                   // Detail view of the audit rows for one bill and bill type, with the same raw
                   // sWhere rule and null-on-empty result.
                   DataSet Ds = oCn.RunProcReturn("Select * from h_v_KF_PonderationBillMain_Audit_Temp Where HInterID=" + HInterID.ToString() + " and HBillType='" + SqlStr(sBillType) + "' " + sWhere, "h_v_KF_PonderationBillMain_Audit_Temp", ref ClsPub.sExeReturnInfo);

                    if (Ds.Tables[0].Rows.Count == 0)
                         return null;
                    return Ds;
               }
               catch (Exception ex)
               {
                    throw ex;
               }
          }

          /// <summary>
          /// 通过公共查询条件，返回视图对象集信息(合计)
          /// </summary>
          public DataSet GetInfoByID_View_Sum(long HInterID, string sBillType, string sWhere)
          {
               try
               {
                   // Summary view for the same bill filter; it is read exactly like the detail
                   // view, only from the _Sum view.
                   DataSet Ds = oCn.RunProcReturn("Select * from h_v_KF_PonderationBillMain_Audit_Temp_Sum Where HInterID=" + HInterID.ToString() + " and HBillType='" + SqlStr(sBillType) + "' " + sWhere, "h_v_KF_PonderationBillMain_Audit_Temp_Sum", ref ClsPub.sExeReturnInfo);

                    if (Ds.Tables[0].Rows.Count == 0)
                         return null;
                    return Ds;
               }
               catch (Exception ex)
               {
                    throw ex;
               }
          }

          /// <summary>
          /// 通过公共查询条件，返回离线视图对象集信息
          /// </summary>
          public DataSet GetInfoByID_View(string sBillType, string sWhere)
          {
               try
               {
                   // Offline variant: there is no bill ID filter, so only the bill type and sWhere
                   // restrict the rows.
                   DataSet Ds = oCn.RunProcReturn("Select * from h_v_KF_PonderationBillMain_Audit_Temp_OffLine Where  HBillType='" + SqlStr(sBillType) + "' " + sWhere, "h_v_KF_PonderationBillMain_Audit_Temp_OffLine", ref ClsPub.sExeReturnInfo);

                    if (Ds.Tables[0].Rows.Count == 0)
                         return null;
                    return Ds;
               }
               catch (Exception ex)
               {
                    throw ex;
               }
          }

          /// <summary>
          /// 返回视图对象集信息
          /// </summary>
          public DataSet GetKF_PonderationBillMain_Audit_TempList(string sBillType, string sWhere)
          {
               try
               {
                    // Here sWhere is passed to the procedure as a quoted, escaped string argument
                    // rather than appended as SQL, so quotes inside it are doubled before the
                    // call.
                    DataSet Ds = oCn.RunProcReturn("exec  h_p_KF_GetPonderationBillMain_Audit_TempList '" + SqlStr(sBillType) + "','" + SqlStr(sWhere) + "'", "h_p_KF_GetPonderationBillMain_Audit_TempList", ref ClsPub.sExeReturnInfo);

                    if (Ds.Tables[0].Rows.Count == 0)
                         return null;
                    return Ds;
               }
               catch (Exception ex)
               {
                    throw ex;
               }
          }

          /// <summary>
          /// 返回视图对象集信息
          /// </summary>
          public DataSet GetKF_PonderationBillMain_Audit_TempList_ChangeBox(string sBillType, string sWhere)
          {
               try
               {
                    // Same argument passing as the list above, calling the change-box procedure
                    // instead.
                    DataSet Ds = oCn.RunProcReturn("exec  h_p_KF_GetPonderationBillMain_Audit_TempList_ChangeBox '" + SqlStr(sBillType) + "','" + SqlStr(sWhere) + "'", "h_p_KF_GetPonderationBillMain_Audit_TempList_ChangeBox", ref ClsPub.sExeReturnInfo);

                    if (Ds.Tables[0].Rows.Count == 0)
                         return null;
                    return Ds;
               }
               catch (Exception ex)
               {
                    throw ex;
               }
          }
          #endregion

          /// <summary>
          /// 条码管理的物料的情况
          /// </summary>
          public DataSet GetMaterByBarCode_View(string sWhere)
          {
               try
               {
                   // The filter travels as one escaped string argument; the procedure decides how
                   // to apply it.
                   DataSet Ds = oCn.RunProcReturn(" exec h_p_KF_ICInventory_BarCodeMater_Main '" + SqlStr(sWhere) + "'", "h_p_KF_ICInventory_BarCodeMater_Main", ref ClsPub.sExeReturnInfo);

                    if (Ds.Tables[0].Rows.Count == 0)
                         return null;
                    return Ds;
               }
               catch (Exception ex)
               {
                    throw ex;
               }
          }

          public DataSet GetICInventoryByBarCode_View(string sWhere)
          {
               try
               {
                   // Detail counterpart of GetMaterByBarCode_View, passing the filter the same
                   // way.
                   DataSet Ds = oCn.RunProcReturn(" exec h_p_KF_ICInventory_BarCodeMater_Sub '" + SqlStr(sWhere) + "'", "h_p_KF_ICInventory_BarCodeMater_Sub", ref ClsPub.sExeReturnInfo);

                    if (Ds.Tables[0].Rows.Count == 0)
                         return null;
                    return Ds;
               }
               catch (Exception ex)
               {
                    throw ex;
               }
          }

          public DataSet GetMaterByBarCodeSP_View(string sWhere)
          {
               try
               {
                   // Stock-place-level query; the filter is passed as an escaped string argument.
                   DataSet Ds = oCn.RunProcReturn(" exec h_p_KF_ICInventory_BarCodeSP_Sub '" + SqlStr(sWhere) + "'", "h_p_KF_ICInventory_BarCodeSP_Sub", ref ClsPub.sExeReturnInfo);

                    if (Ds.Tables[0].Rows.Count == 0)
                         return null;
                    return Ds;
               }
               catch (Exception ex)
               {
                    throw ex;
               }
          }

          public DataSet GetICInventoryByBarCodeSP_View(string sWhere)
          {
               try
               {
                   // Stock-place main query, with the same argument handling.
                   DataSet Ds = oCn.RunProcReturn(" exec h_p_KF_ICInventory_BarCodeSP_Main '" + SqlStr(sWhere) + "'", "h_p_KF_ICInventory_BarCodeSP_Main", ref ClsPub.sExeReturnInfo);

                    if (Ds.Tables[0].Rows.Count == 0)
                         return null;
                    return Ds;
               }
               catch (Exception ex)
               {
                    throw ex;
               }
          }

          public DataSet Get_ICInventoryByBarCodeList(string sBarCode, long sHWHID, long sHSPID, string sWhere)
          {
               try
               {
                   // The barcode is escaped and quoted; the warehouse and stock-place IDs are sent
                   // as plain numbers.
                   DataSet Ds = oCn.RunProcReturn("exec h_p_KF_ICInventoryByBarCodeList '"+ SqlStr(sBarCode) + "',"+ sHWHID.ToString()+ ","+ sHSPID.ToString()+ "", "h_p_KF_ICInventoryByBarCodeList", ref ClsPub.sExeReturnInfo);

                    if (Ds.Tables[0].Rows.Count == 0)
                         return null;
                    return Ds;
               }
               catch (Exception ex)
               {
                    throw ex;
               }
          }

          public DataSet Get_ICInventoryByMaterID(long sHMaterID, string sWhere)
          {
               try
               {
                   // Only the material ID is sent to the procedure.
                   DataSet Ds = oCn.RunProcReturn("exec h_p_KF_ICInventoryByMaterID " + sHMaterID.ToString() + "", "h_p_KF_ICInventoryByMaterID", ref ClsPub.sExeReturnInfo);

                    if (Ds.Tables[0].Rows.Count == 0)
                         return null;
                    return Ds;
               }
               catch (Exception ex)
               {
                    throw ex;
               }
          }

          /// <summary>
          /// Validates the FIFO temporary data for a bill through a separate ClsCN instance that is
          /// closed and disposed on every exit, including the exception path. sReturn carries a
          /// message in every case: a fixed text when no result comes back, the procedure's second
          /// column when it flags an error, a fixed success text, or the exception message. A null
          /// sBillType throws inside the try, so it also takes the cleanup path.
          /// </summary>
          public bool CheckICInventory_FIFO_Tmp(long InterID,string sBillType, ref string sReturn)
          {
               ClsCN CnDAL = new ClsCN();
               try
               {
                   DataSet Ds = CnDAL.RunProcReturn("exec h_p_Kf_ICInventory_FIFO_Tmp_Check " + InterID.ToString() + ",'"+ SqlStr(sBillType.ToString()) + "'", "h_p_Kf_ICInventory_FIFO_Tmp_Check", ref ClsPub.sExeReturnInfo);

                    // A null DataSet or an empty first table is treated as a failure with its own
                    // fixed message.
                    if (Ds == null || Ds.Tables[0].Rows.Count == 0)
                    {
                         CnDAL.CnClose();
                         CnDAL.CnDispose();
                         sReturn = "null未知错误";
                         return false;
                    }

                    // A first column equal to 1 marks a failed check; any other value, e.g. 0,
                    // lets the bill pass.
                    if (ClsPub.isDoule(Ds.Tables[0].Rows[0][0]) == 1)
                    {
                         CnDAL.CnClose();
                         CnDAL.CnDispose();

                         sReturn = ClsPub.isStrNull(Ds.Tables[0].Rows[0][1]);
                         return false;
                    }
                    CnDAL.CnClose();
                    CnDAL.CnDispose();

                    sReturn = "正常！";
                    return true;
               }
               catch (Exception ex)
               {
                    CnDAL.CnClose();
                    CnDAL.CnDispose();
                    sReturn = ex.Message;
                    throw ex;
               }
          }

          /// <summary>
          /// Checks that the barcode quantities recorded for one VDA pack on this bill add up to
          /// the pack's declared VDA quantity. Rows are summed per distinct HVDAQty and only the
          /// first group is compared, using exact double equality. For example, rows of 24 and 24
          /// with HVDAQty 48 pass, while a total of 47 fails. If the pack has no rows it returns
          /// false and leaves sReturn unchanged.
          /// </summary>
          public bool CheckQtyByVDAPack(long InterID, string sBillType, string sVDAPack, ref string sReturn)
          {
               try
               {

                   DataSet Ds = oCn.RunProcReturn("select sum(HQty) HQty,HVDAQty from  KF_PonderationBillMain_Audit_Temp  where HInterID=" + InterID.ToString() + " and HBillType='" + SqlStr(sBillType) + "' and HVDAPack='" + SqlStr(sVDAPack) + "' group by HVDAQty", "KF_PonderationBillMain_Audit_Temp", ref ClsPub.sExeReturnInfo);

                    if (Ds.Tables[0].Rows.Count == 0)
                    {
                         return false;
                    }

                    double vHQty = 0;
                    double vHVDAQty = 0;
                    
                    vHQty = ClsPub.isDoule(Ds.Tables[0].Rows[0]["HQty"]);
                    vHVDAQty = ClsPub.isDoule(Ds.Tables[0].Rows[0]["HVDAQty"]);

                    if (vHQty != vHVDAQty)
                    {
                         sReturn  = "本托数量与 VDA数量不一致！";
                         return false;
                    }

                    sReturn = "正常";
                    return true;
               }
               catch (Exception ex)
               {

                    throw ex;
               }
          }
     }
}
