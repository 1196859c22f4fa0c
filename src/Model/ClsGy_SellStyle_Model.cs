/*
 * Base-data record for sell styles with no fields of its own beyond the common base.
 */
namespace Model
{
    public class ClsGy_SellStyle_Model : DBUtility.ClsGy_Base_Model
    {
    }
}
