/*
 * Serves the process list in the h_v_OBDAREX_Process view, both as single-record lookups into
 * omodel and as pick dialogs that fill the inherited oModel. GetInfoByID and GetInfoByNumber query
 * the view and hand the first row to GetInfo. GetInfoByNumber_Lot and GetInfo_Lot do the same
 * against h_v_OBDAREX_ProcByLot, whose columns are named 工序号, HProcID, 工序代码 and 工序名称. RefreshView
 * and RefreshViewByLot fill a frmHlpInfo_View grid and show it modally. They read the current grid
 * row by cell position only when the dialog ends with OK_Tag. Each dialog is disposed on every
 * return path.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Data.SqlClient;
using Model;
using Pub_Class;
using Pub_Control;
using SQLHelper;
using DBUtility;

namespace DAL
{
    /// <summary>
    ///表:OBDAREX_Process
    ///功能:生产 表:工序设置 视图
    /// </summary>
    public class ClsOBDAREX_Process_View:DBUtility.ClsGy_Base_View
    {
        /// <summary>
        /// GetInfo and GetInfo_Lot each replace this with a new instance, and the dialogs write to
        /// oModel, not to this field.
        /// </summary>
        public ClsOBDAREX_Process_Model omodel = new ClsOBDAREX_Process_Model();
        private ClsCN oCn = new ClsCN();

        public ClsOBDAREX_Process_View()
        {
            MvarReportTitle = "工序设置";
            MvarItemKey = "h_v_OBDAREX_Process";
            SQLName = "Select HItemID,HNumber 工序代码,HName 工序 from h_v_OBDAREX_Process " +
                "where HStopflag=0 Order by HNumber " + "";
            // SQLList selects the first 100 rows of the view with no filter or order.
            SQLList = "Select top 100 * from " + MvarItemKey + " ";
            // The dropdown select, where and order parts are stored apart, and top 30 limits how
            // many rows come back.
            SQLNameForDown = " Select top 30 HItemID,HNumber 工序代码,HName 工序" +
                             " from h_v_OBDAREX_Process ";
            SQLOrderForDown = "  Order by HNumber " + "";
            SQLWhereForDown = "  where HStopflag=0  " + "";
        }
		
        public void Dispose() { 
           GC.SuppressFinalize(this); 
        }     

       
        public override bool GetInfoByID(long sItemID)
        {
            try
            {
                // sItemID is a long, so the value inside the quotes is plain digits.
                DataSet DS = oCn.RunProcReturn("Select * from "+MvarItemKey+
                 " Where HItemID='"+sItemID+"'", MvarItemKey, ref ClsPub.sExeReturnInfo);
                if (DS.Tables[0].Rows.Count == 0)
                    return false;
                return this.GetInfo(DS);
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
                // Single quotes in the code are doubled, for example 10'A becomes 10''A. A null
                // code is searched as "".
                DataSet DS = oCn.RunProcReturn("Select * from "+MvarItemKey+
                " Where HNumber='"+(sNumber ?? "").Replace("'", "''")+"'", MvarItemKey, ref ClsPub.sExeReturnInfo);
                if (DS.Tables[0].Rows.Count == 0)
                    return false;
                return this.GetInfo(DS);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Shows the processes of one lot for picking. On OK it fills oModel with the chosen row's
        /// process number as HEntryID and HProcID as HItemID. It returns false on an empty result,
        /// on cancel, or when no row is current.
        /// </summary>
        public virtual bool RefreshViewByLot(long  HLotNo)
        {
            try
            {
                frmHlpInfo_View frm = new frmHlpInfo_View();
                // The select order sets the cell positions read below: 0 is the process number, 1
                // is HProcID, 2 is the code and 3 is the name.
                string s = "select 工序号,HProcID, 工序代码, 工序名称 from h_v_OBDAREX_ProcByLot"
                     + " where HInterID=" + HLotNo + " order by 工序号";
                frm.sTitle = MvarReportTitle;
                frm.sBill = MvarItemKey;
                // The find box starts with WherePart, but the lot query does not use it.
                frm.txtFindInfo.Text = WherePart;
                DataSet ds;
                ClsCN oSql = new ClsCN();
                ds = oSql.RunProcReturn(s, "h_v_OBDAREX_ProcByLot");
                // A null DataSet or an empty result returns false without showing the dialog.
                if (ds == null || ds.Tables[0].Rows.Count == 0)
                {
                    frm.Dispose();
                    return false;
                }
                else
                {
                    // The grid is bound to the table's DefaultView, which keeps that table in use
                    // after the DataSet is disposed on the next line.
                    frm.grdShow.DataSource = ds.Tables[0].DefaultView;
                    ds.Dispose();
                    ds = null;
                    frm.grdShow.SuspendLayout();
                    // Column 1, HProcID, is hidden from the user but is still read as HItemID once
                    // a row is picked.
                    frm.grdShow.Columns[1].Visible = false;
                    frm.ShowDialog();
                    // The grid is read only after the modal dialog has closed, so the row read is
                    // the one that was current when it closed.
                    if (frm.OKTag == ClsPub.Enum_OKTag.OK_Tag)
                    {
                        if (frm.grdShow.CurrentRow == null)
                        {
                            frm.Dispose();
                            return false;
                        }
                        oModel = new ClsGy_Base_Model();
                        // HEntryID comes from cell 0, the process number in the lot.
                        oModel.HEntryID = Pub_Class.ClsPub.isLong(frm.grdShow.Rows[frm.grdShow.CurrentRow.Index].Cells[0].Value);
                        oModel.HItemID = Pub_Class.ClsPub.isLong (frm.grdShow.Rows[frm.grdShow.CurrentRow.Index].Cells[1].Value);
                        oModel.HNumber = Pub_Class.ClsPub.isStrNull(frm.grdShow.Rows[frm.grdShow.CurrentRow.Index].Cells[2].Value);
                        oModel.HName = Pub_Class.ClsPub.isStrNull(frm.grdShow.Rows[frm.grdShow.CurrentRow.Index].Cells[3].Value);
                    }
                    else
                    {
                        // Cancelling returns false.
                        frm.Dispose();
                        return false;
                    }
                    frm.Dispose();
                    frm = null;
                    return true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public bool GetInfoByNumber_Lot(string sNumber)
        {
            try
            {
                // The lookup matches on 工序代码 alone, and GetInfo_Lot takes whichever row comes
                // first.
                DataSet DS = oCn.RunProcReturn("Select * from h_v_OBDAREX_ProcByLot"+
                " Where 工序代码='" + (sNumber ?? "").Replace("'", "''") + "'", "h_v_OBDAREX_ProcByLot", ref ClsPub.sExeReturnInfo);
                if (DS.Tables[0].Rows.Count == 0)
                    return false;
                return this.GetInfo_Lot(DS);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Maps the lot view's columns onto the model: 工序号 to HEntryID, HProcID to HItemID, 工序代码 to
        /// HNumber and 工序名称 to HName. Convert.ToInt64 throws if either ID cell is DBNull.
        /// </summary>
        public  bool GetInfo_Lot(DataSet DS)
        {
            try
            {
                omodel = new ClsOBDAREX_Process_Model();
                omodel.HEntryID = System.Convert.ToInt64(DS.Tables[0].Rows[0]["工序号"]);
                omodel.HItemID = System.Convert.ToInt64(DS.Tables[0].Rows[0]["HProcID"]);
                omodel.HNumber = DS.Tables[0].Rows[0]["工序代码"].ToString().Trim();
                omodel.HName = DS.Tables[0].Rows[0]["工序名称"].ToString().Trim();
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

      
        /// <summary>
        /// Shows the general process list and, on OK, copies the current row's ID, code and name
        /// into a new oModel. It returns false when the query gives nothing, when the user cancels,
        /// or when no row is current.
        /// </summary>
        public override bool RefreshView()
        {
            try
            {
                frmHlpInfo_View frm = new frmHlpInfo_View();
                // The query is the SQLName plus the where and order fragments a caller may set.
                string s = this.SQLName + this.SQLWhere + this.SQLOrder;
                frm.sTitle = this.MvarReportTitle;
                frm.sBill = this.MvarItemKey;
                frm.txtFindInfo.Text = WherePart;
                DataSet ds;
                ClsCN oSql = new ClsCN();
                ds = oSql.RunProcReturn(s, this.MvarItemKey);
                // A null or empty result disposes the dialog before it is ever shown.
                if (ds == null || ds.Tables[0].Rows.Count == 0)
                {
                    frm.Dispose();
                    return false;
                }
                else
                {
                    frm.grdShow.DataSource = ds.Tables[0].DefaultView;
                    ds.Dispose();
                    ds = null;
                    frm.grdShow.SuspendLayout();
                    // Column 0 (HItemID) is hidden, but it is still read below through cHItemID.
                    frm.grdShow.Columns[0].Visible = false;
                    frm.ShowDialog();
                    // These are the cell indexes of ID, code and name in SQLName's select list.
                    int cHItemID = 0;
                    int cHNumber = 1;
                    int cHName = 2;
                    if (frm.OKTag == ClsPub.Enum_OKTag.OK_Tag)
                    {
                        if (frm.grdShow.CurrentRow == null)
                        {
                            frm.Dispose();
                            return false;
                        }
                        // A new base model is created for each pick, so fields from an earlier
                        // pick do not carry over.
                        oModel = new ClsGy_Base_Model();
                        oModel.HItemID = Pub_Class.ClsPub.isLong(frm.grdShow.Rows[frm.grdShow.CurrentRow.Index].Cells[cHItemID].Value);
                        oModel.HNumber = Pub_Class.ClsPub.isStrNull(frm.grdShow.Rows[frm.grdShow.CurrentRow.Index].Cells[cHNumber].Value);
                        oModel.HName = Pub_Class.ClsPub.isStrNull(frm.grdShow.Rows[frm.grdShow.CurrentRow.Index].Cells[cHName].Value);
                    }
                    else
                    {
                        frm.Dispose();
                        return false;
                    }
                    frm.Dispose();
                    frm = null;
                    return true;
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
                // Only Rows[0] is used. A DBNull in the text columns becomes "", but a DBNull
                // HItemID makes Convert.ToInt64 throw.
                omodel = new ClsOBDAREX_Process_Model();
                omodel.HItemID = System.Convert.ToInt64(DS.Tables[0].Rows[0]["HItemID"]);
                omodel.HNumber = DS.Tables[0].Rows[0]["HNumber"].ToString().Trim();
                omodel.HName = DS.Tables[0].Rows[0]["HName"].ToString().Trim();
                omodel.HStopflag = ClsPub.isBool(DS.Tables[0].Rows[0]["HStopflag"]);
                omodel.HRemark = DS.Tables[0].Rows[0]["HRemark"].ToString().Trim();
                omodel.HBarCode = DS.Tables[0].Rows[0]["HBarCode"].ToString().Trim();
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
    
}
