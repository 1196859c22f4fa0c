/*
 * Base-data record that adds a bar code to the common fields.
 */
namespace Model
{
    public class ClsGy_ErrType_Model : DBUtility.ClsGy_Base_Model
    {
        public string HBarCode;
    }
}
