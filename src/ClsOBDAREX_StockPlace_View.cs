/*
 * Looks up storage places in h_v_OBDAREX_StockPlace by ID, by number, by number within a
 * warehouse, or by number within one fixed group. Each of these lookups hands the first matching
 * row to GetInfo, which replaces the public omodel field. GetWHSPInfoByID instead returns the raw
 * DataSet. RefreshViewByWH shows the places of one warehouse in a modal pick grid and stores the
 * choice in the inherited oModel rather than in omodel, so callers of that method must read
 * oModel.
 */
using System;

using System.Data;
using SQLHelper;
using Pub_Class;
using System.Windows.Forms;

namespace DAL
{
    public class ClsOBDAREX_StockPlace_View : DBUtility.ClsGy_Base_View
    {
        /// <summary>
        /// Replaced by every GetInfo call; a lookup that finds no row leaves it as it was.
        /// </summary>
        public Model.ClsOBDAREX_StockPlace_Model omodel = new Model.ClsOBDAREX_StockPlace_Model();
        private ClsCN oCn = new ClsCN();

        public ClsOBDAREX_StockPlace_View()
        {
            MvarReportTitle = "仓位设置";
            MvarItemKey = "h_v_OBDAREX_StockPlace";
            // The relation list reads another view, h_v_OBDAREX_StockPlaceByMater, while SQLName
            // lists only active places.
            SQLNameByRelation = "Select HItemID,HNumber 仓位代码,HName 仓位 from h_v_OBDAREX_StockPlaceByMater  ";
            SQLName = "Select HItemID,HNumber 仓位代码,HName 仓位 from h_v_OBDAREX_StockPlace where HStopflag=0 Order by HNumber ";
            SQLList = "Select * from " + MvarItemKey + " ";
        }

        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        public override bool GetInfoByID(long sItemID)
        {
            try
            {
                DataSet DS = new DataSet();
                // The ID goes in as a quoted literal; an empty result returns false without
                // touching omodel.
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

        public DataSet GetWHSPInfoByID(long sHWHID, long sHSPID)
        {
            try
            {
                DataSet DS = new DataSet();
                // The arguments come as warehouse then place, but the place ID is matched against
                // HItemID and the warehouse ID against HWHID, so 3 and 15 give HItemID='15' and
                // HWHID='3'. It returns null when no row matches and never changes omodel.
                DS = oCn.RunProcReturn("Select * from " + MvarItemKey + " Where HItemID='"+ sHSPID + "' and HWHID='" + sHWHID + "' ", MvarItemKey, ref ClsPub.sExeReturnInfo);
                if (DS == null || DS.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
                else
                {
                    return DS;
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
                // A null number becomes empty and each single quote is doubled before embedding.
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
        /// <summary>
        /// Same lookup narrowed to one warehouse. The warehouse ID is appended unquoted, so number
        /// A1 in warehouse 3 gives HNumber='A1' and HWHID=3.
        /// </summary>
        public bool GetInfoByNumber(string sNumber, long sHWHID)
        {
            try
            {
                DataSet DS = new DataSet();
                DS = oCn.RunProcReturn("Select * from " + MvarItemKey + " Where HNumber='" + (sNumber ?? "").Replace("'", "''") + "' and HWHID="+sHWHID.ToString(), MvarItemKey, ref ClsPub.sExeReturnInfo);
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
        public bool GetInfoByNumber_TB(string sNumber)
        {
            try
            {
                DataSet DS = new DataSet();
                // Adds a fixed HSPGroupID filter to the number lookup, so a number outside that
                // group returns false.
                DS = oCn.RunProcReturn("Select * from " + MvarItemKey + " Where HNumber='" + (sNumber ?? "").Replace("'", "''") + "' and HSPGroupID=71 ", MvarItemKey, ref ClsPub.sExeReturnInfo);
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

        public override bool GetInfo(DataSet Ds)
        {
            try
            {
                // The model is replaced before any field is read. Row 0 alone is used, and an
                // empty table makes Rows[0] throw, so callers check the row count first.
                omodel = new Model.ClsOBDAREX_StockPlace_Model();
                omodel.HItemID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HItemID"]);
                omodel.HNumber = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HNumber"]);
                omodel.HName = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HName"]);
                omodel.HStopflag = ClsPub.isBool(Ds.Tables[0].Rows[0]["HStopflag"]);
                omodel.HSPGroupID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HSPGroupID"]);
 

                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public virtual bool RefreshViewByWH(long sWHID)
        {
            try
            {
                Pub_Control.frmHlpInfo_View f = new Pub_Control.frmHlpInfo_View();
                string ss;
                // Reads h_v_OBDAREX_StockPlaceByWH rather than MvarItemKey, filtered to the given
                // warehouse and ordered by number. The grid indexes below depend on its column
                // order: HitemID, HNumber, HName.
                ss = "Select HitemID,HNumber 仓位代码,HName 仓位 from h_v_OBDAREX_StockPlaceByWH where  HWhID=" + sWHID.ToString() + "  Order by HNumber ";
                f.sTitle = MvarReportTitle;
                f.sBill = MvarItemKey;
                f.txtFindInfo.Text = WherePart;
                DataSet DS = new DataSet();
                ClsCN oSQL = new ClsCN();
                DS = oSQL.RunProcReturn(ss, MvarItemKey);
                // A null result or no rows disposes the form without showing it and returns false.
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
                    // Column 0 holds the ID; it is hidden but still read after selection.
                    f.grdShow.Columns[0].Visible = false;
                    f.ShowDialog();
                    int cHItemID = 0;
                    int cHNumber = 1;
                    int cHName = 2;
                    if (f.OKTag == ClsPub.Enum_OKTag.OK_Tag)
                    {
                        // A new base model is created on each confirmed pick, so only HItemID,
                        // HNumber and HName are set, and omodel is not changed.
                        oModel = new DBUtility.ClsGy_Base_Model();
                        oModel.HItemID = ClsPub.isLong(f.grdShow.Rows[f.grdShow.CurrentRow.Index].Cells[cHItemID].Value);
                        oModel.HNumber = ClsPub.isStrNull(f.grdShow.Rows[f.grdShow.CurrentRow.Index].Cells[cHNumber].Value);
                        oModel.HName = ClsPub.isStrNull(f.grdShow.Rows[f.grdShow.CurrentRow.Index].Cells[cHName].Value);
                    }
                    else
                    {
                        // On cancel oModel keeps its earlier values.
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
    }
}
