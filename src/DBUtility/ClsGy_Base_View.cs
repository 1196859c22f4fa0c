using System.Data;

namespace DBUtility
{
    /// <summary>
    /// 基础资料查询基类
    /// </summary>
    public abstract class ClsGy_Base_View
    {
        public string MvarItemKey;      //表或视图名
        public string MvarReportTitle;  //标题
        public string SQLName;          //选择列表
        public string SQLWhere;
        public string SQLOrder;
        public string SQLList;
        public string SQLNameForDown;   //下拉列表
        public string SQLWhereForDown;
        public string SQLOrderForDown;
        public string SQLNameByRelation;
        public string WherePart = "";   //查找条件

        public abstract bool GetInfoByID(long sItemID);
        public abstract bool GetInfoByNumber(string sNumber);
        public abstract bool GetInfo(DataSet DS);
    }
}
