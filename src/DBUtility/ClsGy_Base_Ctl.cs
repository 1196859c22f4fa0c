/*
 * Base for base-data maintenance controllers: subclasses must supply AddNew, may override the
 * modify and parent-code checks, which return false by default, and inherit a delete by HItemID on
 * the table named in MvarItemKey.
 */
using SQLHelper;
using Pub_Class;

namespace DBUtility
{
    /// <summary>
    /// 基础资料维护基类
    /// </summary>
    public abstract class ClsGy_Base_Ctl
    {
        public string MvarItemKey;      //表名
        public string MvarReportTitle;  //标题
        protected ClsCN oCn = new ClsCN();

        public abstract bool AddNew();

        public virtual bool ModifyByID(long sItemID)
        {
            return false;
        }

        public virtual bool HavParentCode(string sCode, long sItemID)
        {
            return false;
        }

        /// <summary>
        /// 按内码删除
        /// </summary>
        public virtual bool DeleteByID(long sItemID)
        {
            // Returns true once the statement runs, whether or not a row matched; the ID goes in
            // as parameter @p0.
            oCn.RunProcReturn("Delete from " + MvarItemKey + " Where HItemID=@p0", MvarItemKey, sItemID);
            return true;
        }
    }
}
