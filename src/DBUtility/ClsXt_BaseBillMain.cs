namespace DBUtility
{
    /// <summary>
    /// 单据表头模型基类
    /// </summary>
    public class ClsXt_BaseBillMain
    {
        public long HBillerID;  //制单人内码（K3）
    }
}
