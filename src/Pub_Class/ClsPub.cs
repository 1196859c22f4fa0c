/*
 * Static helpers. The is… converters turn database or UI values into typed ones, falling back to
 * empty, 0, false or DateTime.MinValue instead of throwing. The last three methods each open a
 * ClsCN, run one query and close it.
 */
using System;
using System.Data;
using SQLHelper;

namespace Pub_Class
{
    /// <summary>
    /// 公用方法：类型转换、当前用户、单据内码与单据号
    /// </summary>
    public static class ClsPub
    {
        public enum Enum_OKTag { Cancel, OK_Tag }
        public enum Enum_BillStatus { AddNew, EDIT }

        public static string sExeReturnInfo = "";   //执行返回信息
        public static string CurUserName = "";      //当前用户（由登录程序赋值）
        public static string VersionNum = "";       //K3版本号

        public static string isStrNull(object oValue)
        {
            return oValue == null || oValue == DBNull.Value ? "" : oValue.ToString().Trim();
        }

        public static long isLong(object oValue)
        {
            long lValue;
            // Text such as "12.7" fails long.TryParse and goes through isDoule, whose cast drops
            // the fraction: 12.7 gives 12, -12.7 gives -12, and text that is no number gives 0.
            return long.TryParse(isStrNull(oValue), out lValue) ? lValue : (long)isDoule(oValue);
        }

        public static int isInt(object oValue)
        {
            return (int)isLong(oValue);
        }

        public static double isDoule(object oValue)
        {
            double dValue;
            return double.TryParse(isStrNull(oValue), out dValue) ? dValue : 0;
        }

        public static float isSingle(object oValue)
        {
            return (float)isDoule(oValue);
        }

        public static bool isBool(object oValue)
        {
            string sValue = isStrNull(oValue).ToLower();
            // Only "true" in any case and "1" give true; "-1", "yes" or "2" give false.
            return sValue == "true" || sValue == "1";
        }

        public static DateTime isDate(object oValue)
        {
            DateTime dValue;
            // TryParse follows the current culture, so the same text can read as a different date
            // on a machine with other settings.
            return DateTime.TryParse(isStrNull(oValue), out dValue) ? dValue : DateTime.MinValue;
        }

        public static string BoolToString(bool bValue)
        {
            return bValue ? "1" : "0";
        }

        /// <summary>
        /// 服务器当前时间
        /// </summary>
        public static string GetServerDate(int iStyle)
        {
            ClsCN oCn = new ClsCN();
            DataSet Ds = oCn.RunProcReturn("select getdate() as HDate", "Server");
            oCn.CnClose();
            return isDate(Ds.Tables[0].Rows[0][0]).ToString();
        }

        /// <summary>
        /// 取单据类型的下一个内码
        /// </summary>
        public static long CreateBillID(string sBillType, ref string sReturn)
        {
            ClsCN oCn = new ClsCN();
            DataSet Ds = oCn.RunProcReturn("exec h_p_Xt_CreateBillID @p0, 0", "h_p_Xt_CreateBillID", sBillType);
            oCn.CnClose();
            // Rows[0] throws when the procedure returns no row; CreateBillID passes 0 as the
            // second argument, and CreateBillCode passes 1.
            return isLong(Ds.Tables[0].Rows[0]["HBillID"]);
        }

        /// <summary>
        /// 取单据类型的下一个单据号：单据类型 + 6位流水号；bUpdate 为 false 时只看不取
        /// </summary>
        public static string CreateBillCode(string sBillType, ref string sReturn, bool bUpdate)
        {
            ClsCN oCn = new ClsCN();
            DataSet Ds = oCn.RunProcReturn("exec h_p_Xt_CreateBillID @p0, 1, @p1", "h_p_Xt_CreateBillID", sBillType, bUpdate ? 1 : 0);
            oCn.CnClose();
            // The number is padded to six digits: type "XS" with 42 gives "XS000042", and past
            // 999999 the number simply gets longer.
            return sBillType + isLong(Ds.Tables[0].Rows[0]["HBillID"]).ToString("000000");
        }
    }
}
