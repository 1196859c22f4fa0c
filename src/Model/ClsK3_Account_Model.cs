/*
 * Base-data record with no fields of its own beyond the common base.
 */
namespace Model
{
    public class ClsK3_Account_Model : DBUtility.ClsGy_Base_Model
    {
    }
}
