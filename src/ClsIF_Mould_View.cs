/*
 * Looks up mould records in h_v_K3_Mould and keeps the result in the public omodel field.
 * GetInfoByID and GetInfoByNumber run a query and pass a non-empty result to GetInfo, which
 * replaces omodel. RefreshView lets the user pick a mould in a modal grid and writes the chosen
 * cells into the existing omodel. GetMouldLife adds life figures from a second view. Because
 * GetInfo replaces omodel, call GetMouldLife after any lookup, or its values are lost.
 */
using System;

using System.Data;
using SQLHelper;
using Pub_Class;
using System.Windows.Forms;

namespace DAL
{
    public class ClsIF_Mould_View : DBUtility.ClsGy_Base_View
    {
        /// <summary>
        /// Callers read this after a true return; a lookup that finds no row leaves it holding
        /// whatever an earlier call loaded.
        /// </summary>
        public Model.ClsK3_Mould_Model omodel = new Model.ClsK3_Mould_Model();
        private ClsCN oCn = new ClsCN();

        public ClsIF_Mould_View()
        {
            MvarReportTitle = "模具设置";
            MvarItemKey = "h_v_K3_Mould";
            // The column order here fixes the grid indexes read in RefreshView: HItemID 0, HNumber
            // 1, HName 2, HModel 3, HDesignLife 4, HPicNo 5. Reordering or inserting columns
            // shifts those reads.
            SQLName = "Select HItemID,HNumber 模具代码,HName 模具名称, HModel 模具规格,HDesignLife  设计寿命,HPicNo 图号 from h_v_K3_Mould  Order by HNumber ";
            SQLList = "Select * from " + MvarItemKey + " ";
        }

        public void Dispose()
        {
            // Only stops the finalizer from running; no field is released here.
            GC.SuppressFinalize(this);
        }

        public override bool GetInfoByID(long sItemID)
        {
            try
            {
                DataSet DS = new DataSet();
                // The numeric ID is embedded as a quoted literal, so ID 42 produces Where
                // HItemID='42'.
                DS = oCn.RunProcReturn("Select * from " + MvarItemKey + " Where HItemID='" + sItemID + "'", MvarItemKey, ref ClsPub.sExeReturnInfo);
                if (DS.Tables[0].Rows.Count == 0)
                {
                    return false;
                }
                else
                {
                    return GetInfo(DS);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public override bool GetInfoByNumber(string sNumber)
        {
            try
            {
                DataSet DS = new DataSet();
                // A null number is treated as empty and each single quote is doubled, so A'1
                // becomes HNumber='A''1'.
                DS = oCn.RunProcReturn("Select * from " + MvarItemKey + " Where HNumber='" + (sNumber ?? "").Replace("'", "''") + "'", MvarItemKey, ref ClsPub.sExeReturnInfo);
                if (DS.Tables[0].Rows.Count == 0)
                {
                    return false;
                }
                else
                {
                    return GetInfo(DS);
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public override bool GetInfo(DataSet DS)
        {
            try
            {
                // A fresh model is created first, so HUseLife and HLeaveLife fall back to the new
                // model's defaults. Rows[0] on an empty table throws IndexOutOfRangeException, so
                // callers check the row count first.
                omodel = new Model.ClsK3_Mould_Model();
                omodel.HItemID = ClsPub.isLong(DS.Tables[0].Rows[0]["HItemID"]);
                omodel.HNumber = ClsPub.isStrNull(DS.Tables[0].Rows[0]["HNumber"]);
                omodel.HName = ClsPub.isStrNull(DS.Tables[0].Rows[0]["HName"]);
                omodel.HModel = ClsPub.isStrNull(DS.Tables[0].Rows[0]["HModel"]);
                omodel.HDesignLife = ClsPub.isLong(DS.Tables[0].Rows[0]["HDesignLife"]);
                omodel.HPicNo = ClsPub.isStrNull(DS.Tables[0].Rows[0]["HPicNo"]);
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public override bool RefreshView()
        {
            try
            {
                Pub_Control.frmHlpInfo_View f = new Pub_Control.frmHlpInfo_View();
                f.sTitle = MvarReportTitle;
                f.sBill = "h_v_K3_Mould";
                f.txtFindInfo.Text = WherePart;
                DataSet DS = new DataSet();
                ClsCN oSQL = new ClsCN();
                // The query uses SQLName, not SQLList, so the grid shows only its six columns,
                // ordered by HNumber.
                DS = oSQL.RunProcReturn(SQLName, "h_v_K3_Mould");
                if (DS == null || DS.Tables[0].Rows.Count == 0)
                {
                    f.Dispose();
                    return false;
                }
                else
                {
                    f.grdShow.DataSource = DS.Tables[0].DefaultView;
                    DS.Dispose();
                    DS = null;
                    f.grdShow.SuspendLayout();
                    // Column 0 carries HItemID; it is hidden from the user but still read after
                    // selection.
                    f.grdShow.Columns[0].Visible = false;
                    f.ShowDialog();
                    int cHItemID = 0;
                    int cHNumber = 1;
                    int cHName = 2;
                    int cHModel = 3;
                    int cHDesignLife = 4;
                    if (f.OKTag == ClsPub.Enum_OKTag.OK_Tag)
                    {
                        // Cells are read by index from the row that is current when the dialog
                        // closes. omodel is updated in place, so HPicNo, HUseLife and HLeaveLife
                        // are not refreshed.
                        omodel.HItemID = ClsPub.isLong(f.grdShow.Rows[f.grdShow.CurrentRow.Index].Cells[cHItemID].Value);
                        omodel.HNumber = ClsPub.isStrNull(f.grdShow.Rows[f.grdShow.CurrentRow.Index].Cells[cHNumber].Value);
                        omodel.HName = ClsPub.isStrNull(f.grdShow.Rows[f.grdShow.CurrentRow.Index].Cells[cHName].Value);
                        omodel.HModel = ClsPub.isStrNull(f.grdShow.Rows[f.grdShow.CurrentRow.Index].Cells[cHModel].Value);
                        omodel.HDesignLife = ClsPub.isLong(f.grdShow.Rows[f.grdShow.CurrentRow.Index].Cells[cHDesignLife].Value);
                    }
                    else
                    {
                        // On cancel omodel keeps its earlier values.
                        f.Dispose();
                        return false;
                    }
                    f.Dispose();
                    f = null;
                    return true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public bool GetMouldLife(long HMouldID)
        {
            try
            {
                DataSet DS = new DataSet();
                // HMouldID is matched unquoted against HMaterID. The three life columns are read
                // by their Chinese aliases from the first row only, and no other field of omodel
                // changes.
                DS = oCn.RunProcReturn("Select * from h_v_Sc_MouldStockBillList  Where HMaterID=" + HMouldID.ToString(), MvarItemKey, ref ClsPub.sExeReturnInfo);
                if (DS.Tables[0].Rows.Count == 0)
                {
                    return false;
                }
                else
                {
                    omodel.HDesignLife = ClsPub.isLong(DS.Tables[0].Rows[0]["设计寿命"]);
                    omodel.HUseLife = ClsPub.isLong(DS.Tables[0].Rows[0]["使用寿命"]);
                    omodel.HLeaveLife = ClsPub.isLong(DS.Tables[0].Rows[0]["剩余寿命"]);
                    return true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
