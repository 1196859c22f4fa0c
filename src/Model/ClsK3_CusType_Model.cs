/*
 * Base-data record that adds HhgNumber, a string, to the common fields.
 */
namespace Model
{
    public class ClsK3_CusType_Model : DBUtility.ClsGy_Base_Model
    {
        public string HhgNumber;
    }
}
