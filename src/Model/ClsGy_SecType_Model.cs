/*
 * Base-data record with no fields beyond the common base-data model.
 */
namespace Model
{
    public class ClsGy_SecType_Model : DBUtility.ClsGy_Base_Model
    {
    }
}
