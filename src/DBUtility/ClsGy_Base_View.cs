/*
 * Base for base-data lookups that show a pick-list dialog and load the chosen record. Both
 * RefreshView overloads fill a frmHlpInfo_View with the title, item key and search text from
 * WherePart, then hand it to ShowHlpInfo, which shows it modally and, on OK with a current row,
 * calls the subclass's GetInfoByID with that row's HItemID. The first overload runs SQLName +
 * SQLWhere + SQLOrder itself and binds the result; the second passes only a where clause to the
 * form.
 */
using System;
using System.Data;
using Pub_Class;
using Pub_Control;
using SQLHelper;

namespace DBUtility
{
    /// <summary>
    /// 基础资料查询基类
    /// </summary>
    public abstract class ClsGy_Base_View
    {
        public string MvarItemKey;      //表或视图名
        public string MvarReportTitle;  //标题
        public string SQLName;          //选择列表
        public string SQLWhere;
        public string SQLOrder;
        public string SQLList;
        public string SQLNameForDown;   //下拉列表
        public string SQLWhereForDown;
        public string SQLOrderForDown;
        public string SQLNameByRelation;
        public string WherePart = "";   //查找条件
        /// <summary>
        /// Created here and exposed to callers as the chosen record; filling it is left to the
        /// GetInfo methods.
        /// </summary>
        public ClsGy_Base_Model oModel = new ClsGy_Base_Model();   //选择列表选中的行

        public abstract bool GetInfoByID(long sItemID);
        public abstract bool GetInfoByNumber(string sNumber);
        public abstract bool GetInfo(DataSet DS);

        /// <summary>
        /// 选择列表：列出 SQLName（加 SQLWhere、SQLOrder），确定后按所选行的 HItemID 取资料
        /// </summary>
        public virtual bool RefreshView()
        {
            try
            {
                frmHlpInfo_View f = new frmHlpInfo_View();
                f.sTitle = MvarReportTitle;
                f.sBill = MvarItemKey;
                f.txtFindInfo.Text = WherePart;
                ClsCN oCn = new ClsCN();
                // The three SQL pieces are joined with no spaces added, so SQLWhere and SQLOrder
                // must bring their own leading space.
                DataSet DS = oCn.RunProcReturn(SQLName + SQLWhere + SQLOrder, MvarItemKey);
                oCn.CnClose();
                // An empty result returns false without showing the dialog.
                if (DS.Tables[0].Rows.Count == 0)
                    return false;
                f.grdShow.DataSource = DS.Tables[0].DefaultView;
                // The first column is hidden, and ShowHlpInfo reads the HItemID cell by name, so
                // the query must return a column called HItemID.
                f.grdShow.Columns[0].Visible = false;
                return ShowHlpInfo(f);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// 选择列表：列出 MvarItemKey 中符合 sWhere（如 " and HStopflag=0"）的行，确定后按所选行的 HItemID 取资料
        /// </summary>
        public virtual bool RefreshView(string sWhere)
        {
            try
            {
                frmHlpInfo_View f = new frmHlpInfo_View();
                f.sTitle = MvarReportTitle;
                f.sBill = MvarItemKey;
                f.txtFindInfo.Text = WherePart;
                // Nothing is queried before the dialog opens here; the form receives only the
                // where text, such as " and HStopflag=0".
                f.sSQLWhere = sWhere;
                return ShowHlpInfo(f);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        private bool ShowHlpInfo(frmHlpInfo_View f)
        {
            f.ShowDialog();
            // The && chain short-circuits: GetInfoByID runs only when the user pressed OK and a
            // row is current, so a cancel returns false without loading anything.
            bool bOK = f.OKTag == ClsPub.Enum_OKTag.OK_Tag && f.grdShow.CurrentRow != null
                && GetInfoByID(ClsPub.isLong(f.grdShow.CurrentRow.Cells["HItemID"].Value));
            // The form is disposed only after the selected row's values have been read.
            f.Dispose();
            return bOK;
        }
    }
}
