/*
 * Derives the accounting year and period from a bill date, refusing an unset date.
 */
using System;

namespace DBUtility
{
    /// <summary>
    /// 单据公用函数
    /// </summary>
    public static class Xt_BaseBillFun
    {
        /// <summary>
        /// 由单据日期得会计年度、期间（月）；日期未填时不允许
        /// </summary>
        public static bool Fun_AllowYearPeriod(DateTime HDate, ref int intYear, ref int intPeriod, ref string sReturn)
        {
            // DateTime.MinValue, the default of an unset date, is rejected with a message;
            // otherwise the period is the calendar month, so any date in March gives period 3 and
            // that date's year.
            if (HDate == DateTime.MinValue)
            {
                sReturn = "单据日期不正确，不能确定会计期间！";
                return false;
            }
            intYear = HDate.Year;
            intPeriod = HDate.Month;
            return true;
        }
    }
}
