/*
 * Stores outsourced-processing inbound bills as ICStockBill header rows and ICStockBillEntry line
 * rows through the oCnK3 connection, and reads them back into the shared omodel, DetailColl and
 * DetailSubColl fields. The caller fills omodel first, with fields such as HInterID, HBillNo,
 * HSupID, HWHID and HBillerID, and then calls one write method. Each write method opens one
 * transaction on oCnK3, runs its SQL text and stored procedures in a fixed order, and commits. On
 * any exception it puts the message in sReturn, rolls back and rethrows. The read methods clear
 * and refill the shared collections, so the last call decides what they hold.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace DAL
{
    /// <summary>
    /// Bill logic for one bill type on top of the base bill class; the constructor below sets the
    /// base keys and BillType that the SQL text uses.
    /// </summary>
    public class ClsKf_EntrustInBill_K3 : DBUtility.ClsXt_BaseBill
    {
        /// <summary>
        /// Header model shared by every method: the write methods read HInterID, HBillNo, supplier,
        /// warehouse and user ids from it, and ShowBill overwrites it.
        /// </summary>
        public Model.ClsKf_EntrustInBillMain_K3 omodel = new Model.ClsKf_EntrustInBillMain_K3();
        /// <summary>
        /// Line models; ShowBill clears and refills this list, and AddBill stamps the header's
        /// HInterID onto each item.
        /// </summary>
        public List<Model.ClsKf_EntrustInBillSub_K3> DetailColl = new List<Model.ClsKf_EntrustInBillSub_K3>();
        /// <summary>
        /// Scheme rows; only ShowBill_Scheme fills this list, and it clears it first.
        /// </summary>
        public List<Model.ClsKf_EntrustInBillScheme_K3> DetailSubColl = new List<Model.ClsKf_EntrustInBillScheme_K3>();
        /// <summary>
        /// Every BeginTran, Commit and RollBack in this class runs on this one connection instance,
        /// so each write method's statements share one transaction.
        /// </summary>
        public SQLHelper.ClsCNK3 oCnK3 = new SQLHelper.ClsCNK3();

        /// <summary>
        /// Points the base class at the ICStockBill header and ICStockBillEntry line tables and
        /// leaves the other sub-keys empty. BillType "5" is pasted into the SQL text and procedure
        /// arguments below.
        /// </summary>
        public ClsKf_EntrustInBill_K3()
        {
            MvarItemKeySub = "ICStockBillEntry";
            MvarItemKeySub2 = "";
            MvarItemKeySub3 = "";
            MvarItemKeySub4 = "";
            MvarItemKey = "ICStockBill";
            MvarReportTitle = "委外加工入库单";
            BillType = "5";   //委外加工入库单
        }
        /// <summary>
        /// Drops only the DetailColl reference; the connection and the other collections are left
        /// alone.
        /// </summary>
        ~ClsKf_EntrustInBill_K3()
        {
            DetailColl = null;
        }

        //转义SQL字符串中的单引号
        private static string SqlStr(string sValue)
        {
            // Doubles each single quote so the value stays inside a '...' literal, so O'Neil
            // becomes O''Neil. Null becomes an empty string, which gives '' in the SQL and not
            // NULL.
            return sValue == null ? "" : sValue.Replace("'", "''");
        }

        //修改物料单据 
        public override bool ModifyBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                // Resolves the current user name to a user id for HBillerID; if no user row
                // matches, a fixed id is used.
                DataSet oData = oCnK3.RunProcReturn("select top 1 fuserid from t_User where fname='" + SqlStr(Pub_Class.ClsPub.CurUserName) + "'", "t_User");
                if (oData.Tables[0].Rows.Count != 0)
                {
                    omodel.HBillerID = Pub_Class.ClsPub.isLong(oData.Tables[0].Rows[0][0]);
                }
                else
                {
                    omodel.HBillerID = 16394;
                }
                //附值
                omodel.HBillType = BillType;

                // The transaction starts after the user lookup, so that lookup is not part of it.
                oCnK3.BeginTran();

                omodel.HInterID = lngBillKey;
                //先删除K3单据表中的单据，见如果下面明细表报错的话，单据表中也会回滚！
                oCnK3.RunProc("Delete From ICStockBill  where FInterID=" + lngBillKey.ToString());

                foreach (Model.ClsKf_EntrustInBillSub_K3 item in DetailColl)
                {
                }

                // Passes the bill type, the header id and both table names to the procedure,
                // inside the same transaction as the delete above.
                oCnK3.RunProc("EXEC p_UpdateBillRelateData " + BillType + "," + omodel.HInterID.ToString() + ",'ICStockBill','ICStockBillEntry'");

                sReturn = "修改单据成功！";
                oCnK3.Commit();
                return true;
            }
            catch (Exception Exp)
            {
                // Callers get the message in sReturn and also the rethrown exception, after the
                // rollback.
                sReturn = Exp.Message;
                oCnK3.RollBack();
                throw Exp;
            }
        }

        //新增物料单据 
        public override bool AddBill(ref string sReturn)
        {
            try
            {
                DataSet oData;

                oData = oCnK3.RunProcReturn("select top 1 fuserid from t_User where fname='" + SqlStr(Pub_Class.ClsPub.CurUserName) + "'", "t_User");
                if (oData.Tables[0].Rows.Count != 0)
                {
                    omodel.HBillerID = Pub_Class.ClsPub.isLong(oData.Tables[0].Rows[0][0]);
                }
                else
                {
                    omodel.HBillerID = 16394;
                }

                //附值Bill类型
                omodel.HBillType = BillType;

                // Asks GetICMaxNumOld for the next ICStockBill id through an output parameter,
                // selects it as trimmed text and parses it. This runs before BeginTran, so the
                // number is taken outside the transaction. If no row comes back, HInterID keeps
                // its earlier value.
                oData = oCnK3.RunProcReturn("declare @InterID int set @InterID=0 exec GetICMaxNumOld  'ICStockBill',@InterID output select ltrim(@InterID)", "xt_xtgnb");
                if (oData.Tables[0].Rows.Count != 0)
                {
                    omodel.HInterID = Pub_Class.ClsPub.isLong(oData.Tables[0].Rows[0][0]);
                }
                
                oCnK3.BeginTran();
                // Gives every line the new header id so that lines and header share one key.
                foreach (Model.ClsKf_EntrustInBillSub_K3 item in DetailColl)
                {
                    //附值
                    item.HInterID = omodel.HInterID;
                }

                oCnK3.RunProc("EXEC p_UpdateBillRelateData " + BillType + "," + omodel.HInterID.ToString() + ",'ICStockBill','ICStockBillEntry'");

                sReturn = "新增单据成功！";
                oCnK3.Commit();
                return true;
            }
            catch (Exception Exp)
            {
                sReturn = Exp.Message;
                oCnK3.RollBack();
                throw Exp;
            }
        }

        public override bool ShowBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                // A missing bill is not an exception: the method returns false with a message and
                // leaves omodel as it was.
                DataSet oData = oCnK3.RunProcReturn("Select * from ICStockBill Where FInterID=" + lngBillKey.ToString(), "ICStockBill");
                if (oData.Tables[0].Rows.Count == 0)
                {
                    sReturn = "单据未找到！";
                    return false;
                }

                omodel.HInterID = Pub_Class.ClsPub.isLong(oData.Tables[0].Rows[0]["FInterID"]);
                omodel.HBillNo = oData.Tables[0].Rows[0]["FBillNo"].ToString().Trim();
                omodel.HDate = Pub_Class.ClsPub.isDate(oData.Tables[0].Rows[0]["FDate"]);
                omodel.HRemark = oData.Tables[0].Rows[0]["FNote"].ToString().Trim();

                //根据ID查看制单人名称
                DataSet oUser = oCnK3.RunProcReturn("select fname from t_User where fuserid=" + Pub_Class.ClsPub.isLong(oData.Tables[0].Rows[0]["FBillerID"]), "t_User");
                if (oUser.Tables[0].Rows.Count != 0)
                {
                    omodel.HMaker = oUser.Tables[0].Rows[0][0].ToString();
                }

                //显示审核信息
                omodel.HCheckDate = oData.Tables[0].Rows[0]["FCheckDate"].ToString().Trim();
                // A checker id of 0 is read as unchecked and clears HChecker. A non-zero id with
                // no matching user row leaves HChecker unchanged.
                if (Pub_Class.ClsPub.isLong(oData.Tables[0].Rows[0]["FCheckerID"]) != 0)
                {
                    oUser = oCnK3.RunProcReturn("select fname from t_User where fuserid=" + Pub_Class.ClsPub.isLong(oData.Tables[0].Rows[0]["FCheckerID"]), "t_User");
                    if (oUser.Tables[0].Rows.Count != 0)
                    {
                        omodel.HChecker = oUser.Tables[0].Rows[0][0].ToString();
                    }

                }
                else
                {
                    omodel.HChecker = "";
                }

                // Lines are ordered by FEntryID so that DetailColl follows entry order; only
                // HInterID and HEntryID are copied into each model.
                oData = oCnK3.RunProcReturn("Select * from ICStockBillEntry Where FInterID=" + lngBillKey.ToString() + " order by FEntryID ", "ICStockBillEntry");

                // Cleared first so that repeated calls do not add the same lines twice.
                DetailColl.Clear();
                for (int i = 0; i < oData.Tables[0].Rows.Count; i++)
                {
                    Model.ClsKf_EntrustInBillSub_K3 modelSub = new Model.ClsKf_EntrustInBillSub_K3();
                    modelSub.HInterID = Pub_Class.ClsPub.isLong(oData.Tables[0].Rows[i]["FInterID"].ToString());
                    modelSub.HEntryID = Pub_Class.ClsPub.isLong(oData.Tables[0].Rows[i]["FEntryID"].ToString());
                    DetailColl.Add(modelSub);


                }

                sReturn = "显示单据成功！";
                return true;
            }
            catch (Exception Exp)
            {
                sReturn = Exp.Message;
                throw Exp;
            }
        }

        /// <summary>
        /// Returns true on success and never returns false: a failure rolls back and rethrows.
        /// </summary>
        public virtual bool DeleteBill(long lngBillKey, ref string sReturn)
        {
            try
            {

                oCnK3.BeginTran();
                // Only the header row is deleted here (K3 deletes its lines with it), and inside a
                // transaction so a failure rolls it back.
                oCnK3.RunProc("Delete From  icstockbill where FInterID=" + lngBillKey.ToString());

                sReturn = "删除单据成功！";
                oCnK3.Commit();
                return true;
            }
            catch (Exception Exp)
            {
                sReturn = Exp.Message;
                oCnK3.RollBack();
                throw Exp;
            }
        }

        /// <summary>
        /// Does nothing for this bill type.
        /// </summary>
        public override void DeleteRelation(ref string sReturn, long lngBillKey)
        {

        }

        /// <summary>
        /// Returns true when the number is already taken by a bill of this BillType. For AddNew
        /// every such bill counts. Otherwise the bill lngBillKey is left out, so editing bill 100
        /// with number X returns false unless another bill, such as 101, also uses X. A query error
        /// also returns false, with the message in sReturn.
        /// </summary>
        public virtual bool IsExistBillNo(ref string sReturn, string sBillNo, Pub_Class.ClsPub.Enum_BillStatus oBillStatus, long lngBillKey)
        {
            try
            {
                string sSQL = "";

                if (oBillStatus == Pub_Class.ClsPub.Enum_BillStatus.AddNew)
                {
                    sSQL = "Select FInterID from ICStockBill where FTranType='" + BillType + "' and FBillNo ='" + SqlStr(sBillNo) + "'";
                }
                else
                {
                    sSQL = "Select FInterID from ICStockBill where FTranType='" + BillType + "' and FBillNo ='" + SqlStr(sBillNo) + "' and FInterID<>" + lngBillKey.ToString();
                }

                DataSet oData = oCnK3.RunProcReturn(sSQL, "ICStockBill");
                if (oData.Tables[0].Rows.Count == 0)
                {

                    sReturn = "单号未重复";
                    return false;
                }
                else
                {
                    sReturn = "单号重复";
                    return true;
                }

            }
            catch (Exception Exp)
            {
                sReturn = Exp.Message;
                return false;
            }
        }

        //根据条码从K3中间表查询相应的物料批号信息
        public Model.ClsKf_EntrustInBillSub_K3 get_EntrustInInfoByBarCode(string sBarCode)
        {
            try
            {
                Model.ClsKf_EntrustInBillSub_K3 modelSub = new Model.ClsKf_EntrustInBillSub_K3();
                DataSet oData;

                // Runs on the inherited oCn connection rather than oCnK3, outside any transaction.
                // Any failure appends to the shared sExeReturnInfo and returns null.
                oData = oCn.RunProcReturn("exec h_p_Kf_EntrustInInfoByBarCode '" + SqlStr(sBarCode) + "'", "xt_xtgnb", ref Pub_Class.ClsPub.sExeReturnInfo);
                // Null data or no rows gives null; otherwise a model object is returned.
                if (oData == null || oData.Tables[0].Rows.Count == 0)
                {
                    return null;
                }

                return modelSub;
            }
            catch (Exception exp)
            {
                Pub_Class.ClsPub.sExeReturnInfo += "根据条码获取相应信息失败！" + exp.Message;
                return null;
            }
        }



        /// <summary>
        /// Fixed order in one transaction: the line procedure first, then the header INSERT, then
        /// the status procedure. HSupID, HWHID, HSecManagerID, HKeeperID and the ids are
        /// concatenated unquoted, so they must be set before the call. Fdate and FSettleDate come
        /// from the server clock cut to yyyy-mm-dd by style 120, and FROB is 1. This variant also
        /// writes FPayCondition as 0.
        /// </summary>
        public bool AddBill_PDA(ref string sReturn)
        {
            try
            {
                oCnK3.BeginTran();

                // The lines are written before the header exists. Because both are in one
                // transaction, a failing header INSERT also removes these lines.
                oCnK3.RunProc("EXEC h_p_Kf_EntrustInBillSub_Insert_K3 " + omodel.HInterID.ToString() + ",'" + SqlStr(omodel.HBillNo) + "'");


                //插入ICStockBill主表
                oCnK3.RunProc("INSERT INTO ICStockBill (FInterID,FBillNo,FBrNo,FTranType,FCancellation " +
                                ",FStatus,FUpStockWhenSave,FROB,FHookStatus,Fdate " +
                                ",FSupplyID,FDCStockID,FPurposeID,FCheckDate " +
                                ",FFManagerID,FSManagerID,FBillerID " +
                                ",FMultiCheckDate1,FMultiCheckDate2,FMultiCheckDate3 " +
                                ",FMultiCheckDate4,FMultiCheckDate5,FMultiCheckDate6 " +
                                ",FVchInterID,FSelTranType,FCussentAcctID,FManageType, FSettleDate " +
                                ",FRelateBrID,FPOOrdBillNo,FBrID,FPrintCount" +
                                ",FPayCondition  " +
                              " )" +
                              " VALUES (" + omodel.HInterID.ToString() + ",'" + SqlStr(omodel.HBillNo) + "','0','" + BillType + "',0 "
                                            + ",0,0,1,0 "
                                            + ",convert(varchar(10),getdate(),120)," + omodel.HSupID + "," + omodel.HWHID + ",14190,null "
                                            + "," + omodel.HSecManagerID + "," + omodel.HKeeperID + ""
                                            + "," + omodel.HBillerID.ToString() + "" 
                                            + ",null,null,null,null,null,null,0 "
                                            + ", '" + SqlStr(Convert.ToString(omodel.HSourceTranType)) + "',0 "
                                            + ",0,convert(varchar(10),getdate(),120)"
                                            + ",0,'',0,0,0 "
                              + ")");


                //通过存储过程判断收货信息是否满足，并修改单据状态为已稽核
                oCnK3.RunProc("EXEC h_p_K3_UpdateBillRelateData_EntrustIn_New " + omodel.HInterID.ToString());

                sReturn = "新增单据成功！";
                oCnK3.Commit();

                return true;
            }
            catch (Exception Exp)
            {
                sReturn = Exp.Message;
                oCnK3.RollBack();
                throw Exp;
            }
        }


        //根据委外订单 new 增加单据条件信息
        public bool AddBill_PDA_ByWWOrder(ref string sReturn)
        {
            try
            {
                // Same steps as AddBill_PDA, except that the header has no FPayCondition column
                // and a year-period procedure runs at the end.
                oCnK3.BeginTran();

                oCnK3.RunProc("EXEC h_p_Kf_EntrustInBillSub_Insert_K3 " + omodel.HInterID.ToString() + ",'" + SqlStr(omodel.HBillNo) + "'");


                //插入ICStockBill主表
                oCnK3.RunProc("INSERT INTO ICStockBill (FInterID,FBillNo,FBrNo,FTranType,FCancellation " +
                                ",FStatus,FUpStockWhenSave,FROB,FHookStatus,Fdate " +
                                ",FSupplyID,FDCStockID,FPurposeID,FCheckDate " +
                                ",FFManagerID,FSManagerID,FBillerID " +
                                ",FMultiCheckDate1,FMultiCheckDate2,FMultiCheckDate3 " +
                                ",FMultiCheckDate4,FMultiCheckDate5,FMultiCheckDate6 " +
                                ",FVchInterID,FSelTranType,FCussentAcctID,FManageType, FSettleDate " +
                                ",FRelateBrID,FPOOrdBillNo,FBrID,FPrintCount" +                   
                              " )" +
                              " VALUES (" + omodel.HInterID.ToString() + ",'" + SqlStr(omodel.HBillNo) + "','0','" + BillType + "',0 "
                                            + ",0,0,1,0 "
                                            + ",convert(varchar(10),getdate(),120)," + omodel.HSupID + "," + omodel.HWHID + ",14190,null "
                                            + ","
                                            + omodel.HSecManagerID + "," + omodel.HKeeperID + ""
                                            + "," + omodel.HBillerID.ToString() + ""
                                            + ",null,null,null,null,null,null,0 "
                                            + ", '" + SqlStr(Convert.ToString(omodel.HSourceTranType)) + "',0 "
                                            + ",0,convert(varchar(10),getdate(),120)"
                                            + ",0,'',0,0 "
                              + ")");


                //通过存储过程判断收货信息是否满足，并修改单据状态为已稽核
                oCnK3.RunProc("EXEC h_p_K3_UpdateBillRelateData_EntrustIn_New " + omodel.HInterID.ToString());
                // Runs last inside the transaction; if it throws, the lines, the header and the
                // status change are all rolled back.
                oCnK3.RunProc("EXEC h_p_WMS_CheckYearPeriod_K3 " + omodel.HInterID.ToString());

                sReturn = "新增单据成功！";
                oCnK3.Commit();

                return true;
            }
            catch (Exception Exp)
            {
                sReturn = Exp.Message;
                oCnK3.RollBack();
                throw Exp;
            }
        }








        //根据委外订单 new 增加单据条件信息  红色退回单
        public bool AddBill_PDA_Red_ByWWOrder(ref string sReturn)
        {
            // After the status procedure, this variant also runs h_p_Kf_EntrustInBill_Check_K3
            // with the header id and HBillerID, still inside the same transaction.
            try
            {
                oCnK3.BeginTran();

                // This uses the red-return detail procedure instead of the normal one. The header
                // below differs from the normal insert only where 1 becomes -1 in the third slot
                // of the second value group.
                oCnK3.RunProc("EXEC h_p_Kf_EntrustInBillSub_Red_Insert_K3 " + omodel.HInterID.ToString() + ",'" + SqlStr(omodel.HBillNo) + "'");


                //插入ICStockBill主表
                oCnK3.RunProc("INSERT INTO ICStockBill (FInterID,FBillNo,FBrNo,FTranType,FCancellation " +
                                ",FStatus,FUpStockWhenSave,FROB,FHookStatus,Fdate " +
                                ",FSupplyID,FDCStockID,FPurposeID,FCheckDate " +
                                ",FFManagerID,FSManagerID,FBillerID " +
                                ",FMultiCheckDate1,FMultiCheckDate2,FMultiCheckDate3 " +
                                ",FMultiCheckDate4,FMultiCheckDate5,FMultiCheckDate6 " +
                                ",FVchInterID,FSelTranType,FCussentAcctID,FManageType, FSettleDate " +
                                ",FRelateBrID,FPOOrdBillNo,FBrID,FPrintCount" +
                              " )" +
                              " VALUES (" + omodel.HInterID.ToString() + ",'" + SqlStr(omodel.HBillNo) + "','0','" + BillType + "',0 "
                                            + ",0,0,-1,0 "
                                            + ",convert(varchar(10),getdate(),120)," + omodel.HSupID + "," + omodel.HWHID + ",14190,null "
                                            + ","
                                            + omodel.HSecManagerID + "," + omodel.HKeeperID + ""
                                            + "," + omodel.HBillerID.ToString() + ""
                                            + ",null,null,null,null,null,null,0 "
                                            + ", '" + SqlStr(Convert.ToString(omodel.HSourceTranType)) + "',0 "
                                            + ",0,convert(varchar(10),getdate(),120)"
                                            + ",0,'',0,0 "
                              + ")");


                //通过存储过程判断收货信息是否满足，并修改单据状态为已稽核
                oCnK3.RunProc("EXEC h_p_K3_UpdateBillRelateData_EntrustIn_New " + omodel.HInterID.ToString());

                //通过存储过程判断收货信息是否满足，并修改单据状态为已稽核
                oCnK3.RunProc("EXEC h_p_Kf_EntrustInBill_Check_K3 " + omodel.HInterID.ToString() + "," + omodel.HBillerID.ToString());

                
                sReturn = "新增单据成功！";
                oCnK3.Commit();

                return true;
            }
            catch (Exception Exp)
            {
                sReturn = Exp.Message;
                oCnK3.RollBack();
                throw Exp;
            }
        }



        // new add 增加单据条件信息  红色退回单 双击自动维护单子 
        public bool AddBill_PDA_Red_ByWWOrder2(ref string sReturn)
        {
            // Red variant using the _WWOrder versions of the line and status procedures. Its
            // header has FROB -1 like the other red insert, but it also writes FPayCondition as 0,
            // as AddBill_PDA does. The check procedure runs last.
            try
            {
                oCnK3.BeginTran();

                oCnK3.RunProc("EXEC h_p_Kf_EntrustInBillSub_Red_Insert_K3_WWOrder " + omodel.HInterID.ToString() + ",'" + SqlStr(omodel.HBillNo) + "'");


                //插入ICStockBill主表
                oCnK3.RunProc("INSERT INTO ICStockBill (FInterID,FBillNo,FBrNo,FTranType,FCancellation " +
                                ",FStatus,FUpStockWhenSave,FROB,FHookStatus,Fdate " +
                                ",FSupplyID,FDCStockID,FPurposeID,FCheckDate " +
                                ",FFManagerID,FSManagerID,FBillerID " +
                                ",FMultiCheckDate1,FMultiCheckDate2,FMultiCheckDate3 " +
                                ",FMultiCheckDate4,FMultiCheckDate5,FMultiCheckDate6 " +
                                ",FVchInterID,FSelTranType,FCussentAcctID,FManageType, FSettleDate " +
                                ",FRelateBrID,FPOOrdBillNo,FBrID,FPrintCount,FPayCondition  " +
                              " )" +
                              " VALUES (" + omodel.HInterID.ToString() + ",'" + SqlStr(omodel.HBillNo) + "','0','" + BillType + "',0 "
                                            + ",0,0,-1,0 "
                                            + ",convert(varchar(10),getdate(),120)," + omodel.HSupID + "," + omodel.HWHID + ",14190,null "
                                            + ","
                                            + omodel.HSecManagerID + "," + omodel.HKeeperID + ""
                                            + "," + omodel.HBillerID.ToString() + ""
                                            + ",null,null,null,null,null,null,0 "
                                            + ", '" + SqlStr(Convert.ToString(omodel.HSourceTranType)) + "',0 "
                                            + ",0,convert(varchar(10),getdate(),120)"
                                            + ",0,'',0,0,0)");

                //通过存储过程判断收货信息是否满足，并修改单据状态为已稽核
                oCnK3.RunProc("EXEC h_p_K3_UpdateBillRelateData_EntrustIn_New_WWOrder " + omodel.HInterID.ToString());

                //通过存储过程判断收货信息是否满足，并修改单据状态为已稽核
                oCnK3.RunProc("EXEC h_p_Kf_EntrustInBill_Check_K3 " + omodel.HInterID.ToString() + "," + omodel.HBillerID.ToString());


                sReturn = "新增单据成功！";
                oCnK3.Commit();

                return true;
            }
            catch (Exception Exp)
            {
                sReturn = Exp.Message;
                oCnK3.RollBack();
                throw Exp;
            }
        }
        





        //根据红字退回单 调用存储进行自动维护 
        public bool CheckAddBill_RedPDA(ref string sReturn)
        {
            // Writes no header row itself: it runs the red line procedure, the red status
            // procedure and then the check procedure, in that order and in one transaction, all
            // keyed by omodel.HInterID.
            try
            {
                oCnK3.BeginTran();

                //源单子表插入
                oCnK3.RunProc("EXEC h_p_Kf_EntrustInBillSub_Red_CheckInsert_K3 " + omodel.HInterID.ToString() + ",'" + SqlStr(omodel.HBillNo) + "'");

                //通过存储过程判断收货信息是否满足，并修改单据状态为已稽核
                oCnK3.RunProc("EXEC h_p_K3_UpdateBillRelateData_EntrustIn_Red_New " + omodel.HInterID.ToString());

                //通过存储过程判断收货信息是否满足，并修改单据状态为已稽核
                oCnK3.RunProc("EXEC h_p_Kf_EntrustInBill_Check_K3 " + omodel.HInterID.ToString() + "," + omodel.HBillerID.ToString());


                sReturn = "新增成功！";
                oCnK3.Commit();
                return true;
            }
            catch (Exception Exp)
            {
                sReturn = Exp.Message;
                oCnK3.RollBack();
                throw Exp;
            }
        }



        /// <summary>
        /// Passes the header id, BillType and bill number to the line procedure, then runs the
        /// check procedure with HBillerID; both commit together or neither does.
        /// </summary>
        public bool CheckBill_PDA(ref string sReturn)
        {
            try
            {
                oCnK3.BeginTran();
                oCnK3.RunProc("EXEC h_p_Kf_ICStockBillSub_WMS_Insert " + omodel.HInterID.ToString() + ",'" + BillType + "','" + SqlStr(omodel.HBillNo) + "'");

                //通过存储过程判断收货信息是否满足，并修改单据状态为已稽核
                oCnK3.RunProc("EXEC h_p_Kf_EntrustInBill_Check_K3 " + omodel.HInterID.ToString() + "," + omodel.HBillerID.ToString());

                sReturn = "新增成功！";
                oCnK3.Commit();
                return true;
            }
            catch (Exception Exp)
            {
                sReturn = Exp.Message;
                oCnK3.RollBack();
                throw Exp;
            }
        }



        //查询方案
        public bool ShowBill_Scheme(long lngBillKey, ref string sReturn)
        {
            // Reads scheme rows for this bill id and BillType through oCn. The with (nolock) hint
            // lets the read see rows that other transactions have not committed yet.
            try
            {
                DataSet oData = oCn.RunProcReturn("Select * from Kf_ICStockBillSub_WMS   with (nolock) Where HInterID=" + lngBillKey.ToString() + " and HBillType='" + BillType + "'", "Kf_ICStockBillSub_WMS");

                // Cleared before the fill, so a bill with no scheme rows leaves the list empty and
                // still returns true.
                DetailSubColl.Clear();
                for (int i = 0; i < oData.Tables[0].Rows.Count; i++)
                {
                    Model.ClsKf_EntrustInBillScheme_K3 modelSub = new Model.ClsKf_EntrustInBillScheme_K3();
                    modelSub.HInterID = Pub_Class.ClsPub.isLong(oData.Tables[0].Rows[i]["HInterID"].ToString());
                    modelSub.HEntryID = Pub_Class.ClsPub.isLong(oData.Tables[0].Rows[i]["HEntryID"].ToString());
                    modelSub.HItemID = Pub_Class.ClsPub.isLong(oData.Tables[0].Rows[i]["HItemID"].ToString());
                    modelSub.HBillType = oData.Tables[0].Rows[i]["HBillType"].ToString();
                    modelSub.HMaterID = Pub_Class.ClsPub.isLong(oData.Tables[0].Rows[i]["HMaterID"].ToString());
                    modelSub.HProcID = Pub_Class.ClsPub.isLong(oData.Tables[0].Rows[i]["HProcID"].ToString());
                    modelSub.HWhID = Pub_Class.ClsPub.isLong(oData.Tables[0].Rows[i]["HWhID"].ToString());
                    modelSub.HGroupID = Pub_Class.ClsPub.isLong(oData.Tables[0].Rows[i]["HGroupID"].ToString());
                    // Each column goes through ToString and then the ClsPub parsers, so a NULL
                    // arrives as an empty string before parsing.
                    modelSub.HQty = Pub_Class.ClsPub.isDoule(oData.Tables[0].Rows[i]["HQty"].ToString());
                    modelSub.HBarCode = oData.Tables[0].Rows[i]["HBarCode"].ToString();
                    modelSub.HAddr = oData.Tables[0].Rows[i]["HAddr"].ToString();
                    modelSub.HMaker = oData.Tables[0].Rows[i]["HMaker"].ToString();
                    modelSub.HMakeDate = Pub_Class.ClsPub.isDate(oData.Tables[0].Rows[i]["HMakeDate"].ToString());
                    modelSub.HSourceInterID = Pub_Class.ClsPub.isLong(oData.Tables[0].Rows[i]["HSourceInterID"].ToString());
                    modelSub.HSourceEntryID = Pub_Class.ClsPub.isLong(oData.Tables[0].Rows[i]["HSourceEntryID"].ToString());
                    modelSub.HSourceBillType = oData.Tables[0].Rows[i]["HSourceBillType"].ToString();
                    modelSub.HSourceBillNo = oData.Tables[0].Rows[i]["HSourceBillNo"].ToString();
                    modelSub.HSourceItemID = Pub_Class.ClsPub.isLong(oData.Tables[0].Rows[i]["HSourceItemID"].ToString());
                    DetailSubColl.Add(modelSub);


                }

                sReturn = "显示单据成功！";
                return true;
            }
            catch (Exception Exp)
            {
                sReturn = Exp.Message;
                throw Exp;
            }
        }

        //修改方案表带出委外加工入库单稽核（传参数出入库单内码）
        public bool Audit_PDA(ref string sReturn)
        {
            // Same shape as CheckBill_PDA, but it uses the audit line procedure; that procedure
            // and the check procedure commit together.
            try
            {
                oCnK3.BeginTran();

                oCnK3.RunProc("EXEC h_p_Kf_ICStockBillSub_Audit_WMS_Insert " + omodel.HInterID.ToString() + ",'" + BillType + "','" + SqlStr(omodel.HBillNo) + "'");

                //通过存储过程判断收货信息是否满足，并修改单据状态为已稽核
                oCnK3.RunProc("EXEC h_p_Kf_EntrustInBill_Check_K3 " + omodel.HInterID.ToString() + "," + omodel.HBillerID.ToString());

                sReturn = "稽核成功！";
                oCnK3.Commit();
                return true;
            }
            catch (Exception Exp)
            {
                sReturn = Exp.Message;
                oCnK3.RollBack();
                throw Exp;
            }
        }

    }
}
