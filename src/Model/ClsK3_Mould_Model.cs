/*
 * Base-data record adding HPicNo and the three whole-number life counts HDesignLife, HUseLife and
 * HLeaveLife.
 */
namespace Model
{
    public class ClsK3_Mould_Model : DBUtility.ClsGy_Base_Model
    {
        public long HDesignLife;
        public string HPicNo;
        public long HUseLife;
        public long HLeaveLife;
    }
}
