/*
 * Looks up materials in the h_v_OBDAREX_Material view and keeps the result in public fields that
 * callers read after a call returns true. GetInfoByID and GetInfoByNumber run a query and pass the
 * DataSet to GetInfo, which copies the first row into a fresh omodel. The RefreshView overloads
 * open the help dialog and copy the current grid row into omodel. RefreshViewMul rebuilds
 * omodelList from every selected row. The SQL text set in the constructor lives in base-class
 * fields.
 */
using System;
using System.Data;
using Model;
using System.Windows;
using SQLHelper;
using DBUtility;
using Pub_Class;
using Pub_Control;
namespace DAL
{
    /// <summary>
    /// Material lookup built on the shared base view. GetInfoByID and GetInfoByNumber fill omodel
    /// from the h_v_OBDAREX_Material view. The RefreshView methods fill omodel, or omodelList, from the
    /// rows the user picks in the help dialog.
    /// </summary>
    public class ClsOBDAREX_Material_View : ClsGy_Base_View
    {
        /// <summary>
        /// Shared result slot: GetInfo and RefreshViewMul replace it with a new instance, while
        /// both RefreshView overloads write into the existing instance, so fields they do not set
        /// keep values from an earlier lookup.
        /// </summary>
        public ClsOBDAREX_Material_Model omodel = new ClsOBDAREX_Material_Model();
        /// <summary>
        /// Filled only by RefreshViewMul; a cancelled dialog leaves the previous contents in place.
        /// </summary>
        public System.Collections.Generic.List<ClsOBDAREX_Material_Model> omodelList = new System.Collections.Generic.List<Model.ClsOBDAREX_Material_Model>();

        ClsCN oCn = new ClsCN();

        public ClsOBDAREX_Material_View()
        {
            // Sets the dialog title and, through MvarItemKey, the view that SQLList and both
            // lookup queries read from.
            MvarReportTitle = "物料设置";
            MvarItemKey = "h_v_OBDAREX_Material";
            SQLName = "Select  HItemID,Hnumber 物料代码,Hname 物料名称,HModel 规格型号,HPicNo 图号,HUnitNumber 单位代码,Hunitname 计量单位,HUnitID from h_v_OBDAREX_Material";
            SQLList = "Select * from " + MvarItemKey + " ";
            // Stopped materials (hstopflag other than 0) are left out of both the list and the
            // dropdown queries.
            SQLWhere = " where hstopflag=0  ";
            // Sorts by the alias defined in SQLName, so the alias and this clause must change
            // together.
            SQLOrder = " Order by 物料代码 ";
            // The dropdown query returns at most 30 rows, sorted by the raw HNumber column instead
            // of the alias.
            SQLNameForDown = " Select top 30 HItemID,HNumber 物料代码,HName 物料名称,HModel 规格型号 from h_v_OBDAREX_Material ";
            SQLOrderForDown = "  Order by HNumber ";
            SQLWhereForDown = "  where HStopflag=0  ";
        }
        #region  IDisposable 成员

        public void Dispose()
        {
            // Only suppresses finalization; oCn and the fields are not touched here.
            GC.SuppressFinalize(this);
        }

        #endregion
        public override bool GetInfoByID(long sItemID)
        {
            try
            {
                // The numeric id goes straight into the quoted literal, so 42 becomes
                // HItemID='42'. The connection writes its return info into the shared
                // ClsPub.sExeReturnInfo.
                DataSet DS = oCn.RunProcReturn("Select * from " + MvarItemKey + " Where HItemID='" + sItemID + "'",
                    MvarItemKey, ref ClsPub.sExeReturnInfo);
                // Returning false on an empty table guarantees that GetInfo always sees at least
                // one row.
                if (DS.Tables[0].Rows.Count == 0) return false;
                return GetInfo(DS);
            }
            catch (Exception er) { throw er; }
        }

        public override bool GetInfoByNumber(string sNumber)
        {
            try
            {
                // Null becomes an empty string, and each single quote is doubled, so A'1 is sent
                // as 'A''1'.
                DataSet DS = oCn.RunProcReturn("Select * from " + MvarItemKey + " Where HNumber='" + (sNumber ?? "").Replace("'", "''") +
                    "'", MvarItemKey, ref ClsPub.sExeReturnInfo);
                if (DS.Tables[0].Rows.Count == 0) return false;
                return GetInfo(DS);
            }
            catch (Exception er) { throw er; }
        }

        /// <summary>
        /// Reads only row 0 of table 0 into a new model. A column missing from the view makes the
        /// indexer throw, so every name below must exist in h_v_OBDAREX_Material. HUnitNumber and
        /// HUnitName are not set here and stay at their defaults.
        /// </summary>
        public override bool GetInfo(DataSet DS)
        {
            try
            {
                omodel = new ClsOBDAREX_Material_Model();
                // Convert.ToInt64 throws on a DBNull id, unlike the ClsPub.isLong conversions used
                // for the other numeric columns.
                omodel.HItemID = Convert.ToInt64(DS.Tables[0].Rows[0]["HItemID"]);
                omodel.HNumber = DS.Tables[0].Rows[0]["HNumber"].ToString().Trim();
                omodel.HName = DS.Tables[0].Rows[0]["HName"].ToString().Trim();

                omodel.HModel = DS.Tables[0].Rows[0]["HModel"].ToString().Trim();
                omodel.HStopflag = ClsPub.isBool(DS.Tables[0].Rows[0]["HStopflag"]);
                omodel.HRemark = DS.Tables[0].Rows[0]["HRemark"].ToString().Trim();
                omodel.HhgNumber = DS.Tables[0].Rows[0]["HhgNumber"].ToString().Trim();
                omodel.HBarCode = DS.Tables[0].Rows[0]["HBarCode"].ToString().Trim();
                omodel.HPhaseFlag = ClsPub.isBool(DS.Tables[0].Rows[0]["HPhaseFlag"]);
                omodel.HUnitID = ClsPub.isLong(DS.Tables[0].Rows[0]["HUnitID"]);

                omodel.HQtyDecimal = ClsPub.isLong(DS.Tables[0].Rows[0]["HQtyDecimal"]);
                omodel.HPriceDecimal = ClsPub.isLong(DS.Tables[0].Rows[0]["HPriceDecimal"]);
                return true;
            }
            catch (Exception er) { throw er; }
        }

        /// <summary>
        /// Shows the material help dialog without an extra filter and returns true only when the
        /// user confirms with a current row.
        /// </summary>
        public override bool RefreshView()
        {
            try
            {
                frmHlpInfo_View frmHlpInfo1 = new frmHlpInfo_View();
                frmHlpInfo1.sTitle = MvarReportTitle;
                frmHlpInfo1.sBill = "h_v_OBDAREX_Material";
                // The search box starts with the base-class WherePart text.
                frmHlpInfo1.txtFindInfo.Text = WherePart;
                frmHlpInfo1.sOtherItem = "";
                frmHlpInfo1.grdShow.RowTemplate.Height = 20;

                frmHlpInfo1.ShowDialog();

                // A cancel or close disposes the dialog and returns false, leaving omodel
                // unchanged.
                if (frmHlpInfo1.OKTag != ClsPub.Enum_OKTag.OK_Tag) { frmHlpInfo1.Dispose(); return false; }
                else
                {
                    if (frmHlpInfo1.grdShow.CurrentRow == null)
                    {
                        frmHlpInfo1.Dispose();
                        return false;
                    }
                    // Cells are read by position, not by name: 0 id, 1 number, 2 name, 3 model, 4
                    // unit number, 5 unit name, 6 unit id. The dialog's column order must match
                    // this layout.
                    omodel.HItemID = ClsPub.isLong(frmHlpInfo1.grdShow.Rows[frmHlpInfo1.grdShow.CurrentRow.Index].Cells[0].Value);
                    omodel.HNumber = ClsPub.isStrNull(frmHlpInfo1.grdShow.Rows[frmHlpInfo1.grdShow.CurrentRow.Index].Cells[1].Value);
                    omodel.HName = ClsPub.isStrNull(frmHlpInfo1.grdShow.Rows[frmHlpInfo1.grdShow.CurrentRow.Index].Cells[2].Value);
                    omodel.HModel = ClsPub.isStrNull(frmHlpInfo1.grdShow.Rows[frmHlpInfo1.grdShow.CurrentRow.Index].Cells[3].Value);
                    // Unlike the other cells, this value is turned into text before conversion, so
                    // a null cell raises an exception that the catch rethrows.
                    omodel.HUnitID = ClsPub.isLong(frmHlpInfo1.grdShow.Rows[frmHlpInfo1.grdShow.CurrentRow.Index].Cells[6].Value.ToString());
                    omodel.HUnitNumber = ClsPub.isStrNull(frmHlpInfo1.grdShow.Rows[frmHlpInfo1.grdShow.CurrentRow.Index].Cells[4].Value);
                    omodel.HUnitName = ClsPub.isStrNull(frmHlpInfo1.grdShow.Rows[frmHlpInfo1.grdShow.CurrentRow.Index].Cells[5].Value);
                }
                frmHlpInfo1.Dispose();
                frmHlpInfo1 = null;
                return true;

            }
            catch (Exception er) { throw er; }
        }

        /// <summary>
        /// Same as RefreshView(), except that sWhere restricts the rows the dialog offers.
        /// </summary>
        public override bool RefreshView(string sWhere)
        {
            try
            {
                frmHlpInfo_View frmHlpInfo1 = new frmHlpInfo_View();
                frmHlpInfo1.sTitle = MvarReportTitle;
                frmHlpInfo1.sBill = "h_v_OBDAREX_Material";
                frmHlpInfo1.txtFindInfo.Text = WherePart;
                // The caller's filter is handed to the dialog.
                frmHlpInfo1.sSQLWhere = sWhere;
                frmHlpInfo1.sOtherItem = "";
                frmHlpInfo1.grdShow.RowTemplate.Height = 20;

                frmHlpInfo1.ShowDialog();

                if (frmHlpInfo1.OKTag != ClsPub.Enum_OKTag.OK_Tag) { frmHlpInfo1.Dispose(); return false; }
                else
                {
                    if (frmHlpInfo1.grdShow.CurrentRow == null)
                    {
                        frmHlpInfo1.Dispose();
                        return false;
                    }
                    omodel.HItemID = ClsPub.isLong(frmHlpInfo1.grdShow.Rows[frmHlpInfo1.grdShow.CurrentRow.Index].Cells[0].Value);
                    omodel.HNumber = ClsPub.isStrNull(frmHlpInfo1.grdShow.Rows[frmHlpInfo1.grdShow.CurrentRow.Index].Cells[1].Value);
                    omodel.HName = ClsPub.isStrNull(frmHlpInfo1.grdShow.Rows[frmHlpInfo1.grdShow.CurrentRow.Index].Cells[2].Value);
                    omodel.HModel = ClsPub.isStrNull(frmHlpInfo1.grdShow.Rows[frmHlpInfo1.grdShow.CurrentRow.Index].Cells[3].Value);
                    omodel.HUnitID = ClsPub.isLong(frmHlpInfo1.grdShow.Rows[frmHlpInfo1.grdShow.CurrentRow.Index].Cells[6].Value.ToString());
                    omodel.HUnitNumber = ClsPub.isStrNull(frmHlpInfo1.grdShow.Rows[frmHlpInfo1.grdShow.CurrentRow.Index].Cells[4].Value);
                    omodel.HUnitName = ClsPub.isStrNull(frmHlpInfo1.grdShow.Rows[frmHlpInfo1.grdShow.CurrentRow.Index].Cells[5].Value);
                }
                frmHlpInfo1.Dispose();
                frmHlpInfo1 = null;
                return true;

            }
            catch (Exception er) { throw er; }
        }


        /// <summary>
        /// Multi-select version: on OK it clears omodelList and adds one new model per selected
        /// grid row. A confirmed dialog with no selected rows still returns true, with an empty
        /// list.
        /// </summary>
        public bool RefreshViewMul()
        {
            try
            {
                frmHlpInfo_View frmHlpInfo1 = new frmHlpInfo_View();
                frmHlpInfo1.sTitle = MvarReportTitle;
                frmHlpInfo1.sBill = "h_v_OBDAREX_Material";
                frmHlpInfo1.txtFindInfo.Text = WherePart;
                frmHlpInfo1.sOtherItem = "";
                frmHlpInfo1.grdShow.RowTemplate.Height = 20;

                frmHlpInfo1.ShowDialog();

                if (frmHlpInfo1.OKTag != ClsPub.Enum_OKTag.OK_Tag)
                    { frmHlpInfo1.Dispose(); return false; }
                else
                {
                    if (frmHlpInfo1.grdShow.SelectedRows == null)
                    {
                        frmHlpInfo1.Dispose();
                        return false;
                    }
                    // Clearing only after OK means a cancel keeps the earlier list.
                    omodelList.Clear();
                    for (int i = 0; i < frmHlpInfo1.grdShow.SelectedRows.Count; i++)
                    {
                        // A fresh instance per row keeps list entries separate. After the loop,
                        // omodel refers to the same object as the last item added.
                        omodel = new ClsOBDAREX_Material_Model();
                        // SelectedRows[i].Index maps the selection back to the grid row, and the
                        // cells are read by the same fixed positions as in RefreshView.
                        omodel.HItemID = ClsPub.isLong(frmHlpInfo1.grdShow.Rows[frmHlpInfo1.grdShow.SelectedRows[i].Index].Cells[0].Value);
                        omodel.HNumber = ClsPub.isStrNull(frmHlpInfo1.grdShow.Rows[frmHlpInfo1.grdShow.SelectedRows[i].Index].Cells[1].Value);
                        omodel.HName = ClsPub.isStrNull(frmHlpInfo1.grdShow.Rows[frmHlpInfo1.grdShow.SelectedRows[i].Index].Cells[2].Value);
                        omodel.HModel = ClsPub.isStrNull(frmHlpInfo1.grdShow.Rows[frmHlpInfo1.grdShow.SelectedRows[i].Index].Cells[3].Value);
                        omodel.HUnitID = ClsPub.isLong(frmHlpInfo1.grdShow.Rows[frmHlpInfo1.grdShow.SelectedRows[i].Index].Cells[6].Value.ToString());
                        omodel.HUnitNumber = ClsPub.isStrNull(frmHlpInfo1.grdShow.Rows[frmHlpInfo1.grdShow.SelectedRows[i].Index].Cells[4].Value);
                        omodel.HUnitName = ClsPub.isStrNull(frmHlpInfo1.grdShow.Rows[frmHlpInfo1.grdShow.SelectedRows[i].Index].Cells[5].Value);
                        omodelList.Add(omodel);

                    }

                }

                // Reached on OK whether or not any rows were selected, so the dialog is disposed
                // on every return path that does not throw.
                frmHlpInfo1.Dispose();
                frmHlpInfo1 = null;
                return true;

            }
            catch (Exception er) { throw er; }
        }

    }
}
