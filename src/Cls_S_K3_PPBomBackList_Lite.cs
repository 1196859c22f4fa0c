/*
 * Points the shared list base class at h_v_K3_PPBomBackList_Lite and shows the first 30 rows,
 * ordered by 单据号 descending and then hmaternumber.
 */
using Pub_Class;
using System.Windows.Forms;
namespace DAL
{
    /// <summary>
    /// 获取拉式退料界面的流水信息
    /// </summary>
    public class Cls_S_K3_PPBomBackList_Lite : Cls_S_Xt_BaseBill
    {
        public Cls_S_K3_PPBomBackList_Lite()
        {
            ViewName = "h_v_K3_PPBomBackList_Lite";
            sShowItemSql = " top 30 * ";
            sCondtion = "";
            sOrderSql = " order by 单据号 desc,hmaternumber ";
        }
    }
}
