/*
 * Base-data record for supplier types with no fields beyond the common base.
 */
namespace Model
{
    public class ClsGy_SupType_Model : DBUtility.ClsGy_Base_Model
    {
    }
}
