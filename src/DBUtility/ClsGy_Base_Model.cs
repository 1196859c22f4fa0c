/*
 * Common fields of a base-data record, used by the controllers and views and extended by each
 * specific model; HParentID and HLevel carry a record's parent and depth, as Program sets them for
 * a child code.
 */
namespace DBUtility
{
    /// <summary>
    /// 基础资料模型基类
    /// </summary>
    public class ClsGy_Base_Model
    {
        public long HItemID;
        public string HNumber;
        public string HName;
        public string HHelpCode;
        public string HShortNumber;
        public long HParentID;
        public long HLevel;
        public bool HEndFlag;
        public bool HStopflag;
        public string HRemark;
        public string HModel;
        public long HEntryID;      //分录号（工序号）
    }
}
