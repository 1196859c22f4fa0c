/*
 * Base-data record that adds a factory ID to the common fields.
 */
namespace Model
{
    public class ClsGy_Car_Model : DBUtility.ClsGy_Base_Model
    {
        public long HFactoryID;
    }
}
