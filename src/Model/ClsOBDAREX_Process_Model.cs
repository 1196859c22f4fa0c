/*
 * Adds only a string HBarCode to DBUtility.ClsGy_Base_Model's fields.
 */
namespace Model
{
    public class ClsOBDAREX_Process_Model : DBUtility.ClsGy_Base_Model
    {
        public string HBarCode;
    }
}
