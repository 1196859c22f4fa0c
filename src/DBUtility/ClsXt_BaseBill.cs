/*
 * Base for bills with a header table and up to four detail tables joined on HInterID. Subclasses
 * override add, modify and show and the relation hooks, which do nothing here. DeleteBill calls
 * the relation hook first, then clears the detail tables and the header, all inside one
 * transaction on the shared oCn. The duplicate-number and ID checks query the header table only.
 */
using System;
using System.Data;
using Pub_Class;
using SQLHelper;

namespace DBUtility
{
    /// <summary>
    /// 单据基类：表头 MvarItemKey，表体 MvarItemKeySub … MvarItemKeySub4，以 HInterID 关联
    /// </summary>
    public class ClsXt_BaseBill
    {
        public ClsCN oCn = new ClsCN();
        public string BillType;
        public string HBillSubType;
        public string MvarItemKey;
        public string MvarItemKeySub;
        public string MvarItemKeySub2;
        public string MvarItemKeySub3;
        public string MvarItemKeySub4;
        public string MvarReportTitle;

        public virtual bool AddBill(ref string sReturn)
        {
            return false;
        }

        public virtual bool ModifyBill(long lngBillKey, ref string sReturn)
        {
            return false;
        }

        public virtual bool ShowBill(long lngBillKey, ref string sReturn)
        {
            return false;
        }

        /// <summary>
        /// 增加关联关系（表体保存之后调用）
        /// </summary>
        public virtual void AddNewRelation(ref string sReturn, long lngBillKey)
        {
        }

        /// <summary>
        /// 删除关联关系（表体删除之前调用）
        /// </summary>
        public virtual void DeleteRelation(ref string sReturn, long lngBillKey)
        {
        }

        /// <summary>
        /// 删除单据：先撤销关联关系，再删除表体与表头，同一事务
        /// </summary>
        public virtual bool DeleteBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                // Everything from here to Commit runs on oCn after BeginTran, so a failure at any
                // step rolls back the relation undo, detail deletes and header delete together.
                oCn.BeginTran();
                // Order matters: the hook runs while the detail rows still exist, matching its
                // contract of being called before detail deletion.
                DeleteRelation(ref sReturn, lngBillKey);
                DeleteBillSub(lngBillKey);
                oCn.RunProcReturn("Delete from " + MvarItemKey + " where HInterID=@p0", MvarItemKey, lngBillKey);
                sReturn = "删除单据成功！";
                oCn.Commit();
                return true;
            }
            catch (Exception e)
            {
                // On failure sReturn carries the exception message, the transaction is rolled back
                // and the exception is rethrown, so callers get both.
                sReturn = e.Message;
                oCn.RollBack();
                throw e;
            }
        }

        /// <summary>
        /// 删除表体
        /// </summary>
        public void DeleteBillSub(long lngBillKey)
        {
            // Unset detail table names are skipped, so a bill with only MvarItemKeySub deletes
            // from that one table.
            foreach (string sSub in new string[] { MvarItemKeySub, MvarItemKeySub2, MvarItemKeySub3, MvarItemKeySub4 })
            {
                if (!string.IsNullOrEmpty(sSub))
                    oCn.RunProcReturn("Delete from " + sSub + " where HInterID=@p0", sSub, lngBillKey);
            }
        }

        /// <summary>
        /// 单据号是否重复：新增时查全部，修改时不含本单
        /// </summary>
        public bool IsExistBillNo(ref string sReturn, string sBillNo, ClsPub.Enum_BillStatus oBillStatus, long lngBillKey)
        {
            // @p1 is 1 for a new bill, making the OR true so any row with the number counts;
            // otherwise only other bills (HInterID <> lngBillKey) count. Editing bill 7 with
            // number B001 that only bill 7 holds finds no row and returns false.
            DataSet Ds = oCn.RunProcReturn("Select HInterID from " + MvarItemKey + " where HBillNo=@p0 and (@p1=1 or HInterID<>@p2)", MvarItemKey,
                sBillNo, oBillStatus == ClsPub.Enum_BillStatus.AddNew ? 1 : 0, lngBillKey);
            sReturn = Ds.Tables[0].Rows.Count > 0 ? "单据号重复！" : "";
            return Ds.Tables[0].Rows.Count > 0;
        }

        /// <summary>
        /// 内码是否已存在
        /// </summary>
        public bool IsExistMainID(ref string sReturn, long lngBillKey, ClsPub.Enum_BillStatus oBillStatus)
        {
            // True when a header row with this HInterID exists.
            DataSet Ds = oCn.RunProcReturn("Select HInterID from " + MvarItemKey + " where HInterID=@p0", MvarItemKey, lngBillKey);
            return Ds.Tables[0].Rows.Count > 0;
        }
    }
}
