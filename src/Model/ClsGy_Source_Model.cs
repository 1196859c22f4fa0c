/*
 * Base-data record for a source that adds type, relation, center, department, process and group
 * links, a K3 equipment-file ID, and several work-time figures held as doubles.
 */
namespace Model
{
    public class ClsGy_Source_Model : DBUtility.ClsGy_Base_Model
    {
        public string HType;
        public long HRelationID;
        public long HCenterID;
        public long HEquipFileID_K3;
        public long HDeptID;
        public long HProcID;
        public double HOverTimes;
        public double HWorkTimes;
        public double HMaxWorkTimes;
        public double HMinAdd;
        public double HClassCount;
        public long HGroupID;
        public long HGroupK3ID;
    }
}
