/*
 * A field-only record that uses F-prefixed names, unlike the H prefix elsewhere; its two dates are
 * DateTime.
 */
using System;

namespace Model
{
    /// <summary>
    /// 生产投料单表头（K3 PPBom）
    /// </summary>
    public class ClsSc_PPBomMain_K3
    {
        public long FICMOInterID, FItemID, FWorkShop, FUnitID, FBillerID, FCheckerID;
        public string FOrderBillNo, FBillNo;
        public double FAuxQty;
        public DateTime FDate, FCheckDate;
    }
}
