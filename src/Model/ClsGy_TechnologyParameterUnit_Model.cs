/*
 * Base-data record that adds HMakeEmp, held as a string, to the common fields.
 */
namespace Model
{
    public class ClsGy_TechnologyParameterUnit_Model : DBUtility.ClsGy_Base_Model
    {
        public string HMakeEmp;
    }
}
