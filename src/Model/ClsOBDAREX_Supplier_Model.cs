/*
 * Adds only a string HBarCode to DBUtility.ClsGy_Base_Model, with no behaviour.
 */
namespace Model
{
    public class ClsOBDAREX_Supplier_Model : DBUtility.ClsGy_Base_Model
    {
        public string HBarCode;
    }
}
