/*
 * Adds a string HBarCode and a long HSPGroupID to DBUtility.ClsGy_Base_Model.
 */
namespace Model
{
    public class ClsOBDAREX_StockPlace_Model : DBUtility.ClsGy_Base_Model
    {
        public string HBarCode;
        public long HSPGroupID;
    }
}
