/*
 * Maintains records of the tree-shaped Gy_TechnologyParameterUnit table through its own private
 * connection. Callers fill oModel before calling, and also HOldNumber before ModifyByID. AddNew
 * and ModifyByID each run their statements in one transaction, committing at the end and rolling
 * back and rethrowing on any exception. HavParentCode looks for another active record with a given
 * number and, when it finds one, writes that record's HItemID back into oModel.
 */
using System;
using System.Data;
using DBUtility;

namespace DAL
{
    public class ClsGy_TechnologyParameterUnit_Ctl:ClsGy_Base_Ctl
    {
        private SQLHelper.ClsCN oCn = new SQLHelper.ClsCN();
        public Model.ClsGy_TechnologyParameterUnit_Model oModel = new Model.ClsGy_TechnologyParameterUnit_Model();
        /// <summary>
        /// The record's number before editing. ModifyByID sends it together with the new number to
        /// h_p_Gy_UpdateNumber, so it must be set before that call.
        /// </summary>
        public string HOldNumber;
        public ClsGy_TechnologyParameterUnit_Ctl()
        {
            MvarItemKey = "Gy_TechnologyParameterUnit";
            MvarReportTitle = "工艺参数单位设置";
            oModel = new Model.ClsGy_TechnologyParameterUnit_Model();
        }

        /// <summary>
        /// Same quoting helper as elsewhere: single quotes are doubled and null becomes an empty
        /// string.
        /// </summary>
        private static string SqlText(object value)
        {
            return value == null ? "" : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Inserts oModel as a new record, with the end and stop flags stored as 1 or 0 and
        /// HMakeTime taken from the server clock.
        /// </summary>
        public override bool AddNew()
        {
            try
            {
                oCn.BeginTran();
                oCn.RunProc("Insert into " + MvarItemKey + "  (HNumber,HName,HHelpCode,HShortNumber,HParentID,HLevel,HEndFlag,HStopflag,HRemark,HMakeTime,HMakeEmp) "
                                             + "  Values('"
                                             + SqlText(oModel.HNumber) + "','" + SqlText(oModel.HName) + "','" 
                                             + SqlText(oModel.HHelpCode) + "','" + SqlText(oModel.HShortNumber) + "',"
                                             + oModel.HParentID + "," + oModel.HLevel + "," + Convert.ToString(oModel.HEndFlag ? 1 : 0) + ","
                                             + Convert.ToString(oModel.HStopflag ? 1 : 0) + ",'" + SqlText(oModel.HRemark)
                                             + "',getdate(),'"+ SqlText(oModel.HMakeEmp) + "')", ref Pub_Class.ClsPub.sExeReturnInfo);

                // After a child is added, its parent is marked as no longer an end node by setting
                // HEndflag to 0. This runs in the same transaction, so a failure here also undoes
                // the insert.
                oCn.RunProc("Update " + MvarItemKey + " set HEndflag=0 where HItemID=" + oModel.HParentID, ref Pub_Class.ClsPub.sExeReturnInfo);
         
                oCn.Commit();
                return true;
            }
            catch (Exception er)
            {
                oCn.RollBack();
                throw er;
            }
        }

        #region

        /// <summary>
        /// Updates the record with HItemID equal to sItemID from oModel and resets HMakeTime to the
        /// server time on every edit.
        /// </summary>
        public override bool ModifyByID(long sItemID)
        {
            try
            {
                oCn.BeginTran();
                oCn.RunProc("Update " + MvarItemKey + " set " +
                                                 " HNumber='" + SqlText(oModel.HNumber) + "',HName='" + SqlText(oModel.HName) + "'" +
                                                 ",HShortNumber='" + SqlText(oModel.HShortNumber) + "',HHelpCode='" + SqlText(oModel.HHelpCode) + "'" +
                                                 ",HLevel=" + oModel.HLevel + ",HParentID=" + oModel.HParentID + ",HMakeTime=getdate(),HMakeEmp ='" + SqlText(oModel.HMakeEmp) + "'" +
                                                 ",HEndflag=" + Convert.ToString(oModel.HEndFlag ? 1 : 0) + ",HStopflag=" + Convert.ToString(oModel.HStopflag ? 1 : 0) +
                                                 ",HRemark= '" + SqlText(oModel.HRemark) + "'" +
                                                 " Where HItemID=" + sItemID, ref Pub_Class.ClsPub.sExeReturnInfo);

                // Both numbers get a trailing dot before they are passed. For example, new 0102
                // and old 0101 are sent as '0102.' and '0101.'.
                oCn.RunProc("exec h_p_Gy_UpdateNumber '" + MvarItemKey + "','"+ SqlText(oModel.HNumber) + ".','" + SqlText(HOldNumber) + ".'", ref Pub_Class.ClsPub.sExeReturnInfo);

                // Repeats the parent flag update, so a record moved under a new parent makes that
                // parent a non-end node.
                oCn.RunProc("Update " + MvarItemKey + " set HEndflag=0 where HItemID=" + oModel.HParentID, ref Pub_Class.ClsPub.sExeReturnInfo);

                oCn.Commit();

                return true;

            }
            catch (Exception er)
            {
                oCn.RollBack();
                throw er;
            }
        }

        /// <summary>
        /// Returns true when a record other than sItemID has number sCode and HStopflag 0, and
        /// stores the first match's HItemID in oModel.HItemID. Otherwise it returns false and
        /// leaves oModel unchanged.
        /// </summary>
        public override bool HavParentCode(string sCode, long sItemID)
        {
            try
            {
                DataSet oDS;

                oDS = oCn.RunProcReturn("Select * from " + MvarItemKey + " Where HStopflag=0 and HNumber='" + SqlText(sCode) + "' and HItemID<>" + sItemID + "", MvarItemKey,
                    ref Pub_Class.ClsPub.sExeReturnInfo);
                if (oDS.Tables[0].Rows.Count == 0) return false;
                oModel.HItemID = Convert.ToInt64(oDS.Tables[0].Rows[0]["HItemID"]);
                return true;
            }
            catch (Exception er)
            {
                throw er;
            }
        }
        #endregion
    }
}
