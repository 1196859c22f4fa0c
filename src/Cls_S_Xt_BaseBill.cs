/*
 * Builds and runs source-list queries over a view: a first view with its own display columns and a
 * second view that always returns every column. Callers set the view, condition and order fields,
 * then call GetList or GetList2, which share one private query builder and return the DataSet
 * filled under the view's name.
 */
using System;
using System.Data;
using SQLHelper;

namespace DAL
{
    /// <summary>
    /// 源单列表基类：视图、显示列、条件、排序、关键列；…2 为第二视图（显示全部列）
    /// </summary>
    public class Cls_S_Xt_BaseBill
    {
        public ClsCN oCn = new ClsCN();
        public string ViewName;
        public string mvarReportTitle;
        public string mvarItemKey;
        public string sShowItemSql;
        public string sCondtion;
        public string sOrderSql;
        public string sKeyCol;
        public string ViewName2;
        public string mvarReportTitle2;
        public string mvarItemKey2;
        public string sCondtion2;
        public string sOrderSql2;
        public string sKeyCol2;

        /// <summary>
        /// 列表：显示列（未设为全部列）、视图、条件、调用方条件（以 and 开头）、排序
        /// </summary>
        public DataSet GetList(string sWhere)
        {
            return GetList(sShowItemSql, ViewName, sCondtion, sWhere, sOrderSql);
        }

        /// <summary>
        /// 第二视图的列表
        /// </summary>
        public DataSet GetList2(string sWhere)
        {
            // Passing null for the columns makes the builder select every column.
            return GetList(null, ViewName2, sCondtion2, sWhere, sOrderSql2);
        }

        private DataSet GetList(string sShowItem, string sView, string sCon, string sWhere, string sOrder)
        {
            try
            {
                // The query is plain concatenation: with ViewName v_A, no display columns,
                // sCondtion " and HStop=0" and sWhere " and HID=5" it reads Select * from v_A
                // where 1=1 and HStop=0 and HID=5, so each condition piece must start with and or
                // be empty.
                return oCn.RunProcReturn("Select " + (string.IsNullOrEmpty(sShowItem) ? " * " : sShowItem) + " from " + sView + " where 1=1 " + sCon + " " + sWhere + " " + sOrder, sView);
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }
}
