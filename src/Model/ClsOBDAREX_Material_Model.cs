/*
 * Adds to DBUtility.ClsGy_Base_Model a bar code, HPhaseFlag, unit keys and names, and the longs
 * HQtyDecimal and HPriceDecimal.
 */
namespace Model
{
    public class ClsOBDAREX_Material_Model : DBUtility.ClsGy_Base_Model
    {
        public string HhgNumber;
        public string HBarCode;
        public bool HPhaseFlag;
        public long HUnitID;
        public long HQtyDecimal;
        public long HPriceDecimal;
        public string HUnitNumber;
        public string HUnitName;
    }
}
